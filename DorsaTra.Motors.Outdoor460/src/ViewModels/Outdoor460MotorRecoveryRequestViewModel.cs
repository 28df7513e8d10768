/*
 * Recovery request view model for the Outdoor460 motor, starting either from a given
 * DataRecoveryInfo or from a new empty one.
 */
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.ViewModels;

namespace DorsaTra.Motors.Outdoor460.ViewModels
{
    public class Outdoor460MotorRecoveryRequestViewModel : MotorRecoveryRequestViewModelBase
    {
        public Outdoor460MotorRecoveryRequestViewModel()
            : this(new DataRecoveryInfo())
        {
        }

        public Outdoor460MotorRecoveryRequestViewModel(DataRecoveryInfo model)
            : base(model)
        {
        }
    }
}
