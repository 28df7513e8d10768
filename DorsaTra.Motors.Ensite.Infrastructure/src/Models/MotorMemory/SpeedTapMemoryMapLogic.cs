/*
 * One XML speedTap_nvSpd record: for a speed logic and control voltage pair it holds the mapDef
 * entries tying each speed tap to a memory slot index, which SpeedTapMemoryMapDefinition searches.
 */
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using System.Xml;
using System.Xml.Serialization;

namespace DorsaTra.Motors.Ensite.Infrastructure.Models.MotorMemory
{
    [XmlRoot("speedTap_nvSpd")]
    public class SpeedTapMemoryMapLogic
    {
        [XmlAttribute("speedLogic")]
        public int SpeedLogic { get; set; }

        [XmlAttribute("controlVoltage")]
        public ControlVoltage ControlVoltage { get; set; }

        [XmlElement("mapDef")]
        public SpeedTapMemoryMapLogicEntry[] Entries { get ; set; }
    }
}
