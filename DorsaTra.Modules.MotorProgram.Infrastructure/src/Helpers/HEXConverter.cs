using DorsaTra.Modules.MotorProgram.Infrastructure.Models;

namespace DorsaTra.Modules.MotorProgram.Infrastructure.Helpers
{
    public class HEXConverter
    {
        /// <summary>
        /// Returns 2 character hex value.
        /// </summary>
        /// <param name="value">value</param>
        /// <returns>2 character hex value.</returns>
        public static string ValueAsHex(byte value)
        {
            return value.ToString("X2");
        }

        /// <summary>
        /// Returns 4 character hex value.
        /// </summary>
        /// <param name="value">value</param>
        /// <returns>4 character hex value.</returns>
        public static string ValueAsHex(int value)
        {
            return value.ToString("X4");
        }

        /// <summary>
        /// Returns 8 character hex value.
        /// </summary>
        /// <param name="value">value</param>
        /// <returns>8 character hex value.</returns>
        public static string ValueAsHex(long value)
        {
            return value.ToString("X8");
        }

        /// <summary>
        /// Returns the hex value translated.
        /// </summary>
        /// <param name="dataType">data type of the value</param>
        /// <param name="value">value to translate</param>
        /// <returns>Hex value</returns>
        public static string ValueAsHex(MemoryDataType dataType, string value)
        {
            switch (dataType)
            {
                case MemoryDataType.Word:
                    int intValue;
                    var asSuccess = int.TryParse(value, out intValue);
                    if (!asSuccess)
                    {
                        return null;
                    }
                    return ValueAsHex(intValue);
                case MemoryDataType.LongWord:
                    long longValue;
                    asSuccess = long.TryParse(value, out longValue);
                    if (!asSuccess)
                    {
                        return null;
                    }
                    return ValueAsHex(longValue);
                default:
                    byte byteValue;
                    asSuccess = byte.TryParse(value, out byteValue);
                    if (!asSuccess)
                    {
                        return null;
                    }
                    return ValueAsHex(byteValue);
            }
        }
    }
}
