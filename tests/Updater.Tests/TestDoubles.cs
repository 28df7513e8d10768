/*
 * Doubles for the updater and upload tests. They are a licence fixed to one customer with no
 * features, an interactivity service that records dialogs and errors and answers yes, an
 * IMiscellaneous whose UI operations run at once on the caller's thread, and a logger that keeps
 * messages in a list. Tests assert on the recorded lists (Errors, Dialogs, Entries), and
 * ErrorShown lets a waiting test fail as soon as an error dialog appears. Members these tests are
 * not meant to reach throw NotSupportedException, so an unexpected call shows up as a failure.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DorsaTra.Common;
using DorsaTra.Shared.Interactivity;
using DorsaTra.Shared.Interactivity.Interfaces;
using DorsaTra.Shared.Licensing;
using DorsaTra.Shared.Licensing.Interfaces;
using DorsaTra.Utilities.Logging;
using DorsaTra.Utilities.Logging.Interfaces;
using DorsaTra.Utilities.Miscellaneous;
using DorsaTra.Utilities.Miscellaneous.Interfaces;
using Prism.Interactivity.InteractionRequest;

namespace Updater.Tests
{
    /// <summary>A licence for one customer, standing where the program's LicenseProvider stands.</summary>
    internal class LicenseProviderDouble : ILicenseProvider
    {
        /// <summary>
        /// The one value given becomes both CustomerID and CustomerName.
        /// </summary>
        public LicenseProviderDouble(string customerId)
        {
            CustomerID = customerId;
        }

        public string CustomerID { get; }
        /// <summary>
        /// The licence always reports a valid file, whatever the tests do.
        /// </summary>
        public LicenseState LicenseStatus => LicenseState.FileIsValid;
        public string FullFilename => null;
        /// <summary>
        /// Returns a new empty array on each read, so no product is supported.
        /// </summary>
        public IReadOnlyCollection<ProductTypes> SupportedProducts => new ProductTypes[0];
        public bool IsInternalUse => false;
        public string CustomerName => CustomerID;
        public string RAM_EMail => null;
        /// <summary>
        /// Each read returns a new empty list, so whatever a caller adds to it is not kept.
        /// </summary>
        public IList<string> RelatedCustomerIDs => new List<string>();
        public IList<string> AlternativeCustomerNames => new List<string>();
        /// <summary>
        /// The NDA fields hold only neutral values: DateTime.MinValue, null and zeros.
        /// </summary>
        public DateTime NDA_Agreement_Signed_On => DateTime.MinValue;
        public string NDA_Agreement_Signed_By => null;
        public int NDA_Agreement_Duration_In_Years => 0;
        public int Year_NDA_Agreement_Expires => 0;
        /// <summary>
        /// Every feature check returns false, whatever product type is passed.
        /// </summary>
        public bool IsAppAndProgramFunctionsSupported(ProductTypes productType) => false;
        public bool IsDistributorProgrammingSupported(ProductTypes productType) => false;
        public bool IsDSIControllerSupported(ProductTypes productTypes) => false;
        public bool IsVariableSpeedSupported(ProductTypes productType) => false;
        public bool IsPWMControllerSupported(ProductTypes productType) => false;
        public bool IsVirtualDevBoxSupported(ProductTypes productType) => false;
        public bool IsHighSpeedAllowed(ProductTypes productType) => false;
        public bool IsLowerSpeedSupported(ProductTypes productType) => false;
        public bool IsFiveSpeedModeSupported(ProductTypes productType) => false;
        public bool IsNineSpeedModeSupported(ProductTypes productType) => false;
        public bool IsExtendedOffDelaysAllowed(ProductTypes productType) => false;
        public bool IsOnDelaysAllowed(ProductTypes productType) => false;
        public bool IsExtendedOnDelaysAllowed(ProductTypes productType) => false;
        public bool IsFiveEightsHPSupported(ProductTypes productType) => false;
        public bool IsSpeedRegModeSupported(ProductTypes productType) => false;
        public bool Is0_10VSupported(ProductTypes productType) => false;
        public bool IsAutoswitchSupported(ProductTypes productType) => false;
        public bool IsCCFMSupported(ProductTypes productType) => false;
        public bool IsCCFM2Supported(ProductTypes productType) => false;
        public bool Is115VSupported(ProductTypes productType) => false;
    }

    /// <summary>Says yes to every question and records the dialogs shown, as "title: message".</summary>
    internal class FakeInteractivityService : IInteractivityService
    {
        /// <summary>
        /// Info and confirmation texts go into this one list in call order, as "title: message";
        /// for example, InfoDialog("x", "T") adds "T: x".
        /// </summary>
        public List<string> Dialogs { get; } = new List<string>();
        public List<string> Errors { get; } = new List<string>();
        public event Action<string> ErrorShown;

        /// <summary>
        /// The error is added to Errors before ErrorShown fires, so a handler reading Errors
        /// already sees it; with no subscriber only the record is kept.
        /// </summary>
        public void ErrorDialog(string message, string title)
        {
            Errors.Add(title + ": " + message);
            ErrorShown?.Invoke(title + ": " + message);
        }

        /// <summary>
        /// Always answers yes, so any flow waiting on the user goes on.
        /// </summary>
        public bool InfoDialog(string message, string title)
        {
            Dialogs.Add(title + ": " + message);
            return true;
        }

        /// <summary>
        /// Recorded in the same list as info dialogs and also answered yes.
        /// </summary>
        public bool ConfirmationDialog(string message, string title)
        {
            Dialogs.Add(title + ": " + message);
            return true;
        }

        /// <summary>
        /// Every notification gets ID 1, and hiding one does nothing.
        /// </summary>
        public int ShowNotification(string message) => 1;
        public void HideNotification(int notificationId) { }

        /// <summary>
        /// The remaining dialogs and windows throw.
        /// </summary>
        public void MessageDialog(string message, string title, string extraInformation = null, MessageType messageType = MessageType.Information) => throw new NotSupportedException();
        public bool WarningDialog(string message, string title, bool allowCancel = false) => throw new NotSupportedException();
        public bool? ConfirmationDialogWithCancel(string message, string title) => throw new NotSupportedException();
        public bool? CreateNewApplicationDialog(string message, string title) => throw new NotSupportedException();
        public bool OpenFileDialog(out string[] fileNames, bool multiselect, string title = null, string fileName = null, string fileExtension = null, string filter = null, string initialDirectory = null, Action<string> reportConsoleMessage = null) => throw new NotSupportedException();
        public bool SaveFileDialog(ref string fileName, string defaultFileName, string fileExtension, string filter, string initialDirectory = null) => throw new NotSupportedException();
        public Stream SaveFileDialog(string defaultFileName = null, string fileExtension = null, string filter = null, string initialDirectory = null, Action<string> reportConsoleMessage = null) => throw new NotSupportedException();
        public bool OpenFolderDialog(string initialPath, out string selectedPath) => throw new NotSupportedException();
        public void ShowRecoveryWindow(IInteractionRequestAware viewModel, INotification notification) => throw new NotSupportedException();
        public void ShowMotorPromptWindow(IInteractionRequestAware viewModel, INotification notification) => throw new NotSupportedException();
        public void ShowToastNotification(object viewModel) => throw new NotSupportedException();
    }

    /// <summary>Runs "UI thread" operations at once on the calling thread (there is no WPF dispatcher here).</summary>
    internal class InlineMiscellaneous : IMiscellaneous
    {
        /// <summary>
        /// The onAborted handler and the parameters are dropped, so the operation's Parameters stay
        /// null and Aborted never fires.
        /// </summary>
        public IAsyncUIOperation AsyncUIOperation(EventHandler<OperationEventArgs> onStarted, EventHandler<OperationEventArgs> onCompleted = null, EventHandler<OperationEventArgs> onAborted = null, IDictionary<string, object> parameters = null)
            => new InlineOperation(onStarted, onCompleted);

        /// <summary>
        /// Only UI operations are supported; the other kinds and the application controls throw.
        /// </summary>
        public IAsyncOperation AsyncOperation(EventHandler<OperationEventArgs> onStarted, EventHandler<OperationEventArgs> onCompleted = null, EventHandler<OperationEventArgs> onAborted = null, IDictionary<string, object> parameters = null) => throw new NotSupportedException();
        public IOperation Operation(EventHandler<OperationEventArgs> onStarted, EventHandler<OperationEventArgs> onCompleted = null, EventHandler<OperationEventArgs> onAborted = null, IDictionary<string, object> parameters = null) => throw new NotSupportedException();
        public void ShutdownApplication() => throw new NotSupportedException();
        public void RestartApplication() => throw new NotSupportedException();

        private class InlineOperation : IAsyncUIOperation
        {
            public InlineOperation(EventHandler<OperationEventArgs> onStarted, EventHandler<OperationEventArgs> onCompleted)
            {
                // The handlers are attached in the constructor, so Start needs no other setup
                // before it is called.
                Started += onStarted;
                if (onCompleted != null) Completed += onCompleted;
            }

            public event EventHandler<OperationEventArgs> Started;
            public event EventHandler<OperationEventArgs> Completed;
            public event EventHandler<OperationEventArgs> Aborted;
            public IDictionary<string, object> Parameters { get; set; }
            public bool CanAccess => true;

            /// <summary>
            /// Raises Started, then Completed, on the calling thread. If a Started handler throws,
            /// Completed is not raised and the exception reaches the caller of Start.
            /// </summary>
            public void Start()
            {
                Started?.Invoke(this, new OperationEventArgs(this));
                Completed?.Invoke(this, new OperationEventArgs(this));
            }

            /// <summary>
            /// Blocks like Start until both handlers have returned.
            /// </summary>
            public void BeginStart() => Start();
            /// <summary>
            /// Does nothing, since the work has already finished by the time Start returns.
            /// </summary>
            public void Abort() { }
        }
    }

    /// <summary>Keeps the log entries in memory.</summary>
    internal class MemoryLogger : IAppLogger
    {
        /// <summary>
        /// Every level ends up here in call order; the log type, level and module name are dropped.
        /// </summary>
        public List<string> Entries { get; } = new List<string>();
        public void Trace(LogTypes logType, string moduleName, string message, string applicatoinName = "") => Entries.Add(message);
        public void Debug(LogTypes logType, string moduleName, string message, string applicatoinName = "") => Entries.Add(message);
        public void Info(LogTypes logType, string moduleName, string message, string applicatoinName = "") => Entries.Add(message);
        public void Warn(LogTypes logType, string moduleName, string message, string applicatoinName = "") => Entries.Add(message);
        /// <summary>
        /// The exception is appended after a space; a null exception adds nothing, so "msg" becomes
        /// "msg " with a trailing space.
        /// </summary>
        public void Error(LogTypes logType, string moduleName, string message, Exception exception, string applicationName = "") => Entries.Add(message + " " + exception);
        public void Error(LogTypes logType, string moduleName, string message, string applicationName = "") => Entries.Add(message);
        public void Fatal(LogTypes logType, string moduleName, string message, Exception exception, string applicatoinName = "") => Entries.Add(message + " " + exception);
        /// <summary>
        /// Also appends the exception, so a call without one leaves just the message and a trailing
        /// space.
        /// </summary>
        public void Log(LogTypes logType, LogLevels logLevel, string moduleName, string message, Exception exception = null, string applicationName = "") => Entries.Add(message + " " + exception);
    }
}
