/*
 * Recovery request view model for the EnsiteAir460 (and EnduraProII460) motor, starting from a new
 * empty DataRecoveryInfo.
 */
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.ViewModels;

namespace DorsaTra.Motors.EnsiteAir460.ViewModels
{
    public class EnsiteAir460MotorRecoveryRequestViewModel : MotorRecoveryRequestViewModelBase
    {
        public EnsiteAir460MotorRecoveryRequestViewModel()
            : base(new DataRecoveryInfo())
        {
        }
    }
}
