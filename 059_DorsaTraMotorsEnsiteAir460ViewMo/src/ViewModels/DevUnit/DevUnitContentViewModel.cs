/*
 * EnsiteAir460 development-unit screen. It keeps the services it is built with, the EnsiteAir460
 * metadata and the mode selected in it (with the variable / discrete / no-run flags the view binds);
 * EnduraProII460's screen derives from it and sets its own memory and metadata. The screen's
 * commands come from the base.
 */
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Motors.Ensite.Infrastructure.BusinessLogic.Interfaces;
using DorsaTra.Motors.EnsiteAir460.Infrastructure.BusinessLogic.Interfaces;
using DorsaTra.Motors.EnsiteAir460.Infrastructure.Models;
using DorsaTra.Motors.EnsiteAir460.Models.DevUnit;
using DorsaTra.Common;
using DorsaTra.Shared.Communication.SerialBox.Interfaces;
using DorsaTra.Shared.DevelopmentUnitAndAnalyzerCore;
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
    public class DevUnitContentViewModel : DevUnitContentViewModelBase
    {
        protected readonly IConfigurationBusinessLogic _configurationBusinessLogic;
        protected readonly IDevUnitDescriptor _developmentUnitDescriptor;
        protected readonly IUserMemoryService _userMemoryService;
        protected readonly IEnsiteAir460MotorProgramService _motorProgramService;
        private bool _isVariableSpeedSelected;
        private bool _isDiscreteSpeedSelected;
        private bool _isNoRunSelected;

        public DevUnitContentViewModel(IAppLogger logger, ICommunicationService communicationService,
            IConfigurationBusinessLogic configurationBusinessLogic, INavigationService navigationService,
            IInteractivityService interactivityService, ICommManager commManager,
            ISharedVariablesService sharedVariableService, IApplicationSettingsServiceBase applicationSettingsService,
            IDevUnitDescriptor developmentUnitDescriptor, IMiscellaneous miscellaneous,
            IUserMemoryService userMemoryService, IHelpService helpService, IEnsiteAir460MotorProgramService motorProgramService,
            DevelopmentUnitAndAnalyzerSharedModel developmentUnitAndAnalyzerSharedModel)
            : base(communicationService, commManager, logger, sharedVariableService, interactivityService, applicationSettingsService)
        {
            productType = ProductTypes.EnsiteAir460;
            _configurationBusinessLogic = configurationBusinessLogic;
            _developmentUnitDescriptor = developmentUnitDescriptor;
            _userMemoryService = userMemoryService;
            _motorProgramService = motorProgramService;
            _developmentUnitAndAnalyzerSharedModel = developmentUnitAndAnalyzerSharedModel;
        }

        public EnsiteAir460MetadataConfiguration MetadataConfigurations { get; set; }

        public IdValueText SelectedMode { get; set; }

        public bool IsVariableSpeedSelected
        {
            get { return _isVariableSpeedSelected; }
            set { SetProperty(ref _isVariableSpeedSelected, value); }
        }

        public bool IsDiscreteSpeedSelected
        {
            get { return _isDiscreteSpeedSelected; }
            set { SetProperty(ref _isDiscreteSpeedSelected, value); }
        }

        public bool IsNoRunSelected
        {
            get { return _isNoRunSelected; }
            set { SetProperty(ref _isNoRunSelected, value); }
        }
    }
}
