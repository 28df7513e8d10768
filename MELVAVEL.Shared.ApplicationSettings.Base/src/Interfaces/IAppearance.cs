/*
 * Declares on/off switches for what the application and program trees and forms display: motor
 * images, hover details, status, deleted or archived programs, and help messages.
 */
namespace MELVAVEL.Shared.ApplicationSettings.Base.Interfaces
{
    public interface IAppearance
    {
        bool ShowMotorImageInApplicationsTreeTab { get; set; }
        bool ShowMotorImageInApplicationsEditForm { get; set; }
        bool ShowProgramDetailsOnProgramsTreeMouseHover { get; set;}
        bool ShowProgramStatusInProgramTree { get; set;}
        bool ShowDeletedProgramsInProgramsTree { get; set; }
        bool ShowArchivedProgramsInProgramsTree { get; set; }
        bool ShowOnScreenHelpMessage { get; set; }
    }
}
