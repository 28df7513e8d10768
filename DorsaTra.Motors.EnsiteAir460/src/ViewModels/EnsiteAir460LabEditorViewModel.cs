/*
 * Lab editor of the EnsiteAir460 (and EnduraProII460) program screen; the shared lab editor does
 * all the work.
 */
using DorsaTra.Modules.MotorProgram.ViewModels;
using DorsaTra.Shared.Interactivity.Interfaces;
using DorsaTra.Utilities.Logging.Interfaces;

namespace DorsaTra.Motors.EnsiteAir460.ViewModels
{
    public class EnsiteAir460LabEditorViewModel : LabEditorViewModel
    {
        public EnsiteAir460LabEditorViewModel(IAppLogger logger, IInteractivityService interactivityService)
            : base(logger, interactivityService)
        {
        }
    }
}
