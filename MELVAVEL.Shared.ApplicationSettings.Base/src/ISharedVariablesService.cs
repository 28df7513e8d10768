/*
 * Declares state that screens share: the connected motor, registered motor types, tap values,
 * airflow coefficients and limits, the copied work item and several mode flags. Only the connected
 * motor and application path are read-only here, so changing them is left to the implementation.
 */
namespace MELVAVEL.Shared.ApplicationSettings.Base
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    public interface ISharedVariablesService
    {
        ObservableCollection<DorsaTra.Common.MotorType> RegisteredMotors { get; set; }

        ObservableCollection<float?> TapValues { get; set; }

        DorsaTra.Common.ConnectedMotor ConnectedMotor { get; }

        string ApplicationPath { get; }

        /// <summary>
        /// A single slot, so setting it replaces whatever was copied before.
        /// </summary>
        Models.CopiedWorkItem CopiedWorkItem { get; set; }

        bool EncryptVerboseLogging { get; set; }

        bool BypassCableTestAfterProgramming { get; set; }

        /// <summary>
        /// Keyed by string; the Dictionary indexer throws on a missing key, so TryGetValue suits
        /// keys that may be absent.
        /// </summary>
        Dictionary<string, double> AirflowConstants { get; set; }

        short MaxAirflow { get; set; }

        bool SuppressPopups { get; set; }

        int ErrorCode { get; set; }

        bool LinkModeActive { get; set; }

        bool SettingsProtected { get; set; }

        bool IsFactoryProgrammer { get; set; }

        bool InvertComm { get; set; }

        IReadOnlyList<DorsaTra.Common.ProductTypes> ApplicationCreationSupported { get; set; }

        int AlgorithmVersion { get; set; }

        double CCFM1_A1 { get; set; }
        double CCFM1_A2 { get; set; }
        double CCFM1_A3 { get; set; }
        double CCFM1_A4 { get; set; }

        double CCFM2_A0 { get; set; }
        double CCFM2_A1 { get; set; }
        double CCFM2_A2 { get; set; }
        double CCFM2_A3 { get; set; }
        double CCFM2_A4 { get; set; }
        double CCFM2_A5 { get; set; }
        double CCFM2_A6 { get; set; }
    }
}
