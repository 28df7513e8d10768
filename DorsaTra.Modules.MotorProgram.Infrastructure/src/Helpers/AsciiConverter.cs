using System;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;

namespace DorsaTra.Modules.MotorProgram.Infrastructure.Helpers
{
    public class AsciiConverter
    {
        /// <summary>
        /// Returns a character if value is between 32 and 127 else returns "."
        /// </summary>
        /// <param name="value">value</param>
        /// <returns>Character that is correspondent to the value</returns>
        public static string ValueAsAscii(byte value)
        {
            if (value >= 32 && value <= 127)
            {
                return ((char)value).ToString();
            }
            return ".";
        }

        /// <summary>
        /// Returns the value to character translated concatenated.
        /// </summary>
        /// <param name="value">value to translate</param>
        /// <returns>Character that is correspondent to the value</returns>
        public static string ValueAsAscii(short value)
        {
            var shortToByteArray = BitConverter.GetBytes(value);
            var returnValue      = string.Empty;
 
            foreach (var valueByte in shortToByteArray)
            {
                returnValue += ValueAsAscii(valueByte);
            }

            return returnValue;
        }

        /// <summary>
        /// Returns the value to character translated concatenated.
        /// </summary>
        /// <param name="value">value to translate</param>
        /// <returns>Character that is correspondent to the value</returns>
        public static string ValueAsAscii(int value)
        {
            var intToByteArray = BitConverter.GetBytes(value);
            var returnValue    = string.Empty;

            foreach (var valueByte in intToByteArray)
            {
                returnValue += AsciiConverter.ValueAsAscii(valueByte);
            }

            return returnValue;
        }

        /// <summary>
        /// Returns the value to character translated.
        /// </summary>
        /// <param name="dataType">data type of the value</param>
        /// <param name="value">value to translate</param>
        /// <returns>Character that is correspondent to the value</returns>
        public static string ValueAsAscii(MemoryDataType dataType, string value)
        {
            switch (dataType)
            {
                case MemoryDataType.Word:
                    short shortValue;
                    var asSuccess = short.TryParse(value, out shortValue);
                    if (!asSuccess)
                    {
                        return null;
                    }
                    return ValueAsAscii(shortValue);
                case MemoryDataType.LongWord:
                    int intValue;
                    asSuccess = int.TryParse(value, out intValue);
                    if (!asSuccess)
                    {
                        return null;
                    }
                    return ValueAsAscii(intValue);
                default:
                    byte byteValue;
                    asSuccess = byte.TryParse(value, out byteValue);
                    if (!asSuccess)
                    {
                        return null;
                    }
                    return ValueAsAscii(byteValue);
            }
        }
    }
}
