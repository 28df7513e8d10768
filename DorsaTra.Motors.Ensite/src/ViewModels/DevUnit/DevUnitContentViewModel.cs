/*
 * Ensite development-unit screen on the shared EnsiteDevUnitContentViewModelBase. It keeps the
 * Ensite user memory and metadata, and the mode and signal frequency selected in the metadata;
 * EnsiteAir's screen derives from it and replaces the memory and metadata with its own. Read from
 * motor reads the connected motor into that user memory.
 */
using System.Linq;
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Motors.Ensite.Infrastructure.BusinessLogic.Interfaces;
using DorsaTra.Motors.Ensite.Infrastructure.Helpers;
using DorsaTra.Motors.Ensite.Infrastructure.Models;
using DorsaTra.Motors.Ensite.Models.DevUnit;
using DorsaTra.Shared.Communication.SerialBox.Interfaces;
using DorsaTra.Shared.DevelopmentUnitDescriptor.Interfaces;
using DorsaTra.Shared.HelpService.Interfaces;
using DorsaTra.Shared.Interactivity.Interfaces;
using DorsaTra.Shared.ModulesCommunication.Interfaces;
using DorsaTra.Shared.Navigation.Interfaces;
using DorsaTra.Utilities.Logging.Interfaces;
using DorsaTra.Utilities.Miscellaneous.Interfaces;
using MELVAVEL.Shared.ApplicationSettings.Base;
using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;

namespace DorsaTra.Motors.Ensite.ViewModels.DevUnit
{
    /// <summary>
    /// Gives the shared base its product type and metadata-driven selections, and overrides how the
    /// user memory is read so that reads land in a memory this instance keeps.
    /// </summary>
    public class DevUnitContentViewModel : EnsiteDevUnitContentViewModelBase
    {
        /// <summary>
        /// The read passes this same object to the motor program service and returns it on success,
        /// so each later program model is built from this instance.
        /// </summary>
        protected UserMemoryEnsite _userMemory;

        public DevUnitContentViewModel(IAppLogger logger, ICommunicationService communicationService,
            IConfigurationBusinessLogic configurationBusinessLogic, INavigationService navigationService,
            IInteractivityService interactivityService, ICommManager commManager,
            ISharedVariablesService sharedVariableService, IApplicationSettingsServiceBase applicationSettingsService,
            IDevUnitDescriptor developmentUnitDescriptor, IMiscellaneous miscellaneous,
            IUserMemoryService userMemoryService, IHelpService helpService, IEnsiteMotorProgramService motorProgramService,
            DevelopmentUnitAndAnalyzerSharedModel developmentUnitAndAnalyzerSharedModel)
            : base(logger, communicationService, interactivityService, commManager, sharedVariableService,
                applicationSettingsService, developmentUnitDescriptor, motorProgramService, developmentUnitAndAnalyzerSharedModel)
        {
            // PowerOffCommand's can-execute compares this with the connected motor's type
            // identifier, so power off stays disabled unless they match.
            productType = ProductTypes.Ensite;
            // Created before any read can run, since ReadUserMemory hands it to the motor program
            // service.
            _userMemory = MemoryMapHelper.CreateUserMemory();
            // The cast assumes the configuration logic returns an Ensite metadata configuration;
            // any other type throws InvalidCastException here.
            MetadataConfigurations = (EnsiteMetadataConfiguration)configurationBusinessLogic.GetMetadataConfiguration();
            // FirstOrDefault leaves SelectedMode null when no mode is flagged Selected, which the
            // next lines must allow for.
            SelectedMode = MetadataConfigurations.Modes.FirstOrDefault(mode => mode.Selected);
            // Takes the first frequency flagged Selected, or null when none is; StartTest converts
            // its Value to the signal frequency byte for the discrete test.
            SelectedFrequency = MetadataConfigurations.Frequencies.FirstOrDefault(frequency => frequency.Selected);
            // A null mode or a non-PWM Id selects the discrete tap test, and this flag decides
            // whether StartTest, StopTest and AllStop use the duty cycle or the input lines.
            IsVariableSpeedSelected = SelectedMode != null && SelectedMode.Id == (int)OperatingMode.PWM;
        }

        /// <summary>
        /// Its Modes and Frequencies lists supply the initial selections set in the constructor.
        /// </summary>
        public EnsiteMetadataConfiguration MetadataConfigurations { get; set; }

        protected override UserMemory ReadUserMemory(out MotorReadCode readCode)
        {
            // Returns _userMemory when the read reports success and null otherwise; the base then
            // uses readCode to tell an aborted read from a failed one.
            return _motorProgramService.ReadFromMotor(_userMemory, out readCode, false, true, null, null) ? _userMemory : null;
        }
    }
}
