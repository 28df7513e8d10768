/*
 * Decodes which tool last programmed a motor from a stored byte: the low five bits identify the
 * tool, and bits 0x20 and 0x40 the interface, as the two enums list.
 */
namespace DorsaTra.Common
{
    public static class MotorProgrammedBy
    {
        public enum Constants
        {
            ENRGRITER = 0x03,
            FACTORY_PROGRAMMER = 0x04,
            TOOLBOX = 0x05,
            ALDAZA = 0x09,
        }

        public enum ProgByInterfaceType
        {
            SerialBox = 0x00,
            Aldaza = 0x20,
            Feig = 0x40,
        }

        public static string Get(int memValue)
        {
            // Strip out the Serial Box/Aldaza/Feig bits
            memValue &= 0x1F;

            // Works on the masked value, e.g. 0x45 (Feig plus 0x05) becomes 0x05; 0x03 and 0x05
            // share one label, and 0x06, 0x07 or anything above 0x0C gives "unknown".
            switch (memValue)
            {
                case 0x00: return "ICT";
                case 0x01: return "Ctrl Test";
                case 0x02: return "Mtr Test";
                case 0x03:
                case 0x05: return "Toolbox / Energy Riter";
                case 0x04: return "Factory Programmer";
                case 0x08: return "Prog DLL";
                case 0x09: return "Handheld Prgmr";
                case 0x0A: return "Evergreen Tuner";
                case 0x0B: return "Quick Update";
                case 0x0C: return "Mobile App";
                default: return "unknown";
            }
        }
    }
}
