/*
 * The EON+ and EonC tests' doubles: the licence provider (no licence file is made; the test states the
 * customer and which products the licence supports) and the interactivity service (no windows:
 * messages are recorded, questions answered from a queue).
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

namespace Families.Tests.EonPlus
{
    internal sealed class EonPlusLicense : ILicenseProvider
    {
        public EonPlusLicense(string customerName, bool internalUse = false, ProductTypes product = ProductTypes.EonPlus)
        {
            CustomerName = customerName;
            IsInternalUse = internalUse;
            Products = new List<ProductTypes> { product };
        }

        public LicenseState LicenseStatus => default(LicenseState);
        public string FullFilename => string.Empty;
        public IReadOnlyCollection<ProductTypes> SupportedProducts => new List<ProductTypes>();
        public bool IsInternalUse { get; }
        public string CustomerID => "TST";
        public string CustomerName { get; }
        public string RAM_EMail => string.Empty;
        public IList<string> RelatedCustomerIDs { get; } = new List<string>();
        public IList<string> AlternativeCustomerNames { get; } = new List<string>();
        public DateTime NDA_Agreement_Signed_On => DateTime.MinValue;
        public string NDA_Agreement_Signed_By => string.Empty;
        public int NDA_Agreement_Duration_In_Years => 0;
        public int Year_NDA_Agreement_Expires => 0;
        public bool IsAppAndProgramFunctionsSupported(ProductTypes productType) => Products.Contains(productType);
        public List<ProductTypes> Products { get; }
        public bool IsDistributorProgrammingSupported(ProductTypes productType) => true;
        public bool IsDSIControllerSupported(ProductTypes productTypes) => true;
        public bool IsVariableSpeedSupported(ProductTypes productType) => true;
        public bool IsPWMControllerSupported(ProductTypes productType) => true;
        public bool IsVirtualDevBoxSupported(ProductTypes productType) => true;
        public bool IsHighSpeedAllowed(ProductTypes productType) => true;
        public bool IsLowerSpeedSupported(ProductTypes productType) => true;
        public bool IsFiveSpeedModeSupported(ProductTypes productType) => true;
        public bool IsNineSpeedModeSupported(ProductTypes productType) => true;
        public bool IsExtendedOffDelaysAllowed(ProductTypes productType) => true;
        public bool IsOnDelaysAllowed(ProductTypes productType) => true;
        public bool IsExtendedOnDelaysAllowed(ProductTypes productType) => true;
        public bool IsFiveEightsHPSupported(ProductTypes productType) => true;
        public bool IsSpeedRegModeSupported(ProductTypes productType) => true;
        public bool Is0_10VSupported(ProductTypes productType) => true;
        public bool IsAutoswitchSupported(ProductTypes productType) => true;
        public bool IsCCFMSupported(ProductTypes productType) => true;
        public bool IsCCFM2Supported(ProductTypes productType) => true;
        public bool Is115VSupported(ProductTypes productType) => true;
    }

    internal sealed class EonPlusInteractivity : IInteractivityService
    {
        public Queue<bool> Answers { get; } = new Queue<bool>();
        public List<string> Messages { get; } = new List<string>();

        private bool Answer(string message)
        {
            Messages.Add(message);
            return Answers.Count > 0 && Answers.Dequeue();
        }

        public void ErrorDialog(string message, string title) => Messages.Add(message);
        public void MessageDialog(string message, string title, string extraInformation = null, MessageType messageType = MessageType.Information) => Messages.Add(message);
        public bool InfoDialog(string message, string title) => Answer(message);
        public bool WarningDialog(string message, string title, bool allowCancel = false) => Answer(message);
        public bool ConfirmationDialog(string message, string title) => Answer(message);
        public bool? ConfirmationDialogWithCancel(string message, string title) => Answer(message);
        public bool? CreateNewApplicationDialog(string message, string title) => Answer(message);
        public int ShowNotification(string message) { Messages.Add(message); return 1; }
        public void HideNotification(int notificationId) { }

        public bool OpenFileDialog(out string[] fileNames, bool multiselect, string title = null, string fileName = null, string fileExtension = null, string filter = null, string initialDirectory = null, Action<string> reportConsoleMessage = null)
        {
            fileNames = new string[0];
            return false;
        }

        public bool SaveFileDialog(ref string fileName, string defaultFileName, string fileExtension, string filter, string initialDirectory = null) => false;
        public Stream SaveFileDialog(string defaultFileName = null, string fileExtension = null, string filter = null, string initialDirectory = null, Action<string> reportConsoleMessage = null) => null;

        public bool OpenFolderDialog(string initialPath, out string selectedPath)
        {
            selectedPath = null;
            return false;
        }

        public void ShowRecoveryWindow(IInteractionRequestAware viewModel, INotification notification) { }
        public void ShowMotorPromptWindow(IInteractionRequestAware viewModel, INotification notification) { }
        public void ShowToastNotification(object viewModel) { }
    }
}
