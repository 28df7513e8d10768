/*
 * Adapts the shared motor-program view model to one motor family by plugging in its configuration
 * view model, its metadata and its own rules for memory checks, printing, saving and recovery. The
 * constructor builds the configuration view model from the program model, and the other overrides
 * then read that model: memory matching compares tap count and operating mode, and printing turns
 * configuration values into display text through the metadata lists. Saving stamps the customer,
 * schema and application version on the model before the base save runs. Recovery shows a
 * serial-number prompt and returns what the notification carries back.
 */
using MELVAVEL.Shared.ApplicationSettings.Base;
using MELVAVEL.Shared.ApplicationSettings.Base.Enums;
using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
using DorsaTra.Common;
using DorsaTra.Common.Helpers;
using DorsaTra.Motors.Endura.Infrastructure;
using DorsaTra.Motors.EnduraPro.Infrastructure;
using DorsaTra.Motors.Ensite.Infrastructure;
using DorsaTra.Motors.Ensite.Infrastructure.BusinessLogic.Interfaces;
using DorsaTra.Motors.Ensite.Infrastructure.Models;
using DorsaTra.Motors.Ensite.Models;
using DorsaTra.Motors.Ensite.Report;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Exceptions;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Modules.MotorProgram.Notifications;
using DorsaTra.Modules.MotorProgram.ViewModels;
using DorsaTra.Shared.Communication.SerialBox.Interfaces;
using DorsaTra.Shared.HelpService.Interfaces;
using DorsaTra.Shared.Interactivity.Interfaces;
using DorsaTra.Shared.Licensing.Interfaces;
using DorsaTra.Shared.ModulesCommunication.Interfaces;
using DorsaTra.Shared.ReportingService.Interfaces;
using DorsaTra.Utilities.Logging;
using DorsaTra.Utilities.Logging.Interfaces;
using DorsaTra.Utilities.Miscellaneous.Interfaces;
using Microsoft.Practices.ServiceLocation;
using Prism.Interactivity.InteractionRequest;
using System;
using System.Drawing;
using System.Linq;
using DorsaTra.Modules.MotorProgram.Infrastructure.Events.Args;
using DorsaTra.Shared.MVVM.Commands;
using DorsaTra.Shared.MVVM.ViewModels;
using Telerik.Reporting;
using MotorProgramResources = DorsaTra.Modules.MotorProgram.Properties.Resources;

namespace DorsaTra.Motors.Ensite.ViewModels
{
    /// <summary>
    /// View model for Ensite motor program
    /// </summary>
    public class EnsiteMotorProgramViewModel : DorsaTra.Modules.MotorProgram.ViewModels.MotorProgramViewModel
    {
        /// <summary>
        /// The interactivity service
        /// </summary>
        private readonly IInteractivityService _interactivityService;

        /// <summary>
        /// Gets or sets the metadata configurations.
        /// </summary>
        /// <value>
        /// The metadata configurations.
        /// </value>
        public EnsiteMetadataConfiguration MetadataConfigurations { get; set; }

        /// <summary>
        /// Data source data member.
        /// </summary>
        private const string dataSourceDataMember = "GetProgramReportModel";

        /// <summary>
        /// The first can write to motor
        /// </summary>
        private bool _firstCanWriteToMotor = true;

