/*
 * Licence provider double for the MPT51 family's tests (no licence file is made): the test names
 * the features the licence does not grant, and whether it is an internal-use licence.
 */
using System;
using System.Collections.Generic;
using DorsaTra.Common;
using DorsaTra.Shared.Licensing;
using DorsaTra.Shared.Licensing.Interfaces;

namespace Families.Tests.MPT51
{
    internal sealed class MPT51License : ILicenseProvider
    {
        private readonly HashSet<string> _refused;

        public MPT51License(bool internalUse = false, params string[] refusedFeatures)
        {
            IsInternalUse = internalUse;
            _refused = new HashSet<string>(refusedFeatures);
        }

        private bool Grants(string feature) => !_refused.Contains(feature);

        public LicenseState LicenseStatus => default(LicenseState);
        public string FullFilename => string.Empty;
        public IReadOnlyCollection<ProductTypes> SupportedProducts => new List<ProductTypes> { ProductTypes.MPT51, ProductTypes.EnduraProII };
        public bool IsInternalUse { get; }
        public string CustomerID => "TST";
        public string CustomerName => "MPT51 Test";
        public string RAM_EMail => string.Empty;
        public IList<string> RelatedCustomerIDs { get; } = new List<string>();
        public IList<string> AlternativeCustomerNames { get; } = new List<string>();
        public DateTime NDA_Agreement_Signed_On => DateTime.MinValue;
        public string NDA_Agreement_Signed_By => string.Empty;
        public int NDA_Agreement_Duration_In_Years => 0;
        public int Year_NDA_Agreement_Expires => 0;
        public bool IsAppAndProgramFunctionsSupported(ProductTypes productType) => true;
        public bool IsDistributorProgrammingSupported(ProductTypes productType) => true;
        public bool IsDSIControllerSupported(ProductTypes productTypes) => Grants("DSI");
        public bool IsVariableSpeedSupported(ProductTypes productType) => Grants("VariableSpeed");
        public bool IsPWMControllerSupported(ProductTypes productType) => true;
        public bool IsVirtualDevBoxSupported(ProductTypes productType) => true;
        public bool IsHighSpeedAllowed(ProductTypes productType) => true;
        public bool IsLowerSpeedSupported(ProductTypes productType) => Grants("LowerSpeed");
        public bool IsFiveSpeedModeSupported(ProductTypes productType) => Grants("FiveSpeed");
        public bool IsNineSpeedModeSupported(ProductTypes productType) => Grants("NineSpeed");
        public bool IsExtendedOffDelaysAllowed(ProductTypes productType) => true;
        public bool IsOnDelaysAllowed(ProductTypes productType) => true;
        public bool IsExtendedOnDelaysAllowed(ProductTypes productType) => true;
        public bool IsFiveEightsHPSupported(ProductTypes productType) => true;
        public bool IsSpeedRegModeSupported(ProductTypes productType) => Grants("SpeedRegMode");
        public bool Is0_10VSupported(ProductTypes productType) => true;
        public bool IsAutoswitchSupported(ProductTypes productType) => true;
        public bool IsCCFMSupported(ProductTypes productType) => Grants("CCFM");
        public bool IsCCFM2Supported(ProductTypes productType) => Grants("CCFM2");
        public bool Is115VSupported(ProductTypes productType) => true;
    }
}
