/*
 * Scripts the user's side of the licence prompts. Each ConfirmationDialog records its message and
 * takes the next queued answer, and a following OpenFileDialog returns the file that answer named.
 * Every other dialog throws NotSupportedException, so a test fails if the code under test shows
 * anything besides these two dialogs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DorsaTra.Shared.Interactivity;
using DorsaTra.Shared.Interactivity.Interfaces;
using Prism.Interactivity.InteractionRequest;

namespace Settings.Tests
{
    /// <summary>
    /// Records the questions asked and answers them from a queue: each entry is the file the user
    /// picks after saying yes, or null for saying no.
    /// </summary>
    internal class FakeInteractivityService : IInteractivityService
    {
        private readonly Queue<string> _answers;
        /// <summary>
        /// Shared between the two dialogs: each ConfirmationDialog sets it and the next
        /// OpenFileDialog reads it, so the calls must come in that order.
        /// </summary>
        private string _pickedFile;

        public FakeInteractivityService(params string[] answers)
        {
            _answers = new Queue<string>(answers);
        }

        /// <summary>
        /// Holds messages in the order they were asked, for tests to count and search.
        /// </summary>
        public List<string> Questions { get; } = new List<string>();

        public bool ConfirmationDialog(string message, string title)
        {
            Questions.Add(message);
            // An empty queue answers no, so an instance built with no answers refuses every
            // question.
            _pickedFile = _answers.Count > 0 ? _answers.Dequeue() : null;
            return _pickedFile != null;
        }

        public bool OpenFileDialog(out string[] fileNames, bool multiselect, string title = null, string fileName = null, string fileExtension = null, string filter = null, string initialDirectory = null, Action<string> reportConsoleMessage = null)
        {
            // If no confirmation came first, or the last answer was no, the single returned name
            // is null. The dialog reports success either way.
            fileNames = new[] { _pickedFile };
            return true;
        }

        public void ErrorDialog(string message, string title) => throw new NotSupportedException();
        public void MessageDialog(string message, string title, string extraInformation = null, MessageType messageType = MessageType.Information) => throw new NotSupportedException();
        public bool InfoDialog(string message, string title) => throw new NotSupportedException();
        public bool WarningDialog(string message, string title, bool allowCancel = false) => throw new NotSupportedException();
        public bool? ConfirmationDialogWithCancel(string message, string title) => throw new NotSupportedException();
        public bool? CreateNewApplicationDialog(string message, string title) => throw new NotSupportedException();
        public int ShowNotification(string message) => throw new NotSupportedException();
        public void HideNotification(int notificationId) => throw new NotSupportedException();
        public bool SaveFileDialog(ref string fileName, string defaultFileName, string fileExtension, string filter, string initialDirectory = null) => throw new NotSupportedException();
        public Stream SaveFileDialog(string defaultFileName = null, string fileExtension = null, string filter = null, string initialDirectory = null, Action<string> reportConsoleMessage = null) => throw new NotSupportedException();
        public bool OpenFolderDialog(string initialPath, out string selectedPath) => throw new NotSupportedException();
        public void ShowRecoveryWindow(IInteractionRequestAware viewModel, INotification notification) => throw new NotSupportedException();
        public void ShowMotorPromptWindow(IInteractionRequestAware viewModel, INotification notification) => throw new NotSupportedException();
        public void ShowToastNotification(object viewModel) => throw new NotSupportedException();
    }
}
