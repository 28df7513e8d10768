/*
 * Declares the shared store that session loading writes into. It holds the characterization and
 * verification point sets, the maximum airflow, the selected algorithm and the curve constants for
 * both versions. Implementers raise property-change notifications through INotifyPropertyChanged.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using DorsaTra.Common;
using DorsaTra.Modules.AirflowCharacterization.Presentation.Models;

namespace DorsaTra.Modules.AirflowCharacterization.Presentation.Interfaces
{
    public interface IAirflowDataRepository : INotifyPropertyChanged
    {
        ObservableCollection<Point> CharacterizationData { get; set; }
        ObservableCollection<Point> VerificationData { get; set; }
        /// <summary>
        /// A 16-bit value; the session loader takes the file's value and then only raises it while
        /// reading points.
        /// </summary>
        short MaxAirflow { get; set; }

        AlgorithmVersionEnum AlgorithmVersion { get; set; }

        /// <summary>
        /// CCFM1 keeps four constants, A1–A4, and CCFM2 seven, A0–A6.
        /// </summary>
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

        /// <summary>
        /// The session loader sets this to true whenever it loads a verification set.
        /// </summary>
        bool IsConstantsAccepted { get; set; }

        void Clear();
        void UpdateCCFM2Constants();
        void UpdateTorqueEstimatesCCFM2();
        void UpdateCCFM1Constants();
        void UpdateTorqueEstimatesCCFM1();
    }
}
