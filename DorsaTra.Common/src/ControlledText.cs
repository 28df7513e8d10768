/*
 * XML-serializable text whose element content is Text, with the Controlled flag written as the
 * isControlled attribute.
 */
using System.Xml.Serialization;

namespace DorsaTra.Common
{
    [System.Serializable]
    public class ControlledText
    {
        private const string _controlledXmlTag = "isControlled";

        [XmlAttribute(_controlledXmlTag)]
        public bool Controlled { get; set; }

        [XmlText]
        public string Text { get; set; }
    }
}
