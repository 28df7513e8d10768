/*
 * Converts motor setpoints between physical units (oz, newtons, CFM, CMH), percentages of a
 * maximum, and a demand scale whose top is 2047. Every method takes the maximum in oz or CFM; the
 * newton and CMH variants first convert that maximum with OztoNewton or CfmToCmh, which round to
 * two decimals, then scale. All members are static and keep no state.
 */
using System;

namespace DorsaTra.Modules.MotorProgram.Infrastructure.Helpers
{
    public class DemandUnitConverterHelper
    {
        /// <summary>
        /// Multiplies oz into newtons in OztoNewton and divides back in NewtontoOz, but only the
        /// forward direction rounds, so 100 oz gives 8.47 N and 8.47 N gives back about 99.955 oz.
        /// </summary>
        private const double OZ_TO_NEWTON_CONVERSION_FACTOR = 0.084738622;
        private const double CFM_TO_CMH_CONVERSION_FACTOR = 1.69901015668;
        /// <summary>
        /// Result is a whole percent via Math.Round, e.g. 25 of 80 gives 31.25, rounded to 31; a
        /// zero maximum yields infinity or NaN, since double division does not throw.
        /// </summary>
        public static double OztoPrecentage(double value, double maxTorqueInOz)
        {
            return Math.Round((value * 100) / maxTorqueInOz);
        }

        /// <summary>
        /// Inverse of OztoPrecentage but unrounded, so 31 percent of 80 gives 24.8, not the
        /// original 25.
        /// </summary>
        public static double PercentageToOz(double value, double maxTorqueInOz)
        {
            return (value / 100) * maxTorqueInOz;
        }
        
        /// <summary>
        /// value must already be in newtons; only the maximum is converted from oz, e.g. a maximum
        /// of 100 oz becomes 8.47 N.
        /// </summary>
        public static double NewtontoPrecentage(double value, double maxTorqueInOz)
        {
            var maxTorqueInNewton = OztoNewton(maxTorqueInOz);
            return Math.Round((value * 100) / maxTorqueInNewton);
        }

        public static double PrecentagetoNewtonto(double value, double maxTorqueInOz)
        {
            var maxTorqueInNewton = OztoNewton(maxTorqueInOz);
            return (value / 100) * maxTorqueInNewton;
        }

        public static double OztoNewton(double value)
        {
            return Math.Round(value * OZ_TO_NEWTON_CONVERSION_FACTOR, 2);
        }

        public static double NewtontoOz(double value)
        {
            return (value / (OZ_TO_NEWTON_CONVERSION_FACTOR));
        }

        /// <summary>
        /// Scales value linearly so that maxValue maps to 2047, e.g. 40 of 80 gives 1023.5;
        /// anything above maxValue is capped at 2047, while negatives are not clamped and the
        /// result is not rounded.
        /// </summary>
        private static double ConvertToDemand(double value, double maxValue)
        {
            return Math.Min((value * 2047) / maxValue, 2047);
        }

        /// <summary>
        /// Inverse scaling without any clamp, e.g. 1023.5 with a maximum of 80 gives 40, and 2047
        /// gives exactly the maximum.
        /// </summary>
        private static double ConvertFromDemand(double demandValue, double maxValue)
        {
            return (demandValue * maxValue) / 2047;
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
            var maxHorsePowerInNewton = OztoNewton(maxHorsePowerInOz);
            
            return ConvertFromDemand(demandValue, maxHorsePowerInNewton);
        }

        /// <summary>
        /// ozValue is scaled against the newton maximum, so the caller must pass newtons here.
        /// </summary>
        public static double NewtonToDemand(double ozValue, double maxHorsePowerInOz)
        {
            var maxHorsePowerInNewton = OztoNewton(maxHorsePowerInOz);

            return ConvertToDemand(ozValue, maxHorsePowerInNewton);
        }

        public static double DemandToCfm(double demandValue, double maxAirflowInCfm)
        {
            return ConvertFromDemand(demandValue, maxAirflowInCfm);
        }

        public static double CfmToDemand(double cfmValue, double maxAirflowInCfm)
        {
            return ConvertToDemand(cfmValue, maxAirflowInCfm);
        }

        public static double DemandToCmh(double demandValue, double maxAirflowInCfm)
        {
            var maxAirflowInCmh = CfmToCmh(maxAirflowInCfm);

            return ConvertFromDemand(demandValue, maxAirflowInCmh);
        }

        public static double CmhToDemand(double cmhValue, double maxAirflowInCfm)
        {
            var maxAirflowInCmh = CfmToCmh(maxAirflowInCfm);

            return ConvertToDemand(cmhValue, maxAirflowInCmh);
        }

        /// <summary>
        /// Uses 100 as the maximum, so 2047 demand is 100 percent and each percent is about 20.47
        /// demand.
        /// </summary>
        public static double DemandToPercentage(double demandValue)
        {
            return ConvertFromDemand(demandValue, 100);
        }

        /// <summary>
        /// 50 percent gives 1023.5; the result stays fractional and is capped at 2047 for inputs
        /// over 100.
        /// </summary>
        public static double PercentageToDemand(double percentageValue)
        {
            return ConvertToDemand(percentageValue, 100);
        }

        /// <summary>
        /// Rounded to a whole percent like the torque variants; a zero maximum gives infinity or
        /// NaN.
        /// </summary>
        public static double CfmToPercentage(double value, double maxAirflowInCfm)
        {
            return Math.Round((value * 100) / maxAirflowInCfm);
        }

        /// <summary>
        /// Rounded to two decimals, e.g. 100 CFM gives 169.90.
        /// </summary>
        public static double CfmToCmh(double value)
        {
            return Math.Round(value * CFM_TO_CMH_CONVERSION_FACTOR, 2);
        }
    }
}
