/*
 * Runs a seven-step motor diagnostics wizard. The connectivity command checks the motor's memory,
 * runs opto and cable tests, reads a block of user memory and fills the type, info, trace and
 * breadcrumb views, then records the result through an IAdvancedDiagnostics instance from
 * IAdvancedDiagnosticsService. Refresh and run commands repeat single steps on worker tasks, each
 * opening and closing the link through ICommManager. Shared fields such as the pass flags,
 * _motorRunStatus, _faultsRead, _testExecuted and the status written by UpdateTestStatus carry
 * results forward, and the report builders later read those fields to assemble each report
 * section.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using MELVAVEL.Shared.ApplicationSettings.Base;
using MELVAVEL.Shared.ApplicationSettings.Base.Enums;
using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
using MELVAVEL.Shared.Communication.Base;
using DorsaTra.Common;
using DorsaTra.Common.Helpers;
using DorsaTra.Common.Models;
using DorsaTra.Modules.AdvancedDiagnostics.Presentation.Models;
using MotorType = DorsaTra.Modules.AdvancedDiagnostics.Presentation.Models.MotorType;
using DorsaTra.Modules.AdvancedDiagnostics.Presentation.Reports;
using DorsaTra.Modules.AdvancedDiagnostics.Presentation.Views;
using DorsaTra.Modules.MotorProgram;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.Models;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Modules.MotorProgram.Notifications;
using DorsaTra.Modules.MotorProgram.ViewModels;
using DorsaTra.Motors.Common;
using DorsaTra.Shared.ApplicationSettings;
using DorsaTra.Shared.Communication.SerialBox.Exceptions;
using DorsaTra.Shared.Communication.SerialBox.Interfaces;
using DorsaTra.Shared.Interactivity.Interfaces;
using DorsaTra.Shared.Licensing.Interfaces;
using DorsaTra.Shared.ModulesCommunication.Events;
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using DorsaTra.Shared.ModulesCommunication.Interfaces;
using DorsaTra.Shared.MVVM.Commands;
using DorsaTra.Shared.MVVM.ViewModels;
using DorsaTra.Shared.Navigation.Interfaces;
using DorsaTra.Shared.ReportingService.Interfaces;
using DorsaTra.Shared.UIControls;
using DorsaTra.Utilities.Logging;
using DorsaTra.Utilities.Logging.Interfaces;
using Microsoft.Practices.ServiceLocation;
using Telerik.Reporting;
using Telerik.Windows.Controls;
using Prism.Events;
using Prism.Interactivity.InteractionRequest;

namespace DorsaTra.Modules.AdvancedDiagnostics.Presentation.ViewModels
{
    /// <summary>
    /// Class that represents the <see cref="AdvancedDiagnosticsViewModel"/>.
    /// </summary>
    /// <seealso cref="DorsaTra.Shared.MVVM.ViewModels.DockableContentPaneViewModelBase" />
    public class AdvancedDiagnosticsViewModel : DockableContentPaneViewModelBase
    {
        #region Fields

        /// <summary>
        /// Holds the list of motor based MPTs for which the connectivity test is not supported.
        /// </summary>
        private List<int> UnsupportedConnectionTestMPTs = new List<int>
        {
            (int)ProductTypes.Lxp_Two_Five_E,
            (int)ProductTypes.Lxp_Five_E,
            (int)ProductTypes.Lxp_Seven_Five_E,
            52,
            53
        };

        /// <summary>
        /// Holds the collection of available motor types.
        /// </summary>
        private ObservableCollection<MotorType> _motorType;
        
        /// <summary>
        /// Holds the collection of available motor info.
        /// </summary>
        private ObservableCollection<MotorInformation> _motorInfo;

        /// <summary>
        /// Holds the reference to an instance of type <see cref="IAdvancedDiagnostics"/>.
        /// </summary>
        private IAdvancedDiagnostics _advancedDiagnostics;
        
        /// <summary>
        /// Reference to the motor <see cref="IAdvancedDiagnosticsService"/> intance.
        /// </summary>
        private readonly IAdvancedDiagnosticsService _advancedDiagnosticsService;
        
        /// <summary>
        /// Holds whether a popup is displayed.
        /// </summary>
        private bool _popupDisplayed = false;

        /// <summary>
        /// Holds the popup ID displayed when a request is being processed.
        /// </summary>
        private int _notificationID;

        /// <summary>
        /// Holds whether a connection test has been executed.
        /// </summary>
        private bool _connectionTestExecuted = false;
        
        /// <summary>
        /// Holds whether the opto test finished successfully.
        /// </summary>
        private bool _optoTestSuccess = false;

        /// <summary>
        /// Holds whether the cable test finished successfully.
        /// </summary>
        private bool _cableTestSuccess = false;

        /// <summary>
        /// Holds the instance of <see cref="UserMemory"/> class.
        /// </summary>
        private UserMemory _userMemory;

        /// <summary>
        /// Holds whether the motor faults have been read.
        /// </summary>
        private bool _faultsRead = false;

        /// <summary>
        /// Holds whether the motor is running.
        /// </summary>
        private bool _isMotorInRunMode = false;

        /// <summary>
        /// Holds the instance of <see cref="AdvancedDiagnosticsReportModel"/> class.
        /// </summary>
        private AdvancedDiagnosticsReportModel _advancedDiagnosticsReportModel;

        /// <summary>
        /// Holds whether the motor is programmed.
        /// </summary>
        private bool _isMotorProgrammed = true;

        /// <summary>
        /// Holds whether off delay is programmed into connected motor.
        /// </summary>
        private bool _offDelayPresent = false;

        /// <summary>
        /// Holds whether on delay is programmed into connected motor.
        /// </summary>
        private bool _onDelayPresent = false;

        /// <summary>
        /// Holds whether the test has been performed.
        /// </summary>
        private bool _testExecuted = false;

        /// <summary>
        /// Holds whether to be runing motor or stopping motor.
        /// </summary>
        private static long _runMotorCounter = 0;

        /// <summary>
        /// Holds whether a question has been asked regarding the cable.
        /// </summary>
        private bool _cableQuestionAsked = false;

        /// <summary>
        /// Holds the status of motor regarding torque/speed.
        /// </summary>
        private readonly IList<Tuple<MotorTestType, bool>> _motorRunStatus = new List<Tuple<MotorTestType, bool>>
        {
            new Tuple<MotorTestType, bool>(MotorTestType.ProductMode, false),
            new Tuple<MotorTestType, bool>(MotorTestType.TestMode, false)
        };

        /// <summary>
        /// Holds whether user has entered serial number in control UI during run.
        /// </summary>
        private bool _reportUserEnteredSerialNumber = false;

        /// <summary>
        /// Holds whether product mode run is active or test mode run.
        /// </summary>
        private bool _isProductModeRunActive = false;

        /// <summary>
        /// Holds the current production trace.
        /// </summary>
        private string _productionTrace;

        /// <summary>
        /// Holds the motor error data.
        /// </summary>
        private DataView _motorErrorData = null;

        /// <summary>
        /// Holds whether the diagnostic test failed.
        /// </summary>
        private bool _diagnosticTestFailure = false;

        /// <summary>
        /// Holds the diagnostic test status.
        /// </summary>
        private string _diagnosticTestStatus;

        /// <summary>
        /// Holds the diagnostic test comments.
        /// </summary>
        private string _diagnosticTestComments;

        /// <summary>
        /// Holds the instance of <see cref="ILicenseProvider"/> object.
        /// </summary>
        private ILicenseProvider _licenseProvider;

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="AdvancedDiagnosticsViewModel"/> class.
        /// </summary>
        /// <param name="advancedDiagnosticsService">Reference to the motor <see cref="IAdvancedDiagnosticsService"/> intance.</param>
        /// <param name="commManager">The communication manager to be used.</param>
        /// <param name="appLogger">The application logger.</param>
        /// <param name="interactivityService">The interactivity service.</param>
        /// <param name="commService">The communication service.</param>
        /// <param name="sharedVariableService">Reference to the application settings <see cref="SharedVariableService"/> intance.</param>
        /// <param name="reportingService">The <see cref="IReportingService"/> reference.</param>
        public AdvancedDiagnosticsViewModel(IAdvancedDiagnosticsService advancedDiagnosticsService, ICommManager commManager, IAppLogger appLogger, IInteractivityService interactivityService, ICommunicationService commService, ISharedVariablesService sharedVariableService, IReportingService reportingService)
        {
            // The header is fixed because the Header override is sealed and nothing else in this
            // class assigns it.
            Header = "Advanced Diagnostics";

            // Dependencies are kept in private properties so the worker tasks started by the
            // commands can reach them without capturing constructor parameters.
            CommManager = commManager;
            AppLogger = appLogger;
            InteractivityService = interactivityService;
            CommService = commService;
            SharedVariableService = sharedVariableService;
            ReportingService = reportingService;
            _advancedDiagnosticsService = advancedDiagnosticsService;

            SharedVariableService.ConnectedMotor.PropertyChanged += ConnectedMotor_PropertyChanged;

            // Every motor command is disabled while the connected motor reports IsBusy. Only
            // RunConnectivityTest is re-queried when the motor's properties change, in
            // ConnectedMotor_PropertyChanged, so the other commands refresh their enabled state by
            // whatever other means the Command class uses.
            RunConnectivityTest = new Command(OnRunConnectivityTest, () => !SharedVariableService.ConnectedMotor.IsBusy);
            UpdateMotorType = new Command(OnUpdateMotorType, () => !SharedVariableService.ConnectedMotor.IsBusy);
            UpdateMotorInfo = new Command(OnUpdateMotorInfo, () => !SharedVariableService.ConnectedMotor.IsBusy);
            ProdTrace = new Command(OnRefreshProductionTrace, () => !SharedVariableService.ConnectedMotor.IsBusy);
            MotorBreadcrumbsCmd = new Command(OnRefreshMotorBreadcrumbs, () => !SharedVariableService.ConnectedMotor.IsBusy);
            ExplainBreadcrumbsCmd = new Command(OnExplainMotorBreadcrumbs, () => !SharedVariableService.ConnectedMotor.IsBusy);
            MotorRunProductModeCmd = new Command(OnRunMotorProductMode, () => !SharedVariableService.ConnectedMotor.IsBusy);
            MotorRunTestModeCmd = new Command(OnRunMotorTestMode, () => !SharedVariableService.ConnectedMotor.IsBusy);
            MotorStopCmd = new Command(OnStopMotor, () => !SharedVariableService.ConnectedMotor.IsBusy);
            UserConfirmMotorRunningCmd = new Command(OnUserConfirmMotorRunning, () => !SharedVariableService.ConnectedMotor.IsBusy);
            UserConfirmMotorNotRunningCmd = new Command(OnUserConfirmMotorNotRunning, () => !SharedVariableService.ConnectedMotor.IsBusy);
            GenerateOutput = new Command(OnGenerateOutput, () => !SharedVariableService.ConnectedMotor.IsBusy);
            // The three report commands also need _testExecuted. Every worker task sets that flag
            // in its finally block, so any attempted step, even a failed one, enables the report
            // buttons.
            ViewReport = new Command(OnViewIndividualReport, () => !SharedVariableService.ConnectedMotor.IsBusy && _testExecuted);
            ViewCustomerReport = new Command(OnViewCustomerIndividualReport, () => !SharedVariableService.ConnectedMotor.IsBusy && _testExecuted);
            AggregateReportFolder = new Command(OnViewAggregateReportFolder, () => !SharedVariableService.ConnectedMotor.IsBusy && _testExecuted);

            // All six report sections start selected. IsReportEmpty blocks viewing when all are
            // cleared, and OnGenerateOutput skips the PDF attachment in that case.
            IncludeConnInfoInReport = true;
            IncludeMotorTypeInReport = true;
            IncludeMotorInfoInReport = true;
            IncludeProductionTraceInReport = true;
            IncludeErrorsInfoInReport = true;
            IncludeMotorRunInReport = true;

            // Listens for communication interface changes so that HandleCommInterfaceChangedEvent
            // can close this view when the serial box is no longer the selected interface.
            commService.SubscribeToEvent<CommInterfaceSettingsChangedEvent>(HandleCommInterfaceChangedEvent, ThreadOption.PublisherThread, true);

            // Created without a can-execute predicate, so saving the user's serial number and date
            // code stays available even while the motor is busy.
            UpdateUserControlInformation = new Command(OnUpdateUserControlInformation);
        }

        #region Properties

        /// <summary>
        /// Gets or sets the header of the view.
        /// </summary>
        public sealed override string Header { get; set; }

        /// <summary>
        /// Gets the string representation of the view's sizing configuration scenario.
        /// </summary>
        public override string SerializationTag
        {
            get
            {
                // A constant tag, so every instance shares one saved sizing configuration.
                return "adv diag ser tag";
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this view is active. Used for multiple sized views.
        /// </summary>
        public override bool IsActive
        {
            get
            {
                // Reads straight through to the base class; only the setter adds behaviour.
                return base.IsActive;
            }
            set
            {
                // The base value is stored first, so the view is already marked active before
                // other modules hear about it.
                base.IsActive = value;

                // Deactivation publishes nothing here; the matching IsActive = false event is sent
                // only from OnRemoving.
                if (!value)
                {
                    return;
                }

                // Tells other modules that the advanced diagnostics tool is now active, so that
                // navigation state can follow which tool the user is on.
                CommService.PublishEvent<ToolsNavigationStateEvent, ToolsNavigationStateEventArgs>(new ToolsNavigationStateEventArgs()
                {
                    ToolsMenu = ToolsMenu.AdvancedDiagnostics,
                    IsActive = true
                });
            }
        }

        /// <summary>
        /// Gets the title of step 1 of the wizard view.
        /// </summary>
        public string InformationStepNumber => "1 - Information";
        
        /// <summary>
        /// Gets the title of step 2 of the wizard view.
        /// </summary>
        public string ConnectivityStepNumber => "2 - Connectivity";
        
        /// <summary>
        /// Gets the title of step 3 of the wizard view.
        /// </summary>
        public string MotorTypeStepNumber => "3 - Motor Type";
        
        /// <summary>
        /// Gets the title of step 4 of the wizard view.
        /// </summary>
        public string MotorInfoStepNumber => "4 - Motor Info";
        
        /// <summary>
        /// Gets the title of step 5 of the wizard view.
        /// </summary>
        public string ProductionTraceStepNumber => "5 - Production Trace";

        /// <summary>
        /// Gets the title of step 6 of the wizard view.
        /// </summary>
        public string MotorErrorsStepNumber => "6 - Motor Breadcrumbs";

        /// <summary>
        /// Gets the title of step 7 of the wizard view.
        /// </summary>
        public string MotorControlStepNumber => "7 - Motor Control";

        /// <summary>
        /// Gets or sets value for whether Conn info to be included in report or not.
        /// </summary>
        public bool IncludeConnInfoInReport { get; set; }

        /// <summary>
        /// Gets or sets value for whether Motor type to be included in report or not.
        /// </summary>
        public bool IncludeMotorTypeInReport { get; set; }

        /// <summary>
        /// Gets or sets value for whether Motor Info to be included in report or not.
        /// </summary>
        public bool IncludeMotorInfoInReport { get; set; }

        /// <summary>
        /// Gets or sets value for whether Production Trace to be included in report or not.
        /// </summary>
        public bool IncludeProductionTraceInReport { get; set; }

        /// <summary>
        /// Gets or sets value for whether Errors to be included in report or not.
        /// </summary>
        public bool IncludeErrorsInfoInReport { get; set; }

        /// <summary>
        /// Gets or sets value for whether Motor Run to be included in report or not.
        /// </summary>
        public bool IncludeMotorRunInReport { get; set; }

        /// <summary>
        /// Property to hold the user enter the motor identifier.
        /// </summary>
        public string MotorUserGivenIdentifier { get; set; }
        
        /// <summary>
        /// Property to hold the user enter the motor date.
        /// </summary>
        public string MotorUserGivenDateCode { get; set; }

        /// <summary>
        /// Gets or sets the customer Id.
        /// </summary>
        public string CustomerID { get; set; }

        /// <summary>
        /// Gets or sets the control group.
        /// </summary>
        public string ControlGroup { get; set; }

        /// <summary>
        /// Property to hold the user entering additional comments.
        /// </summary>
        public string AdditionalComments { get; set; }

        /// <summary>
        /// Property to hold the user entering users serial number.
        /// </summary>
        public string UserEnteredSerialNumber { get; set; }

        /// <summary>
        /// Property to hold the user entering users date code.
        /// </summary>
        public string UserEnteredDateCode { get; set; }

        /// <summary>
        /// Gets or sets whether the motor is programmed or not.
        /// </summary>
        public bool IsMotorProgrammed
        {
            // Returns true only when the stored flag is false and a test step has run. For
            // example, after a connectivity test that read "No" for programmed, the stored flag is
            // false and _testExecuted is true, so this returns true. Before any test it always
            // returns false.
            get => (!_isMotorProgrammed) && (_testExecuted);
            set
            {
                // The raw value is stored unchanged. Only the getter combines it with
                // _testExecuted.
                _isMotorProgrammed = value;
                OnPropertyChanged("IsMotorProgrammed");
            }
        }

        /// <summary>
        /// Reset to false at the start of each product-mode run in DoRunMotor, and set from the
        /// motor only on the branch whose flag byte has bit 0x02 set and whose tap1 speed is
        /// non-zero.
        /// </summary>
        public bool OffDelayPresent
        {
            get => _offDelayPresent;
            set
            {
                _offDelayPresent = value;
                OnPropertyChanged("OffDelayPresent");
            }
        }

        /// <summary>
        /// Follows the same reset-then-read rule as OffDelayPresent in DoRunMotor.
        /// </summary>
        public bool OnDelayPresent
        {
            get => _onDelayPresent;
            set
            {
                _onDelayPresent = value;
                OnPropertyChanged("OnDelayPresent");
            }
        }

        /// <summary>
        /// Gets or sets whether product mode run is active.
        /// </summary>
        public bool IsProductModeRunActive
        {
            // Chooses how OnStopMotor stops the motor and which MotorTestType the user's run
            // confirmations are filed under.
            get => _isProductModeRunActive;
            set
            {
                _isProductModeRunActive = value;
                OnPropertyChanged("IsProductModeRunActive");
            }
        }

        /// <summary>
        /// Gets or sets the production trace.
        /// </summary>
        public string ProductionTrace
        {
            get => _productionTrace;
            // Filled from GetProductionTrace after a memory read. PrepareViewModel resets it to an
            // empty string, not null, so AddProductionTrace still adds an empty section after a
            // reset.
            set => SetProperty(ref _productionTrace, value);
        }

        /// <summary>
        /// Get or sets the collection of motor types.
        /// </summary>
        public ObservableCollection<MotorType> MType => _motorType ?? (_motorType = MotorType.GetMotorTypeInfo());
        
        /// <summary>
        /// Get or sets the collection of motor info.
        /// </summary>
        public ObservableCollection<MotorInformation> MInfo => _motorInfo ?? (_motorInfo = MotorInformation.GetMotorInfo());
                
        /// <summary>
        /// Get the collection of motor error data.
        /// </summary>
        public DataView MotorErrorData
        {
            get
            {
                // A cached or assigned view is returned as is, including the one GetMotorErrors
                // produced.
                if (_motorErrorData != null)
                {
                    return _motorErrorData;
                }

                // When nothing is cached, a placeholder is built so the bound grid always has its
                // Name and Value columns.
                DataTable motorErrorTable = new DataTable();

                motorErrorTable.Columns.Add("Name", typeof(string));
                motorErrorTable.Columns.Add("Value", typeof(string));

                // The single blank row gives the grid one empty line instead of no rows.
                motorErrorTable.Rows.Add();

                // The placeholder is cached, so later reads return the same view until the setter
                // replaces it.
                _motorErrorData = motorErrorTable.AsDataView();
                return _motorErrorData;
            }
            set
            {
                // Assigning null, as PrepareViewModel does, clears the cache, so the next read
                // builds a fresh placeholder.
                _motorErrorData = value;
                OnPropertyChanged("MotorErrorData");
            }
        }

        /// <summary>
        /// Gets or sets whether the motor is running.
        /// </summary>
        public bool IsMotorInRunMode
        {
            get => _isMotorInRunMode;
            set
            {
                // Set true only after a run command succeeds, and cleared by OnStopMotor and at
                // the start of DoRunMotor. Both run commands check it so that a second run request
                // is refused.
                _isMotorInRunMode = value;
                OnPropertyChanged("IsMotorInRunMode");
            }
        }

        /// <summary>
        /// Gets or sets whether diagnostic test failed.
        /// </summary>
        public bool DiagnosticTestFailure
        {
            get => _diagnosticTestFailure;
            private set
            {
                // The setter is private, so only this class can mark the diagnostic as failed.
                // Once set true, only PrepareViewModel clears it again, through
                // UpdateTestStatus(false, ...).
                _diagnosticTestFailure = value;
                OnPropertyChanged("DiagnosticTestFailure");
            }
        }

        /// <summary>
        /// Get or sets the diagnostic test status.
        /// </summary>
        public string DiagnosticTestStatus
        {
            get => _diagnosticTestStatus;
            set
            {
                // Holds the text already prefixed by UpdateTestStatus, for example "Test Status:
                // FAILURE".
                _diagnosticTestStatus = value;
                OnPropertyChanged("DiagnosticTestStatus");
            }
        }

        /// <summary>
        /// Get or sets the diagnostic test comments.
        /// </summary>
        public string DiagnosticTestComments
        {
            get => _diagnosticTestComments;
            set
            {
                // Holds the text already prefixed by UpdateTestStatus. The executive summary
                // copies it into the Note row.
                _diagnosticTestComments = value;
                OnPropertyChanged("DiagnosticTestComments");
            }
        }

        /// <summary>
        /// Get whether the license is internal or not.
        /// </summary>
        public bool IsInternalLicense
        {
            // True for an internal-use license or when the license's customer ID equals "LAB" in
            // any letter case; for example, "lab" and "Lab" both match. This flag chooses the
            // internal form of the production trace and of the motor errors.
            get => LicenseProvider.IsInternalUse || LicenseProvider.CustomerID.ToUpperInvariant() == "LAB";
        }

        /// <summary>
        /// Gets or sets whether user has entered serial number in control UI during run.
        /// </summary>
        public bool ReportUserEnteredSerialNumber
        {
            get => _reportUserEnteredSerialNumber;
            set
            {
                // Controls whether AddExecutiveSummary adds the user-entered serial number and
                // date code rows. The failure paths turn it on, and each new connectivity test
                // turns it off.
                _reportUserEnteredSerialNumber = value;
                OnPropertyChanged("ReportUserEnteredSerialNumber");
            }
        }

        /// <summary>
        /// Gets or sets the RunConnectivityTest command.
        /// </summary>
        public Command RunConnectivityTest { get; set; }

        /// <summary>
        /// Gets or sets the UpdateMotorType command.
        /// </summary>
        public Command UpdateMotorType { get; set; }
        
        /// <summary>
        /// Gets or sets the UpdateMotorInfo command.
        /// </summary>
        public Command UpdateMotorInfo { get; set; }
        
        /// <summary>
        /// Gets or sets the ProductionTraceCmd command.
        /// </summary>
        public Command ProdTrace { get; set; }

        /// <summary>
        /// Gets or sets the MotorBreadcrumbsCmd command.
        /// </summary>
        public Command MotorBreadcrumbsCmd { get; set; }

        /// <summary>
        /// Gets or sets the ExplainBreadcrumbsCmd command.
        /// </summary>
        public Command ExplainBreadcrumbsCmd { get; set; }

        /// <summary>
        /// Gets or sets the MotorRunProductModeCmd command.
        /// </summary>
        public Command MotorRunProductModeCmd { get; set; }

        /// <summary>
        /// Gets or sets the MotorRunTestModeCmd command.
        /// </summary>
        public Command MotorRunTestModeCmd { get; set; }

        /// <summary>
        /// Gets or sets the MotorStopCmd command.
        /// </summary>
        public Command MotorStopCmd { get; set; }

        /// <summary>
        /// Gets or sets the UserConfirmMotorRunningCmd command.
        /// </summary>
        public Command UserConfirmMotorRunningCmd { get; set; }

        /// <summary>
        /// Gets or sets the UserConfirmMotorNotRunningCmd command.
        /// </summary>
        public Command UserConfirmMotorNotRunningCmd { get; set; }

        /// <summary>
        /// Gets or sets the GenerateOutput command.
        /// </summary>
        public Command GenerateOutput { get; set; }

        /// <summary>
        /// Gets or sets the ViewReport command.
        /// </summary>
        public Command ViewReport { get; set; }

        /// <summary>
        /// Gets or sets the ViewCustomerReport command.
        /// </summary>
        public Command ViewCustomerReport { get; set; }

        /// <summary>
        /// Gets or sets the AggregateReportFolder command.
        /// </summary>
        public Command AggregateReportFolder { get; set; }
        
        /// <summary>
        /// Gets or sets the UpdateUserControlInformation command.
        /// </summary>
        public Command UpdateUserControlInformation { get; set; }

        #endregion

        /// <summary>
        /// Called when the view is being removed. Stops the motor and informs other modules.
        /// </summary>
        public override void OnRemoving()
        {
            // Any run still in progress is stopped before the view closes. Exceptions are
            // swallowed so that a dead link cannot stop the view from being removed.
            try
            {
                OnStopMotor();
            }
            catch (Exception)
            {
            }

            SharedVariableService.ConnectedMotor.PropertyChanged -= ConnectedMotor_PropertyChanged;
            CommService.UnsubscribeFrom<CommInterfaceSettingsChangedEvent, CommunicationEventArgsBase>(HandleCommInterfaceChangedEvent);

            // Pairs with the IsActive setter, telling other modules the tool is no longer active.
            CommService.PublishEvent<ToolsNavigationStateEvent, ToolsNavigationStateEventArgs>(new ToolsNavigationStateEventArgs()
            {
                ToolsMenu = ToolsMenu.AdvancedDiagnostics,
                IsActive = false
            });

            // Base removal runs last, after the stop attempt and the notification.
            base.OnRemoving();
        }

        #region Handler methods

        /// <summary>
        /// Handles a change of the communication interface settings.
        /// </summary>
        /// <param name="args">The event arguments.</param>
        private void HandleCommInterfaceChangedEvent(CommunicationEventArgsBase args)
        {
            // The settings service is looked up on each event rather than kept, so the current
            // interface selection is always read.
            IApplicationSettingsServiceBase applicationSettingsService = ServiceLocator.Current.GetInstance<IApplicationSettingsService>();

            // With no interface configured there is nothing to compare, so the view stays open.
            if (applicationSettingsService.CommInterface == null)
            {
                return;
            }

            // The diagnostics talk only through the serial box. Any other interface choice removes
            // this view from the content region.
            if (applicationSettingsService.CommInterface.SelectedCommInterfaceType != CommInterfaceEnum.SerialBox)
            {
                ServiceLocator.Current.GetInstance<INavigationService>().RemoveViewFromRegion("ContentRegion", typeof(AdvancedDiagnosticsView), true);
            }
        }

        /// <summary>
        /// Runs the full wizard pipeline on a worker task. The steps are: reset state; check the
        /// serial box; check motor memory; validate the motor type; run opto and cable tests; read
        /// 640 bytes of user memory; fill the views; record the motor. Every failure path records a
        /// failed motor before returning, except the serial-box, unsupported-type and
        /// declined-cable exits.
        /// </summary>
        private void OnRunConnectivityTest()
        {
            // Results from a previous run are cleared on the UI thread before the task starts, so
            // a report viewed mid-test cannot mix old pass flags with new data.
            _connectionTestExecuted = false;
            _optoTestSuccess = false;
            _cableTestSuccess = false;
            // Removes both seeded tuples, so AddMotorRun shows "Not tested" for each mode until
            // the user confirms a run.
            _motorRunStatus.Clear();
            _cableQuestionAsked = false;
            ReportUserEnteredSerialNumber = false;
            // The user's date code is cleared for every new test, so it must be entered again
            // before the motor is recorded.
            MotorUserGivenDateCode = null;

            // All communication runs off the UI thread. The finally block always closes the link
            // and sets _testExecuted, whichever path returns.
            Task.Run(() =>
            {
                // _popupDisplayed lets DisplayError hide this notification early, so an error
                // dialog is not stacked on top of the wait popup.
                _notificationID = InteractivityService.ShowNotification("Testing connectivity and gathering motor data, please wait...");
                _popupDisplayed = true;

                try
                {
                    // Clears the previous motor's type, info, trace and error views, and resets
                    // the status to SUCCESS, so each later failure starts from a clean state.
                    PrepareViewModel();

                    // The serial box check runs only after the port opens, because || stops at the
                    // first failure.
                    if (!CommManager.OpenCommunication() || !CommManager.IsSerialBoxConnected())
                    {
                        string msg = $"The connectivity test failed. ENR∙G∙RITER™ was not able to confirm the presence of a connected Serial Box. Before trying again, please ensure that:{Environment.NewLine}" +
                                     $"      - A cable is connected between the computer and one of the ports labeled 'To Computer' of the Serial Box{Environment.NewLine}" +
                                     $"      - The serial box has DC power supplied to it{Environment.NewLine}" +
                                     $"      - There is a cable running between one of the 'To Motor' ports of the Serial Box and the motor under test{Environment.NewLine}";
                        
                        AppLogger.Log(LogTypes.Message, LogLevels.Warning, Resources.LOGGING_MODULE_NAME, msg);
                        DisplayError("Connectivity Test Failed", "The connectivity test failed. Before trying again, please verify that the conditions listed in the Output window below are met.");
                        
                        // No motor is recorded on this path. The flag only makes the executive
                        // summary include the user-entered serial number and date code rows.
                        ReportUserEnteredSerialNumber = true;
                        return;
                    }

                    // DetectConnectedMotor records and reports its own failures. A false result
                    // here means nothing more is to be done.
                    if (!DetectConnectedMotor())
                    {
                        return;
                    }

                    // On failure, the requirements check has already shown an error and set the
                    // status to FAILURE.
                    if (!AreMinimumRequirementsSatisfied(out int mpt))
                    {
                        // Any mpt other than Unknown was rejected for a reason already reported,
                        // such as being unsupported or unlicensed, so only the Unknown case goes
                        // on to record a failed motor.
                        if (mpt != (int)ProductTypes.Unknown)
                        {
                            return;
                        }

                        // The user memory is discarded because no type is known, and the instance
                        // is used only for the cable test and the failure record.
                        _advancedDiagnostics = _advancedDiagnosticsService.Get((ProductTypes)mpt, out UserMemory _, CommManager);

                        _advancedDiagnostics.MotorUserGivenIdentifier = MotorUserGivenIdentifier;
                        if (!string.IsNullOrEmpty(MotorUserGivenDateCode))
                        {
                            // Split() with no arguments splits on whitespace, so only the first
                            // word is kept; for example, "ABC12 rework" is stored as "ABC12".
                            _advancedDiagnostics.MotorUserGivenDateCode = MotorUserGivenDateCode.Split()[0];
                        }
                        _advancedDiagnostics.CustomerID = CustomerID;
                        _advancedDiagnostics.ControlGroup = ControlGroup;
                        _advancedDiagnostics.AdditionalComments = AdditionalComments;
                        _advancedDiagnostics.UserEnteredSerialNumber = UserEnteredSerialNumber;
                        _advancedDiagnostics.UserEnteredDateCode = UserEnteredDateCode;

                        // The chained assignment sets the view model flag and the diagnostics flag
                        // together, so the UI and the recorded motor agree.
                        _advancedDiagnostics.ReportUserEnteredSerialNumber = ReportUserEnteredSerialNumber = true;

                        // The cable result is stored both locally, for AddConnectionInfo, and on
                        // the diagnostics object, for the record.
                        _cableTestSuccess = _advancedDiagnostics.PassedCableTest = _advancedDiagnostics.RunCableTest(CommManager);

                        // UpdateTestStatus is called before RecordMotor so that the recorded
                        // comments read "could not determine motor type".
                        UpdateTestStatus(true, "FAILURE", "could not determine motor type");
                        // The motor is recorded as failed, with "not read" in place of a firmware
                        // version.
                        _advancedDiagnostics.RecordMotor(false, DiagnosticTestComments, "not read");
                        
                        return;
                    }

                    // Builds the diagnostics object for the detected type and keeps its UserMemory
                    // layout in _userMemory, which the 640-byte read below fills.
                    _advancedDiagnostics = _advancedDiagnosticsService.Get((ProductTypes)mpt, out _userMemory, CommManager);

                    // DetectConnectedMotor sets _cableQuestionAsked after asking itself, so the
                    // user is asked about the cable at most once per test. Declining ends the test
                    // without recording a motor.
                    if (!_cableQuestionAsked && !_advancedDiagnostics.ProceedWithCurrentCable(InteractivityService))
                    {
                        AppLogger.Log(LogTypes.Message, LogLevels.Normal, Resources.LOGGING_MODULE_NAME, "Motor test aborted.");
                        return;
                    }
                    
                    // Connectivity tests run for every type except those in
                    // UnsupportedConnectionTestMPTs. For those, the report still shows "Test not
                    // executed", because _connectionTestExecuted stays false.
                    if (!UnsupportedConnectionTestMPTs.Contains(mpt))
                    {
                        _connectionTestExecuted = true;
                        
                        // Both tests always run, one after the other, so the four combinations of
                        // results below can be told apart.
                        _optoTestSuccess = _advancedDiagnostics.RunOptoTest(CommManager);

                        _cableTestSuccess = _advancedDiagnostics.RunCableTest(CommManager);

                        // Opto failing with cable passing only warns and goes on to read memory.
                        // Both failing records the motor and stops. Opto passing with cable
                        // failing also warns and goes on. Both passing continues with no status
                        // change.
                        if (!_optoTestSuccess)
                        {
                            UpdateTestStatus(true, "FAILURE", "opto test");

                            // The status is already FAILURE with "opto test". This branch only
                            // explains why reading continues anyway.
                            if (_cableTestSuccess)
                            {
                                AppLogger.Log(LogTypes.Message, LogLevels.Warning, Resources.LOGGING_MODULE_NAME, "The cable test was successful, but the opto test failed. Continuing with memory data read from motor. Please know that this operation is not guaranteed to succeed.");
                            }
                            else
                            {
                                // This call overwrites the "opto test" comment, so the recorded
                                // comment names only the cable test.
                                UpdateTestStatus(true, "FAILURE", "cable test");

                                _advancedDiagnostics.MotorUserGivenIdentifier = MotorUserGivenIdentifier;
                                _advancedDiagnostics.CustomerID = CustomerID;
                                _advancedDiagnostics.AdditionalComments = AdditionalComments;
                                _advancedDiagnostics.ControlGroup = ControlGroup;
                                _advancedDiagnostics.UserEnteredSerialNumber = UserEnteredSerialNumber;
                                _advancedDiagnostics.UserEnteredDateCode = UserEnteredDateCode;

                                _advancedDiagnostics.ReportUserEnteredSerialNumber = ReportUserEnteredSerialNumber = true;

                                // DiagnosticTestFailure was just set by UpdateTestStatus, so the
                                // motor is recorded as failed.
                                _advancedDiagnostics.RecordMotor(!DiagnosticTestFailure, DiagnosticTestComments, "not read");

                                AppLogger.Log(LogTypes.Message, LogLevels.Warning, Resources.LOGGING_MODULE_NAME, "The connectivity test failed. The cable test failed.");
                                DisplayError("Connectivity Test Failed", "The opto and cable tests failed. If you suspect a connectivity issue, please check the connections and try again.");

                                return;
                            }
                        }
                        else if (!_cableTestSuccess)
                        {
                            // The test stays marked as failed, but the memory read still runs,
                            // which may give partial data in the report.
                            UpdateTestStatus(true, "FAILURE", "cable test");
                            AppLogger.Log(LogTypes.Message, LogLevels.Warning, Resources.LOGGING_MODULE_NAME, "The opto test was successful, but the cable test failed. Continuing with memory data read from motor. Please know that this operation is not guaranteed to succeed.");
                        }
                        else
                        {
                            // Both flags are already true from the tests above. Setting them again
                            // leaves the pass state explicit on this path.
                            _optoTestSuccess = true;
                            _cableTestSuccess = true;
                        }

                        AppLogger.Log(LogTypes.Message, LogLevels.Normal, Resources.LOGGING_MODULE_NAME, "The connectivity test was concluded. Preparing to read motor memory data...");
                    }
                    else
                    {
                        // The second call overwrites the first comment, so only "cable test"
                        // remains. DiagnosticTestFailure is set true even though the tests were
                        // skipped.
                        UpdateTestStatus(true, "Test Not Supported", "opto test");
                        UpdateTestStatus(true, "Test Not Supported", "cable test");
                        AppLogger.Log(LogTypes.Message, LogLevels.Warning, Resources.LOGGING_MODULE_NAME, "Connectivity test not supported by product. Preparing to read motor memory data...");
                    }

                    // Both the pass-through mode and the test mode are requested before the read.
                    // A fixed 200 ms pause then separates that command from the memory read.
                    CommManager.EnsurePasstruAndTestModeActive();
                    Thread.Sleep(200);

                    // Stays "not read" unless the firmware query succeeds. RecordMotor receives
                    // this value in every case.
                    string motorFirmwareVersion = "not read";
                    
                    // Reads 640 bytes starting at the layout's user-memory offset. The actual
                    // start offset comes back in offset and is passed to UpdateVEE.
                    if (CommManager.ReadUserMemory(out byte[] receivedBytes, out short offset, _userMemory.UserMemoryStartingOffsetLow, _userMemory.UserMemoryStartingOffsetHigh, 640))
                    {
                        // Loads the bytes into the UserMemory image, so the diagnostics object
                        // built next reads its fields from this motor.
                        _userMemory.UpdateVEE(receivedBytes, offset);

                        if (CommManager.GetMotorFirmwareVersion(out motorFirmwareVersion, true))
                        {
                            // MType slots are fixed by position: 0 is the type name, 1 the
                            // firmware version, 2 horsepower and 3 voltage. AddMotorType reads
                            // them back in that same order.
                            MType[1].MotorTypeValue = motorFirmwareVersion;
                            AppLogger.Log(LogTypes.Message, LogLevels.Normal, Resources.LOGGING_MODULE_NAME, "Motor data for all tests read from motor successfully.");
                        }
                        else
                        {
                            MType[1].MotorTypeValue = "not read";
                            AppLogger.Log(LogTypes.Message, LogLevels.Warning, Resources.LOGGING_MODULE_NAME, "Could not read motor firmware version.");
                        }

                        // This overload builds the diagnostics object from the freshly read
                        // memory. The user-entered values are therefore copied onto the new
                        // instance, since the earlier instance is replaced.
                        _advancedDiagnostics = _advancedDiagnosticsService.Get((ProductTypes)mpt, _userMemory, CommManager);

                        _advancedDiagnostics.MotorUserGivenIdentifier = MotorUserGivenIdentifier;
                        if (!string.IsNullOrEmpty(MotorUserGivenDateCode))
                        {
                            _advancedDiagnostics.MotorUserGivenDateCode = MotorUserGivenDateCode.Split()[0];
                        }
                        _advancedDiagnostics.CustomerID = CustomerID;
                        _advancedDiagnostics.ControlGroup = ControlGroup;
                        _advancedDiagnostics.AdditionalComments = AdditionalComments;
                        _advancedDiagnostics.UserEnteredSerialNumber = UserEnteredSerialNumber;
                        _advancedDiagnostics.UserEnteredDateCode = UserEnteredDateCode;

                        // The result of ReadSecondaryMemory is not checked. _faultsRead is set
                        // anyway, so AddMotorErrors shows the error values rather than "not read".
                        _advancedDiagnostics.ReadSecondaryMemory();
                        _faultsRead = true;

                        // The connectivity results are copied onto the new instance, so
                        // RecordMotor stores them with this motor.
                        _advancedDiagnostics.PassedOptoTest = _optoTestSuccess;
                        _advancedDiagnostics.PassedCableTest = _cableTestSuccess;

                        MType[2].MotorTypeValue = _advancedDiagnostics.Horsepower;
                        MType[3].MotorTypeValue = _advancedDiagnostics.MotorVoltage;
                        // Underscores in the enum name become spaces; for example, X_Twelve is
                        // shown as "X Twelve". DoRefreshMotorErrors compares MotorType against
                        // this same form.
                        MType[0].MotorTypeValue = ((ProductTypes) mpt).ToString().Replace('_', ' ');

                        MInfo[0].MotorInfoValue = _advancedDiagnostics.MotorSerialNumber;
                        MInfo[1].MotorInfoValue = _advancedDiagnostics.MotorManufacturingDate;
                        MInfo[2].MotorInfoValue = _advancedDiagnostics.IsMotorProgrammed;
                        // The programmed flag is set by a substring test on the display text, so
                        // any value that contains "Yes" counts as programmed.
                        IsMotorProgrammed = _advancedDiagnostics.IsMotorProgrammed.Contains("Yes");
                        MInfo[3].MotorInfoValue = _advancedDiagnostics.SupportedModes;
                        MInfo[4].MotorInfoValue = _advancedDiagnostics.MotorProgrammedBy;
                        MInfo[5].MotorInfoValue = _advancedDiagnostics.ToolVerLastProgrammedMotor;

                        // Both the view and the report use the internal or customer form of the
                        // trace, depending on the license.
                        ProductionTrace = _advancedDiagnostics.GetProductionTrace(IsInternalLicense);
                        MotorErrorData = _advancedDiagnostics.GetMotorErrors(IsInternalLicense);

                        // Fatal breadcrumbs fail the whole diagnostic, even when connectivity
                        // passed.
                        if (_advancedDiagnostics.FatalErrorsPresent)
                        {
                            UpdateTestStatus(true, "FAILURE", "motor errors");
                        }
                    }
                    else
                    {
                        // The motor is still recorded afterwards, at the end of the try block,
                        // with a failed status and whatever firmware version was read.
                        DisplayError("Could Not Read Motor Data", "Could not read data from motor's memory. Please check your connections and try again.");
                        AppLogger.Log(LogTypes.Message, LogLevels.Warning, Resources.LOGGING_MODULE_NAME, "Could not read the data from the connected motor's memory.");
                        UpdateTestStatus(true, "FAILURE", "could not read data from motor memory");
                    }

                    // Reached on every path that does not return early. The pass flag is the
                    // inverse of the final DiagnosticTestFailure, so any earlier failure call
                    // marks the motor as failed.
                    _advancedDiagnostics.RecordMotor(!DiagnosticTestFailure, DiagnosticTestComments, motorFirmwareVersion);
                }
                catch (Exception exc)
                {
                    // On an exception nothing is recorded, which the second log line tells the
                    // user.
                    AppLogger.Error(LogTypes.Exception, Resources.LOGGING_MODULE_NAME, "Ex: ", exc);
                    AppLogger.Log(LogTypes.Message, LogLevels.Warning, Resources.LOGGING_MODULE_NAME, "There was a problem encountered while trying to communicate with the motor. Please know that no data has been added to the aggregate report.");
                }
                finally
                {
                    // Set even after an exception, so the report commands become enabled after any
                    // attempt.
                    _testExecuted = true;
                    // Closed on every path, so the link never stays open between wizard steps.
                    CommManager.CloseCommunication();

                    // Skipped when DisplayError has already hidden the popup and cleared
                    // _popupDisplayed.
                    if (_popupDisplayed)
                    {
                        InteractivityService.HideNotification(_notificationID);
                        _popupDisplayed = false;
                    }
                }
            });
        }

        /// <summary>
        /// Saves the user-entered serial number, then the date code. Nothing happens unless a
        /// serial number was entered, so a date code typed on its own is not saved.
        /// </summary>
        private void OnUpdateUserControlInformation()
        {
            if (!string.IsNullOrWhiteSpace(UserEnteredSerialNumber))
            {
                Task.Run(() =>
                {
                    // The serial number update runs on a worker task and the caller blocks until
                    // it finishes. _advancedDiagnostics is replaced with a fresh Unknown-type
                    // instance before the update.
                    _advancedDiagnostics = _advancedDiagnosticsService.Get(ProductTypes.Unknown, out _, CommManager);
                    _advancedDiagnostics.UpdateUserSerialNumber(UserEnteredSerialNumber);
                }).Wait();

                if (!string.IsNullOrWhiteSpace(UserEnteredDateCode))
                {
                    // The date code update is started but not awaited, so this command can return
                    // before it finishes.
                    Task.Run(() =>
                    {
                        _advancedDiagnostics = _advancedDiagnosticsService.Get(ProductTypes.Unknown, out _, CommManager);
                        _advancedDiagnostics.UpdateUserDateCode(UserEnteredDateCode);
                    });
                }
            }
        }

        /// <summary>
        /// Refreshes the motor type step. This method, OnUpdateMotorInfo, OnRefreshProductionTrace
        /// and OnRefreshMotorBreadcrumbs all follow one pattern: show a notification, validate the
        /// motor, run one Do* step, then always hide the notification and close the link.
        /// </summary>
        private void OnUpdateMotorType()
        {
            Task.Run(() =>
            {
                try
                {
                    // _notificationID is shared by all commands. If two commands overlap, the
                    // later ID overwrites the earlier one, and only the later popup is hidden by
                    // its own finally.
                    _notificationID = InteractivityService.ShowNotification("Refreshing motor type information, please wait...");

                    // A failed check has already shown its own error, so the method only returns.
                    if (!AreMinimumRequirementsSatisfied(out int mpt))
                    {
                        return;
                    }

                    // The validated mpt is cast back to the enum for the Do* step.
                    DoUpdateMotorType((ProductTypes) mpt);
                }
                catch (Exception)
                {
                    AppLogger.Log(LogTypes.Message, LogLevels.Warning, Resources.LOGGING_MODULE_NAME, "There was a problem encountered while trying to obtain the motor type information.");
                }
                finally
                {
                    // Exceptions are logged without detail. _testExecuted still turns on, and the
                    // link still closes.
                    _testExecuted = true;
                    InteractivityService.HideNotification(_notificationID);
                    CommManager.CloseCommunication();
                }
            });
        }

        /// <summary>
        /// Refreshes the motor info step with the same notify, validate, run and close pattern as
        /// OnUpdateMotorType.
        /// </summary>
        private void OnUpdateMotorInfo()
        {
            Task.Run(() =>
            {
                try
                {
                    _notificationID = InteractivityService.ShowNotification("Refreshing motor information, please wait...");

                    if (!AreMinimumRequirementsSatisfied(out int mpt))
                    {
                        return;
                    }

                    DoUpdateMotorInfo((ProductTypes) mpt);
                }
                catch (Exception)
                {
                    AppLogger.Log(LogTypes.Message, LogLevels.Warning, Resources.LOGGING_MODULE_NAME, "There was a problem encountered while trying to obtain the motor information.");
                }
                finally
                {
                    _testExecuted = true;
                    InteractivityService.HideNotification(_notificationID);
                    CommManager.CloseCommunication();
                }
            });
        }

        /// <summary>
        /// Refreshes the production trace with the same pattern. DoRefreshProductionTrace leaves
        /// the trace unchanged if the memory read fails.
        /// </summary>
        private void OnRefreshProductionTrace()
        {
            Task.Run(() =>
            {
                try
                {
                    _notificationID = InteractivityService.ShowNotification("Refreshing production trace information, please wait...");

                    if (!AreMinimumRequirementsSatisfied(out int mpt))
                    {
                        return;
                    }

                    DoRefreshProductionTrace((ProductTypes) mpt);
                }
                catch (Exception)
                {
                    AppLogger.Log(LogTypes.Message, LogLevels.Warning, Resources.LOGGING_MODULE_NAME, "There was a problem encountered while trying to obtain the production trace.");
                }
                finally
                {
                    _testExecuted = true;
                    InteractivityService.HideNotification(_notificationID);
                    CommManager.CloseCommunication();
                }
            });
        }

        /// <summary>
        /// Refreshes the breadcrumbs with the same pattern. DoRefreshMotorErrors may open
        /// communication itself, and this finally closes it.
        /// </summary>
        private void OnRefreshMotorBreadcrumbs()
        {
            Task.Run(() =>
            {
                try
                {
                    _notificationID = InteractivityService.ShowNotification("Refreshing motor breadcrumbs, please wait...");

                    if (!AreMinimumRequirementsSatisfied(out int mpt))
                    {
                        return;
                    }

                    DoRefreshMotorErrors((ProductTypes) mpt);
                }
                catch (Exception)
                {
                    AppLogger.Log(LogTypes.Message, LogLevels.Warning, Resources.LOGGING_MODULE_NAME, "There was a problem encountered while trying to check and obtain the motor breadcrumbs information.");
                }
                finally
                {
                    _testExecuted = true;
                    InteractivityService.HideNotification(_notificationID);
                    CommManager.CloseCommunication();
                }
            });
        }

        /// <summary>
        /// Opens the breadcrumb help page with the shell's default handler. The page is looked up
        /// in the folder that holds the application assembly.
        /// </summary>
        private void OnExplainMotorBreadcrumbs()
        {
            try
            {
                // Path.GetDirectoryName strips the assembly file name, so the HTML file must be
                // shipped next to the executable.
                var filePath = Path.Combine(Path.GetDirectoryName(Application.ResourceAssembly.Location), BreadcrumbsExplainedFilename);
                Process.Start(filePath);
            }
            catch (Exception exc)
            {
                // A missing file or handler is only logged, so the user sees nothing in the UI.
                AppLogger.Error(LogTypes.Exception, Resources.LOGGING_MODULE_NAME, "Ex: " + exc.Message, exc);
            }
        }

        /// <summary>
        /// Runs the connected motor in product mode.
        /// </summary>
        private void OnRunMotorProductMode()
        {
            Task.Run(() =>
            {
                try
                {
                    // Refuses a second run while one is active, so a run must be stopped before
                    // another starts.
                    if (IsMotorInRunMode)
                    {
                        AppLogger.Log(LogTypes.Message, LogLevels.Normal, Resources.LOGGING_MODULE_NAME, "The motor is already running.");
                        return;
                    }

                    // The notification shown here is hidden in the finally block. It is also
                    // hidden early on the failure path below.
                    _notificationID = InteractivityService.ShowNotification("Checking motor type, please wait...");

                    // On failure the link is closed here, because DoRunMotor, whose finally
                    // normally closes it, is never reached.
                    if (!AreMinimumRequirementsSatisfied(out int mpt))
                    {
                        InteractivityService.HideNotification(_notificationID);
                        CommManager.CloseCommunication();
                        return;
                    }

                    // Arms the shared stop counter at 1, so the stop that follows this run passes
                    // OnStopMotor's guard.
                    Interlocked.Exchange(ref _runMotorCounter, 1);

                    // The link is left open on success so the motor keeps running until
                    // OnStopMotor. DoRunMotor closes it itself when the run fails.
                    DoRunMotor((ProductTypes) mpt);
                }
                finally
                {
                    // There is no catch block, so an exception from DoRunMotor ends the task,
                    // after the notification is hidden.
                    _testExecuted = true;
                    InteractivityService.HideNotification(_notificationID);
                }
            });
        }

        /// <summary>
        /// Runs the connected motor in test mode.
        /// </summary>
        private void OnRunMotorTestMode()
        {
            Task.Run(() =>
            {
                try
                {
                    if (IsMotorInRunMode)
                    {
                        AppLogger.Log(LogTypes.Message, LogLevels.Normal, Resources.LOGGING_MODULE_NAME, "The motor is already running.");
                        return;
                    }

                    _notificationID = InteractivityService.ShowNotification("Please wait...");

                    // The serial number is refreshed only when an earlier step created a
                    // diagnostics instance. This method never creates one itself.
                    _advancedDiagnostics?.RefreshSerialNumber(CommManager);

                    // The counter is armed before the torque test starts, so a stop is accepted
                    // even if starting fails.
                    Interlocked.Exchange(ref _runMotorCounter, 1);

                    // The test-mode run is a torque test with no set direction. Its result
                    // directly becomes the running flag.
                    IsMotorInRunMode = CommManager.RunTorqueTest(RotationDirection.NotSupported, 50, null);

                    // A false result without an exception is treated like the exception path,
                    // except that no test is recorded here.
                    if (!IsMotorInRunMode)
                    {
                        AppLogger.Log(LogTypes.Message, LogLevels.Warning, Resources.LOGGING_MODULE_NAME, "Could not command the motor to run in test mode.");
                        DisplayError("Motor Run Error", "Could not command the motor the motor to run. Please check the Output Window to determine whether additional details could be provided.");

                        // A failed test-mode run fails the diagnostic only when product mode has
                        // not already run successfully.
                        Tuple<MotorTestType, bool> result = _motorRunStatus.FirstOrDefault(x => x.Item1.Equals(MotorTestType.ProductMode));
                        if ((result == null) || !result.Item2)
                        {
                            UpdateTestStatus(true, "FAILURE", "could not command motor to run in test mode");
                        }
                    }
                }
                catch (TorqueTestException exc)
                {
                    // The run command threw, so the failure is both logged in detail and shown to
                    // the user.
                    AppLogger.Error(LogTypes.Exception, Resources.LOGGING_MODULE_NAME, "Could not command the motor to run in test mode.", exc);
                    AppLogger.Log(LogTypes.Message, LogLevels.Warning, Resources.LOGGING_MODULE_NAME, "Could not command the motor to run in test mode.");
                    DisplayError("Motor Run Error", "Could not command the motor the motor to run in test mode. Please check the Output Window to determine whether additional details could be provided.");

                    Tuple<MotorTestType, bool> result = _motorRunStatus.FirstOrDefault(x => x.Item1.Equals(MotorTestType.ProductMode));
                    if ((result == null) || !result.Item2)
                    {
                        // Marks the diagnostic as failed only when there is no successful
                        // product-mode run. The UpdateTestStatus call below then sets the failure
                        // flag true in either case.
                        DiagnosticTestFailure = true;
                    }

                    // UpdateTestStatus always sets DiagnosticTestFailure to true, so the test
                    // recorded next always carries a failed overall status.
                    UpdateTestStatus(true, "FAILURE", "user confirmed motor did not run");
                    // The mode comes from IsProductModeRunActive, not from the fact that this is
                    // the test-mode command, so the record follows whichever mode the view last
                    // marked as active.
                    _advancedDiagnostics?.RecordTest(IsProductModeRunActive ? MotorTestType.ProductMode : MotorTestType.TestMode, false, !DiagnosticTestFailure, DiagnosticTestComments);
                }
                finally
                {
                    _testExecuted = true;
                    InteractivityService.HideNotification(_notificationID);
                }
            });
        }

        /// <summary>
        /// Commands the running motor to stop.
        /// </summary>
        private void OnStopMotor()
        {
            // The counter is static, so all instances share it. Each stop decrements it, and stops
            // are ignored only once it drops below -1. Starting from 1 after a run: the first stop
            // goes to 0, the second to -1, the third to -2, and the fourth is ignored.
            if (Interlocked.Read(ref _runMotorCounter) < -1)
            {
                return;
            }

            // The decrement happens before the stop command, so a stop that throws still uses up
            // its turn.
            Interlocked.Decrement(ref _runMotorCounter);
            try
            {
                // Product mode is stopped through StopMotorFromRunning. Test mode is stopped by
                // ending the torque test that OnRunMotorTestMode started.
                if (IsProductModeRunActive)
                {
                    CommManager.StopMotorFromRunning(false);
                }
                else
                {
                    CommManager.EndTorqueTest();
                }
            }
            finally
            {
                // The running flag is cleared even if the stop command throws, so the UI always
                // allows a new run afterwards.
                IsMotorInRunMode = false;
                AppLogger.Log(LogTypes.Message, LogLevels.Normal, Resources.LOGGING_MODULE_NAME, "The motor was commanded to stop.");
            }
        }

        /// <summary>
        /// Handles the event that the user confirms motor is running.
        /// </summary>
        private void OnUserConfirmMotorRunning()
        {
            // Records a passing run for the active mode before stopping, together with the current
            // overall pass state and comments.
            _advancedDiagnostics?.RecordTest(IsProductModeRunActive ? MotorTestType.ProductMode : MotorTestType.TestMode, true, !DiagnosticTestFailure, DiagnosticTestComments);
            // Stores the mode's result in _motorRunStatus, which AddMotorRun and the failure
            // checks read.
            UpdateMotorStatus(true);
            // Stops the motor only after the confirmation is recorded.
            OnStopMotor();
        }

        /// <summary>
        /// Handles the event that the user confirms motor is NOT running.
        /// </summary>
        private void OnUserConfirmMotorNotRunning()
        {
            // Product mode's earlier result is checked first. A missing entry counts the same as a
            // failure.
            Tuple<MotorTestType, bool> result = _motorRunStatus.FirstOrDefault(x => x.Item1.Equals(MotorTestType.ProductMode));
            if ((result == null) || !result.Item2)
            {
                DiagnosticTestFailure = true;
            }

            // This always sets DiagnosticTestFailure to true, so the recorded test below always
            // carries a failed overall status.
            UpdateTestStatus(true, "FAILURE", "user confirmed motor did not run");
            // The test is recorded as not run, for whichever mode is currently active.
            _advancedDiagnostics?.RecordTest(IsProductModeRunActive ? MotorTestType.ProductMode : MotorTestType.TestMode, false, !DiagnosticTestFailure, DiagnosticTestComments);
            AppLogger.Log(LogTypes.Message, LogLevels.Warning, Resources.LOGGING_MODULE_NAME, "The user confirmed that the motor did not run.");
            // Stores the negative result for the active mode, then stops the motor.
            UpdateMotorStatus(false);
            OnStopMotor();
        }

        /// <summary>
        /// Update the test run status.
        /// </summary>
        /// <param name="testSuccessful">Test success or not.</param>
        private void UpdateMotorStatus(bool testSuccessful)
        {
            // Keeps at most one entry per mode. Any earlier entry for the active mode is removed
            // before the new one is added.
            Tuple<MotorTestType, bool> result = _motorRunStatus.FirstOrDefault(x => x.Item1.Equals((IsProductModeRunActive ? MotorTestType.ProductMode : MotorTestType.TestMode)));
            if (result != null)
            {
                _motorRunStatus.Remove(result);
            }

            // The new entry goes to the end, which is where AddMotorRun's LastOrDefault looks.
            _motorRunStatus.Add(new Tuple<MotorTestType, bool>(IsProductModeRunActive ? MotorTestType.ProductMode : MotorTestType.TestMode, testSuccessful));
        }

        /// <summary>
        /// Called to generate both aggregate and individual reports once both have successfully returned from the motor
        /// </summary>
        private void OnGenerateOutput()
        {
            Task.Run(() =>
            {
                // -1 marks that no notification is shown, so the finally block can tell whether
                // there is one to hide.
                _notificationID = -1;
                // "failed" actually tracks whether communication was opened. It is set just after
                // a successful open, so the finally block closes the link only then.
                bool failed = false;

                try
                {
                    // The link is opened before querying the product type. If opening fails, an
                    // error is shown and nothing is published.
                    if (!CommManager.OpenCommunication())
                    {
                        AppLogger.Log(LogTypes.Message, LogLevels.Warning, "Output Motor Memory", "Could not establish communication with the motor.");
                        InteractivityService.ErrorDialog("Could not output motor memory data. Could not establish communication with the motor.", "Output Motor Memory Failure");

                        return;
                    }

                    failed = true;
                    _notificationID = InteractivityService.ShowNotification(CommonResource.Msg_GeneratingMemoryOutput);

                    // One retry is made before giving up. Two Unknown results in a row end the
                    // command with an error dialog.
                    ProductTypes motorProduct = CommManager.GetMotorProductType(false);

                    if (motorProduct == ProductTypes.Unknown)
                    {
                        motorProduct = CommManager.GetMotorProductType(false);

                        if (motorProduct == ProductTypes.Unknown)
                        {
                            // The notification is hidden here and the ID reset to -1, so the
                            // finally block does not hide it a second time.
                            InteractivityService.HideNotification(_notificationID);
                            _notificationID = -1;

                            AppLogger.Log(LogTypes.Message, LogLevels.Warning, "Output Motor Memory", "Could not determine the motor product type. Is there a motor connected?");

                            string errorMsg = $"Could not output motor memory data. Could not determine the motor product type.{Environment.NewLine}{Environment.NewLine}Please check the motor connection and try again.";
                            InteractivityService.ErrorDialog(errorMsg, "Output Motor Memory Failure");

                            return;
                        }
                    }

                    // The initial values are sentinels, passed by ref so that RequestMemoryMapType
                    // can overwrite them. Its return value is ignored, so a failed request
                    // publishes the sentinels.
                    int primaryMemoryType = -1;
                    byte secondaryMemoryType = 255;

                    CommManager.RequestMemoryMapType(ref primaryMemoryType, ref secondaryMemoryType);

                    var version = AssemblyHelper.GetAdjustedVersion();

                    // The event asks another module to write the motor memory as HTML. It also
                    // carries the current notification ID, so that module can manage the popup.
                    OutputMotorMemoryEventArgs args = new OutputMotorMemoryEventArgs
                    {
                        MotorProductType = motorProduct,
                        Medium = OutputMotorMemoryMedium.Html,
                        MessageTitle = string.Format("Advanced Diagnostics Results - ENR∙G∙RITER™ version {0}.{1}.{2}.{3}", version.Major, version.Minor, version.Build, version.Revision),
                        NotificationID = _notificationID,
                        PrimaryMemoryType = primaryMemoryType,
                        SecondaryMemoryType = secondaryMemoryType
                    };

                    // A PDF of the individual report is attached only when at least one section is
                    // selected. Report errors are logged and the memory output is still published,
                    // without the attachment.
                    if (IncludeConnInfoInReport || IncludeMotorTypeInReport || IncludeMotorInfoInReport || IncludeProductionTraceInReport || IncludeErrorsInfoInReport || IncludeMotorRunInReport)
                    {
                        try
                        {
                            Telerik.Reporting.InstanceReportSource instanceReportSource = GetInstanceReportSource(IsInternalLicense);

                            // The file name is fixed, so each generation overwrites the previous
                            // PDF in the temp folder.
                            string tempPath = Path.Combine(Path.GetTempPath(), "advanced-diagnostic-report.pdf");
                            ReportingService.Save(instanceReportSource, tempPath);

                            args.Files = new List<string> { tempPath };
                        }
                        catch (Exception exc)
                        {
                            AppLogger.Error(LogTypes.Exception, Resources.LOGGING_MODULE_NAME, "Exception encountered during adv report generation.", exc);
                        }
                    }
                    
                    // The log entry is tagged with the Exception log type even though it is
                    // informational.
                    AppLogger.Info(LogTypes.Exception, Resources.LOGGING_MODULE_NAME, "Triggered request for mem generation.");
                    // Publishing comes last, so the PDF is already on disk when a handler reads
                    // args.Files.
                    CommService.PublishEvent<OutputMotorMemoryEvent, OutputMotorMemoryEventArgs>(args);
                    // The ID is read back after publishing, so a handler can change it. If it sets
                    // -1, the finally block does not hide anything.
                    _notificationID = args.NotificationID;
                }
                finally
                {
                    // Closes the link only if it was opened above, which also covers the early
                    // return when the type is Unknown.
                    if (failed)
                    {
                        CommManager.CloseCommunication();
                    }

                    if (_notificationID != -1)
                    {
                        InteractivityService.HideNotification(_notificationID);
                    }
                }
            });
        }

        /// <summary>
        /// Shows the individual report in the form chosen by the license: internal for internal or
        /// lab licenses, customer otherwise.
        /// </summary>
        private void OnViewIndividualReport()
        {
            if (IsReportEmpty())
            {
                return;
            }

            // The report source is built outside the try block, so an exception while assembling
            // the sections is not caught here.
            InstanceReportSource instanceReportSource = GetInstanceReportSource(IsInternalLicense);
            
            try
            {
                ReportingService.ShowReport(instanceReportSource);
            }
            catch (Exception exc)
            {
                InteractivityService.ErrorDialog("There was a problem generating the report. Please see Output Window for additional details.", "Could Not Generate Report");
                AppLogger.Error(LogTypes.Message, Resources.LOGGING_MODULE_NAME, "Error generating report.", exc);
            }
        }

        /// <summary>
        /// Always shows the customer form, by passing false for the internal flag, even on an
        /// internal license.
        /// </summary>
        private void OnViewCustomerIndividualReport()
        {
            if (IsReportEmpty())
            {
                return;
            }

            InstanceReportSource instanceReportSource = GetInstanceReportSource(false);

            try
            {
                ReportingService.ShowReport(instanceReportSource);
            }
            catch (Exception exc)
            {
                InteractivityService.ErrorDialog("There was a problem generating the report. Please see Output Window for additional details.", "Could Not Generate Report");
                AppLogger.Error(LogTypes.Message, Resources.LOGGING_MODULE_NAME, "Error generating report.", exc);
            }
        }

        /// <summary>
        /// Returns true and warns the user when all six section check boxes are cleared. The caller
        /// then shows no report.
        /// </summary>
        private bool IsReportEmpty()
        {
            if (!IncludeConnInfoInReport && !IncludeMotorTypeInReport && !IncludeMotorInfoInReport && !IncludeProductionTraceInReport && !IncludeErrorsInfoInReport && !IncludeMotorRunInReport)
            {
                RadMessageBox.Show($"There is nothing to be included in the report. Please close this dialog and use 'Back' button on wizard to select information to be included in report.", "Nothing to be Included in Report", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Opens the aggregate reports folder with the shell. Any failure, such as a missing
        /// folder, is ignored without a message.
        /// </summary>
        private void OnViewAggregateReportFolder()
        {
            try
            {
                Process.Start(FilePaths.AdvancedDiagnosticReportsFolder);
            }
            catch (Exception)
            {
            }
        }
        
        /// <summary>
        /// Gets an instance of the <see cref="Telerik.Reporting.InstanceReportSource"/>.
        /// </summary>
        private InstanceReportSource GetInstanceReportSource(bool forInternalLicense)
        {
            // Builds a new report model on every call, so each report reflects the state of the
            // fields at that moment.
            InstanceReportSource instanceReportSource = new InstanceReportSource();

            // The report pulls its data by calling GetReportModel on
            // AdvancedDiagnosticsReportModel, with the model built here passed as the
            // "reportModel" parameter.
            ObjectDataSource objectDataSource = new ObjectDataSource
            {
                DataSource = typeof(AdvancedDiagnosticsReportModel),
                DataMember = "GetReportModel"
            };

            // The model is stored in a field, and each Add* method appends its section to that
            // shared instance.
            _advancedDiagnosticsReportModel = new AdvancedDiagnosticsReportModel();
            _advancedDiagnosticsReportModel.DiagnosticDetailsList = new List<AdvancedDiagnosticsDetailsTable>();

            // The executive summary is always first and does not depend on the check boxes. The
            // other sections follow in wizard order.
            AddExecutiveSummary();

            if (IncludeConnInfoInReport)
            {
                AddConnectionInfo();
            }

            if (IncludeMotorTypeInReport)
            {
                AddMotorType();
            }

            if (IncludeMotorInfoInReport)
            {
                AddMotorInfo();
            }

            if (IncludeProductionTraceInReport)
            {
                // The internal flag is passed through, so one method serves both the internal
                // report and the customer report.
                AddProductionTrace(forInternalLicense);
            }

            if (IncludeErrorsInfoInReport)
            {
                AddMotorErrors(forInternalLicense);
            }

            if (IncludeMotorRunInReport)
            {
                AddMotorRun();
            }

            // The parameter name has to match the reportModel parameter that GetReportModel
            // expects.
            objectDataSource.Parameters.Add(new ObjectDataSourceParameter("reportModel", typeof(AdvancedDiagnosticsReportModel), _advancedDiagnosticsReportModel));

            AdvancedDiagnosticReport advancedDiagnosticReport = new AdvancedDiagnosticReport
            {
                DataSource = objectDataSource
            };

            instanceReportSource.ReportDocument = advancedDiagnosticReport;

            return instanceReportSource;
        }

        /// <summary>
        /// Adds the executive summary.
        /// </summary>
        private void AddExecutiveSummary()
        {
            // Builds the summary as two columns, Item and Description. The rows are placed by
            // index, and because an index past the end appends the row, the final order depends on
            // which optional rows exist.
            AdvancedDiagnosticsDetailsTable tableModel = new AdvancedDiagnosticsDetailsTable();

            DataTable dataTables = new DataTable();
            DataColumn dataColumn = new DataColumn("Item");

            DataRow newRow = dataTables.NewRow();
            dataTables.Columns.Add(dataColumn);
            dataTables.Columns.Add(new DataColumn("Description"));

            newRow[0] = "User-assigned motor ID:";
            // An empty or null identifier is shown as "none entered".
            newRow[1] = !string.IsNullOrEmpty(MotorUserGivenIdentifier) ? MotorUserGivenIdentifier : "none entered";
            dataTables.Rows.InsertAt(newRow, 0);

            newRow = dataTables.NewRow();
            newRow[0] = "Overall Motor Test:";
            // Reflects the latest DiagnosticTestFailure, so a failure in any step shows FAIL.
            newRow[1] = DiagnosticTestFailure ? "FAIL" : "PASS";
            dataTables.Rows.InsertAt(newRow, 1);

            newRow = dataTables.NewRow();
            newRow[0] = "Note:";
            newRow[1] = DiagnosticTestComments;
            dataTables.Rows.InsertAt(newRow, 2);

            newRow = dataTables.NewRow();
            newRow[0] = "Customer ID:";
            newRow[1] = CustomerID;
            dataTables.Rows.InsertAt(newRow, 3);

            newRow = dataTables.NewRow();
            newRow[0] = "Control Group:";
            newRow[1] = ControlGroup;
            dataTables.Rows.InsertAt(newRow, 4);

            // With this flag set, the user serial is placed at index 4 and the date at index 5,
            // both ahead of Control Group. The order becomes ID, Overall, Note, Customer, Serial,
            // Date, Control Group.
            if (ReportUserEnteredSerialNumber)
            {
                newRow = dataTables.NewRow();
                newRow[0] = "User Entered Serial Number:";
                newRow[1] = UserEnteredSerialNumber;
                dataTables.Rows.InsertAt(newRow, 4);

                newRow = dataTables.NewRow();
                newRow[0] = "User Entered Date Code:";
                newRow[1] = UserEnteredDateCode;
                dataTables.Rows.InsertAt(newRow, 5);
            }

            // With the user rows present, index 6 puts Additional Comments just before Control
            // Group. Without them there are only five rows, so index 6 appends it after Control
            // Group.
            newRow = dataTables.NewRow();
            newRow[0] = "Additional Comments:";
            newRow[1] = AdditionalComments;
            dataTables.Rows.InsertAt(newRow, 6);

            // Also inserted at index 6. With the user rows it lands before Additional Comments;
            // without them, six rows exist, so it is appended last.
            if (!string.IsNullOrEmpty(MotorUserGivenDateCode))
            {
                newRow = dataTables.NewRow();
                newRow[0] = "User input date code:";
                // The check is already made by the enclosing if, so in practice the "N/A" branch
                // is never taken. Only the first word of the date code is shown.
                newRow[1] = (!string.IsNullOrEmpty(MotorUserGivenDateCode)) ? MotorUserGivenDateCode.Split()[0] : "N/A";
                dataTables.Rows.InsertAt(newRow, 6);
            }

            tableModel.GroupHeaderName = "Executive Summary";
            tableModel.AdvancedDiagnosticsDetails = dataTables.AsDataView();

            // Every section overwrites DataView with its own table, so after a full build it holds
            // the last section added. The full set of sections lives in DiagnosticDetailsList.
            _advancedDiagnosticsReportModel.DataView = dataTables.AsDataView();
            _advancedDiagnosticsReportModel.DiagnosticDetailsList.Add(tableModel);
        }

        /// <summary>
        /// Adds the connection information.
        /// </summary>
        private void AddConnectionInfo()
        {
            AdvancedDiagnosticsDetailsTable tableModel = new AdvancedDiagnosticsDetailsTable();

            DataTable dataTables = new DataTable();
            DataColumn dataColumn = new DataColumn("Item");

            DataRow newRow = dataTables.NewRow();
            dataTables.Columns.Add(dataColumn);
            dataTables.Columns.Add(new DataColumn("Description"));

            newRow[0] = "Opto Test Success:";
            // Shows "Test not executed" unless a connectivity test actually ran the opto and cable
            // tests; otherwise Yes or No.
            newRow[1] = !_connectionTestExecuted ? "Test not executed" : (_optoTestSuccess ? "Yes" : "No");
            dataTables.Rows.InsertAt(newRow, 0);

            newRow = dataTables.NewRow();
            newRow[0] = "Cable Test Success:";
            newRow[1] = !_connectionTestExecuted ? "Test not executed" : (_cableTestSuccess ? "Yes" : "No");
            dataTables.Rows.InsertAt(newRow, 1);

            tableModel.GroupHeaderName = "Connectivity Info";
            tableModel.AdvancedDiagnosticsDetails = dataTables.AsDataView();

            _advancedDiagnosticsReportModel.DataView = dataTables.AsDataView();
            _advancedDiagnosticsReportModel.DiagnosticDetailsList.Add(tableModel);
        }

        /// <summary>
        /// Adds the motor type.
        /// </summary>
        private void AddMotorType()
        {
            AdvancedDiagnosticsDetailsTable tableModel = new AdvancedDiagnosticsDetailsTable();

            DataTable dataTables = new DataTable();
            DataColumn dataColumn = new DataColumn("Item");

            DataRow newRow = dataTables.NewRow();
            dataTables.Columns.Add(dataColumn);
            dataTables.Columns.Add(new DataColumn("Description"));

            // Copies the four fixed MType slots in order: type name, firmware, horsepower,
            // voltage. Values not yet read show whatever MotorType.GetMotorTypeInfo gave as
            // defaults.
            newRow[0] = MType[0].MotorTypeName;
            newRow[1] = MType[0].MotorTypeValue;
            dataTables.Rows.InsertAt(newRow, 0);

            newRow = dataTables.NewRow();
            newRow[0] = MType[1].MotorTypeName;
            newRow[1] = MType[1].MotorTypeValue;
            dataTables.Rows.InsertAt(newRow, 1);

            newRow = dataTables.NewRow();
            newRow[0] = MType[2].MotorTypeName;
            newRow[1] = MType[2].MotorTypeValue;
            dataTables.Rows.InsertAt(newRow, 2);

            newRow = dataTables.NewRow();
            newRow[0] = MType[3].MotorTypeName;
            newRow[1] = MType[3].MotorTypeValue;
            dataTables.Rows.InsertAt(newRow, 3);

            tableModel.GroupHeaderName = "Motor Type";
            tableModel.AdvancedDiagnosticsDetails = dataTables.AsDataView();

            _advancedDiagnosticsReportModel.DataView = dataTables.AsDataView();
            _advancedDiagnosticsReportModel.DiagnosticDetailsList.Add(tableModel);
        }

        /// <summary>
        /// Adds the motor information.
        /// </summary>
        private void AddMotorInfo()
        {
            AdvancedDiagnosticsDetailsTable tableModel = new AdvancedDiagnosticsDetailsTable();

            DataColumn dataColumn = new DataColumn("Item");

            DataTable dataTables = new DataTable();
            dataTables.Columns.Add(dataColumn);
            dataTables.Columns.Add(new DataColumn("Description"));

            tableModel.GroupHeaderName = "Motor Info";

            // The optional user rows come first, added at Rows.Count so that they append in order.
            if (!string.IsNullOrEmpty(MotorUserGivenIdentifier))
            {
                DataRow newRow = dataTables.NewRow();
                newRow[0] = "User-assigned ID:";
                newRow[1] = MotorUserGivenIdentifier;
                dataTables.Rows.InsertAt(newRow, dataTables.Rows.Count);
            }

            // Only the first word of the user's date code is shown, matching what was sent to the
            // diagnostics object.
            if (!string.IsNullOrEmpty(MotorUserGivenDateCode))
            {
                DataRow newRow = dataTables.NewRow();
                newRow[0] = "User input date code:";
                newRow[1] = MotorUserGivenDateCode.Split()[0];
                dataTables.Rows.InsertAt(newRow, dataTables.Rows.Count);
            }

            // Every MInfo entry is added, including ones never read, so the section always lists
            // all motor info fields.
            foreach (MotorInformation motorInformation in MInfo)
            {
                DataRow newRow = dataTables.NewRow();
                newRow[0] = motorInformation.MotorInfoName;
                newRow[1] = motorInformation.MotorInfoValue;
                dataTables.Rows.InsertAt(newRow, dataTables.Rows.Count);
            }

            tableModel.AdvancedDiagnosticsDetails = dataTables.AsDataView();

            _advancedDiagnosticsReportModel.DataView = dataTables.AsDataView();
            _advancedDiagnosticsReportModel.DiagnosticDetailsList.Add(tableModel);
        }

        /// <summary>
        /// Adds the production trace.
        /// </summary>
        private void AddProductionTrace(bool forInternalLicense)
        {
            // The section is left out when no diagnostics instance exists or the trace is null. An
            // empty trace still produces a section header with no rows.
            if (_advancedDiagnostics == null || ProductionTrace == null)
            {
                return;
            }

            AdvancedDiagnosticsDetailsTable tableModel = new AdvancedDiagnosticsDetailsTable();
            DataTable dataTables = new DataTable();
            DataColumn dataColumn = new DataColumn("Production Trace Data");
            dataTables.Columns.Add(dataColumn);

            tableModel.GroupHeaderName = "Production Trace";

            // The trace is fetched again in the requested form, not taken from ProductionTrace.
            // This lets the customer report drop internal content even when the view shows the
            // internal form.
            if (ProductionTrace.Length > 0)
            {
                // Splits into lines and drops empty ones; for example, "A\r\n\r\nB" gives two
                // rows, A and B.
                string[] productionTrace = _advancedDiagnostics.GetProductionTrace(forInternalLicense).Split(new string[] { Environment.NewLine }, System.StringSplitOptions.RemoveEmptyEntries);
                foreach (string line in productionTrace)
                {
                    DataRow newRow = dataTables.NewRow();
                    // A line break is added back to each row, so the report keeps one line per
                    // row.
                    newRow[0] = line + Environment.NewLine;
                    dataTables.Rows.InsertAt(newRow, dataTables.Rows.Count);
                }
            }

            tableModel.AdvancedDiagnosticsDetails = dataTables.AsDataView();

            _advancedDiagnosticsReportModel.DataView = dataTables.AsDataView();
            _advancedDiagnosticsReportModel.DiagnosticDetailsList.Add(tableModel);
        }

        /// <summary>
        /// Adds the motor error.
        /// </summary>
        private void AddMotorErrors(bool forInternalLicense)
        {
            // The section is left out entirely when no diagnostics instance exists, or when it
            // returns no error view.
            if (_advancedDiagnostics == null)
            {
                return;
            }

            DataView motorErrorsDataView = _advancedDiagnostics.GetMotorErrors(forInternalLicense);

            if (motorErrorsDataView == null)
            {
                return;
            }

            AdvancedDiagnosticsDetailsTable tableModel = new AdvancedDiagnosticsDetailsTable();
            DataTable dataTables = new DataTable();
            DataColumn dataColumn = new DataColumn("Item");
            dataTables.Columns.Add(dataColumn);
            dataTables.Columns.Add(new DataColumn("Value"));

            tableModel.GroupHeaderName = "Motor Breadcrumbs";

            // A single-row result is shown as one "Errors:" row with its first column, rather than
            // as a name and value pair.
            if (motorErrorsDataView.Count == 1)
            {
                DataRow newRow = dataTables.NewRow();
                newRow[0] = "Errors:";
                newRow[1] = motorErrorsDataView[0][0];
                dataTables.Rows.InsertAt(newRow, dataTables.Rows.Count);
            }
            else
            {
                // Multi-row results are copied row by row: the name comes from the first column
                // and the value from the second.
                foreach (DataRowView rowView in motorErrorsDataView)
                {
                    DataRow newRow = dataTables.NewRow();
                    newRow[0] = rowView[0];
                    // Until the faults are read, the values are replaced with "not read", so the
                    // defaults are not shown as real readings.
                    newRow[1] = _faultsRead ? rowView[1] : "not read";
                    dataTables.Rows.InsertAt(newRow, dataTables.Rows.Count);
                }
            }

            tableModel.AdvancedDiagnosticsDetails = dataTables.AsDataView();

            _advancedDiagnosticsReportModel.DataView = dataTables.AsDataView();
            _advancedDiagnosticsReportModel.DiagnosticDetailsList.Add(tableModel);
        }

        /// <summary>
        /// Adds the motor run.
        /// </summary>
        private void AddMotorRun()
        {
            AdvancedDiagnosticsDetailsTable tableModel = new AdvancedDiagnosticsDetailsTable();
            DataTable dataTables = new DataTable();
            DataColumn dataColumn = new DataColumn("Item");
            dataTables.Columns.Add(dataColumn);
            dataTables.Columns.Add(new DataColumn("Value"));

            tableModel.GroupHeaderName = "Motor Run";

            DataRow newRow = dataTables.NewRow();
            newRow[0] = "Product Mode Run Successful:";
            // LastOrDefault picks the newest entry. UpdateMotorStatus keeps at most one per mode,
            // so this is that mode's current result.
            Tuple<MotorTestType, bool> result = _motorRunStatus.LastOrDefault(x => x.Item1.Equals(MotorTestType.ProductMode));
            if (result != null)
            {
                newRow[1] = result.Item2 ? "Yes" : "No";
            }
            else
            {
                // No entry means the user never confirmed a run in this mode since the last
                // connectivity test cleared the list.
                newRow[1] = "Not tested";
            }
            dataTables.Rows.InsertAt(newRow, dataTables.Rows.Count);

            newRow = dataTables.NewRow();
            newRow[0] = "Test Mode Run Successful:";
            result = _motorRunStatus.LastOrDefault(x => x.Item1.Equals(MotorTestType.TestMode));
            if (result != null)
            {
                newRow[1] = result.Item2 ? "Yes" : "No";
            }
            else
            {
                newRow[1] = "Not tested";
            }
            dataTables.Rows.InsertAt(newRow, dataTables.Rows.Count);

            tableModel.AdvancedDiagnosticsDetails = dataTables.AsDataView();

            _advancedDiagnosticsReportModel.DataView = dataTables.AsDataView();
            _advancedDiagnosticsReportModel.DiagnosticDetailsList.Add(tableModel);
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Displays a motor type selection dialog window.
        /// </summary>
        private ProductTypes DisplayMotorSelectionDialog()
        {
            // The license's product list is copied once, then checked against a fixed list of
            // selectable types.
            List<ProductTypes> supportedProducts = LicenseProvider.SupportedProducts.ToList();
            List<MotorTypeModel> availableMotors = new List<MotorTypeModel>();

            // Only licensed types from this fixed set are offered, in this fixed order. Products
            // outside the set can never be picked here.
            if (supportedProducts.Contains(ProductTypes.X_Twelve))
            {
                availableMotors.Add(new MotorTypeModel { Name = ProductTypes.X_Twelve.GetAttribute<FriendlyNameAttribute>().Name, Value = ProductTypes.X_Twelve });
            }

            if (supportedProducts.Contains(ProductTypes.X_Twelve_Plus))
            {
                availableMotors.Add(new MotorTypeModel { Name = ProductTypes.X_Twelve_Plus.GetAttribute<FriendlyNameAttribute>().Name, Value = ProductTypes.X_Twelve_Plus });
            }

            if (supportedProducts.Contains(ProductTypes.Gensets))
            {
                availableMotors.Add(new MotorTypeModel { Name = ProductTypes.Gensets.GetAttribute<FriendlyNameAttribute>().Name, Value = ProductTypes.Gensets });
            }

            if (supportedProducts.Contains(ProductTypes.X_Live))
            {
                availableMotors.Add(new MotorTypeModel { Name = ProductTypes.X_Live.GetAttribute<FriendlyNameAttribute>().Name, Value = ProductTypes.X_Live });
            }

            if (supportedProducts.Contains(ProductTypes.X_Pump))
            {
                availableMotors.Add(new MotorTypeModel { Name = ProductTypes.X_Pump.GetAttribute<FriendlyNameAttribute>().Name, Value = ProductTypes.X_Pump });
            }

            if (supportedProducts.Contains(ProductTypes.X_Four))
            {
                availableMotors.Add(new MotorTypeModel { Name = ProductTypes.X_Four.GetAttribute<FriendlyNameAttribute>().Name, Value = ProductTypes.X_Four });
            }

            if (supportedProducts.Contains(ProductTypes.Va_Two))
            {
                availableMotors.Add(new MotorTypeModel { Name = ProductTypes.Va_Two.GetAttribute<FriendlyNameAttribute>().Name, Value = ProductTypes.Va_Two });
            }

            if (supportedProducts.Contains(ProductTypes.Lxp_Two_Five_E))
            {
                availableMotors.Add(new MotorTypeModel { Name = ProductTypes.Lxp_Two_Five_E.GetAttribute<FriendlyNameAttribute>().Name, Value = ProductTypes.Lxp_Two_Five_E });
            }

            if (supportedProducts.Contains(ProductTypes.Lxp_Five_E))
            {
                availableMotors.Add(new MotorTypeModel { Name = ProductTypes.Lxp_Five_E.GetAttribute<FriendlyNameAttribute>().Name, Value = ProductTypes.Lxp_Five_E });
            }

            if (supportedProducts.Contains(ProductTypes.Lxp_Seven_Five_E))
            {
                availableMotors.Add(new MotorTypeModel { Name = ProductTypes.Lxp_Seven_Five_E.GetAttribute<FriendlyNameAttribute>().Name, Value = ProductTypes.Lxp_Seven_Five_E });
            }

            // The dialog text explains that no motor was detected, which is why the user is asked
            // to pick a type.
            MotorPromptModel motorTypePromptModel = new MotorPromptModel
            {
                AvailableMotors = availableMotors,
                DialogText = "Could not detect a motor." + Environment.NewLine + Environment.NewLine + "If a motor is connected, select a motor type from the list to perform comprehensive cable and opto tests."
            };

            MotorTypePromptViewModel motorTypePromptViewModel = new MotorTypePromptViewModel(motorTypePromptModel);
            MotorTypePromptDialog motorTypePromptNotification = new MotorTypePromptDialog
            {
                Title = "Select Motor Type"
            };

            // The prompt window receives the view model and the dialog object, which reports
            // confirmation back through Confirmed.
            InteractivityService.ShowMotorPromptWindow(motorTypePromptViewModel, motorTypePromptNotification);

            // Cancelling returns Unknown, which the caller treats as "could not detect memory
            // type".
            if (!motorTypePromptNotification.Confirmed)
            {
                return ProductTypes.Unknown;
            }

            // On confirmation the selected motor's enum value is returned. The prompt view model
            // is expected to hold a selection at that point.
            return motorTypePromptViewModel.SelectedMotor.Value;
        }

        /// <summary>
        /// Detects the connected motor.
        /// </summary>
        /// <returns>True if successful and false if not.</returns>
        private bool DetectConnectedMotor()
        {
            // Runs the memory check once, then goes down one of four outcomes.
            MemoryTestModel memoryTestModel = AssessMemoryValidity();

            // A successful check with valid memory means a motor was found. The caller then
            // validates its type.
            if (memoryTestModel.TestSuccessful && memoryTestModel.MemoryValid)
            {
                return true;
            }

            // A readable but corrupt memory, or a fatal error during the check, fails the test at
            // once, and the motor is recorded as failed with the check's message.
            if ((memoryTestModel.TestSuccessful && !memoryTestModel.MemoryValid) || (!memoryTestModel.TestSuccessful && memoryTestModel.FatalIssue))
            {
                UpdateTestStatus(true, "FAILURE", memoryTestModel.TestComments.Replace(Environment.NewLine, string.Empty));

                // The user memory is discarded because no type is trusted, and the instance serves
                // only to record the failure.
                _advancedDiagnostics = _advancedDiagnosticsService.Get(ProductTypes.Unknown, out UserMemory _, CommManager);

                _advancedDiagnostics.MotorUserGivenIdentifier = MotorUserGivenIdentifier;
                if (!string.IsNullOrEmpty(MotorUserGivenDateCode))
                {
                    _advancedDiagnostics.MotorUserGivenDateCode = MotorUserGivenDateCode.Split()[0];
                }
                _advancedDiagnostics.CustomerID = CustomerID;
                _advancedDiagnostics.ControlGroup = ControlGroup;
                _advancedDiagnostics.AdditionalComments = AdditionalComments;
                _advancedDiagnostics.UserEnteredSerialNumber = UserEnteredSerialNumber;
                _advancedDiagnostics.UserEnteredDateCode = UserEnteredDateCode;

                _advancedDiagnostics.ReportUserEnteredSerialNumber = ReportUserEnteredSerialNumber = true;

                // The motor is recorded as failed, with "not read" in place of a firmware version.
                _advancedDiagnostics.RecordMotor(false, DiagnosticTestComments, "not read");

                DisplayError("Connectivity Test Failed", memoryTestModel.TestComments);
                return false;
            }

            // The check returns with no error only when both memory map types came back as 0. That
            // case is let through to the type validation.
            if (!memoryTestModel.TestSuccessful && !memoryTestModel.FatalIssue && string.IsNullOrEmpty(memoryTestModel.TestComments))
            {
                return true;
            }

            // The only remaining case is that the memory map type request failed. The cable test
            // then decides whether any motor is attached.
            _advancedDiagnostics = _advancedDiagnosticsService.Get(ProductTypes.Unknown, out UserMemory _, CommManager);

            _advancedDiagnostics.MotorUserGivenIdentifier = MotorUserGivenIdentifier;
            if (!string.IsNullOrEmpty(MotorUserGivenDateCode))
            {
                _advancedDiagnostics.MotorUserGivenDateCode = MotorUserGivenDateCode.Split()[0];
            }
            _advancedDiagnostics.CustomerID = CustomerID;
            _advancedDiagnostics.ControlGroup = ControlGroup;
            _advancedDiagnostics.AdditionalComments = AdditionalComments;
            _advancedDiagnostics.UserEnteredSerialNumber = UserEnteredSerialNumber;
            _advancedDiagnostics.UserEnteredDateCode = UserEnteredDateCode;

            _advancedDiagnostics.ReportUserEnteredSerialNumber = ReportUserEnteredSerialNumber = true;

            // A passing cable test with no memory response leads to asking the user for the motor
            // type, so the opto test can still run.
            if (_advancedDiagnostics.RunCableTest(CommManager))
            {
                // The returned type must be one of the licensed types offered in the dialog, or
                // Unknown.
                ProductTypes motorProductType = DisplayMotorSelectionDialog();

                if (motorProductType != ProductTypes.Unknown)
                {
                    _advancedDiagnostics = _advancedDiagnosticsService.Get(motorProductType, out UserMemory _, CommManager);

                    _advancedDiagnostics.MotorUserGivenIdentifier = MotorUserGivenIdentifier;
                    if (!string.IsNullOrEmpty(MotorUserGivenDateCode))
                    {
                        _advancedDiagnostics.MotorUserGivenDateCode = MotorUserGivenDateCode.Split()[0];
                    }
                    // The type is set by hand because no memory was read to supply it.
                    _advancedDiagnostics.MotorType = motorProductType.ToString();
                    _advancedDiagnostics.CustomerID = CustomerID;
                    _advancedDiagnostics.ControlGroup = ControlGroup;
                    _advancedDiagnostics.AdditionalComments = AdditionalComments;
                    _advancedDiagnostics.UserEnteredSerialNumber = UserEnteredSerialNumber;
                    _advancedDiagnostics.UserEnteredDateCode = UserEnteredDateCode;

                    _advancedDiagnostics.ReportUserEnteredSerialNumber = ReportUserEnteredSerialNumber = true;

                    // Set before asking, so OnRunConnectivityTest does not ask about the cable
                    // again.
                    _cableQuestionAsked = true;

                    // Declining the cable prompt ends the test without recording a motor.
                    if (!_advancedDiagnostics.ProceedWithCurrentCable(InteractivityService))
                    {
                        AppLogger.Log(LogTypes.Message, LogLevels.Normal, Resources.LOGGING_MODULE_NAME, "Motor test aborted.");
                        return false;
                    }

                    _connectionTestExecuted = true;

                    // The return values are ignored, and the tests below show whether
                    // communication really works.
                    CommManager.OpenCommunication();
                    CommManager.EnsurePasstruAndTestModeActive();

                    // Both tests run. Only both passing returns true and lets the connectivity
                    // test go on.
                    _optoTestSuccess = _advancedDiagnostics.RunOptoTest(CommManager);

                    _cableTestSuccess = _advancedDiagnostics.RunCableTest(CommManager);

                    // An opto failure takes precedence, so when both fail only the opto test is
                    // named in the comments.
                    if (!_optoTestSuccess)
                    {
                        UpdateTestStatus(true, "FAILURE", "opto test");
                        AppLogger.Log(LogTypes.Message, LogLevels.Warning, Resources.LOGGING_MODULE_NAME, "The opto test failed.");
                    }
                    else if (!_cableTestSuccess)
                    {
                        UpdateTestStatus(true, "FAILURE", "cable test");
                        AppLogger.Log(LogTypes.Message, LogLevels.Warning, Resources.LOGGING_MODULE_NAME, "The cable test failed. Obtain a new cable before trying again.");
                    }
                    else
                    {
                        // Returns with communication still open, and the caller's pipeline
                        // continues from the type validation.
                        return true;
                    }
                }
                else
                {
                    // Reached when the user cancels the type prompt.
                    UpdateTestStatus(true, "FAILURE", "could not detect memory type");
                }

                // The opto, cable and cancel failures all end here: the motor is recorded as
                // failed and the link closed before returning false.
                _advancedDiagnostics.RecordMotor(false, DiagnosticTestComments, "not read");
                CommManager.CloseCommunication();
                return false;
            }

            // The cable test failed as well, so the motor is recorded as not detected.
            UpdateTestStatus(true, "FAILURE", "No motor detected");

            // Makes sure the summary includes the user-entered serial number and date code rows
            // before the failure is recorded.
            _advancedDiagnostics.ReportUserEnteredSerialNumber = ReportUserEnteredSerialNumber = true;
            _advancedDiagnostics.RecordMotor(false, DiagnosticTestComments, "not read");

            string msg = $"The connectivity test failed. ENR∙G∙RITER™ was not able to confirm the presence of a motor. Before trying again, please ensure that:{Environment.NewLine}{Environment.NewLine}" +
                         $" - There is a cable running between one of the 'To Motor' ports of the Serial Box and the motor under test{Environment.NewLine}" +
                         $" - The motor is being powered either through the Serial Box or another source{Environment.NewLine}" +
                         $" - There are no spread pins or frayed wires{Environment.NewLine}";
            
            AppLogger.Log(LogTypes.Message, LogLevels.Warning, Resources.LOGGING_MODULE_NAME, msg);
            // The error dialog points to the log window, which holds the longer checklist logged
            // just above.
            DisplayError("Connectivity Test Failed", "The connectivity test failed.  See Output Window for additional details.");
            
            return false;
        }

        /// <summary>
        /// Communication manager to be used for this object.
        /// </summary>
        private ICommManager CommManager { get; set; }

        /// <summary>
        /// Gets or sets a reference to a <see cref="IAppLogger"/>.
        /// </summary>
        private IAppLogger AppLogger { get; set; }

        /// <summary>
        /// Gets or sets the reference to the <see cref="IInteractivityService"/>.
        /// </summary>
        private IInteractivityService InteractivityService { get; set; }

        /// <summary>
        /// Gets or sets the reference to the <see cref="ICommunicationService"/>.
        /// </summary>
        private ICommunicationService CommService { get; set; }

        /// <summary>
        /// Gets or sets the reference to the <see cref="IReportingService"/>.
        /// </summary>
        private IReportingService ReportingService { get; set; }

        /// <summary>
        /// Gets or sets the reference to the <see cref="SharedVariableService"/>.
        /// </summary>
        private ISharedVariablesService SharedVariableService { get; set; }

        /// <summary>
        /// The license provider is resolved from the service locator on first use and then cached.
        /// </summary>
        private ILicenseProvider LicenseProvider => _licenseProvider ?? (_licenseProvider = ServiceLocator.Current.GetInstance<ILicenseProvider>());

        /// <summary>
        /// Gets the name of the file that explains the motor breadcrumbs.
        /// </summary>
        private static string BreadcrumbsExplainedFilename => "DorsaTraMotorBreadcrumbs.html";
        
        /// <summary>
        /// Reacts to any property change on the connected motor, which is mainly how the IsBusy
        /// state reaches the connectivity button.
        /// </summary>
        void ConnectedMotor_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only this command is re-queried. The other commands that test IsBusy are not
            // refreshed from here.
            RunConnectivityTest.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Displays an error message to the user.
        /// </summary>
        /// <param name="caption">The window caption.</param>
        /// <param name="message">Text of the message.</param>
        private void DisplayError(string caption, string message)
        {
            // The error dialog comes first. After it, the progress popup from
            // OnRunConnectivityTest is hidden, if it is still open.
            InteractivityService.ErrorDialog(message, caption);

            // Only the connectivity test sets _popupDisplayed, so errors from the refresh commands
            // leave their popups to their own finally blocks.
            if (_popupDisplayed)
            {
                InteractivityService.HideNotification(_notificationID);
                _popupDisplayed = false;
            }
        }

        /// <summary>
        /// Update the test status.
        /// </summary>
        /// <param name="testFailed">Test failure or not.</param>
        /// <param name="status">Test status.</param>
        /// <param name="comments">Test comments.</param>
        private void UpdateTestStatus(bool testFailed, string status, string comments)
        {
            // Each call overwrites the failure flag. Only PrepareViewModel passes false, so a
            // failure stays in place until the next connectivity test starts.
            DiagnosticTestFailure = testFailed;
            // Null or empty text is stored as is. Anything else gets the "Test Status: " prefix;
            // for example, "FAILURE" becomes "Test Status: FAILURE".
            DiagnosticTestStatus = string.IsNullOrEmpty(status) ? status : "Test Status: " + status;
            // Follows the same rule as the status text. PrepareViewModel passes an empty string,
            // which clears the comments with no prefix.
            DiagnosticTestComments = string.IsNullOrEmpty(comments) ? comments : "Test Comments: " + comments;
        }

        /// <summary>
        /// Resets every view bound to motor data before a new connectivity test, so a failed test
        /// never shows the previous motor's values.
        /// </summary>
        private void PrepareViewModel()
        {
            ProductionTrace = string.Empty;
            // The backing collections are set to null and the change is raised, so the next read
            // of MType or MInfo builds fresh default entries.
            _motorType = null;
            OnPropertyChanged("MType");
            _motorInfo = null;
            OnPropertyChanged("MInfo");
            // Setting null makes MotorErrorData rebuild its one-row placeholder.
            MotorErrorData = null;
            // Resets the status to SUCCESS with empty comments and clears the failure flag.
            UpdateTestStatus(false, "SUCCESS", string.Empty);
        }

        /// <summary>
        /// Called to check whether the connected device can be responded to.
        /// </summary>
        /// <param name="mpt">Returned MPT value.</param>
        /// <returns>True if everything checks out and false if not.</returns>
        private bool AreMinimumRequirementsSatisfied(out int mpt)
        {
            // The return value is ignored, and only the mpt output is used. It is checked in
            // order: no device, no response, unsupported type, unlicensed type, invalid memory.
            CommManager.IsConnectedMotorChanged(out mpt);

            // -1 means no device type could be read at all.
            if (mpt == -1)
            {
                string title = "Unknown Motor Type";
                var message = "Could not determine the type of device connected.";

                DisplayError(title, message);
                AppLogger.Log(LogTypes.Message, LogLevels.Warning, Resources.LOGGING_MODULE_NAME, message);
                UpdateTestStatus(true, "FAILURE", message);

                return false;
            }

            // Only the low byte is tested. The code treats 0xFE in that byte as a motor that did
            // not answer the control revision request.
            if ((byte)mpt == 0xFE)
            {
                DisplayError("Cannot Determine Motor Type", "Could not determine the type of motor connected. Please see Output window for additional details.");
                AppLogger.Log(LogTypes.Message, LogLevels.Warning, Resources.LOGGING_MODULE_NAME, "The motor did not respond to the Control Revision request.");
                UpdateTestStatus(true, "FAILURE", "could not determine motor type");
                return false;
            }

            // Besides checking support, this call stores a new diagnostics instance in
            // _advancedDiagnostics, which the memory check below depends on.
            if (!IsMotorSupported((ProductTypes)mpt))
            {
                string message = "The Advanced Diagnostic feature is not yet supported for the connected motor.";

                DisplayError("Feature not Supported", message);
                // The type is logged in two-digit hex; for example, an mpt of 42 appears as "MPT =
                // 0x2A".
                AppLogger.Log(LogTypes.Message, LogLevels.Warning, Resources.LOGGING_MODULE_NAME, $"{message} MPT = 0x{mpt.ToString("X2")}");
                UpdateTestStatus(true, "FAILURE", message);
                return false;
            }

            // A supported type must also be listed in the license file.
            if (!LicenseProvider.SupportedProducts.ToList().Contains((ProductTypes)mpt))
            {
                string message = "The connected motor is not supported by your license file.";

                DisplayError("Product Not Licensed", message);
                AppLogger.Log(LogTypes.Message, LogLevels.Warning, Resources.LOGGING_MODULE_NAME, message);
                UpdateTestStatus(true, "FAILURE", "type of connected device not supported by Energy Riter license file");
                return false;
            }

            // Reads the instance that IsMotorSupported just stored for this type.
            if (!_advancedDiagnostics.IsMotorMemoryValid)
            {
                string message = "The validity of the memory in the connected motor could not be verified.";

                DisplayError("Invalid Motor Memory", message);
                AppLogger.Log(LogTypes.Message, LogLevels.Warning, Resources.LOGGING_MODULE_NAME, $"{message} MPT = 0x{mpt.ToString("X2")}");
                UpdateTestStatus(true, "FAILURE", message);
                return false;
            }

            // The caller can now trust mpt as a supported, licensed type with valid memory.
            return true;
        }

        /// <summary>
        /// Assesses the connected motor's memory.
        /// </summary>
        /// <returns>An instance of <see cref="MemoryTestModel"/> with a summary of the memory assessment.</returns>
        private MemoryTestModel AssessMemoryValidity()
        {
            // Starts from the most negative result, so each early return only needs to set the
            // fields that differ from it.
            MemoryTestModel memoryValidityModel = new MemoryTestModel { MemoryValid = false, FatalIssue = false, TestSuccessful = false, TestComments = string.Empty };
            int primaryMemoryType = -1;
            byte secondaryMemoryType = 0xFF;

            // A failed request returns a non-fatal failure with a comment. DetectConnectedMotor
            // reads that combination as "try the cable test".
            if (!CommManager.RequestMemoryMapType(ref primaryMemoryType, ref secondaryMemoryType))
            {
                memoryValidityModel.TestComments = "Could not obtain the memory map type from the connected motor";
                return memoryValidityModel;
            }

            // Two zero types return a non-fatal failure with no comment. DetectConnectedMotor lets
            // that combination through.
            if (primaryMemoryType == 0 && secondaryMemoryType == 0)
            {
                return memoryValidityModel;
            }

            try
            {
                // The memory layout is chosen from the primary type, and the motor is then asked
                // whether its sections pass their checks. The names of the failing sections come
                // back in failedSections.
                memoryValidityModel.MemoryValid = MemoryMapFactory.GetUserMemory(primaryMemoryType).IsFWReportingItAsValid(CommManager, out string failedSections);

                if (!memoryValidityModel.MemoryValid)
                {
                    memoryValidityModel.TestComments = $"The motor is corrupted.{Environment.NewLine}{Environment.NewLine}The following sections failed the checksum verification: {failedSections}.";
                    // Corrupt memory is marked fatal as well as invalid, so DetectConnectedMotor
                    // stops the test.
                    memoryValidityModel.FatalIssue = true;
                }

                // The check itself ran, whether the memory was valid or not.
                memoryValidityModel.TestSuccessful = true;

                return memoryValidityModel;
            }
            catch
            {
                // An exception is reported with the same message as a failed map request, but it
                // is marked fatal, so the test stops instead of falling back to the cable test.
                memoryValidityModel.TestComments = "Could not obtain the memory map type from the connected motor";
                memoryValidityModel.FatalIssue = true;
            }
            
            return memoryValidityModel;
        }

        /// <summary>
        /// Determines whether the connected motor is supported.
        /// </summary>
        /// <returns>True if supported and false if not.</returns>
        private bool IsMotorSupported(ProductTypes mpt)
        {
            // A type counts as supported when the service supplies a UserMemory layout for it.
            IAdvancedDiagnostics advancedDiagnostics = _advancedDiagnosticsService.Get(mpt, out UserMemory userMemory, CommManager);

            // Only a supported type replaces _advancedDiagnostics, so an unsupported type leaves
            // the previous instance in place.
            if (userMemory != null)
            {
                _advancedDiagnostics = advancedDiagnostics;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Updates the motor type information.
        /// </summary>
        private void DoUpdateMotorType(ProductTypes mpt)
        {
            // Nothing is updated if the firmware version cannot be read, so all four slots keep
            // their previous values.
            if (!CommManager.GetMotorFirmwareVersion(out string firmwareVersion, false))
            {
                return;
            }

            // Slot 0 shows the type's friendly name attribute, unlike the connectivity test, which
            // shows the enum name with spaces.
            MType[0].MotorTypeValue = mpt.GetAttribute<FriendlyNameAttribute>().Name;

            MType[1].MotorTypeValue = firmwareVersion;

            // Only the UserMemory layout is wanted here, and the diagnostics instance returned is
            // discarded.
            _advancedDiagnosticsService.Get(mpt, out UserMemory userMemory, CommManager);

            // get the remaining 2 motor types
            var miscFlagOffset = userMemory.Map.OffsetOfParameter("_nvMflg0");
            // The read covers the range from the _nvMflg0 parameter to the _nvContType parameter,
            // inclusive. For example, offsets 0x40 and 0x47 give a length of 0x47 - 0x40 + 1 = 8
            // bytes.
            var controlTypeOffset = userMemory.Map.OffsetOfParameter("_nvContType");

            // Only the low byte of the starting offset is kept, and the high byte comes from the
            // layout's user-memory start.
            var startingOffsetInt = (byte)(miscFlagOffset & 0xff);

            // The read runs only if the test modes can be activated, because && stops at the first
            // false.
            if (CommManager.EnsurePasstruAndTestModeActive() && CommManager.ReadUserMemory(out byte[] receivedBytes, out short offset, startingOffsetInt, userMemory.UserMemoryStartingOffsetHigh, (short) (controlTypeOffset - miscFlagOffset + 1)))
            {
                // The bytes are loaded at the same low offset they were read from, so the
                // horsepower and voltage fields resolve correctly.
                userMemory.UpdateVEE(receivedBytes, 0, startingOffsetInt);
                MType[2].MotorTypeValue = userMemory.Horsepower.ToString();
                MType[3].MotorTypeValue = userMemory.MotorVoltage.ToString();
            }

            // Raised once at the end, so the view reads all updated slots together.
            OnPropertyChanged("MType");
        }
        
        /// <summary>
        /// Updates the motor information.
        /// </summary>
        private void DoUpdateMotorInfo(ProductTypes mpt)
        {
            // Uses a local diagnostics instance, so _advancedDiagnostics is unchanged.
            // _userMemory, however, is replaced with this type's layout.
            IAdvancedDiagnostics advancedDiagnostics = _advancedDiagnosticsService.Get(mpt, out _userMemory, CommManager);

            // PrepareMotorInfo reads what it needs from the motor. The MInfo slots change only if
            // it succeeds.
            if (advancedDiagnostics.PrepareMotorInfo())
            {
                MInfo[0].MotorInfoValue = advancedDiagnostics.MotorSerialNumber;
                MInfo[1].MotorInfoValue = advancedDiagnostics.MotorManufacturingDate;
                MInfo[2].MotorInfoValue = advancedDiagnostics.IsMotorProgrammed;
                // Uses the same substring test as the connectivity test, so the IsMotorProgrammed
                // getter behaves the same way after either step.
                IsMotorProgrammed = advancedDiagnostics.IsMotorProgrammed.Contains("Yes");
                MInfo[3].MotorInfoValue = advancedDiagnostics.SupportedModes;
                MInfo[4].MotorInfoValue = advancedDiagnostics.MotorProgrammedBy;
                MInfo[5].MotorInfoValue = advancedDiagnostics.ToolVerLastProgrammedMotor;

                OnPropertyChanged("MInfo");
            }
            else
            {
                // On failure the MInfo values stay as they were, and the user sees an error
                // dialog.
                DisplayError("Could Not Read Motor Data", "Could not read the data from the connected motor's memory.");
                AppLogger.Log(LogTypes.Message, LogLevels.Warning, Resources.LOGGING_MODULE_NAME, "Could not read the data from the connected motor's memory.");
            }
        }

        /// <summary>
        /// Refreshes the production trace.
        /// </summary>
        private void DoRefreshProductionTrace(ProductTypes mpt)
        {
            // Replaces _userMemory with a fresh layout for this type before the read.
            _advancedDiagnosticsService.Get(mpt, out _userMemory, CommManager);

            // Reads the same 640-byte block as the connectivity test. On a failed read the trace
            // is left as it was, with no message.
            if (CommManager.ReadUserMemory(out byte[] receivedBytes, out short offset, _userMemory.UserMemoryStartingOffsetLow, _userMemory.UserMemoryStartingOffsetHigh, 640))
            {
                _userMemory.UpdateVEE(receivedBytes, offset);

                // The diagnostics instance is rebuilt from the new memory, so both the trace and
                // later report sections see the new data.
                _advancedDiagnostics = _advancedDiagnosticsService.Get(mpt, _userMemory, CommManager);

                ProductionTrace = _advancedDiagnostics.GetProductionTrace(IsInternalLicense);
            }
        }

        /// <summary>
        /// Refreshes the motor error information.
        /// </summary>
        private void DoRefreshMotorErrors(ProductTypes mpt)
        {
            // The cached memory is reused only when it exists, a diagnostics instance exists, and
            // its MotorType matches this type with underscores replaced by spaces, as the
            // connectivity test stores it. Otherwise the memory is fetched again.
            if (_userMemory == null || _advancedDiagnostics == null || mpt.ToString().Replace('_', ' ') != _advancedDiagnostics.MotorType)
            {
                _advancedDiagnostics = _advancedDiagnosticsService.Get(mpt, out _userMemory, CommManager);
            }
            else
            {
                _advancedDiagnostics = _advancedDiagnosticsService.Get(mpt, _userMemory, CommManager);
            }

            // Motors without secondary memory take their errors from the data already held, and
            // the link is not touched.
            if (!_userMemory.HasSecondaryMemory)
            {
                MotorErrorData = _advancedDiagnostics.GetMotorErrors(IsInternalLicense);
                return;
            }

            // The return values are ignored. The secondary read below decides success.
            CommManager.OpenCommunication();
            CommManager.EnsurePasstruAndTestModeActive();

            // _faultsRead is set only after a successful secondary read, so the report shows real
            // values from then on.
            if (_advancedDiagnostics.ReadSecondaryMemory())
            {
                MotorErrorData = _advancedDiagnostics.GetMotorErrors(IsInternalLicense);
                _faultsRead = true;
            }
            else
            {
                // On failure MotorErrorData keeps its previous value, and only the error dialog
                // reports the problem.
                DisplayError("Motor Read Failed", "Could not read motor the motor error information.");
                AppLogger.Log(LogTypes.Message, LogLevels.Warning, Resources.LOGGING_MODULE_NAME, "Could not read the motor error information.");
            }
        }

        /// <summary>
        /// Starts a product-mode run. The motor's flag byte decides the path: with bit 0x01 or 0x02
        /// set, the diagnostics object runs the motor; with only 0x04 set, a DSI run is used; with
        /// none of them, the run fails. The finally block closes the link unless the motor ended up
        /// running.
        /// </summary>
        private void DoRunMotor(ProductTypes mpt)
        {
            try
            {
                // Cleared first, so any early return leaves the finally block on its failure
                // branch.
                IsMotorInRunMode = false;

                // Uses a local instance for the type checks and the run command. The flag reads
                // below go through _advancedDiagnostics instead.
                IAdvancedDiagnostics advancedDiagnostics = _advancedDiagnosticsService.Get(mpt, out UserMemory userMemory, CommManager);

                // Returns without a run, so the finally block closes the link and marks the
                // failure.
                if (userMemory == null)
                {
                    return;
                }

                // Refreshes the serial number on the existing instance, if there is one, before
                // the program flags are read.
                _advancedDiagnostics?.RefreshSerialNumber(CommManager);

                // Both delay flags are reset, so a previous motor's delays are not shown for this
                // run.
                OffDelayPresent = false;
                OnDelayPresent = false;

                // If the flag byte cannot be read, the run fails with "type of program in motor
                // could not be determined". The finally block then replaces that comment.
                if (_advancedDiagnostics.ReadFlg1(out byte mflg1Value))
                {
                    // For example, 0x06 & 0x03 = 0x02 is non-zero, so this branch runs, while 0x04
                    // & 0x03 = 0 sends the byte on to the 0x04 test.
                    if ((mflg1Value & 0x03) != 0)
                    {
                        // With bit 0x02 set, tap1's speed is checked before running. Continuing
                        // the 0x06 example, 0x06 & 2 = 2, so the speed is read.
                        if ((mflg1Value & 2) != 0)
                        {
                            // If the speed cannot be read, the method returns, and the finally
                            // block reports the run as failed.
                            if (!_advancedDiagnostics.ReadSpd1(out ushort spd1))
                            {
                                AppLogger.Log(LogTypes.Message, LogLevels.Warning, Resources.LOGGING_MODULE_NAME, "Could not determine whether tap1 is programmed.");
                                return;
                            }

                            // A zero tap1 speed is recorded as a failed product-mode test. The
                            // finally block then replaces the comment with "could not command
                            // motor to run in product mode".
                            if (spd1 == 0)
                            {
                                AppLogger.Log(LogTypes.Message, LogLevels.Warning, Resources.LOGGING_MODULE_NAME, "Tap1 is not programmed, therefore the motor will not turn despite energizing it.");
                                UpdateTestStatus(true, "FAILURE", "connected motor not programmed");
                                _advancedDiagnostics?.RecordTest(MotorTestType.ProductMode, false, false, DiagnosticTestComments);
                                return;
                            }

                            // The delays are read only on this branch, so for bit 0x01 alone both
                            // flags stay false.
                            OffDelayPresent = advancedDiagnostics.IsOffDelayPresent(CommManager);
                            OnDelayPresent = advancedDiagnostics.IsOnDelayPresent(CommManager);
                        }

                        // The diagnostics instance's run result decides whether the link stays
                        // open.
                        IsMotorInRunMode = advancedDiagnostics.RunMotor(CommManager);
                    }
                    else if ((mflg1Value & 0x04) != 0)
                    {
                        // Leaves test mode before the DSI run, and passes the instance's
                        // InvertComm setting to it.
                        CommManager.ExitTestMode();
                        IsMotorInRunMode = CommManager.RunMotorDSI(advancedDiagnostics.InvertComm);
                    }
                    else
                    {
                        // With none of bits 0x01, 0x02 or 0x04 set, the run fails and a failed
                        // product-mode test is recorded.
                        AppLogger.Log(LogTypes.Message, LogLevels.Warning, Resources.LOGGING_MODULE_NAME, "There is no program in the connected motor, therefore the motor cannot run.");
                        UpdateTestStatus(true, "FAILURE", "connected motor not programmed");
                        _advancedDiagnostics?.RecordTest(MotorTestType.ProductMode, false, false, DiagnosticTestComments);
                    }
                }
                else
                {
                    // No test is recorded here, only the failure status.
                    AppLogger.Log(LogTypes.Message, LogLevels.Warning, Resources.LOGGING_MODULE_NAME, "Could not determine the type of program in this motor. The read from motor memory failed.");
                    UpdateTestStatus(true, "FAILURE", "type of program in motor could not be determined");
                }
            }
            finally
            {
                // A running motor keeps the link open, so that OnStopMotor can still send the stop
                // command.
                if (IsMotorInRunMode)
                {
                    AppLogger.Log(LogTypes.Message, LogLevels.Normal, Resources.LOGGING_MODULE_NAME, "The motor was commanded to run.");
                }
                else
                {
                    // Any path that left the motor stopped closes the link and sets the final
                    // product-mode failure comment, replacing any more specific comment set above.
                    CommManager.CloseCommunication();
                    AppLogger.Log(LogTypes.Message, LogLevels.Warning, Resources.LOGGING_MODULE_NAME, "Could not command the motor to run.");
                    UpdateTestStatus(true, "FAILURE", "could not command motor to run in product mode");
                }
            }
        }
        #endregion
    }
}
