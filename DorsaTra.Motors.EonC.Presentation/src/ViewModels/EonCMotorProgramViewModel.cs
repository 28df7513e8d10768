/*
 * The EonC motor program tab. EonCProgramModule creates it by reflection with (model, motor type,
 * edit mode, loaded from motor); everything else (save, print, read, write) is the shared motor
 * program screen's.
 */
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Modules.MotorProgram.ViewModels;

namespace DorsaTra.Motors.EonC.Presentation.ViewModels
{
    public class EonCMotorProgramViewModel : MotorProgramViewModel
    {
        public EonCMotorProgramViewModel()
        {
        }

        public EonCMotorProgramViewModel(MotorProgramModel model, MotorType motorType, bool isEditMode = false, bool loadFromModel = false)
            : base(model, motorType, isEditMode, loadFromModel)
        {
        }
    }
}
