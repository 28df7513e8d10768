/*
 * Maps single-letter parameter-size codes to MemoryDataType and builds a table of high-limit rate
 * labels scaled to a maximum torque.
 */
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using System;
using System.Globalization;

namespace DorsaTra.Modules.MotorProgram.Infrastructure.Helpers
{
    public class MotorMemoryHelper
    {
        public static MemoryDataType ParameterSizeToMemoryDataType(string parameterSize)
        {
            // ToUpper lets lowercase codes match; any unrecognised code falls to Byte, and a null
            // string throws.
            switch (parameterSize.ToUpper())
            {
                case "W":
                    return MemoryDataType.Word;
                case "L":
                    return MemoryDataType.LongWord;
                case "A":
                    return MemoryDataType.Ascii;
                case "U":
                    return MemoryDataType.Bit;
                default:
                    return MemoryDataType.Byte;
            }
        }

        public static string[] CalcHiLimRates(double maxTq)
        {
            var rates = new[] { 0, 4, 8, 12, 16, 20, 24, 28, 32, 36, 40, 44, 48, 52, 56 };
            // The 16 placeholders are all overwritten: the loop fills slots 0 to 14 and the last
            // slot is set after it.
            var rateValues = new[] { "None", "0.00", "0.00", "0.00", "0.00", "0.00", "0.00", "0.00", "0.00", "0.00", "0.00", "0.00", "0.00", "0.00", "0.00", "00" };
            var idx = 0;

            foreach (var rate in rates)
            {
                if (rate == 0)
                {
                    rateValues[idx] = "None";
                }
                else
                {
                    // Equals rate * maxTq / 2000, e.g. maxTq 80 and rate 4 give 0.16, written with
                    // a dot whatever the culture.
                    rateValues[idx] = (Math.Round(rate * 0.04 * maxTq / 80, 2)).ToString(CultureInfo.InvariantCulture);
                }
                idx++;
            }

            // idx is 15 here, so the last slot holds maxTq itself after the 15 rate labels.
            rateValues[idx] = maxTq.ToString(CultureInfo.InvariantCulture);

            return rateValues;
        }
    }
}
