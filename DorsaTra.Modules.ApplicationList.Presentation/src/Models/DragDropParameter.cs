/*
 * What a drag and drop in the application tree hands to ApplicationsViewModel.ProgramMoveCommand:
 * the dragged program and the application it was dropped on.
 */
using DorsaTra.Common;

namespace DorsaTra.Modules.ApplicationList.Presentation.Models
{
    public class DragDropParameter
    {
        public MotorProgramInformation DraggedProgramInformation { get; set; }

        public MotorApplicationInformation DestinationApplicationInformation { get; set; }
    }
}
