/*
 * Base view model for development unit and analyzer screens that decides whether motor commands
 * are enabled, checks whether the connected motor has changed, and publishes program analysis
 * results. The constructor subscribes to the data-loaded event, so the LoadedProgramInfo override
 * is called for every load from construction on. PerformProgramAnalysis sends the string from the
 * PerformAnalysis override out as an event. CheckConnectedMotorTypeChanged re-queries the enabled
 * state of the commands when the motor changes, and CommandcanExecute is the shared rule for that
 * state. Derived classes must set productType and supply the command overrides before either
 * helper runs.
 */
using DorsaTra.Shared.DevelopmentUnitAndAnalyzerCore.Models;
using DorsaTra.Shared.MVVM.Commands;
using DorsaTra.Shared.MVVM.ViewModels;
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using DorsaTra.Shared.ModulesCommunication.Events;
using DorsaTra.Shared.ModulesCommunication.Interfaces;
using DorsaTra.Utilities.Logging;
using DorsaTra.Utilities.Logging.Interfaces;
using MELVAVEL.Shared.ApplicationSettings.Base;
using DorsaTra.Shared.Interactivity.Interfaces;
using System.Threading.Tasks;
using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
using DorsaTra.Shared.Communication.SerialBox.Interfaces;
using MELVAVEL.Shared.ApplicationSettings.Base.Enums;
using DorsaTra.Common;

namespace DorsaTra.Shared.DevelopmentUnitAndAnalyzerCore
{
    public class DevUnitContentViewModelBase : ViewModelBase
    {
        #region Fields
        /// <summary>
        /// Cast to int and compared with the connected motor's MotorTypeIdentifier in
        /// CommandcanExecute, so a derived class must set it to the product it drives or every
        /// command stays disabled.
        /// </summary>
        protected ProductTypes  productType;

        /// <summary>
        /// Common Variables for all Development Units and Analyzers for CSV file logging.
        /// </summary>
        protected const string LOGGING_FILE_NAME = "MELVAVEL Performance Log.csv"; 
        protected const string LOGGING_FILE_EXTENSION = ".csv";
        /// <summary>
        /// Standard file dialog filter of description|pattern pairs, giving three choices with CSV
        /// listed first.
        /// </summary>
        protected const string LOGGING_FILE_FILTER = "CSV files (*.csv)|*.csv|Text files (*.txt)|*.txt|All files (*.*)|*.*";
        protected const string COMMA_DELIM = ","; // delimiter used to separate parameters            
        
        private ISharedVariablesService _sharedVariablesService;
        private IApplicationSettingsServiceBase _applicationSettingsService;
        private readonly IInteractivityService _interactivityService;
        private ICommunicationService _communicationService;
        private ICommManager _commManager;
        private IAppLogger _logger;
        protected DevelopmentUnitAndAnalyzerSharedModelBase _developmentUnitAndAnalyzerSharedModel;

        #endregion

        #region Constructors
        public DevUnitContentViewModelBase(ICommunicationService communicationService, ICommManager commManager, IAppLogger logger, ISharedVariablesService sharedVariablesService, IInteractivityService interactivityService, IApplicationSettingsServiceBase appSettingService)
        {
            _communicationService = communicationService;
            _commManager = commManager;
            _logger = logger;
            _interactivityService = interactivityService;
            _sharedVariablesService = sharedVariablesService;
            _applicationSettingsService = appSettingService;
            // Subscribe to DevUnitAnalyzerDataLoadedEvent event.
            _communicationService.SubscribeToEvent<DevUnitAnalyzerDataLoadedEvent, DevUnitAnalyzerDataLoadedEventArgs>(LoadedProgramInfo);
        }
        #endregion

        #region Properties
        public virtual DevelopmentUnitAndAnalyzerSharedModelBase DevelopmentUnitAndAnalyzerSharedModel
        {
            get
            {
                return _developmentUnitAndAnalyzerSharedModel;
            }
        }
        #endregion

