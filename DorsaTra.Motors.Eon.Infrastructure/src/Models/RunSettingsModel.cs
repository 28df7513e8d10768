/*
 * Groups the pre-run, short-run and off-delay settings of one profile under a runSettings element,
 * each a TimeDemandModel with its own time and demand.
 */
using System;
using System.Xml.Serialization;
using DorsaTra.Modules.MotorProgram.Infrastructure.Helpers;

namespace DorsaTra.Motors.Eon.Infrastructure.Models
{
    [Serializable]
    [XmlRoot("runSettings")]
    public class RunSettingsModel
    {
        [XmlElement("PreRun")]
        [SecuredValue]
        public TimeDemandModel PreRun { get; set; }
        [XmlElement("ShortRun")]
        [SecuredValue]
        public TimeDemandModel ShortRun { get; set; }
        [XmlElement("OffDelay")]
        [SecuredValue]
        public TimeDemandModel OffDelay { get; set; }
    }
}
