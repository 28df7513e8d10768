/*
 * Drives programming of an Outdoor460 motor. It builds the configuration view model, decides
 * whether incoming motor memory fits the open program and prints a program report. It also gates
 * writes, keeps speed-byte edits in sync, stamps saves and asks for recovery data. OnPrint builds
 * a ProgramReportModel through GetReportValues, wraps it in an object data source and hands a
 * report to the base print. Lab editor memory updates flow into the configuration model, and
 * OnSave writes customer and version into the application before the base saves.
 */
using DorsaTra.Common;
using DorsaTra.Common.Helpers;
using DorsaTra.Modules.MotorProgram.Enums;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Motors.Outdoor460.Infrastructure.BusinessLogic.Interfaces;
using DorsaTra.Motors.Outdoor460.Infrastructure.Models;
using DorsaTra.Motors.Outdoor460.Models;
using DorsaTra.Shared.Communication.SerialBox.Interfaces;
using DorsaTra.Shared.Interactivity.Interfaces;
using DorsaTra.Shared.Licensing.Interfaces;
using DorsaTra.Shared.ModulesCommunication.Interfaces;
using DorsaTra.Utilities.Logging;
using DorsaTra.Utilities.Logging.Interfaces;
using DorsaTra.Utilities.Miscellaneous.Interfaces;
using MELVAVEL.Shared.ApplicationSettings.Base;
using MELVAVEL.Shared.ApplicationSettings.Base.Enums;
using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
using DorsaTra.Shared.HelpService.Interfaces;
using DorsaTra.Shared.ReportingService.Interfaces;
using Microsoft.Practices.ServiceLocation;
using System;
using System.Drawing;
using System.Linq;
using Telerik.Reporting;
using DorsaTra.Modules.MotorProgram.Infrastructure.Exceptions;
using DorsaTra.Motors.Ensite.Report;
using Microsoft.Practices.Unity;
using Constants = DorsaTra.Motors.Outdoor460.Constants;
using MotorProgramViewModel = DorsaTra.Modules.MotorProgram.ViewModels.MotorProgramViewModel;
using Outdoor460Resources = DorsaTra.Motors.Outdoor460;
using ProgramResources = DorsaTra.Modules.MotorProgram.Properties.Resources;
using ViewModelBase = DorsaTra.Shared.MVVM.ViewModels.ViewModelBase;
using DorsaTra.Utilities.LegacyLabelConverter;

namespace DorsaTra.Motors.Outdoor460.ViewModels
{
    /// <summary>
    /// MotorProgram for outdoor460 motor type.
    /// </summary>
    public class Outdoor460MotorProgramViewModel : MotorProgramViewModel
    {
        #region Constants

        /// <summary>
        /// Holds the interactivity service passed to the constructor; the base class gets its own
        /// instance from the service locator.
        /// </summary>
        protected IInteractivityService _interactivityService;
        /// <summary>
        /// Data member name that the report's object data source calls on ProgramReportModel to get
        /// its data.
        /// </summary>
        private const string dataSourceDataMember = "GetProgramReportModel";
        #endregion

        #region Public Properties

        /// <summary>
        /// Metadata lists of horsepowers, modes and voltages. Their Value is matched against the
        /// configuration to find the display Text printed in the report.
        /// </summary>
        public Outdoor460MetadataConfiguration MetadataConfigurations { get; set; }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the Outdoor460MotorProgramViewModel class.
        /// </summary>
        public Outdoor460MotorProgramViewModel()
        {
        }

        public Outdoor460MotorProgramViewModel(MotorType motorType)
            : base(motorType)
        {
        }

