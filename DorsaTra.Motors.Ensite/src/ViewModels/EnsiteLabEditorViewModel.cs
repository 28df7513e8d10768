/*
 * Lab editor of the Ensite program screen; the shared lab editor does all the work.
 */
using DorsaTra.Modules.MotorProgram.ViewModels;
using DorsaTra.Shared.Interactivity.Interfaces;
using DorsaTra.Utilities.Logging.Interfaces;

namespace DorsaTra.Motors.Ensite.ViewModels
{
    public class EnsiteLabEditorViewModel : LabEditorViewModel
    {
        public EnsiteLabEditorViewModel(IAppLogger logger, IInteractivityService interactivityService)
            : base(logger, interactivityService)
        {
        }
    }
}