        /// <summary>
        /// Initializes a new instance of the <see cref="EnsiteMotorProgramViewModel"/> class.
        /// </summary>
        public EnsiteMotorProgramViewModel()
        {
            
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EnsiteMotorProgramViewModel"/> class.
        /// </summary>
        /// <param name="motorType"></param>
        public EnsiteMotorProgramViewModel(MotorType motorType) : base(motorType)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EnsiteMotorProgramViewModel" /> class.
        /// </summary>
        /// <param name="model"></param>
        /// <param name="configurationBusinessLogic"></param>
        /// <param name="interactivityService">The interactivity service.</param>
        /// <param name="sharedVariablesService">The shared variables service.</param>
        /// <param name="logger"></param>
        /// <param name="isEditMode"></param>
        /// <param name="loadFromModel"></param>
        /// <param name="motorType">Type of the motor.</param>
        public EnsiteMotorProgramViewModel(MotorProgramModel model,
                                           IConfigurationBusinessLogic configurationBusinessLogic,
                                           IInteractivityService interactivityService,
                                           ISharedVariablesService sharedVariablesService,
                                           IAppLogger logger,
                                           MotorType motorType,
                                           bool isEditMode = false,
                                           bool loadFromModel = false)
            : base(model,
                   ServiceLocator.Current.GetInstance<ICommunicationService>(),
                   ServiceLocator.Current.GetInstance<IEnsiteMotorProgramService>(),
                   ServiceLocator.Current.GetInstance<IApplicationSettingsServiceBase>(),
                   ServiceLocator.Current.GetInstance<IMiscellaneous>(),
                   sharedVariablesService,
                   logger,
                   ServiceLocator.Current.GetInstance<IReportingService>(),
                   ServiceLocator.Current.GetInstance<IInteractivityService>(),
                   motorType,
                   ServiceLocator.Current.GetInstance<IHelpService>(),
                   ServiceLocator.Current.GetInstance<ILicenseProvider>(),
                   ServiceLocator.Current.GetInstance<ICommManager>(),
                   isEditMode,
                   loadFromModel)
        {
            // The program configuration is cast with "as", so a configuration of any other type
            // reaches the configuration view model as null.
            ConfigurationViewModel = new ConfigurationViewModel(configurationBusinessLogic,
                                                                model.ProgramConfiguration as EnsiteConfigurationModel,
                                                                ServiceLocator.Current.GetInstance<ICommunicationService>(),
                                                                ServiceLocator.Current.GetInstance<IApplicationSettingsServiceBase>(),
                                                                ServiceLocator.Current.GetInstance<ILicenseProvider>(),
                                                                isEditMode,
                                                                loadFromModel);

            // The flag is cleared after the configuration view model is in place, so the program
            // opens as unchanged whatever the setup above did to it.
            IsDirty = false;

            // A direct cast, so metadata of any other type throws InvalidCastException and the
            // view model is never built.
            MetadataConfigurations = (EnsiteMetadataConfiguration)configurationBusinessLogic.GetMetadataConfiguration();
            _interactivityService = interactivityService;
        }

        #region Properties

        /// <summary>
        /// Gets or sets the configuration view model.
        /// </summary>
        /// <value>
        /// The configuration view model.
        /// </value>
        public ConfigurationViewModel ConfigurationViewModel
        {
            // The base holds the view model under its base type, and "as" yields null if it holds
            // any other type.
            get { return base.ConfigurationViewModel as ConfigurationViewModel; }
            set { base.ConfigurationViewModel = value; }
        }

        #endregion

        /// <summary>
        /// Shows the new instance dialog.
        /// </summary>
        /// <returns>
        /// True if a yes to the dialog. False if select no to the dialog.
        /// </returns>
        protected override bool ConfirmOpenInNewProgram()
        {
            // Returns the user's answer from a yes/no dialog, with the module name as its title.
            return InteractivityService.ConfirmationDialog(Resources.ReadToNewApplicationQuestion, Resources.LOGGING_MODULE_NAME);
        }

        /// <summary>
        /// Determines whether user memory is matched or not.
        /// </summary>
        /// <param name="userMemory">The user memory.</param>
        /// <returns></returns>
        protected override bool IsUserMemoryMatched(UserMemory userMemory)
        {
            // Any other memory type gives null here, and reading its fields below then throws
            // NullReferenceException.
            UserMemoryEnsite mc = userMemory as UserMemoryEnsite;
            byte taps = ConfigurationViewModel.Model.UserMemory.NumOfTaps;
            OperatingMode configMode = ConfigurationViewModel.Model.UserMemory.OpMode;

            byte memTaps = mc.NumOfTaps;
            OperatingMode memMode = mc.OpMode;

            // Both values must agree. For example, 3 taps in the open program and 3 in the read
            // memory, with equal modes, gives true; 3 against 4 gives false even with equal modes.
            return memTaps == taps && configMode == memMode;
        }

        /// <summary>
        /// Determines whether this instance can over write opened motor.
        /// </summary>
        /// <param name="userMemory">The user memory.</param>
        /// <returns>
        ///   <c>true</c> if this instance can over write opened motor; otherwise, <c>false</c>.
        /// </returns>
        protected override bool CanOverWriteOpenedMotor(UserMemory userMemory)
        {
            UserMemoryEnsite mc = userMemory as UserMemoryEnsite;
            OperatingMode configMode = ConfigurationViewModel.Model.UserMemory.OpMode;

            OperatingMode memMode = mc.OpMode;
            // True only when the operating modes differ; the tap count plays no part here.
            return !(configMode == memMode);
        }

        /// <summary>
        /// When the print method is called.
        /// </summary>
        protected override void OnPrint()
        {
            var reportSource = new InstanceReportSource();

            try
            {
                // The report model gathers display text from the application and configuration
                // models, so any exception it raises ends in the catches below.
                var reportModel = GetReportValues(ApplicationDataViewModel.ApplicationModel, ConfigurationViewModel.Model);

                // datasource
                var objectDataSource = new Telerik.Reporting.ObjectDataSource();
                objectDataSource.DataSource = typeof(ProgramReportModel);
                // The member name must match a method on ProgramReportModel, which the data source
                // calls with the parameter added next.
                objectDataSource.DataMember = dataSourceDataMember;
                objectDataSource.Parameters.Add(new ObjectDataSourceParameter("programReportModel", typeof(ProgramReportModel), reportModel));

                reportSource = new InstanceReportSource();
                // The mode is the display text looked up from metadata; a Mode left null would
                // throw here and end in the generic catch, so no report is shown.
                if (reportModel.Mode.ToLower() == "discrete speeds")
                {
                    // When the lowercased mode text equals "discrete speeds", this report type is
                    // used; every other mode takes the branch below.
                    var report = new EnsiteProgramReport
                    {
                        DataSource = objectDataSource
                    };

                    reportSource.ReportDocument = report;
                    ReportSource = reportSource;
                }
                else
                {
                    var report = new EnsiteDiscreteProgramReport
                    {
                        DataSource = objectDataSource
                    };

                    reportSource.ReportDocument = report;
                    ReportSource = reportSource;
                }

                // The base print runs only after ReportSource has been set, so it works with the
                // report chosen above.
                base.OnPrint();
            }
            catch (MotorProgramException mex)
            {
                // Errors are only logged to file; nothing is rethrown, so a failed print leaves no
                // report and shows no error here.
                Logger.Error(LogTypes.File, MotorProgramResources.LOGGING_MODULE_NAME, mex.Message, mex, "");
            }
            catch (Exception ex)
            {
                Logger.Error(LogTypes.File, MotorProgramResources.LOGGING_MODULE_NAME, ex.Message, ex, "");
            }
        }

        /// <summary>
        /// Gets the report values.
        /// </summary>
        /// <param name="applicationDataModel">The application data model.</param>
        /// <param name="configurationModel">The configuration model.</param>
        /// <returns></returns>
        private ProgramReportModel GetReportValues(ApplicationDataModel applicationDataModel, EnsiteConfigurationModel configurationModel)
        {
            var reportModel = new ProgramReportModel();

            // Resource defaults are used when the names below are null or empty.
            var applicationName = Resources.NewApplication;
            var programName = Resources.NewProgram;

            if (!string.IsNullOrEmpty(applicationDataModel.Name))
            {
                applicationName = applicationDataModel.Name;
            }

            if (!string.IsNullOrEmpty(configurationModel.Name))
            {
                programName = configurationModel.Name;
            }

            var programNameType = EnumUtils<MotorProgramPublicationStatus>.GetDescription(configurationModel.PublicationStatus);

            // The three parts are joined with "~". For example, application "Plant A", an unnamed
            // program and a status description of "Draft" give "Plant A~<NewProgram text>~Draft".
            reportModel.ReportTitle = $"{applicationName}~{programName}~{programNameType}";


            // Metadata entries pair a stored Value with a display Text; the HP value is turned
            // into a string and matched case-insensitively under the current culture.
            var horsepowerSelected = MetadataConfigurations.Horsepowers.Where(element =>
                        string.Equals(element.Value, configurationModel.HP.ToString(), StringComparison.CurrentCultureIgnoreCase)).ToList();

            // With no match, HorsePower is not set on the report model.
            if (horsepowerSelected.Any())
            {
                reportModel.HorsePower = horsepowerSelected.First(element =>
                    string.Equals(element.Value, configurationModel.HP.ToString(), StringComparison.CurrentCultureIgnoreCase)).Text;
            }

            // The operating mode is matched by its enum name against the metadata Value; the
            // matched Text becomes the Mode that picks the report type in OnPrint.
            var opModeSelected = MetadataConfigurations.ConfigModes.Where(element =>
                        string.Equals(element.Value, configurationModel.OpMode.ToString(), StringComparison.CurrentCultureIgnoreCase)).ToList();

            if (opModeSelected.Any())
            {
                reportModel.Mode = opModeSelected.First(element =>
                    string.Equals(element.Value, configurationModel.OpMode.ToString(), StringComparison.CurrentCultureIgnoreCase)).Text;
            }

            // Voltage is already a string, so it is compared as it stands; with no match, Voltage
            // is not set.
            var voltageSelected = MetadataConfigurations.Voltages.Where(element =>
                        string.Equals(element.Value, configurationModel.Voltage, StringComparison.CurrentCultureIgnoreCase)).ToList();

            if (voltageSelected.Any())
            {
                reportModel.Voltage = voltageSelected.First(element =>
                    string.Equals(element.Value, configurationModel.Voltage, StringComparison.CurrentCultureIgnoreCase)).Text;
            }

            reportModel.DirectionOfRotation = configurationModel.DirectionOfRotation.ToString();
            reportModel.InputType = configurationModel.InputType.ToString();

            reportModel.NoOfTaps = configurationModel.InputType == ControlVoltage.ManualControlVoltageDisconnect
                ? configurationModel.Taps.Count.ToString()
                : (configurationModel.Taps.Count - 2).ToString();

            // OutputType is set only for the manual control voltage disconnect input; for other
            // inputs it keeps whatever the new report model holds.
            if (configurationModel.InputType == ControlVoltage.ManualControlVoltageDisconnect)
            {
                reportModel.OutputType = "None";
            }

            // In a custom format, "/" is replaced by the current culture's date separator, so the
            // output is not always slash-separated.
            reportModel.Date = DateTime.Now.Date.ToString("MM/dd/yyyy");
            reportModel.DateTime = DateTime.Now.ToShortTimeString();

            // The taps come from the configuration view model, not from the configuration model
            // passed in.
            var motorTaps = ConfigurationViewModel.MotorTaps;
            reportModel.MotorTaps = motorTaps;

            try
            {
                // The torque unit of the first tap labels the torque column for the whole report;
                // with no taps, TorqueUnit is not set.
                var tap0 = motorTaps?.FirstOrDefault();
                if (tap0 != null)
                {
                    var torqueUnit = EnumUtils<TorqueDemandUnits>.GetDisplayName((TorqueDemandUnits)tap0.TorqueUnit);
                    reportModel.TorqueUnit = $"Torque({torqueUnit})";
                }
            }
            catch (Exception e)
            {
                // A failure to read the unit is only logged to the console, and the report is
                // still built.
                Logger.Error(LogTypes.Console, Resources.LOGGING_MODULE_NAME, e.Message, e, "");
            }

            // The final NoOfTaps is the number of motor taps as text, or null when the tap list is
            // null.
            reportModel.NoOfTaps = motorTaps?.Count.ToString();

            // Image.FromFile throws if the file is missing or unreadable, and the exception
            // reaches the catches in OnPrint.
            reportModel.ImagePath = Image.FromFile(Constants.AC_Image_PATH);

            return reportModel;
        }

        /// <summary>
        /// Determines whether this instance can write to motor.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance can write to motor; otherwise, <c>false</c>.
        /// </returns>
        protected override bool CanWriteToMotor()
        {
            // The first call always returns true, even with no program configuration; every later
            // call applies the checks below.
            if (_firstCanWriteToMotor)
            {
                _firstCanWriteToMotor = false;
                return true;
            }

            // Without a program configuration, writing is refused before the base rule is
            // consulted.
            if (Model?.ProgramConfiguration == null)
            {
                return false;
            }

            return base.CanWriteToMotor();
        }

        /// <summary>
        /// Ons the user memory updating.
        /// </summary>
        /// <param name="args">The <see cref="UserMemoryUpdatingEventArgs"/> instance containing the event data.</param>
        protected override void LabEditorViewModelOnOnUserMemoryUpdating(UserMemoryUpdatingEventArgs args)
        {
            // The configuration view model applies every user-memory edit first; the block below
            // only adds a byte write at one offset.
            ConfigurationViewModel.UpdateByUserMemory(args);

            var offset = args.Offset;
            // The offset of the parameter named "_nvSpd0" in the memory map, or null if any link
            // in the chain is missing, in which case no offset can match.
            var offsetNumberOfTaps = (int?)ConfigurationViewModel?.Model?.UserMemory?.Map?.OffsetOfParameter("_nvSpd0");
            // The new value is written only when its text parses as a byte. For example, "12" is
            // written at that offset, while "300" or "-1" fails TryParse and leaves the memory
            // unchanged.
            if (offset == offsetNumberOfTaps && byte.TryParse(args.NewValue.ToString(), out var value))
            {
                ConfigurationViewModel.Model.UserMemory.UpdateByteValueAt(args.Offset, value);
            }
        }


        #region Methods

        /// <summary>
        /// Called when [save].
        /// </summary>
        protected override void OnSave()
        {
            // Customer and version fields are set on the model before the base save, so the saved
            // program carries them.
            Model.Application.Customer = LicenseProvider.CustomerName;
            // The schema version is always saved as the text "30".
            Model.Application.SchemaVersion = 30.ToString();

            var applicationVersion = AssemblyHelper.GetApplicationVersion();

            Model.Application.Version = string.Format(
                $"{applicationVersion[0]}.{applicationVersion[1]}.{applicationVersion[2]}.{applicationVersion[3]}");

            base.OnSave();
        }

        /// <summary>
        /// Raise the motor recovery popup view.
        /// </summary>
        /// <returns></returns>
        protected override DataRecoveryInfo RaiseMotorRecoveryPopupView()
        {
            // The notification is shared with the recovery window, which carries the result back
            // on it.
            var notification = new MotorRecoveryNotification
            {
                Title = CommonResource.Title_SerialNumberPrompt,
            };

            var viewModel = new EnsiteMotorRecoveryRequestViewModel();

            InteractivityService.ShowRecoveryWindow(viewModel, notification);

            // Returns whatever DataRecoveryInfo the notification holds once ShowRecoveryWindow
            // returns; this method sets nothing on it.
            return notification.DataRecoveryInfo;
        }

        #endregion
    }
}
