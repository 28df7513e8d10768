/*
 * Models one application as held in the application XML file: root element application with
 * customer, product type id, notes, schema version and a motorPrograms list of motorProgram
 * entries. MotorType and AdditionalInformation are skipped by the serializer and must be set
 * separately. Name, FilePath and ApplicationXml carry no attribute, so XmlSerializer writes them
 * as elements named after the properties.
 */
using System;
using System.Collections.ObjectModel;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

using DorsaTra.Common;
using DorsaTra.Common.Interfaces;

namespace DorsaTra.Common
{
    [Serializable()]
    [XmlRoot("application")]
    public class MotorApplicationInformation : EntityBase, ICopy
    {
        // Constants for accessing the App file.
        private const string MOTOR_TYPE_ID_ATTRIBUTE            = "MotorProductType";
        private const string MOTOR_PROGRAMS_ATTRIBUTE           = "motorPrograms";
        private const string MOTOR_PROGRAM_ATTRIBUTE            = "motorProgram";
        private const string APPLICATION_NOTES_ELEMENT          = "appNotes";
        private const string APPLICATION_CUSTOMER_ELEMENT       = "customer";
        private const string APPLICATION_SCHEMA_ELEMENT         = "SchemaVer";

        public MotorApplicationInformation()
        {
            // Starts with an empty program list, so programs can be added without a null check.
            Programs = new ObservableCollection<MotorProgramInformation>();
        }

        [XmlElement(APPLICATION_CUSTOMER_ELEMENT)]
        public string Customer { get; set; }

        public string Name { get; set; }
        public string FilePath { get; set; }

        /// <summary>
        /// The constant's name notwithstanding, the id is written as a MotorProductType element.
        /// </summary>
        [XmlElement(MOTOR_TYPE_ID_ATTRIBUTE)]
        public int MotorTypeId { get; set; }

        [XmlIgnore]
        public MotorType MotorType { get; set; }

        [XmlArray(MOTOR_PROGRAMS_ATTRIBUTE)]
        [XmlArrayItem(MOTOR_PROGRAM_ATTRIBUTE)]
        public ObservableCollection<MotorProgramInformation> Programs { get; set; }


        /// <summary>
        /// IsNullable makes a null Notes appear as an element marked xsi:nil rather than being left
        /// out.
        /// </summary>
        [XmlElement(APPLICATION_NOTES_ELEMENT,IsNullable=true)]
        public string Notes { get; set; }


        [XmlIgnore]
        public string AdditionalInformation { get; set; }


        [XmlElement(APPLICATION_SCHEMA_ELEMENT)]
        public string SchemaVer { get; set; }

        public XmlDocument ApplicationXml { get; set; }
    }


}
