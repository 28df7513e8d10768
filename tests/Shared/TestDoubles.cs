/*
 * The doubles the test projects share (linked into each test project): the licence provider the
 * tests start behind (no licence file is made; the test states whether it is an internal-use licence,
 * the features it does not grant and, where it matters, the products it supports) and the
 * interactivity service (no windows: messages are recorded, questions answered no unless the test
 * agrees, hidden notifications counted).
 */
using System;
using System.Collections.Generic;
using System.IO;
using DorsaTra.Common;
using DorsaTra.Shared.Interactivity;
using DorsaTra.Shared.Interactivity.Interfaces;
using DorsaTra.Shared.Licensing;
using DorsaTra.Shared.Licensing.Interfaces;
using Prism.Interactivity.InteractionRequest;

namespace Tests.Shared
{
    /// <summary>
    /// Answers every licence query from its constructor arguments and the Products list; no file is
    /// read.
    /// </summary>
    internal sealed class TestLicense : ILicenseProvider
    {
        /// <summary>
        /// CustomerName returns this constant, so tests can compare displayed names against it.
        /// </summary>
        public const string Customer = "Acme Fans";

        /// <summary>
        /// A feature is granted unless its name is here. Names must match the strings in the Grants
        /// calls below exactly, such as "HighSpeed", or they refuse nothing; duplicates collapse in
        /// the set.
        /// </summary>
        private readonly HashSet<string> _refused;

        /// <summary>
        /// With no arguments the licence is not for internal use and grants every feature.
        /// </summary>
        public TestLicense(bool internalUse = false, params string[] refusedFeatures)
        {
            IsInternalUse = internalUse;
            _refused = new HashSet<string>(refusedFeatures);
        }

        /// <summary>The products the licence supports; none named: app and program functions for every product.</summary>
        public List<ProductTypes> Products { get; } = new List<ProductTypes>();

        private bool Grants(string feature) => !_refused.Contains(feature);

        /// <summary>
        /// default(LicenseState) is the enum's zero value; nothing here sets another status.
        /// </summary>
        public LicenseState LicenseStatus => default(LicenseState);
        public string FullFilename => string.Empty;
        /// <summary>
        /// Returns the same list as Products, so products a test adds after construction show up
        /// here too.
        /// </summary>
        public IReadOnlyCollection<ProductTypes> SupportedProducts => Products;
        public bool IsInternalUse { get; }
        public string CustomerID => "TST";
        public string CustomerName => Customer;
        public string RAM_EMail => string.Empty;
        public IList<string> RelatedCustomerIDs { get; } = new List<string>();
        public IList<string> AlternativeCustomerNames { get; } = new List<string>();
        public DateTime NDA_Agreement_Signed_On => DateTime.MinValue;
        public string NDA_Agreement_Signed_By => string.Empty;
        public int NDA_Agreement_Duration_In_Years => 0;
        public int Year_NDA_Agreement_Expires => 0;
        /// <summary>
        /// An empty list supports every product. After a test adds one product, only that product
        /// passes.
        /// </summary>
        public bool IsAppAndProgramFunctionsSupported(ProductTypes productType) => Products.Count == 0 || Products.Contains(productType);
        /// <summary>
        /// Checks that return true outright, like this one, cannot be refused through
        /// refusedFeatures.
        /// </summary>
        public bool IsDistributorProgrammingSupported(ProductTypes productType) => true;
        public bool IsDSIControllerSupported(ProductTypes productTypes) => Grants("DSI");
        public bool IsVariableSpeedSupported(ProductTypes productType) => Grants("VariableSpeed");
        public bool IsPWMControllerSupported(ProductTypes productType) => true;
        public bool IsVirtualDevBoxSupported(ProductTypes productType) => true;
        public bool IsHighSpeedAllowed(ProductTypes productType) => Grants("HighSpeed");
        public bool IsLowerSpeedSupported(ProductTypes productType) => Grants("LowerSpeed");
        public bool IsFiveSpeedModeSupported(ProductTypes productType) => Grants("FiveSpeed");
        public bool IsNineSpeedModeSupported(ProductTypes productType) => Grants("NineSpeed");
        public bool IsExtendedOffDelaysAllowed(ProductTypes productType) => Grants("ExtendedOffDelays");
        public bool IsOnDelaysAllowed(ProductTypes productType) => true;
        public bool IsExtendedOnDelaysAllowed(ProductTypes productType) => Grants("ExtendedOnDelays");
        public bool IsFiveEightsHPSupported(ProductTypes productType) => true;
        public bool IsSpeedRegModeSupported(ProductTypes productType) => Grants("SpeedRegMode");
        public bool Is0_10VSupported(ProductTypes productType) => true;
        public bool IsAutoswitchSupported(ProductTypes productType) => true;
        public bool IsCCFMSupported(ProductTypes productType) => Grants("CCFM");
        public bool IsCCFM2Supported(ProductTypes productType) => Grants("CCFM2");
        public bool Is115VSupported(ProductTypes productType) => Grants("115V");
    }

