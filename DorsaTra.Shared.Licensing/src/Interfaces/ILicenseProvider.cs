/*
 * The licence as the rest of the program sees it: the load outcome, the licence file, the customer
 * and NDA details, and which products and product features the licence allows. Every feature is
 * false while no licence is loaded.
 */
namespace DorsaTra.Shared.Licensing.Interfaces
{
    using System;
    using System.Collections.Generic;
    using DorsaTra.Common;

    /// <summary>
    /// Read by LicenseValidator only through LicenseStatus and FullFilename; it never reloads a
    /// provider but builds a new LicenseProvider from the settings and replaces the caller's
    /// reference, so an implementation can treat its loaded state as fixed after construction.
    /// </summary>
    public interface ILicenseProvider
    {
        /// <summary>
        /// LicenseValidator lets the program start only on FileIsValid or UsingNag; any other value
        /// makes it ask the user for another licence file, and a fresh provider is built to read
        /// it.
        /// </summary>
        LicenseState LicenseStatus { get; }

        /// <summary>
        /// Shown in LicenseValidator's messages; with FileIsFound, whether this path exists on disk
        /// picks between the "could not be read" and "was not found" wording.
        /// </summary>
        string FullFilename { get; }

        IReadOnlyCollection<ProductTypes> SupportedProducts { get; }

        bool IsInternalUse { get; }

        string CustomerID { get; }

        string CustomerName { get; }

        string RAM_EMail { get; }

        IList<string> RelatedCustomerIDs { get; }

        IList<string> AlternativeCustomerNames { get; }

        DateTime NDA_Agreement_Signed_On { get; }

        string NDA_Agreement_Signed_By { get; }

        int NDA_Agreement_Duration_In_Years { get; }

        int Year_NDA_Agreement_Expires { get; }

        bool IsAppAndProgramFunctionsSupported(ProductTypes productType);

        bool IsDistributorProgrammingSupported(ProductTypes productType);

        bool IsDSIControllerSupported(ProductTypes productTypes);

        bool IsVariableSpeedSupported(ProductTypes productType);

        bool IsPWMControllerSupported(ProductTypes productType);

        bool IsVirtualDevBoxSupported(ProductTypes productType);

        bool IsHighSpeedAllowed(ProductTypes productType);

        bool IsLowerSpeedSupported(ProductTypes productType);

        bool IsFiveSpeedModeSupported(ProductTypes productType);

        bool IsNineSpeedModeSupported(ProductTypes productType);

        bool IsExtendedOffDelaysAllowed(ProductTypes productType);

        bool IsOnDelaysAllowed(ProductTypes productType);

        bool IsExtendedOnDelaysAllowed(ProductTypes productType);

        bool IsFiveEightsHPSupported(ProductTypes productType);

        bool IsSpeedRegModeSupported(ProductTypes productType);

        bool Is0_10VSupported(ProductTypes productType);

        bool IsAutoswitchSupported(ProductTypes productType);

        bool IsCCFMSupported(ProductTypes productType);

        bool IsCCFM2Supported(ProductTypes productType);

        bool Is115VSupported(ProductTypes productType);
    }
}
