/*
 * XML-serializable entry with its integer id, value and selected flag written as attributes and
 * its display text as element content.
 */
using System.Xml.Serialization;

namespace DorsaTra.Common
{
    [System.Serializable]
    public class IdValueText
    {
        private const string _idXmlTag = "id";
        private const string _valueXmlTag = "value";
        private const string _selectedXmlTag = "selected";

        [XmlAttribute(_idXmlTag)]
        public int Id { get; set; }

        [XmlAttribute(_valueXmlTag)]
        public string Value { get; set; }

        [XmlAttribute(_selectedXmlTag)]
        public bool Selected { get; set; }

        [XmlText]
        public string Text { get; set; }

    }
}