        /// <summary>
        /// Initializes a new instance of the Outdoor460MotorProgramViewModel class.
        /// </summary>
        public Outdoor460MotorProgramViewModel(MotorProgramModel model,
                                               IConfigurationBusinessLogic configurationBusinessLogic,
                                               IInteractivityService interactivityService,
                                               ISharedVariablesService sharedVariablesService,
                                               IAppLogger logger,
                                               MotorType motorType,
                                               bool isEditMode = false,
                                               bool loadFromModel = false)
            : base(
                model,
                ServiceLocator.Current.GetInstance<ICommunicationService>(),
                ServiceLocator.Current.GetInstance<IOutdoor460MotorProgramService>(),
                ServiceLocator.Current.GetInstance<IApplicationSettingsServiceBase>(),
                ServiceLocator.Current.GetInstance<IMiscellaneous>(),
                sharedVariablesService,
                logger,
                ServiceLocator.Current.GetInstance<IReportingService>(),
                ServiceLocator.Current.GetInstance<IInteractivityService>(),
                motorType,
                ServiceLocator.Current.GetInstance<IHelpService>(),
                ServiceLocator.Current.GetInstance<ILicenseProvider>(),
                ServiceLocator.Current.GetInstance<DorsaTra.Shared.Communication.SerialBox.Interfaces.ICommManager>(),
                isEditMode,
                loadFromModel)
        {
            // Built after the base constructor, with the model's configuration cast to
            // Outdoor460ConfigurationModel. If the configuration is of another type, null is
            // passed.
            ConfigurationViewModel = new Outdoor460ConfigurationViewModel(
                configurationBusinessLogic,
                model.ProgramConfiguration as
                    Outdoor460ConfigurationModel,
                ServiceLocator.Current.GetInstance<IInteractivityService>(),
                ServiceLocator.Current.GetInstance<ICommunicationService>(),
                ServiceLocator.Current.GetInstance<IApplicationSettingsServiceBase>(),
                ServiceLocator.Current.GetInstance<ILicenseProvider>(),
                isEditMode, loadFromModel);

            // Reset after the configuration view model is assigned, so a freshly built program
            // starts out unchanged.
            IsDirty = false;
            MetadataConfigurations = (Outdoor460MetadataConfiguration)configurationBusinessLogic.GetMetadataConfiguration();
            _interactivityService = interactivityService;
        }

        #endregion
        #region Public Properties

        /// <summary>
        /// Hides the base property behind the Outdoor460 type. The getter returns null when the
        /// base holds a configuration view model of another type.
        /// </summary>
        public new Outdoor460ConfigurationViewModel ConfigurationViewModel
        {
            get { return base.ConfigurationViewModel as Outdoor460ConfigurationViewModel; }
            set { base.ConfigurationViewModel = value; }
        }

        #endregion

        #region Overridden methods

        protected override bool ConfirmOpenInNewProgram()
        {
            return InteractivityService.ConfirmationDialog(Outdoor460Resources.Resources.String,
                Outdoor460Resources.Resources.LOGGING_MODULE_NAME);
        }

        /// <summary>
        /// Incoming memory matches only when both its tap count and its operating mode equal those
        /// of the open configuration's user memory.
        /// </summary>
        protected override bool IsUserMemoryMatched(UserMemory userMemory)
        {
            var incomingUserMemory = (UserMemory)(userMemory as UserMemoryOutdoor460);
            var currentNumOfTaps = ConfigurationViewModel.Model.UserMemory.NumOfTaps;
            var incomingNumOfTaps = incomingUserMemory.NumOfTaps;

            var currentOpMode = ConfigurationViewModel.Model.UserMemory.OpMode;
            var incomingOpMode = incomingUserMemory.OpMode;
            return incomingNumOfTaps == currentNumOfTaps && currentOpMode == incomingOpMode;
        }

        /// <summary>
        /// Returns true only when the incoming operating mode differs from the open one; tap counts
        /// play no part here.
        /// </summary>
        protected override bool CanOverWriteOpenedMotor(UserMemory userMemory)
        {
            var incomingUserMemory = userMemory as UserMemoryOutdoor460;
            var incomingOpMode = incomingUserMemory.OpMode;
            var currentOpMode = ConfigurationViewModel.Model.UserMemory.OpMode;
            return currentOpMode != incomingOpMode;
        }

