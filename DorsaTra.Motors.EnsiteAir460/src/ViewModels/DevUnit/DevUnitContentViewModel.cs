/*
 * EnsiteAir460 development-unit screen on the Ensite screen's shared base. It keeps the
 * EnsiteAir460 metadata and the mode and signal frequency selected in it (with the variable /
 * discrete / no-run flags the view binds); EnduraProII460's screen derives from it and sets its own
 * memory and metadata. Read from motor lets the service read the motor into a new user memory.
 */
using System.Linq;
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Motors.Ensite.ViewModels.DevUnit;
using DorsaTra.Motors.EnsiteAir460.Infrastructure.BusinessLogic.Interfaces;
using DorsaTra.Motors.EnsiteAir460.Infrastructure.Models;
using DorsaTra.Motors.EnsiteAir460.Models.DevUnit;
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

namespace DorsaTra.Motors.EnsiteAir460.ViewModels.DevUnit
{
    /// <summary>
    /// Adds to the Ensite base only the EnsiteAir460 metadata and the two selection flags. All test
    /// and communication behaviour comes from the base.
    /// </summary>
    public class DevUnitContentViewModel : EnsiteDevUnitContentViewModelBase
    {
        /// <summary>
        /// Backing fields; both flags start false until the constructor sets the discrete one.
        /// </summary>
        private bool _isDiscreteSpeedSelected;
        private bool _isNoRunSelected;

        public DevUnitContentViewModel(IAppLogger logger, ICommunicationService communicationService,
            IConfigurationBusinessLogic configurationBusinessLogic, INavigationService navigationService,
            IInteractivityService interactivityService, ICommManager commManager,
            ISharedVariablesService sharedVariableService, IApplicationSettingsServiceBase applicationSettingsService,
            IDevUnitDescriptor developmentUnitDescriptor, IMiscellaneous miscellaneous,
            IUserMemoryService userMemoryService, IHelpService helpService, IEnsiteAir460MotorProgramService motorProgramService,
            DevelopmentUnitAndAnalyzerSharedModel developmentUnitAndAnalyzerSharedModel)
            : base(logger, communicationService, interactivityService, commManager, sharedVariableService,
                applicationSettingsService, developmentUnitDescriptor, motorProgramService, developmentUnitAndAnalyzerSharedModel)
        {
            // Set before anything else in the constructor body, so the lines below already see
            // this product type.
            productType = ProductTypes.EnsiteAir460;
            // The as-cast gives null if the metadata is of another type. The ?. operators below
            // then leave SelectedMode and SelectedFrequency null instead of throwing.
            MetadataConfigurations = configurationBusinessLogic.GetMetadataConfiguration() as EnsiteAir460MetadataConfiguration;
            // Takes the first mode flagged Selected in the metadata, or null if none is flagged.
            SelectedMode = MetadataConfigurations?.Modes.FirstOrDefault(mode => mode.Selected);
            SelectedFrequency = MetadataConfigurations?.Frequencies.FirstOrDefault(frequency => frequency.Selected);
            // For example, a selected mode whose Id equals (int)OperatingMode.PWM gives variable
            // true and discrete false. No selected mode, or any other mode, gives variable false
            // and discrete true.
            IsVariableSpeedSelected = SelectedMode != null && SelectedMode.Id == (int)OperatingMode.PWM;
            // The two flags are complements only at construction. The IsDiscreteSpeedSelected
            // setter below does not change IsVariableSpeedSelected.
            IsDiscreteSpeedSelected = !IsVariableSpeedSelected;
        }

        public EnsiteAir460MetadataConfiguration MetadataConfigurations { get; set; }

        public bool IsDiscreteSpeedSelected
        {
            get { return _isDiscreteSpeedSelected; }
            // SetProperty stores the value and raises the change notification the view binds to.
            set { SetProperty(ref _isDiscreteSpeedSelected, value); }
        }

        public bool IsNoRunSelected
        {
            get { return _isNoRunSelected; }
            // Starts false, since the constructor does not set it.
            set { SetProperty(ref _isNoRunSelected, value); }
        }

        /// <summary>
        /// The name is localized through Resources.Culture, so it can differ by the UI language.
        /// </summary>
        protected override string LoggingModuleName => Resources.LOGGING_MODULE_NAME;
    }
}
