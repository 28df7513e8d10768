/*
 * Maps one speed tap to one memory slot index; several entries for the same tap make writes go to
 * several slots.
 */
using System.Xml.Serialization;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;

namespace DorsaTra.Motors.Ensite.Infrastructure.Models.MotorMemory
{
    [XmlRoot("mapDef")]
    public class SpeedTapMemoryMapLogicEntry
    {
        [XmlElement("speedTap")]
        public MotorTap SpeedTap { get; set; }

        [XmlElement("nvSpd")]
        public int MemorySpeedIndex { get; set; }
    }
}
