/*
 * Carries minimum and maximum demand values, each with a flag for whether it may be adjusted. The
 * class holds data only and enforces no order between the two values.
 */
namespace DorsaTra.Modules.MotorProgram.Infrastructure.Models
{
    public class MinAndMaxValueAdjustmentModel
    {
        #region Properties

        // Min Value Properties
        public double MinDemandValue { get; set; }

        public bool AllowMinDemandAdjustment { get; set; } 


        // Max Value Properties
        public double MaxDemandValue { get; set; }

        public bool AllowMaxDemandAdjustment { get; set; } 
        #endregion

    }
}
