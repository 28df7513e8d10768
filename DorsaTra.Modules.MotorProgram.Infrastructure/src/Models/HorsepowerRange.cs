/*
 * Extends IdValueText with a numeric range whose Min and Max are read from and written to the min
 * and max attributes of each horsepower entry in the metadata XML.
 */
using DorsaTra.Common;
using System.Xml.Serialization;

namespace DorsaTra.Modules.MotorProgram.Infrastructure.Models
{
    /// <summary>
    /// Defines Horsepower Range 
    /// </summary>
    [System.Serializable]
    public class HorsepowerRange : IdValueText
    {
        private const string _minXmlTag = "min";
        private const string _maxXmlTag = "max";

        [XmlAttribute(_minXmlTag)]
        public double Min { get; set; }

        [XmlAttribute(_maxXmlTag)]
        public double Max { get; set; }
    }
}
