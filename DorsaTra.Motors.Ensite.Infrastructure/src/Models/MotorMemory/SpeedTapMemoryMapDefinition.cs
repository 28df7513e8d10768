/*
 * Root of the deserialized tap map. GetMemorySpeedIndexes picks the first record matching both
 * speed logic and control voltage, then returns the slot indexes of all its entries for the tap,
 * in document order.
 */
using System;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;

namespace DorsaTra.Motors.Ensite.Infrastructure.Models.MotorMemory {
    [Serializable]
    [XmlRoot("dataroot")]
    public class SpeedTapMemoryMapDefinition {
        [XmlElement("speedTap_nvSpd")]
        public SpeedTapMemoryMapLogic[] Logics { get; set; }

        /// <summary>
        /// Never returns null. An unmatched pair or a tap with no entries gives an empty array, so
        /// setters loop zero times, while callers indexing [0] need at least one slot. Logics must
        /// be loaded, or LINQ throws on null.
        /// </summary>
        public int[] GetMemorySpeedIndexes(int speedLogic, ControlVoltage controlVoltage, MotorTap speedTap) {
            var memoryLogic = Logics.FirstOrDefault(logic => logic.SpeedLogic == speedLogic && logic.ControlVoltage == controlVoltage);

            return memoryLogic == null ?
                new int[0] :
                memoryLogic.Entries
                           .Where(map => map.SpeedTap == speedTap)
                           .Select(map => map.MemorySpeedIndex)
                           .ToArray();
        }
    }
}