        protected override void OnPrint()
        {
            InstanceReportSource instanceReportSource = new InstanceReportSource();
            try
            {
                ProgramReportModel programReportModel = GetReportValues(ApplicationDataViewModel.ApplicationModel, ConfigurationViewModel.Model);

                ObjectDataSource objectDataSource = new ObjectDataSource();
                objectDataSource.DataSource = typeof(ProgramReportModel);
                objectDataSource.DataMember = dataSourceDataMember;
                objectDataSource.Parameters.Add(new ObjectDataSourceParameter("programReportModel", typeof(ProgramReportModel), programReportModel));
                instanceReportSource = new InstanceReportSource();

                // A Mode of "Discrete Speeds" in any casing selects EnsiteProgramReport, and every
                // other mode selects EnsiteDiscreteProgramReport. If no mode matched in
                // GetReportValues, Mode is null and the exception lands in the general catch
                // below.
                if (programReportModel.Mode.ToLower() == "discrete speeds")
                {
                    EnsiteProgramReport ensiteProgramReport = new EnsiteProgramReport
                    {
                        DataSource = objectDataSource
                    };

                    instanceReportSource.ReportDocument = ensiteProgramReport;
                    ReportSource = instanceReportSource;
                }
                else
                {
                    EnsiteDiscreteProgramReport ensiteDiscreteProgramReport = new EnsiteDiscreteProgramReport
                    {
                        DataSource = objectDataSource
                    };

                    instanceReportSource.ReportDocument = ensiteDiscreteProgramReport;
                    ReportSource = instanceReportSource;
                }

                // The base print runs only after ReportSource is set, and it is skipped when
                // building the report throws.
                base.OnPrint();
            }
            catch (MotorProgramException motorProgramException)
            {
                Logger.Error(Constants.LoggingCategory, ProgramResources.LOGGING_MODULE_NAME, motorProgramException.Message, motorProgramException);
            }

            catch (Exception exception)
            {
                // Any other failure, such as an unreadable image file, is logged and not rethrown.
                Logger.Error(Constants.LoggingCategory, ProgramResources.LOGGING_MODULE_NAME, exception.Message, exception);
            }
        }

        /// <summary>
        /// Copies names, looked-up display texts, tap data and the current date into a new report
        /// model. Empty application or program names fall back to the resource defaults.
        /// </summary>
        private ProgramReportModel GetReportValues(ApplicationDataModel applicationDataModel, Outdoor460ConfigurationModel configurationModel)
        {
            ProgramReportModel programReportModel = new ProgramReportModel();
            string applicationName = Outdoor460Resources.Resources.NewApplication;
            string programName = Outdoor460Resources.Resources.NewProgram;
            if (!string.IsNullOrEmpty(applicationDataModel.Name))
            {
                applicationName = applicationDataModel.Name;
            }

            if (!string.IsNullOrEmpty(configurationModel.Name))
            {
                programName = configurationModel.Name;
            }

            var publicationstatus = EnumUtils<MotorProgramPublicationStatus>.GetDescription(configurationModel.PublicationStatus);

            // The title joins the application name, program name and publication-status
            // description with tildes, for example "Fans~Program A~" followed by the status text.
            programReportModel.ReportTitle = string.Concat(applicationName, "~", programName, "~", publicationstatus);
            // Horsepower, mode and voltage are matched case-insensitively on Value. When no
            // metadata entry matches, that report field stays unset.
            var selectedHP = MetadataConfigurations.Horsepowers.Where(element => element.Value.ToLower() == configurationModel.HP.ToString().ToLower());
            if (selectedHP.Any())
            {
                programReportModel.HorsePower = selectedHP.First(element => element.Value.ToLower() == configurationModel.HP.ToString().ToLower()).Text;
            }
            var selectedOpmode = MetadataConfigurations.Modes.Where(element => string.Equals(element.Value, configurationModel.OpMode.ToString(), StringComparison.CurrentCultureIgnoreCase));
            if (selectedOpmode.Any())
            {
                programReportModel.Mode = selectedOpmode.First(element => string.Equals(element.Value, configurationModel.OpMode.ToString(), StringComparison.CurrentCultureIgnoreCase)).Text;
            }

            var selectedVoltage = MetadataConfigurations.Voltages.Where(element => element.Value.ToLower() == configurationModel.Voltage.ToLower());
            if (selectedVoltage.Any())
            {
                programReportModel.Voltage = selectedVoltage.First(element => element.Value.ToLower() == configurationModel.Voltage.ToLower()).Text;
            }

            programReportModel.DirectionOfRotation = configurationModel.DirectionOfRotation.ToString();
            programReportModel.InputType = configurationModel.InputType.ToString();
            // Without a control voltage every tap is counted; otherwise two fewer are counted, so
            // 5 taps give "3". This value is replaced further down.
            programReportModel.NoOfTaps = configurationModel.InputType == ControlVoltage.None
                ? configurationModel.Taps.Count.ToString()
                : (configurationModel.Taps.Count - 2).ToString();

            // OutputType is written only when there is no control voltage; other input types leave
            // it at the model's initial value.
            if (configurationModel.InputType == ControlVoltage.None)
                programReportModel.OutputType = "None";

            // The date uses a fixed month/day/year pattern, while the time follows the current
            // culture's short time format.
            programReportModel.Date = DateTime.Now.Date.ToString("MM/dd/yyyy");
            programReportModel.DateTime = DateTime.Now.ToShortTimeString();
            programReportModel.MotorTaps = ConfigurationViewModel.MotorTaps;
            try
            {
                // The torque unit shown is taken from the first motor tap only. A failure while
                // converting it is logged, and the report is still built.
                var torqueDemandUnit = programReportModel.MotorTaps?.FirstOrDefault();
                if (torqueDemandUnit != null)
                {
                    string torqueUnit = EnumUtils<TorqueDemandUnits>.GetDisplayName((TorqueDemandUnits)torqueDemandUnit.TorqueUnit);
                    programReportModel.TorqueUnit = $"Torque({torqueUnit})";
                }
            }
            catch (Exception ex)
            {
                Logger.Error(Constants.LoggingCategory, Outdoor460Resources.Resources.LOGGING_MODULE_NAME, ex.Message, ex);
            }
            // NoOfTaps ends up as the number of motor taps. When MotorTaps is null, the nullable
            // count prints as an empty string.
            programReportModel.NoOfTaps = (programReportModel.MotorTaps?.Count).ToString();
            // Loads the image from disk on every print. If the file cannot be read, the exception
            // reaches OnPrint's general catch.
            programReportModel.ImagePath = Image.FromFile(Constants.AC_Image_PATH);

            return programReportModel;
        }

