/*
 * Converts between the motor's demand scale, where 256 equals the maximum, and percent, ounces or
 * newtons by linear scaling. Percent uses a fixed maximum of 100. The ounce and newton forms take
 * the maximum horsepower in ounces, and the newton forms first convert that maximum with
 * DemandUnitConverterHelper.OztoNewton.
 */
using DorsaTra.Modules.MotorProgram.Infrastructure.Helpers;

namespace DorsaTra.Modules.MotorProgram.Infrastructure
{
    public class DemandUnitShortRangeConverterHelper
    {
        public static double DemandToPercentage(double demandValue)
        {
            return ConvertFromDemand(demandValue, 100);
        }
        public static double PercentageToDemand(double percentageValue)
        {
            return ConvertToDemand(percentageValue, 100);
        }
        public static double DemandToOz(double demandValue, double maxHorsePowerInOz)
        {
            return ConvertFromDemand(demandValue, maxHorsePowerInOz);
        }
        public static double OzToDemand(double ozValue, double maxHorsePowerInOz)
        {
            return ConvertToDemand(ozValue, maxHorsePowerInOz);
        }
        public static double DemandToNewton(double demandValue, double maxHorsePowerInOz)
        {
            double maxHorsePowerInNewton = DemandUnitConverterHelper.OztoNewton(maxHorsePowerInOz);
            return ConvertFromDemand(demandValue, maxHorsePowerInNewton);
        }
        public static double NewtonToDemand(double ozValue, double maxHorsePowerInOz)
        {
            double maxHorsePowerInNewton = DemandUnitConverterHelper.OztoNewton(maxHorsePowerInOz);
            return ConvertToDemand(ozValue, maxHorsePowerInNewton);
        }
        private static double ConvertToDemand(double value, double maxValue)
        {
            // Example: 50 percent gives 50 * 256 / 100 = 128, and ConvertFromDemand(128, 100)
            // returns 50. Because this is double division, a maxValue of zero yields infinity or
            // NaN rather than an exception.
            return (double)(value * 256.0 / maxValue);
        }

        private static double ConvertFromDemand(double demandValue, double maxValue)
        {
            return (double)(demandValue * maxValue / 256f);
        }
    }
}