    /// <summary>
    /// Stands in for every dialog without opening a window. Messages are recorded, questions get
    /// Agrees, and file, folder and save dialogs all come back cancelled.
    /// </summary>
    internal sealed class TestInteractivity : IInteractivityService
    {
        public List<string> Messages { get; } = new List<string>();

        /// <summary>The answer to every question: no, unless the test agrees.</summary>
        public bool Agrees { get; set; }

        /// <summary>How many notifications were hidden (the editor hides its own when a write or read ends).</summary>
        public int NotificationsHidden;

        /// <summary>
        /// Records the message first, then answers, so questions appear in Messages alongside
        /// errors and notifications.
        /// </summary>
        private bool Answer(string message)
        {
            Messages.Add(message);
            return Agrees;
        }

        public void ErrorDialog(string message, string title) => Messages.Add(message);
        public void MessageDialog(string message, string title, string extraInformation = null, MessageType messageType = MessageType.Information) => Messages.Add(message);
        public bool InfoDialog(string message, string title) => Answer(message);
        public bool WarningDialog(string message, string title, bool allowCancel = false) => Answer(message);
        public bool ConfirmationDialog(string message, string title) => Answer(message);
        /// <summary>
        /// A bool converts to bool? here, so the cancel answer, null, is never returned.
        /// </summary>
        public bool? ConfirmationDialogWithCancel(string message, string title) => Answer(message);
        public bool? CreateNewApplicationDialog(string message, string title) => Answer(message);
        /// <summary>
        /// Every notification gets id 1, so HideNotification counts calls rather than distinct
        /// notifications.
        /// </summary>
        public int ShowNotification(string message) { Messages.Add(message); return 1; }
        public void HideNotification(int notificationId) => System.Threading.Interlocked.Increment(ref NotificationsHidden);

        public bool OpenFileDialog(out string[] fileNames, bool multiselect, string title = null, string fileName = null, string fileExtension = null, string filter = null, string initialDirectory = null, Action<string> reportConsoleMessage = null)
        {
            // An empty array rather than null, so callers that loop over fileNames just find
            // nothing.
            fileNames = new string[0];
            return false;
        }

        public bool SaveFileDialog(ref string fileName, string defaultFileName, string fileExtension, string filter, string initialDirectory = null) => false;
        /// <summary>
        /// The stream overload signals cancel with null instead of false.
        /// </summary>
        public Stream SaveFileDialog(string defaultFileName = null, string fileExtension = null, string filter = null, string initialDirectory = null, Action<string> reportConsoleMessage = null) => null;

        public bool OpenFolderDialog(string initialPath, out string selectedPath)
        {
            selectedPath = null;
            return false;
        }

        /// <summary>
        /// The windows are no-ops, so flows that open them continue at once.
        /// </summary>
        public void ShowRecoveryWindow(IInteractionRequestAware viewModel, INotification notification) { }
        public void ShowMotorPromptWindow(IInteractionRequestAware viewModel, INotification notification) { }
        public void ShowToastNotification(object viewModel) { }
    }
}
