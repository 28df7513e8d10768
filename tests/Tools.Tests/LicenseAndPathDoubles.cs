// Doubles for the airflow, dev-unit and PWM tests: the licence the tests start behind
// (ILicenseProvider, granting only the listed product types), the settings' file paths and appearance.
using System;
using System.Collections.Generic;
using System.Linq;
using DorsaTra.Common;
using DorsaTra.Shared.Licensing;
using DorsaTra.Shared.Licensing.Interfaces;
using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;

namespace Tools.Tests
{
    /// <summary>
    /// Grants access per product type: every feature query below makes the same set check, so a
    /// product is licensed for all features or for none. For example, new
    /// ToolsLicenseDouble(ProductTypes.EonPace) answers true for EonPace on every feature and false
    /// for EonC on every feature.
    /// </summary>
    internal sealed class ToolsLicenseDouble : ILicenseProvider
    {
        /// <summary>
        /// Built once in the constructor and never changed afterwards; the set drops repeated
        /// product types.
        /// </summary>
        private readonly HashSet<ProductTypes> _products;

        /// <summary>
        /// With no arguments the set is empty and every feature query answers false; an explicit
        /// null array makes the HashSet constructor throw ArgumentNullException.
        /// </summary>
        public ToolsLicenseDouble(params ProductTypes[] products) { _products = new HashSet<ProductTypes>(products); }

        /// <summary>
        /// The single check behind all the Is…Supported and Is…Allowed answers below.
        /// </summary>
        private bool Has(ProductTypes productType) => _products.Contains(productType);

        /// <summary>
        /// Fixed at FileIsFound whatever products were granted, so code that checks the licence
        /// state goes on to the per-product queries; the file name is empty because no licence file
        /// exists.
        /// </summary>
        public LicenseState LicenseStatus => LicenseState.FileIsFound;
        public string FullFilename => string.Empty;
        /// <summary>
        /// Each read copies the set into a new list, so changing that list does not change the
        /// grant; the order follows the hash set, not the constructor arguments.
        /// </summary>
        public IReadOnlyCollection<ProductTypes> SupportedProducts => _products.ToList();
        /// <summary>
        /// The only settable flag; it starts false and no query in this class reads it.
        /// </summary>
        public bool IsInternalUse { get; set; }
        public string CustomerID => "TEST";
        public string CustomerName => "Test customer";
        public string RAM_EMail => string.Empty;
        /// <summary>
        /// A new empty list for each instance, so entries added by one test do not show up in
        /// another double.
        /// </summary>
        public IList<string> RelatedCustomerIDs { get; } = new List<string>();
        public IList<string> AlternativeCustomerNames { get; } = new List<string>();
        /// <summary>
        /// The NDA values stay at DateTime.MinValue, empty or zero.
        /// </summary>
        public DateTime NDA_Agreement_Signed_On => DateTime.MinValue;
        public string NDA_Agreement_Signed_By => string.Empty;
        public int NDA_Agreement_Duration_In_Years => 0;
        public int Year_NDA_Agreement_Expires => 0;
        public bool IsAppAndProgramFunctionsSupported(ProductTypes productType) => Has(productType);
        public bool IsDistributorProgrammingSupported(ProductTypes productType) => Has(productType);
        /// <summary>
        /// The parameter is named in the plural, but it gets the same single-type check as the
        /// others.
        /// </summary>
        public bool IsDSIControllerSupported(ProductTypes productTypes) => Has(productTypes);
        public bool IsVariableSpeedSupported(ProductTypes productType) => Has(productType);
        public bool IsPWMControllerSupported(ProductTypes productType) => Has(productType);
        public bool IsVirtualDevBoxSupported(ProductTypes productType) => Has(productType);
        public bool IsHighSpeedAllowed(ProductTypes productType) => Has(productType);
        public bool IsLowerSpeedSupported(ProductTypes productType) => Has(productType);
        public bool IsFiveSpeedModeSupported(ProductTypes productType) => Has(productType);
        public bool IsNineSpeedModeSupported(ProductTypes productType) => Has(productType);
        public bool IsExtendedOffDelaysAllowed(ProductTypes productType) => Has(productType);
        public bool IsOnDelaysAllowed(ProductTypes productType) => Has(productType);
        public bool IsExtendedOnDelaysAllowed(ProductTypes productType) => Has(productType);
        public bool IsFiveEightsHPSupported(ProductTypes productType) => Has(productType);
        public bool IsSpeedRegModeSupported(ProductTypes productType) => Has(productType);
        public bool Is0_10VSupported(ProductTypes productType) => Has(productType);
        public bool IsAutoswitchSupported(ProductTypes productType) => Has(productType);
        public bool IsCCFMSupported(ProductTypes productType) => Has(productType);
        public bool IsCCFM2Supported(ProductTypes productType) => Has(productType);
        public bool Is115VSupported(ProductTypes productType) => Has(productType);
    }

    /// <summary>
    /// Plain settable paths; all are null and IncludeSubdirectories is false until a test assigns
    /// them, and nothing here checks that a path exists.
    /// </summary>
    internal sealed class FilePathsDouble : IFilePaths
    {
        public string ApplicationPath { get; set; }
        public string RecoveryFilePath { get; set; }
        public string LicenseFileFullName { get; set; }
        public string LabelDataFilePath { get; set; }
        public string DiagnosticsDataFilePath { get; set; }
        public bool IncludeSubdirectories { get; set; }
        public string AFSessionsFilePath { get; set; }
    }

    /// <summary>
    /// Every appearance flag starts false, which hides each image, detail, status and help message
    /// these settings control.
    /// </summary>
    internal sealed class AppearanceDouble : IAppearance
    {
        public bool ShowMotorImageInApplicationsTreeTab { get; set; }
        public bool ShowMotorImageInApplicationsEditForm { get; set; }
        public bool ShowProgramDetailsOnProgramsTreeMouseHover { get; set; }
        public bool ShowProgramStatusInProgramTree { get; set; }
        public bool ShowDeletedProgramsInProgramsTree { get; set; }
        public bool ShowArchivedProgramsInProgramsTree { get; set; }
        public bool ShowOnScreenHelpMessage { get; set; }
    }
}