        #region Commands
        // Child classes can override property changed actions. Explicitly set the base property to virtual.
        public virtual bool IsPowerOn { get; set; } = false;

        /// <summary>
        /// These get-only commands have no initializer here, so derived classes supply them by
        /// overriding. ChangeCommandsCanExecuteStatus calls RaiseCanExecuteChanged on
        /// ReadFromMotor, PowerOn and PowerOff.
        /// </summary>
        public virtual Command PowerOnCommand { get; }

        public virtual Command PowerOffCommand { get; }

        public virtual Command AllStopCommand { get; }

        public virtual Command HelpMainCommand { get; set; }

        public virtual Command ReadFromMotorCommand { get; }
        #endregion

        #region Protected methods
        /// <summary>
        /// Empty hook that derived classes override to take in the loaded program data.
        /// </summary>
        protected virtual void LoadedProgramInfo(DevUnitAnalyzerDataLoadedEventArgs devUnitAnalyzerDataLoadedEventArgs)
        {
        }

        #endregion
        #region Public methods
        /// <summary>
        /// Performs the program analysis for the current code block and update the observable property 
        /// to notify the Program Analysis view.
        /// </summary>
        public virtual void PerformProgramAnalysis()
        {
            // Subscribers receive whatever PerformAnalysis returns. With the base implementation
            // they get an empty string.
            _communicationService.PublishEvent<PerformProgramAnalysisEvent, PerformProgramAnalysisEventArgs>(new PerformProgramAnalysisEventArgs { ProgramAnalysis = this.PerformAnalysis() });
        }

        protected virtual string PerformAnalysis()
        {
            return string.Empty;
        } 
        #endregion

        #region Helpers
        /// <summary>
        /// The work runs on a thread-pool task, but .Result blocks the caller until the
        /// notification has been shown, the motor has been checked and the notification has been
        /// hidden. The method returns true only when IsConnectedMotorChanged returns true.
        /// </summary>
        protected bool CheckConnectedMotorTypeChanged()
        {
            return Task<bool>.Factory.StartNew(() =>
            {
               
                int uiNotificationProcessId = _interactivityService.ShowNotification(CommonResource.Msg_CheckingMotorConnection);
                
                // Receives the connected motor type; the value is not read here.
                int responseByteArrayLength = 0;
                bool isPriorConnectedMotorNull = _commManager.IsConnectedMotorChanged(out responseByteArrayLength);

                if (isPriorConnectedMotorNull)
                {
                    // A different motor can change the outcome of CommandcanExecute, so the bound
                    // buttons are told to query it again.
                    ChangeCommandsCanExecuteStatus();
                    _logger.Debug(LogTypes.SaveLog, "Connected Motor", "Connected Motor Changed", string.Empty);
                    
                }

                // Runs on both paths and uses the id that ShowNotification returned, so the
                // notification is always hidden before the result is returned.
                _interactivityService.HideNotification(uiNotificationProcessId);

                return isPriorConnectedMotorNull;

            }).Result;
        }
        private void ChangeCommandsCanExecuteStatus()
        {
            this.ReadFromMotorCommand.RaiseCanExecuteChanged();
            this.PowerOnCommand.RaiseCanExecuteChanged();
            this.PowerOffCommand.RaiseCanExecuteChanged();
        }
        protected bool CommandcanExecute()
        {
            // All four conditions must hold. For example, with power off, the motor not busy and a
            // matching type but any interface other than GSERIAL selected, the result is false.
            return (!this.IsPowerOn) && (!_sharedVariablesService.ConnectedMotor.IsBusy) && 
                   (_sharedVariablesService.ConnectedMotor.MotorTypeIdentifier == (int)productType) //It means some analyzer / development unit is opened over the connected motor of different type.
                    && _applicationSettingsService.CommInterface.SelectedCommInterfaceType == CommInterfaceEnum.GSERIAL;    //Do not enable any button for network or BlueTooth.
        }
        #endregion
    }
}
