/*
 * Backs the page for the default torque and airflow demand units, the performance monitoring
 * statistics and the torque controller's default slew time. Units are shown as enum descriptions
 * and converted to enum values on assignment. The slew time is edited as text, validated as a
 * whole number from 1 to 6000, and copied into an integer property. SetDefaults clears both dirty
 * flags and must run after values are loaded. The constructor also calls it, after its own
 * assignments have marked the page dirty.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;

using MELVAVEL.Shared.ApplicationSettings.Base.Enums;

using DorsaTra.Common.Helpers;
using DorsaTra.Properties;
using DorsaTra.Shared.MVVM.ViewModels;
using DorsaTra.ValidationAttributes;

using Prism.Mvvm;

namespace DorsaTra.ViewModels.SettingViewModelUserControls
{
    public class ValuesAndStatisticsViewModel : ViewModelBase
    {
        #region Fields

        private string _torqueDemandUnitSelected;

        private string _airflowDemandUnitSelected;

        private ObservableCollection<PerformanceMonitoringStatistics> _performanceMonitorStatistics;

        private ObservableCollection<PerformanceMonitoringStatistics> _performanceMonitorStatisticsSelected;

        private int _torqueControllerDefaultSlewTime;

        private string _torqueControllerDefaultSlewTimeText;

        #endregion  Fields

        #region Properties

        public bool PerformanceMonitorStatisticsIsDirty { get; set; }

        public List<string> TorqueDemandUnitsDescription { get; set; }

        public string TorqueDemandUnitSelected
        {
            get
            {
                // The getter derives the description from TorqueDemandUnits; the backing field
                // only feeds change notification.
                return EnumUtils<TorqueDemandUnits>.GetDescription(this.TorqueDemandUnits);
            }

            set
            {
                // Converts the description to the enum first, so the getter already returns the
                // new value when notification is raised. Every assignment marks the page dirty.
                this.TorqueDemandUnits = EnumUtils<TorqueDemandUnits>.FromDescription(value);
                this.IsDirty = true;
                this.SetProperty(ref this._torqueDemandUnitSelected, value);
            }
        }

        public TorqueDemandUnits TorqueDemandUnits { get; set; }

        public List<string> AirflowUnitsDescription { get; set; }

        public AirflowDemandUnits AirflowDemandUnits { get; set; }

        public string AirflowDemandUnitSelected
        {
            get
            {
                return EnumUtils<AirflowDemandUnits>.GetDescription(this.AirflowDemandUnits);
            }

            set
            {
                this.AirflowDemandUnits = EnumUtils<AirflowDemandUnits>.FromDescription(value);
                this.IsDirty = true;
                this.SetProperty(ref this._airflowDemandUnitSelected, value);
            }
        }

        public ObservableCollection<PerformanceMonitoringStatistics> PerformanceMonitorStatistics
        {
            get
            {
                return this._performanceMonitorStatistics;
            }

            set
            {
                // Only a different collection instance counts as a change. Adding or removing
                // items in the current collection sets neither dirty flag here.
                if (this._performanceMonitorStatistics == value)
                {
                    return;
                }

                this._performanceMonitorStatistics = value;
                this.PerformanceMonitorStatisticsIsDirty = true;
                this.IsDirty = true;
                this.OnPropertyChanged(() => this.PerformanceMonitorStatistics);
            }
        }

        public ObservableCollection<PerformanceMonitoringStatistics> PerformanceMonitoringStatisticsList { get; set; }

        public ObservableCollection<PerformanceMonitoringStatistics> PerformanceMonitorStatisticsSelected
        {
            get
            {
                return this._performanceMonitorStatisticsSelected;
            }

            set
            {
                // IsDirty is raised only when a different collection instance is assigned.
                if (this._performanceMonitorStatisticsSelected != value)
                {
                    this.IsDirty = true;
                }

                this.SetProperty(ref this._performanceMonitorStatisticsSelected, value);
            }
        }

        public int TorqueControllerDefaultSlewTime
        {
            get
            {
                return this._torqueControllerDefaultSlewTime;
            }

            set
            {
                // This equality check ends the round trip between the two slew time properties.
                // The text setter parses and assigns here, this setter writes the text back, and
                // the second parse returns at this line. For "250": 250 is stored, IsDirty is set,
                // the text is rewritten as "250", and the second pass stops here.
                if (this._torqueControllerDefaultSlewTime == value)
                {
                    return;
                }

                this.SetProperty(ref this._torqueControllerDefaultSlewTime, value);

                this.IsDirty = true;
                this.TorqueControllerDefaultSlewTimeText = value.ToString();
            }
        }

        /// <summary>
        /// The attribute only reports validation errors; it does not block the assignment in the
        /// setter.
        /// </summary>
        [IntegerTextRangeValidation(1, Constants.MaximumTimeSlew, ErrorMessageResourceType = typeof(Resources), ErrorMessageResourceName = "TimeSlewRangeValidationMessage")]
        public string TorqueControllerDefaultSlewTimeText
        {
            get
            {
                return _torqueControllerDefaultSlewTimeText;
            }
            set
            {
                SetProperty(ref _torqueControllerDefaultSlewTimeText, value);

                int tempNumber;
                // Text that does not parse, such as "" or "12.5", is kept for display while the
                // integer keeps its last value. A number outside 1 to 6000, such as "7000", still
                // parses and updates the integer. Invariant culture with NumberStyles.Integer
                // accepts a leading sign and surrounding spaces.
                if (int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out tempNumber))
                {
                    TorqueControllerDefaultSlewTime = tempNumber;
                }
            }
        }

        #endregion Properties

        #region Constructor

        public ValuesAndStatisticsViewModel()
        {
            this.PerformanceMonitorStatistics = new ObservableCollection<PerformanceMonitoringStatistics>();
            this.TorqueDemandUnitsDescription = EnumUtils<TorqueDemandUnits>.GetAllEnumDescriptionList();
            this.AirflowUnitsDescription = EnumUtils<AirflowDemandUnits>.GetAllEnumDescriptionList();
            // Removes that description so it cannot be picked here, though AirflowDemandUnits can
            // still hold it when assigned directly.
            this.AirflowUnitsDescription.Remove("% of Motor Max Airflow");
            this.PerformanceMonitoringStatisticsList = new ObservableCollection<PerformanceMonitoringStatistics>(EnumUtils<PerformanceMonitoringStatistics>.GetAllEnumValueList());

            // Must run last, because assigning PerformanceMonitorStatistics above set both dirty
            // flags.
            this.SetDefaults();
        }

        #endregion Constructor

        #region Methods

        public void SetDefaults()
        {
            this.IsDirty = false;
            this.PerformanceMonitorStatisticsIsDirty = false;
        }

        #endregion Methods
    }
}
