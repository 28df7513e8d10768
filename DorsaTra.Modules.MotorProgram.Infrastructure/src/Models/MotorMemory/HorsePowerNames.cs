/*
 * Turns a HorsePower value into the text shown for it.
 */
namespace DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory
{
    public class HorsePowerNames
    {
        /// <summary>
        /// Gets the name corresponding to a given horsepower constant.
        /// </summary>
        /// <param name="hp">A horsepower.</param>
        /// <returns>The name of the horsepower.</returns>
        public virtual string Lookup(HorsePower hp)
        {
            switch (hp)
            {
                case HorsePower.OneFifth:
                    return "1/5 (1200 RPM Max)";
                case HorsePower.OneFifthSpecial:
                    return "1/5 (1800 RPM Max)";
                case HorsePower.OneQuarter:
                    return "1/4 (1200 RPM Max)";
                case HorsePower.OneQuarterSpecial:
                    return "1/4 (1800 RPM Max)";
                case HorsePower.OneThird:
                    return "1/3 (1200 RPM Max)";
                case HorsePower.OneThirdSpecial:
                    return "1/3 (1800 RPM Max)";
                case HorsePower.OneHalf:
                    return "1/2 (1200 RPM Max)";
                case HorsePower.OneHalfSpecial:
                    return "1/2 (1800 RPM Max)";
                case HorsePower.ThreeQuarter:
                    return "3/4 (1200 RPM Max)";
                case HorsePower.ThreeQuarterSpecial:
                    return "3/4 (1800 RPM Max - Long Stack)";
                case HorsePower.ThreeQuarterExtraSpecial:
                    return "3/4 (1800 RPM Max)";
                case HorsePower.One:
                    return "1 (1200 RPM Max)";
                case HorsePower.OneSpecial:
                    return "1 (1800 RPM Max)";
                case HorsePower.OneExtraSpecial:
                    return "1 (2000 RPM Max)";
                // From here down the ratings carry no RPM limit, except OneEighth.
                case HorsePower.OnePointEight:
                    return "1.8";
                case HorsePower.OneTwentieth:
                    return "1/20";
                case HorsePower.OneFifteenth:
                    return "1/15";
                case HorsePower.OneTenth:
                    return "1/10";
                case HorsePower.OneSixth:
                    return "1/6";
                case HorsePower.OneEighth:
                    return "1/8 (1200 RPM Max)";
                case HorsePower.ThreePointSeven:
                    return "3.7";
                // Any value without a case, including a number outside the named members, gives
                // unknown rather than throwing.
                default:
                    return "unknown";
            }
        }
    }
}
