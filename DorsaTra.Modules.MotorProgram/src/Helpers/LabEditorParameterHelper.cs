/*
 * Checks text typed for a label-editor parameter. IsValidAscii limits its length by memory data
 * type, while TryParseDec and TryParseHex parse it as a number and accept it only within an
 * inclusive range.
 */
using System;
using System.Globalization;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using MELVAVEL.Shared.ApplicationSettings.Base;
using MELVAVEL.Shared.Communication.Base;
using MELVAVEL.Shared.Communication.Nfc.Base;
using DorsaTra.Shared.ApplicationSettings;

namespace DorsaTra.Modules.MotorProgram.Helpers
{
    public class LabEditorParameterHelper
    {
        #region Ctor
        public LabEditorParameterHelper()
        {
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Length limits are up to 2 characters for Byte, up to 4 for Word, and 1 for everything
        /// else. An empty string always passes, and value must not be null.
        /// </summary>
        public static bool IsValidAscii(string value, MemoryDataType dataType)
        {
            switch (dataType)
            {
                case MemoryDataType.Byte:
                    if (value.Length > 2)
                    {
                        return false;
                    }
                    break;
                case MemoryDataType.Word:
                    if (value.Length > 4)
                    {
                        return false;
                    }
                    break;
                case MemoryDataType.Bit:
                case MemoryDataType.DWord:
                default:
                    if (value.Length > 1) // 1 for DWord also
                    {
                        return false;
                    }
                    break;
            }
            return true;
        }

        /// <summary>
        /// Parses using the current culture's integer rules, so a leading sign and surrounding
        /// spaces are allowed. Both bounds are inclusive: "300" with a range of 0 to 255 returns
        /// false, while decimalValue still holds 300.
        /// </summary>
        public static bool TryParseDec(string value, long minValue, long maxValue, out long decimalValue)
        {
            decimalValue = 0;
            try
            {
                if (!long.TryParse(value, out decimalValue))
                {
                    return false;
                }
                if (decimalValue > maxValue || decimalValue < minValue)
                {
                    return false;
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// AllowHexSpecifier accepts bare hex digits only, so "FF" gives 255 while "0xFF", "-1" or
        /// a leading space fail. Sixteen digits with the high bit set parse as a negative long, so
        /// "FFFFFFFFFFFFFFFF" becomes -1 and is then range-checked like any other value.
        /// </summary>
        public static bool TryParseHex(string value, long minValue, long maxValue, out long decimalValue)
        {
            decimalValue = 0;
            try
            {
                if (!long.TryParse(Convert.ToString(value), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out decimalValue))
                {
                    return false;
                }
                if (decimalValue > maxValue || decimalValue < minValue)
                {
                    return false;
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        #endregion
    }
}
