/*
 * What the program asks of the user: message, error, information and warning dialogs, yes/no
 * questions (with or without cancel), "please wait" notifications that are shown and later hidden
 * by id, file and folder pickers, the recovery and motor-type prompt windows, and the toast of a
 * new software version. Each member and its form comes from the code that calls it.
 */
using System;
using System.IO;
using Prism.Interactivity.InteractionRequest;

namespace DorsaTra.Shared.Interactivity.Interfaces
{
    public interface IInteractivityService
    {
        void ErrorDialog(string message, string title);

        void MessageDialog(string message, string title, string extraInformation = null, MessageType messageType = MessageType.Information);

        bool InfoDialog(string message, string title);

        /// <summary>
        /// With allowCancel the dialog offers OK and Cancel; true means OK.
        /// </summary>
        bool WarningDialog(string message, string title, bool allowCancel = false);

        /// <summary>
        /// Yes gives true, No gives false.
        /// </summary>
        bool ConfirmationDialog(string message, string title);

        /// <summary>
        /// Yes gives true, No false and Cancel null.
        /// </summary>
        bool? ConfirmationDialogWithCancel(string message, string title);

        /// <summary>
        /// OK (create a new application) gives true, Cancel null.
        /// </summary>
        bool? CreateNewApplicationDialog(string message, string title);

        /// <summary>
        /// Shows a "please wait" notification and returns the id that HideNotification takes.
        /// </summary>
        int ShowNotification(string message);

        void HideNotification(int notificationId);

        bool OpenFileDialog(out string[] fileNames, bool multiselect, string title = null, string fileName = null, string fileExtension = null, string filter = null, string initialDirectory = null, Action<string> reportConsoleMessage = null);

        /// <summary>
        /// On OK the chosen path is written into fileName and true is returned.
        /// </summary>
        bool SaveFileDialog(ref string fileName, string defaultFileName, string fileExtension, string filter, string initialDirectory = null);

        /// <summary>
        /// Returns the chosen file opened for writing, or null when the dialog was cancelled.
        /// </summary>
        Stream SaveFileDialog(string defaultFileName = null, string fileExtension = null, string filter = null, string initialDirectory = null, Action<string> reportConsoleMessage = null);

        bool OpenFolderDialog(string initialPath, out string selectedPath);

        /// <summary>
        /// Shows the view model in a modal window; the view model fills the notification before it
        /// finishes the interaction.
        /// </summary>
        void ShowRecoveryWindow(IInteractionRequestAware viewModel, INotification notification);

        void ShowMotorPromptWindow(IInteractionRequestAware viewModel, INotification notification);

        void ShowToastNotification(object viewModel);
    }
}
