/*
 * Carries the time slew and the selected torque and airflow demand units.
 */
using MELVAVEL.Shared.ApplicationSettings.Base.Enums;

namespace DorsaTra.Shared.ModulesCommunication.Events.Args
{
    public class ValuesAndStatisticsChangedEventArgs : CommunicationEventArgsBase
    {
        /// <summary>
        /// These are public fields, not properties as in the other args classes, so property-based
        /// tools such as WPF binding cannot see them.
        /// </summary>
        public int TimeSlew;
        public TorqueDemandUnits SelectedTorqueDemandUnit;
        public AirflowDemandUnits SelectedAirflowDemandUnit;

        #region Constructors
        public ValuesAndStatisticsChangedEventArgs() { }

        public ValuesAndStatisticsChangedEventArgs(int timeSlow, TorqueDemandUnits selectedDemandUnit, AirflowDemandUnits selectedAirflowDemandUnit)
        {
            TimeSlew = timeSlow;
            SelectedTorqueDemandUnit = selectedDemandUnit;
            SelectedAirflowDemandUnit = selectedAirflowDemandUnit;
        }
        #endregion
    }
}
