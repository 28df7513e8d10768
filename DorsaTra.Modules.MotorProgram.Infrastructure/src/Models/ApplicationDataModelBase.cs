/*
 * Holds the application-level fields and maps each one to a named XML element through Constants.
 * The string elements are nullable, so a null value is written with xsi:nil and reads back as
 * null. The programs are written as motorProgram entries inside a motorPrograms wrapper.
 */
using DorsaTra.Shared.MVVM.Models;
using System.Collections.Generic;
using System.Xml.Serialization;
using DorsaTra.Modules.MotorProgram.Infrastructure.Helpers;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.Models;


namespace DorsaTra.Modules.MotorProgram.Infrastructure.Models
{
    [System.Serializable]
    [XmlRoot(Constants.APPLICATION_ROOT_ELEMENT)]
    public abstract class ApplicationDataModelBase : ModelBase, IApplicationDataModel
    {
        protected ApplicationDataModelBase()
        {
        }

        /// <summary>
        /// Kept out of XML, so a reloaded record has no name unless the caller sets one.
        /// </summary>
        [XmlIgnore]
        public string Name { get; set; }

        [XmlElement(Constants.APPLICATION_VERSION_ELEMENT, IsNullable = true)]
        public string Version { get; set; }

        [XmlElement(Constants.APPLICATION_FILTER_ELEMENT, IsNullable = true)]
        public string Filter { get; set; }

        [XmlElement(Constants.APPLICATION_NOTES_ELEMENT, IsNullable = true)]
        public string Notes { get; set; }

        [XmlElement(Constants.APPLICATION_SCHEMAVERSION_ELEMENT, IsNullable = true)]
        public string SchemaVersion { get; set; }

        [XmlElement(Constants.APPLICATION_CUSTOMER_ELEMENT, IsNullable = true)]
        [SecuredValue]
        public string Customer { get; set; }

        [XmlElement(Constants.APPLICATION_RPM_ELEMENT, IsNullable = true)]
        public string RMP { get; set; }

        /// <summary>
        /// Value-typed and not nullable, so it is always written. A missing element reads back as
        /// 0.
        /// </summary>
        [XmlElement(Constants.APPLICATION_MOTOR_PRODUCT_TYPE_ELEMENT)]
        public int MotorProductType { get; set; }

        [XmlArray(Constants.APPLICATION_MOTOR_PROGRAMS_ELEMENT, IsNullable = true), XmlArrayItem(Constants.SR_MOTOR_ROOT_ELEMENT)]
        public virtual List<ProgramConfigurationModel> ProgramConfigurations { get; set; }
    }
}