        #region Private Field

        /// <summary>
        /// Lets the very first CanWriteToMotor call pass unconditionally. That call clears the
        /// flag, and nothing sets it back.
        /// </summary>
        private bool _firstCanWriteToMotor = true;

        #endregion

        protected override bool CanWriteToMotor()
        {
            if (_firstCanWriteToMotor)
            {
                _firstCanWriteToMotor = false;
                return true;
            }

            // From the second call on, writing requires a program configuration, and then the base
            // checks decide.
            if (Model?.ProgramConfiguration == null)
                return false;

            return base.CanWriteToMotor();
        }

        protected override void LabEditorViewModelOnOnUserMemoryUpdating(Modules.MotorProgram.Infrastructure.Events.Args.UserMemoryUpdatingEventArgs args)
        {
            // The configuration view model is updated first for every change, whatever the offset.
            ConfigurationViewModel.UpdateByUserMemory(args);
            var offset = args.Offset;

            // For the _nvSpd0 offset, the new value is also written as a byte into the
            // configuration's user memory. Values outside 0 to 255, or that are not numeric, fail
            // TryParse and are not written. If any link in the map chain is null, the comparison
            // is false.
            if (offset == ConfigurationViewModel?.Model?.UserMemory?.Map?.OffsetOfParameter("_nvSpd0"))
            {
                if (byte.TryParse(args.NewValue.ToString(), out byte byteValue))
                {
                    ConfigurationViewModel.Model.UserMemory.UpdateByteValueAt(args.Offset, byteValue);
                }
            }
        }

        protected override void OnSave()
        {
            // These fields are set before the base save, so they are saved with the program. The
            // schema version is always "30".
            Model.Application.Customer = this.LicenseProvider.CustomerName;
            Model.Application.SchemaVersion = 30.ToString();

            var assemblyVersion = AssemblyHelper.GetApplicationVersion();
            Model.Application.Version = string.Format($"{assemblyVersion[0]}.{assemblyVersion[1]}.{assemblyVersion[2]}.{assemblyVersion[3]}");

            base.OnSave();
        }

        protected override DorsaTra.Common.DataRecoveryInfo RaiseMotorRecoveryPopupView()
        {
            // The recovery data is read back from the notification after ShowRecoveryWindow
            // returns. The new request view model starts from an empty DataRecoveryInfo.
            var notification = new DorsaTra.Modules.MotorProgram.Notifications.MotorRecoveryNotification { Title = CommonResource.Title_SerialNumberPrompt };
            var motorRecoveryRequestViewModels = new Outdoor460MotorRecoveryRequestViewModel();
            InteractivityService.ShowRecoveryWindow(motorRecoveryRequestViewModels, notification);
            return notification.DataRecoveryInfo;
        }

        #endregion
    }
}
