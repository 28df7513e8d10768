/*
 * Recovery request view model for the Ensite motor, starting from a new empty DataRecoveryInfo.
 */
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.ViewModels;

namespace DorsaTra.Motors.Ensite.ViewModels
{
    public class EnsiteMotorRecoveryRequestViewModel : MotorRecoveryRequestViewModelBase
    {
        public EnsiteMotorRecoveryRequestViewModel()
            : base(new DataRecoveryInfo())
        {
        }
    }
}
