/*
 * Carries five appearance flags: motor images in the applications tree tab and in the edit form,
 * program details on hover, program status in the programs tree, and on-screen help messages.
 */
namespace DorsaTra.Shared.ModulesCommunication.Events.Args
{
    public class AppearanceChangedEventArgs : CommunicationEventArgsBase
    {
        #region Constructors
        /// <summary>
        /// Leaves all five flags false.
        /// </summary>
        public AppearanceChangedEventArgs() { }

        /// <summary>
        /// Arguments map in order onto the five properties; since all are bool, swapping two still
        /// compiles, so check the order at every call.
        /// </summary>
        public AppearanceChangedEventArgs(bool showMotorImageInApplicationsTreeTab, bool showMotorImageInApplicationsEditForm, bool showProgramDetailsOnProgramsTreeMouseHover, 
            bool showProgramStatusInProgramTree, bool showOnScreenHelpMessage)
        {
            ShowMotorImageInApplicationsTreeTab = showMotorImageInApplicationsTreeTab;
            ShowMotorImageInApplicationsEditForm = showMotorImageInApplicationsEditForm;
            ShowProgramDetailsOnProgramsTreeMouseHover = showProgramDetailsOnProgramsTreeMouseHover;
            ShowProgramStatusInProgramTree = showProgramStatusInProgramTree;
            ShowOnScreenHelpMessage = showOnScreenHelpMessage;
        }
        #endregion

        #region Properties
        public bool ShowMotorImageInApplicationsTreeTab { get; set; }
        public bool ShowMotorImageInApplicationsEditForm { get; set; }

        public bool ShowProgramDetailsOnProgramsTreeMouseHover { get; set; }

        public bool ShowProgramStatusInProgramTree { get; set; }
        public bool ShowOnScreenHelpMessage { get; set; }
        #endregion
    }
}
