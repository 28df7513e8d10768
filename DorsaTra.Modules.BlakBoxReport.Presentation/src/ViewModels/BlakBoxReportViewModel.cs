/*
 * Gathers stored motor diagnostic records and lets the user read, factory-reset, page through,
 * import, export, print and e-mail them. Reading, resetting and importing never fill the data here
 * directly. Each one publishes an event through the communication service, and the records arrive
 * later through the processed-data event, whose handler sets Models. Setting Models feeds the
 * pager. The pager's current-item change then pushes raw data and grouped diagnostics into the two
 * child view models that NavigationContent switches between. Toolbar callbacks are wired in the
 * constructor, and toolbar readiness joins the connected motor's busy flag with this panel's own
 * in-progress flag.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.IO;
using System.Linq;
using MELVAVEL.Shared.ApplicationSettings.Base;
using MELVAVEL.Shared.ApplicationSettings.Base.Enums;
using DorsaTra.Common;
using DorsaTra.Common.Models;
using DorsaTra.Modules.BlakBoxReport.Infrastructure.BusinessLogic.Interfaces;
using DorsaTra.Modules.BlakBoxReport.Presentation.Helpers;
using DorsaTra.Modules.BlakBoxReport.Presentation.Models;
using DorsaTra.Modules.BlakBoxReport.Presentation.Notifications;
using DorsaTra.Modules.BlakBoxReport.Presentation.Reports;
using DorsaTra.Modules.BlakBoxReport.Presentation.ViewModels.Bases;
using DorsaTra.Shared.ApplicationSettings;
using DorsaTra.Shared.ApplicationSettings.Enums;
using DorsaTra.Shared.Communication.SerialBox.Interfaces;
using DorsaTra.Shared.EmailService.Interfaces;
using DorsaTra.Shared.Interactivity.Interfaces;
using DorsaTra.Shared.Licensing.Interfaces;
using DorsaTra.Shared.ModulesCommunication;
using DorsaTra.Shared.ModulesCommunication.Events;
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using DorsaTra.Shared.ModulesCommunication.Interfaces;
using DorsaTra.Shared.ModulesCommunication.Models.BlakBoxReport;
using DorsaTra.Shared.ModulesCommunication.Models.BlakBoxReport.DataTypeDefinitions;
using DorsaTra.Shared.MVVM.Commands;
using DorsaTra.Shared.MVVM.ViewModels;
using DorsaTra.Shared.Navigation;
using DorsaTra.Shared.Navigation.Interfaces;
using DorsaTra.Shared.ReportingService.Interfaces;
using DorsaTra.Utilities.Logging;
using DorsaTra.Utilities.Logging.Interfaces;
using DorsaTra.Utilities.Miscellaneous.Interfaces;
using Microsoft.Practices.ServiceLocation;
using Prism.Interactivity.InteractionRequest;
using Prism.Regions;
using Telerik.Reporting;
using Telerik.Reporting.Processing;

namespace DorsaTra.Modules.BlakBoxReport.Presentation.ViewModels
{
	/// <summary>
	/// Dockable panel view model; the toolbar, the pager and the two navigation child view models
	/// come in through the constructor and are owned for the panel's lifetime.
	/// </summary>
	public class BlakBoxReportViewModel : DockableContentPaneViewModelBase
	{
		#region constants

		private readonly IAppLogger _logger;
		private readonly ICommunicationService _communicationService;
		private readonly ISharedVariablesService _sharedVariablesService;
		private readonly ICommManager _commManager;
		private readonly IMiscellaneous _miscellaneous;
		private readonly IInteractivityService _interactivityService;
		private readonly IApplicationSettingsService _applicationSettingsService;
	    private readonly IBlakBoxReportService _blakBoxReportService;

        /// <summary>
        /// Resolved through the service locator in the constructor rather than injected, and used
        /// only to show the printable report.
        /// </summary>
        protected readonly IReportingService ReportingService;
		private readonly IEmailService _emailService;
	    private readonly ILicenseProvider _licenseProvider;

	    private readonly RawDataViewModel _rawDataViewModel;
	    private readonly DiagnosticInfoViewModel _diagnosticInfoViewModel;

	    /// <summary>
	    /// Placeholders are BlakBox type, month, day and year, unpadded, so every export of the
	    /// same type on the same day targets one file name, and later exports that day hit the
	    /// append prompt.
	    /// </summary>
	    private const string EXPORTED_FILE_PATH_FORMAT = "MELVAVEL BlaKBox Diagnostic Data Type{0} {1}-{2}-{3}.csv";
		/// <summary>
		/// Name of the member the report's ObjectDataSource invokes on BlakBoxReportModel, so it
		/// has to match a member of that type.
		/// </summary>
		private const string DATA_SOURCE_DATA_MEMBER = "GetReportModel";

	    /// <summary>
	    /// File name for the rendered PDF, written to the roaming application-data folder and
	    /// replaced on every e-mail send.
	    /// </summary>
	    public const string BLAK_BOX_REPORT_ATTACHMENT_NAME = "BlakBoxReport.pdf";
		public const string BLAK_BOX_EMAIL = "app.support@vendor.example";

		#endregion

		#region fields

		private bool _diagnosticInfoViewIsNavigated;

		#endregion

		#region properties

		/// <summary>
		/// Always false, so the panel reports that it may not float.
		/// </summary>
		public bool CanFloat { get { return false; } }

		//Report viewer specific members
		public ReportSource ReportSource { get; set; }

		/// <summary>
		/// Is Read/CSV Data currently navigated to?
		/// </summary>
		public bool DiagnosticInfoViewIsNavigated
		{
			get { return _diagnosticInfoViewIsNavigated; }
			set { SetProperty(ref _diagnosticInfoViewIsNavigated, value); }
		}
        
        private ViewModelBase _navigationContent;
        /// <summary>
        ///     Gets or sets the navigation content.
        /// </summary>
        public ViewModelBase NavigationContent
        {
            get { return _navigationContent; }
            set { SetProperty(ref _navigationContent, value); }
        }

		/// <summary>
		/// Holds the record list and the current record; printing, exporting and report building
		/// all read CurrentItem from it.
		/// </summary>
		public PagerViewModel<MotorMemoryDiagnosticModel> PagerViewModel { get; set; }

		public bool IsNavigationButtonsVisible
		{
			get
			{
				// Pass-through to the pager; no change notification is raised from this class when
				// the pager's value changes.
				return PagerViewModel.IsNavigationButtonsVisible;
			}
		}

		public ToolBarViewModel ToolBarViewModel { get; set; }

		/// <summary>
		/// Sealed, so the assignment in the constructor cannot reach an override in a derived
		/// class.
		/// </summary>
		public override sealed string Header { get; set; }

		public override string SerializationTag
		{
			get { return "BlakBoxReport"; }
		}

		public ObservableCollection<LogEntity> LogEntities { get; set; }

		/// <summary>
		/// Publishes the active-tool state only on activation; the matching inactive state is
		/// published from OnRemoving.
		/// </summary>
		public override bool IsActive
		{
			get { return base.IsActive; }
			set
			{
				base.IsActive = value;
				if (value)
				{
					_communicationService.PublishEvent<ToolsNavigationStateEvent, ToolsNavigationStateEventArgs>(new ToolsNavigationStateEventArgs
					{
						ToolsMenu = ToolsMenu.BlakBoxReport,
						IsActive = true
					});
				}
			}
		}

		// keeps up with the data file that is selected by the user
	    private MotorMemoryDiagnosticModelCollection _models;

        // represents the model data to be displayed in whichever context the user has chosen (read/import/export)
		public MotorMemoryDiagnosticModelCollection Models
		{
			get
			{
				return _models;
			}
			set
			{
				// Stores and notifies first, then rebuilds the pager and selects Model, so
				// bindings on Models update before the pager does.
				SetProperty(ref _models, value);
			    // A null collection or a collection without a record list both clear the pager
			    // rather than leaving stale records in it.
			    if (Models?.Models != null)
			    {
			        PagerViewModel.SourceCollection = Models.Models;
			    }
			    else
			    {
			        PagerViewModel.SourceCollection = null;
			    }
				// Selects the first record when any exist; for example, three records make Model
				// the record at index 0, and an empty or missing list sets Model to null.
				if ((_models != null) && (_models.Models != null) && (_models.Models.Count > 0))
					Model = _models.Models[0];
				else
					Model = null;
			}
		}

		// exposes the particular model data that is selected by the user
		private MotorMemoryDiagnosticModel _model;
		/// <summary>
		/// In this class it is assigned only by the Models setter; paging changes
		/// PagerViewModel.CurrentItem, not this property.
		/// </summary>
		public MotorMemoryDiagnosticModel Model
		{
			get
			{
				return _model;
			}
			set
			{
				SetProperty(ref _model, value);
			}
		}


		/// <summary>
		///     Whether or not new data is currently being read, imported or exported
		/// </summary>
		private bool _isInProgress;
		/// <summary>
		/// Written from the background read and reset delegates; it raises no change notification,
		/// but every write recomputes toolbar readiness.
		/// </summary>
		public bool IsInProgress
		{
			get
			{
				return _isInProgress;
			}
			set
			{
				// Stored before UpdateIsReady runs, because that method reads this property.
				_isInProgress = value;
				UpdateIsReady();
			}
		}

		/// <summary>
		///     Tells us whether or not there is new data loaded (either via read or import) and ready to be exported
		/// </summary>
		public bool IsImportCompletedSuccessfully { get; set; }

	    #region Navigation View Models

	    /// <summary>
	    /// Null raw data lifts the comparison to null, which counts as false, so the result is true
	    /// only for one or more entries.
	    /// </summary>
	    public bool HasRawData => _rawDataViewModel?.RawData?.Count > 0;

	    #endregion

		#region Notifications

		/// <summary>
		///     Provides a way to prompt the user with which export options they would like to have when exporting to CSV
		/// </summary>
		public InteractionRequest<ExportBlaKBoxOptionsNotification> ExportBlaKBoxOptionsRequest { get; private set; }

		/// <summary>
		///     Raises a view helper that displays options to the user for exporting CSV data.
		/// </summary>
		protected bool RaiseExportBlaKBoxOptionsView(ref bool continueExporting)
		{
			// Filled by the Raise callback; the results are read right after Raise returns.
			ExportBlaKBoxOptionsNotification notification = null;

			ExportBlaKBoxOptionsRequest.Raise(
				new ExportBlaKBoxOptionsNotification { Title = Resources.ExportOptionsTitle },
				returned => notification = returned);

			// Confirmed decides whether the export goes on through the ref argument, while the
			// returned Append flag decides whether to append or overwrite.
			continueExporting = notification.Confirmed;
			return notification.Append;
		}

		#endregion Notifications

		#endregion

		#region constructors

		/// <summary>
		/// Wiring order matters: the child view models and the toolbar must be assigned before the
		/// initial navigation and UpdateIsReady, which use them.
		/// </summary>
		public BlakBoxReportViewModel(IAppLogger logger, ICommManager commManager,
											ICommunicationService communicationService,
											ISharedVariablesService sharedVariablesService,
											IMiscellaneous miscellaneous,
											IInteractivityService interactivityService,
											ILicenseProvider licenseProvider,
											ToolBarViewModel toolBarViewModel,
											PagerViewModel<MotorMemoryDiagnosticModel> pagerViewModel,
										    RawDataViewModel rawDataViewModel,
										    DiagnosticInfoViewModel diagnosticInfoViewModel,
											IApplicationSettingsService applicationSettingsService,
											IBlakBoxReportService blakBoxReportService)
		{
			_logger = logger;
			_communicationService = communicationService;
			_sharedVariablesService = sharedVariablesService;
			_commManager = commManager;
			_miscellaneous = miscellaneous;
			_interactivityService = interactivityService;
			_licenseProvider = licenseProvider;
			_blakBoxReportService = blakBoxReportService;
			_applicationSettingsService = applicationSettingsService;
			// These two services come from the service locator rather than from constructor
			// arguments.
			ReportingService = ServiceLocator.Current.GetInstance<IReportingService>();
			_emailService = ServiceLocator.Current.GetInstance<IEmailService>();

			Header = Resources.BlakBoxReportPanelHeader;

			// Unsubscribing before subscribing keeps this instance from registering the handler
			// twice on the shared motor object.
			_sharedVariablesService.ConnectedMotor.PropertyChanged -= ConnectedMotor_PropertyChanged;
			_sharedVariablesService.ConnectedMotor.PropertyChanged += ConnectedMotor_PropertyChanged;

		    // Subscribes to the processed-data and comm-interface-changed events that drive Models
		    // and the factory-reset permission.
		    HandleCommunication();

            #region Navigation

            _rawDataViewModel = rawDataViewModel;
		    _diagnosticInfoViewModel = diagnosticInfoViewModel;

		    PagerViewModel = pagerViewModel;
		    // Every page change forwards the new record's data to the raw-data and diagnostic-info
		    // child views.
		    PagerViewModel.CurrentItemChanged += PagerViewModel_CurrentItemChanged;

            ToolBarViewModel = toolBarViewModel;
			ToolBarViewModel.OnReadFromMotorCommand = OnReadFromMotorCommand;
			ToolBarViewModel.OnFactoryResetCommand = OnFactoryResetCommand;
			ToolBarViewModel.OnExportCSVCommand = OnExportCSVCommand;
			ToolBarViewModel.OnImportCSVCommand = OnImportCSVCommand;
			ToolBarViewModel.OnPrintCommand = OnPrintCommand;
			// Print and CSV export share one predicate. A null Models or record list yields null,
			// which counts as false, so both are enabled only when at least one record is loaded.
			ToolBarViewModel.CanPrintCommand = ToolBarViewModel.CanExecuteExportCSVCommand = () => Models?.Models?.Count > 0;
			ToolBarViewModel.OnEmailCommand = OnEmailCommand;
			UpdateFactoryResetAllowed();

			ExportBlaKBoxOptionsRequest = new InteractionRequest<ExportBlaKBoxOptionsNotification>();

			// The panel opens on the diagnostic info view, and the flag that tracks it is set to
			// match.
			LoadDianosticInfoViewCommand.Execute();
		    DiagnosticInfoViewIsNavigated = true;

		    // Sets the toolbar's initial readiness; this needs ToolBarViewModel, which was
		    // assigned above.
		    UpdateIsReady();

		    #endregion
        }

		#endregion

		#region private methods

		/// <summary>
		/// Builds a Telerik report bound through an ObjectDataSource to a model of the current
		/// record. It needs a current record; with no diagnostic group the top-level DataView is
		/// null.
		/// </summary>
		private InstanceReportSource GetInstanceReportSource()
		{
			InstanceReportSource reportSource = new InstanceReportSource();
			ObjectDataSource reportDataSource = new ObjectDataSource();
			reportDataSource.DataSource = typeof(BlakBoxReportModel);
			reportDataSource.DataMember = DATA_SOURCE_DATA_MEMBER;
			BlakBoxReportModel reportData  = GetReportModelData();
			// The top-level DataView comes from the first diagnostic group only; every group also
			// gets its own table in GetReportModelData.
			reportData.DataView = ChartHelper.GetDiagnosticDataView(PagerViewModel.CurrentItem.DiagnosticsInfo.FirstOrDefault());
			List<BoxValues> list = new List<BoxValues>()
			{
				new BoxValues()
				{
					Value = "tt",
					Name = "iiii"
				},
				new BoxValues()
				{
					Value = "tt2",
					Name = "iiii2"
				},
				new BoxValues()
				{
					Value = "tt3",
					Name = "iiii3"
				}
			};
			reportData.lstBoxValue = list;
			// The data source hands this populated model to its data member as an argument under
			// the given parameter name.
			reportDataSource.Parameters.Add(new ObjectDataSourceParameter("blakBoxReportModel", typeof(BlakBoxReportModel), reportData));
			Reports.BlakBoxReport blakBoxReport = new Reports.BlakBoxReport();
			blakBoxReport.DataSource = reportDataSource;

			
			reportSource.ReportDocument = blakBoxReport;
			return reportSource;
		}

		/// <summary>
		/// Renders the current record's report to PDF bytes, writes them to the application-data
		/// folder, and passes that path to the e-mail service as the one attachment, with an empty
		/// first argument.
		/// </summary>
		private void OnEmailCommand()
		{
			try
			{
				// Renders in PDF format with no extra device settings; the report is rebuilt from
				// the pager's current record on every send.
				RenderingResult result = new ReportProcessor().RenderReport("PDF", GetInstanceReportSource(), null);
				string pathAndFileName =
					Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
					BLAK_BOX_REPORT_ATTACHMENT_NAME);
				// Any earlier attachment is deleted, so the file always holds only the latest
				// report.
				if (File.Exists(pathAndFileName))
				{
					File.Delete(pathAndFileName);
				}
				using (FileStream fs = new FileStream(pathAndFileName, FileMode.Create))
				{
					fs.Write(result.DocumentBytes, 0, result.DocumentBytes.Length);
				}

				_emailService.SendingEmail(string.Empty, Resources.BlackBox_EmailSubject,
					new List<string> { pathAndFileName });
			}
			catch (Exception ex)
			{
				_logger.Error(LogTypes.Ui, Resources.LOGGING_MODULE_NAME, ex.Message, ex);
			}
		}

		/// <summary>
		/// Exports the pager's current record to a per-day CSV file in the configured diagnostics
		/// folder. If that file already exists, the user is first asked whether to append or
		/// overwrite.
		/// </summary>
		private void OnExportCSVCommand()
		{
			try
			{
				// first we must make sure that the directory exists that we are attempting to write to
				if (String.IsNullOrEmpty(_applicationSettingsService.FilePaths.DiagnosticsDataFilePath))
				{
					_logger.Log(LogTypes.Ui, LogLevels.Warn, Resources.LOGGING_MODULE_NAME, Resources.Msg_UnconfigureBlaKBoxData, null);
					return;
				}

				DirectoryInfo folder = new DirectoryInfo(_applicationSettingsService.FilePaths.DiagnosticsDataFilePath);
				if (!folder.Exists)
				{
					// Creates the configured folder along with any missing parent folders.
					folder.Create();
				}

				string path = GetExportedFilePath();

				FileInfo dataFile = new FileInfo(path);

				// Defaults to true, so a new file is written without showing a prompt.
				bool continueOperation = true;

				// Short-circuit evaluation shows the dialog only for an existing file. A missing
				// file gives append false with no dialog; for an existing file, the user's Append
				// choice is used and cancelling sets continueOperation to false.
				bool append = dataFile.Exists && RaiseExportBlaKBoxOptionsView(ref continueOperation);

				if (!continueOperation)
				{
					return;
				}

				// if the file already exists, then we will ask the user to verify that they are okay with the results being appended
				bool result = _blakBoxReportService.ExportToCSV(PagerViewModel.CurrentItem, path, append);

				// The service reports failure with false instead of throwing, and that case is
				// only logged as a warning.
				if (!result)
				{
					_logger.Log(LogTypes.Ui, LogLevels.Warn, Resources.LOGGING_MODULE_NAME, Resources.Msg_UnableToExportToCSV, null);
				}
				else
				{
					_logger.Info(LogTypes.Ui, Resources.LOGGING_MODULE_NAME, Resources.Msg_ExportToCSVSuccess);
				}
			}
			catch (System.IO.IOException ioEx)
			{
				_logger.Error(LogTypes.Ui, Resources.LOGGING_MODULE_NAME, ioEx.Message, ioEx);
			}
			catch (System.Exception ex)
			{
				_logger.Error(LogTypes.Ui, Resources.LOGGING_MODULE_NAME, Resources.Msg_UnableToExportToCSV, ex);
			}
		}

		/// <summary>
		/// The type in the file name comes from the first loaded record, not the current one. The
		/// export command is enabled only when Models holds at least one record.
		/// </summary>
		private string GetExportedFilePath()
		{
			var exportTime = DateTime.Now;
			string fileName = string.Format(EXPORTED_FILE_PATH_FORMAT, Models.Models[0].BlakBoxType, exportTime.Month, exportTime.Day, exportTime.Year);
			return Path.Combine(_applicationSettingsService.FilePaths.DiagnosticsDataFilePath, fileName);
		}

		/// <summary>
		/// Lets the user pick one CSV file, has the report service parse it into rows and a BlakBox
		/// type, then publishes those for other modules to process. Success is shown by the
		/// processed-data event setting IsImportCompletedSuccessfully.
		/// </summary>
		private void OnImportCSVCommand()
		{
			try
			{
				string[] fileNames;

				// Cleared first, so a processed event from an earlier operation cannot make this
				// import look successful.
				IsImportCompletedSuccessfully = false;

				// user may wish to cancel the operation
				if (!_interactivityService.OpenFileDialog(out fileNames, false, "Open MELVAVEL BlaKBox Diagnostic File", null, "csv", "MELVAVEL BlaKBox Diagnostic File|*.csv"))
				{
					return;
				}

				//ask the master Module to handle the reading of the data from CSV
				byte blakBoxType;
				// The file's BlakBox type comes back through the out parameter together with the
				// parsed rows.
				var rows = _blakBoxReportService.ImportFromCSV(fileNames[0], out blakBoxType);

				// and now let the modules gets the data and process it
				_communicationService.PublishEvent<BlaKBoxImportFromCSVEvent, BlaKBoxImportFromCSVEventArgs>(new BlaKBoxImportFromCSVEventArgs
				                                                                                              {
					                                                                                              BlakBoxType = blakBoxType,
					                                                                                              Rows = rows
				                                                                                              });

			    if (!IsImportCompletedSuccessfully)
				{
					_logger.Log(LogTypes.Ui, LogLevels.Warn, Resources.LOGGING_MODULE_NAME, Resources.Msg_ImportFromCSVFailed, null);
				}
			    else
			    {
			        _logger.Info(LogTypes.Ui, Resources.LOGGING_MODULE_NAME, Resources.Msg_ImportFromCSVSuccess);
			    }
			}
			catch (IOException ioEx)
			{
				_logger.Error(LogTypes.Ui, Resources.LOGGING_MODULE_NAME, ioEx.Message, ioEx);
			}
			catch (Exception ex)
			{
				_logger.Error(LogTypes.Ui, Resources.LOGGING_MODULE_NAME, Resources.Msg_ImportFromCSVFailed, ex);
			}
			finally
			{
				ToolBarViewModel.Refresh();
				IsImportCompletedSuccessfully = false;
			}
		}

	    /// <summary>
		///     This handles various communications between modules in which this module should respond to
		/// </summary>
		private void HandleCommunication()
		{
			//handle event signifying that we have completed our operation to import BlaKBox data from CSV
			_communicationService.SubscribeToEvent<BlaKBoxDataProcessedEvent, BlaKBoxDataProcessedEventArgs>(OnDataProcessedEvent);

			//Need to know if our settings have changed between comm interface types
			_communicationService.SubscribeToEvent<CommInterfaceSettingsChangedEvent>(args => UpdateFactoryResetAllowed());
		}

		/// <summary>
		/// Set when the panel is built and again whenever the comm interface settings change.
		/// </summary>
		private void UpdateFactoryResetAllowed()
		{
			// RS232 converter and USB interfaces always disable factory reset. Any other
			// interface, or no interface settings at all, allows it only for an internal-use
			// license.
			if (_applicationSettingsService.CommInterface != null && (_applicationSettingsService.CommInterface.SelectedCommInterfaceType == CommInterfaceEnum.RS232Converter || _applicationSettingsService.CommInterface.SelectedCommInterfaceType == CommInterfaceEnum.USB))
			{
				ToolBarViewModel.FactoryResetAllowed = false;
			}
			else
			{
				ToolBarViewModel.FactoryResetAllowed = _licenseProvider.IsInternalUse;
			}
		}

		/// <summary>
		/// Runs the read on a background operation. It asks other modules for the connected motor
		/// type, then publishes a read request and judges success by whether Models is non-null
		/// afterwards.
		/// </summary>
		private void OnReadFromMotorCommand()
		{
			_miscellaneous.AsyncOperation(
				delegate
				{
					// Zero stands for no notification shown; it is passed to HideNotification
					// unchanged.
					var notification = 0;
					try
					{
						IsInProgress = true;
						if (_interactivityService != null)
							notification = _interactivityService.ShowNotification(Resources.Msg_ReadBlaKBoxDiagnosticFromMotor);
						//get connected motor
						// Get the Motor Type
						var motorTypeEventArgs = new DetermineConnectedMotorTypeEventArgs();
						// The event args are filled in by whichever module handles the event; the
						// motor type is read back from the same object.
						_communicationService.PublishEvent<DetermineConnectedMotorTypeEvent, DetermineConnectedMotorTypeEventArgs>(motorTypeEventArgs);

						// Both -1 and int.MaxValue are treated as no usable motor; the read stops
						// with a warning log and an error dialog.
						if (motorTypeEventArgs.MotorType == -1 || motorTypeEventArgs.MotorType == int.MaxValue)
						{
							//display error message
							_logger.Log(LogTypes.Ui, LogLevels.Warn, Resources.LOGGING_MODULE_NAME, Resources.Msg_UnableToReadFromMotor, null);

							_interactivityService?.ErrorDialog(Resources.Msg_DiagnosticDataReadFailureBody, Resources.Msg_DiagnosticDataReadFailureHeader);
							// Returning inside the try still runs the finally block, so progress,
							// notification and toolbar state are always restored.
							return;
						}

						_communicationService.PublishEvent<BlaKBoxReadFromMotorEvent, BlaKBoxReadFromMotorEventArgs>(new BlaKBoxReadFromMotorEventArgs
						{
							MotorProductType = motorTypeEventArgs.MotorType
						});

						// Models is not cleared before a read, so records loaded earlier also
						// satisfy this check.
						if (Models == null)
						{
							_logger.Log(LogTypes.Ui, LogLevels.Warn, Resources.LOGGING_MODULE_NAME, Resources.Msg_UnableToReadFromMotor, null);
						}
					    else
					    {
					        _logger.Info(LogTypes.Ui, Resources.LOGGING_MODULE_NAME, Resources.Msg_ReadFromMotorSuccess);
					    }
					    
					    
					}
					catch (System.Exception ex)
					{
						_logger.Error(LogTypes.Ui, Resources.LOGGING_MODULE_NAME, Resources.Msg_UnableToReadFromMotor, ex);
					}
					finally
					{
						IsInProgress = false;
						_interactivityService?.HideNotification(notification);
						ToolBarViewModel.Refresh();
					}
				}).Start();
		}

		/// <summary>
		/// Asks for confirmation on the calling thread, clears Models, then runs the reset in the
		/// background. Success is judged by whether a processed-data event puts records back into
		/// Models.
		/// </summary>
		private void OnFactoryResetCommand()
		{

			var continueOperation = _interactivityService.ConfirmationDialog(Resources.Msg_ConfirmResetFactoryBody, Resources.Msg_ConfirmResetFactoryTitle);
			if (!continueOperation)
			{
				_logger.Warn(LogTypes.Ui, Resources.LOGGING_MODULE_NAME, Resources.Msg_FactoryResetAborted);
				return;
			}
			// Cleared before the reset starts, so the later null check passes only if new data
			// arrives during the reset.
			Models = null;

		    (_miscellaneous.AsyncOperation(
		        delegate
		        {
		            var notification = 0;
		            try
		            {
		                IsInProgress = true;
		                //start notification
		                if (_interactivityService != null)
		                    notification = _interactivityService.ShowNotification(Resources.Msg_BlaKBoxFactoryReset);

		                // Filled by reference with the connected motor's product code, then cast
		                // to ProductTypes.
		                int connectedMotor = 0;

		                // query the data layer to determine which motor is connected
		                _commManager.IsConnectedMotorChanged(out connectedMotor);
		                ProductTypes modelType = (ProductTypes) connectedMotor;

		                // If the motor is null, then the motor has lost communication and we should abort gracefully.
		                if (modelType == ProductTypes.Unknown)
		                {
		                    _interactivityService?.HideNotification(notification);
		                    notification = 0;
		                    _logger.Log(LogTypes.Ui, LogLevels.Warn, Resources.LOGGING_MODULE_NAME,
		                        Resources.Msg_FactoryResetFailed, null);

		                    _interactivityService?.ErrorDialog(Resources.Msg_DiagnosticDataResetFailureBody,
		                        Resources.Msg_DiagnosticDataResetFailureHeader);
		                    return;
		                }
		                //start operation!
		                _communicationService.PublishEvent<BlaKBoxMotorFactoryResetEvent,
		                    BlaKBoxMotorFactoryResetEventArgs>(new BlaKBoxMotorFactoryResetEventArgs
		                {
		                    MotorProductType = (int) modelType,
		                    InternalUser = _licenseProvider.IsInternalUse
		                });

		                if (Models == null)
		                {
		                    _logger.Log(LogTypes.Ui, LogLevels.Warn, Resources.LOGGING_MODULE_NAME,
		                        Resources.Msg_FactoryResetFailed, null);
		                }
		                else
		                {
		                    _logger.Info(LogTypes.Ui, Resources.LOGGING_MODULE_NAME, Resources.Msg_FactoryResetSuccess);
		                }

		            }
		            catch (System.Exception ex)
		            {
		                _logger.Error(LogTypes.Ui, Resources.LOGGING_MODULE_NAME,
		                    Resources.Msg_FactoryResetFailed, ex);
		            }
		            finally
		            {
		                IsInProgress = false;
		                // Skips hiding when no notification is open, either because none was shown
		                // or because it was already hidden on the Unknown path.
		                if (notification != 0)
		                {
		                    _interactivityService?.HideNotification(notification);
		                }
		                ToolBarViewModel.Refresh();
		            }
		        })).Start();
		}

	    /// <summary>
		///     Takes over the processed diagnostic data as the current models.
		/// </summary>
		private void OnDataProcessedEvent(BlaKBoxDataProcessedEventArgs args)
		{
			if (args?.ProcessedInfo == null)
			{
				Models = null;
				return;
			}

			Models = args.ProcessedInfo;
			IsImportCompletedSuccessfully = true;
		}

		/// <summary>
		/// Any property change on the connected motor recomputes readiness, not only changes to
		/// IsBusy.
		/// </summary>
		private void ConnectedMotor_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			UpdateIsReady();
		}

		/// <summary>
		/// Ready only when the motor is idle and no operation of this panel is running; for
		/// example, IsBusy false with IsInProgress true gives false.
		/// </summary>
		private void UpdateIsReady()
		{
			ToolBarViewModel.IsReady = !_sharedVariablesService.ConnectedMotor.IsBusy && !IsInProgress;
		}

		/// <summary>
		/// The built report source is kept on ReportSource and then shown. Display failures produce
		/// an error dialog and an error log entry.
		/// </summary>
		private void OnPrintCommand()
		{
			ReportSource = GetInstanceReportSource();
			try
			{
				ReportingService.ShowReport(ReportSource);
			}
			catch (Exception ex)
			{
				_interactivityService.ErrorDialog(Resources.Msg_PrintReportErrorBody, Resources.Msg_PrintReportErrorHeader);
				_logger.Error(LogTypes.Ui, Resources.LOGGING_MODULE_NAME, Resources.Msg_PrintReportErrorBody, ex);
			}
		}

		/// <summary>
		/// Returns an empty model when there is no current record or no diagnostics. Otherwise it
		/// copies the serial and adds one details table per diagnostic group, in group order, each
		/// with its data view and chart data.
		/// </summary>
		private BlakBoxReportModel GetReportModelData()
		{
            var reportModel = new BlakBoxReportModel();
            
		    var grids = PagerViewModel.CurrentItem?.DiagnosticsInfo;
			if (grids == null)
				return reportModel;

		    reportModel.Serial = PagerViewModel.CurrentItem.SerialNumberBase36;
      
		    // With an empty diagnostics list, DiagnosticDetailsList is not assigned here and keeps
		    // whatever value the model starts with.
		    if (PagerViewModel.CurrentItem.DiagnosticsInfo.Any())
            {
                reportModel.DiagnosticDetailsList = new List<BlackBoxDetailsTable>();
                foreach (MotorMemoryDiagnosticGridDataGroup<IMotorMemoryDiagnosticDataType> item in PagerViewModel.CurrentItem.DiagnosticsInfo)
                {
                    reportModel.DiagnosticDetailsList.Add(new BlackBoxDetailsTable
                    {
                       BlackBoxDetails = ChartHelper.GetDiagnosticDataView(item),
                       GroupHeaderName = item.GroupName,
                       HasCharts = ChartHelper.IsChartSupport(item),
                       ChartSerieses = ChartHelper.GetChartSerieses(item).ToList(),
                       ColumnsCategoryName = item.ColumnsCategoryName,
                       ChartSeriesGroups = ChartHelper.GetChartSeriesGroups(item)
               });
                }

            }

			return reportModel;
        }
		#endregion

		/// <summary>
		/// Publishes the inactive tool state before base removal, even if the panel never became
		/// active.
		/// </summary>
		public override void OnRemoving()
		{
			// *ALWAYS* fire the event to bypass test mode.
			 _communicationService.PublishEvent<ToolsNavigationStateEvent, ToolsNavigationStateEventArgs>(new ToolsNavigationStateEventArgs
			{
				ToolsMenu = ToolsMenu.BlakBoxReport,
				IsActive = false
			});
			base.OnRemoving();
		}

		#region Navigation View Model Handling

	    private void PagerViewModel_CurrentItemChanged(MotorMemoryDiagnosticModel obj)
	    {
	        // A null record clears both child views instead of leaving the previous record's data
	        // on screen.
	        _rawDataViewModel.RawData = obj?.RawData;
	        _diagnosticInfoViewModel.MasterCollection = obj?.DiagnosticsInfo;
	    }

	    #endregion

        #region Navigation

        private Command _loadRawDataViewCommand;
        /// <summary>
        ///     Navigates to the RawData View
        /// </summary>
        public Command LoadRawDataViewCommand
        {
            get
            {
                // Created lazily on first access and reused afterwards, so every binding gets the
                // same command instance.
                return _loadRawDataViewCommand ??
                       (_loadRawDataViewCommand = new Command(() => { NavigationContent = _rawDataViewModel; }));
            }
        }

	    private Command _loadDianosticInfoViewCommand;
        /// <summary>
        ///     Navigates to the Diagnostic Info View
        /// </summary>
        public Command LoadDianosticInfoViewCommand
        {
            get
            {
                // Created lazily and also executed once by the constructor to set the panel's
                // starting view.
                return _loadDianosticInfoViewCommand ??
                       (_loadDianosticInfoViewCommand = new Command(() =>
                       {
                           NavigationContent = _diagnosticInfoViewModel;
                       }));
            }
        }
        #endregion
    }
}
