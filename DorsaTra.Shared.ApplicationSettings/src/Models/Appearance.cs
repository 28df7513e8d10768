/*
 * Holds the display switches of the application and program trees and forms, each a same-named
 * boolean in Settings.Default. The setters change memory only and do not save.
 */
namespace DorsaTra.Shared.ApplicationSettings.Models
{
    #region Using Statements
    using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
    using Properties;
    #endregion

    /// <summary>
    /// No field is kept. Every getter reads Settings.Default at call time, so separate Appearance
    /// instances, and code that writes Settings.Default directly, see the same values at once.
    /// </summary>
    public class Appearance : IAppearance
    {
        #region Public Properties
        public bool ShowMotorImageInApplicationsTreeTab
        {
            get { return Settings.Default.ShowMotorImageInApplicationsTreeTab; }
            set { Settings.Default.ShowMotorImageInApplicationsTreeTab = value; }
        }

        /// <summary>
        /// This is independent of the applications tree tab switch above, so an image can be shown
        /// in one place and hidden in the other.
        /// </summary>
        public bool ShowMotorImageInApplicationsEditForm
        {
            get { return Settings.Default.ShowMotorImageInApplicationsEditForm; }
            set { Settings.Default.ShowMotorImageInApplicationsEditForm = value; }
        }

        public bool ShowProgramDetailsOnProgramsTreeMouseHover
        {
            get { return Settings.Default.ShowProgramDetailsOnProgramsTreeMouseHover; }
            set { Settings.Default.ShowProgramDetailsOnProgramsTreeMouseHover = value; }
        }

        public bool ShowProgramStatusInProgramTree
        {
            get { return Settings.Default.ShowProgramStatusInProgramTree; }
            set { Settings.Default.ShowProgramStatusInProgramTree = value; }
        }

        /// <summary>
        /// Deleted programs have their own switch, separate from the archived one below, so
        /// changing one leaves the other as it was.
        /// </summary>
        public bool ShowDeletedProgramsInProgramsTree
        {
            get { return Settings.Default.ShowDeletedProgramsInProgramsTree; }
            set { Settings.Default.ShowDeletedProgramsInProgramsTree = value; }
        }

        public bool ShowArchivedProgramsInProgramsTree
        {
            get { return Settings.Default.ShowArchivedProgramsInProgramsTree; }
            set { Settings.Default.ShowArchivedProgramsInProgramsTree = value; }
        }

        /// <summary>
        /// Like the other switches, a value set here is returned by the next read but is lost at
        /// the next start unless the settings are saved.
        /// </summary>
        public bool ShowOnScreenHelpMessage
        {
            get { return Settings.Default.ShowOnScreenHelpMessage; }
            set { Settings.Default.ShowOnScreenHelpMessage = value; }
        }
        #endregion
    }
}
