/*
 * Bindable state shared by a development unit or analyzer and its screens: power state, program
 * configuration, summary, serial number and graph axis settings. Most setters go through
 * SetProperty, which raises PropertyChanged only when the value actually changes. IsActive and
 * data reads are signalled through two plain events instead. After new data is loaded,
 * TriggerDataReadedEventChanged tells listeners such as the program summary view model to refresh.
 */
using System;
using Prism.Mvvm;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;

namespace DorsaTra.Shared.DevelopmentUnitAndAnalyzerCore.Models
{
    public class DevelopmentUnitAndAnalyzerSharedModelBase : BindableBase
    {
        #region Fields
        private bool _isActive;
        private bool _isPowerOn;
        protected ProgramConfigurationModel _programConfigurationModel;
        private string _programSammary;
        private string _serialNumber;
        private int _graphMaxHorizontalAxis;
        private int _graphMinHorizontalAxis;
        private int _graphMaxVerticalAxis;
        private int _graphMinVerticalAxis;
        private string _graphVerticalAxisTitle;
        private string _graphHorizontalAxisTitle;
        private double _verticalAxixValue;
        private bool _showLabels; 
        #endregion

        #region Constructors
        public DevelopmentUnitAndAnalyzerSharedModelBase()
        {
        } 
        #endregion

        #region Events
        /// <summary>
        /// Raised by TriggerDataReadedEventChanged; ProgramSummaryViewModelBase subscribes to it
        /// and calls ReadData.
        /// </summary>
        public event EventHandler DataReadedEvent;
        public event EventHandler IsActiveChanged;
        #endregion

        #region Properties

        /// <summary>
        /// Raises IsActiveChanged rather than PropertyChanged, and only when the value differs, so
        /// setting true twice fires the event once.
        /// </summary>
        public bool IsActive
        {
            get
            {
                return _isActive;
            }

            set
            {
                if (_isActive == value)
                    return;
                else
                {
                    _isActive = value;
                    //Trigger the event.
                    if (IsActiveChanged != null)
                        IsActiveChanged(this, EventArgs.Empty);
                }
            }
        }
        public bool IsPowerOn
        {
            get
            {
                return _isPowerOn;
            }

            set
            {
                SetProperty<bool>(ref _isPowerOn, value, "IsPowerOn");
            }
        }
        /// <summary>
        /// Gets/sets the current programConfigurationModel.
        /// </summary>
        public virtual ProgramConfigurationModel ProgramConfigurationModel
        {
            get
            {
                return _programConfigurationModel;
            }
            // Plain assignment with no change notification; listeners learn of new data only
            // through TriggerDataReadedEventChanged.
            set
            {
                _programConfigurationModel = value;
            }
        }
        /// <summary>
        /// Gets the current code block summary.
        /// </summary>
        public string ProgramSammary
        {
            get
            {
                return _programSammary;
            }

            set
            {
                SetProperty<string>(ref _programSammary, value, "ProgramSammary");
            }
        }
        /// <summary>
        /// Gets/sets the current motor serial number.
        /// </summary>
        public string SerialNumber
        {
            get
            {
                return _serialNumber;
            }
            set
            {
                SetProperty<string>(ref _serialNumber, value, "SerialNumber");
            }
        }

        public int GraphMaxHorizontalAxis
        {
            get
            {
                return _graphMaxHorizontalAxis;
            }
            set
            {
                SetProperty<int>(ref _graphMaxHorizontalAxis, value, "GraphMaxHorizontalAxis");
            }
        }

        public int GraphMinHorizontalAxis
        {
            get
            {
                return _graphMinHorizontalAxis;
            }
            set
            {
                SetProperty<int>(ref _graphMinHorizontalAxis, value, "GraphMinHorizontalAxis");
            }
        }
        public int GraphMaxVerticalAxis
        {
            get
            {
                return _graphMaxVerticalAxis;
            }
            set
            {
                SetProperty<int>(ref _graphMaxVerticalAxis, value, "GraphMaxVerticalAxis");
            }
        }
        public int GraphMinVerticalAxis
        {
            get
            {
                return _graphMinVerticalAxis;
            }
            set
            {
                SetProperty<int>(ref _graphMinVerticalAxis, value, "GraphMinVerticalAxis");
            }
        }
        public string GraphVerticalAxisTitle
        {
            get
            {
                return _graphVerticalAxisTitle;
            }
            set
            {
                SetProperty<string>(ref _graphVerticalAxisTitle, value, "GraphVerticalAxisTitle");
            }
        }
        public string GraphHorizontalAxisTitle
        {
            get
            {
                return _graphHorizontalAxisTitle;
            }
            set
            {
                SetProperty<string>(ref _graphHorizontalAxisTitle, value, "GraphHorizontalAxisTitle");
            }
        }
        public double VerticalAxixValue
        {
            get
            {
                return _verticalAxixValue;
            }
            set
            {
                SetProperty<double>(ref _verticalAxixValue, value, "VerticalAxixValue");
            }
        }
        public bool ShowLabels
        {
            get
            {
                return _showLabels;
            }
            set
            {
                SetProperty<bool>(ref _showLabels, value, "ShowLabels");
            }
        } 
        #endregion

        #region Public methods*
        /// <summary>
        /// Empty hook that derived classes override to set the axis range and titles from the given
        /// values.
        /// </summary>
        public virtual void ConfigureGraph(double DemandMax, int RegulationMode)
        {
        }

        /// <summary>
        /// Callers should set ProgramConfigurationModel first, because the summary view model's
        /// handler reads it straight away.
        /// </summary>
        public virtual void TriggerDataReadedEventChanged()
        {
            // If a listener is registered, notify it that the data was read.
            if (DataReadedEvent != null)
                DataReadedEvent(this, EventArgs.Empty);
        } 
        #endregion
    }
}
