/*
 * Ensite development-unit screen. It keeps the services it is built with, the Ensite user memory
 * and metadata, and the mode selected in the metadata; EnsiteAir's screen derives from it and
 * replaces the memory and metadata with its own. The screen's commands come from the base.
 */
using System.Linq;
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Motors.Ensite.Infrastructure.BusinessLogic.Interfaces;
using DorsaTra.Motors.Ensite.Infrastructure.Helpers;
using DorsaTra.Motors.Ensite.Infrastructure.Models;
using DorsaTra.Motors.Ensite.Models.DevUnit;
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

namespace DorsaTra.Motors.Ensite.ViewModels.DevUnit
{
    public class DevUnitContentViewModel : DevUnitContentViewModelBase
    {
        protected readonly IConfigurationBusinessLogic _configurationBusinessLogic;
        protected readonly IDevUnitDescriptor _developmentUnitDescriptor;
        protected readonly IUserMemoryService _userMemoryService;
        protected readonly IEnsiteMotorProgramService _motorProgramService;
        protected UserMemoryEnsite _userMemory;

        public DevUnitContentViewModel(IAppLogger logger, ICommunicationService communicationService,
            IConfigurationBusinessLogic configurationBusinessLogic, INavigationService navigationService,
            IInteractivityService interactivityService, ICommManager commManager,
            ISharedVariablesService sharedVariableService, IApplicationSettingsServiceBase applicationSettingsService,
            IDevUnitDescriptor developmentUnitDescriptor, IMiscellaneous miscellaneous,
            IUserMemoryService userMemoryService, IHelpService helpService, IEnsiteMotorProgramService motorProgramService,
            DevelopmentUnitAndAnalyzerSharedModel developmentUnitAndAnalyzerSharedModel)
            : base(communicationService, commManager, logger, sharedVariableService, interactivityService, applicationSettingsService)
        {
            productType = ProductTypes.Ensite;
            _configurationBusinessLogic = configurationBusinessLogic;
            _developmentUnitDescriptor = developmentUnitDescriptor;
            _userMemoryService = userMemoryService;
            _motorProgramService = motorProgramService;
            _developmentUnitAndAnalyzerSharedModel = developmentUnitAndAnalyzerSharedModel;

            _userMemory = MemoryMapHelper.CreateUserMemory();
            MetadataConfigurations = (EnsiteMetadataConfiguration)configurationBusinessLogic.GetMetadataConfiguration();
            SelectedMode = ((MetadataConfiguration)MetadataConfigurations).Modes.FirstOrDefault(mode => mode.Selected);
        }

        public EnsiteMetadataConfiguration MetadataConfigurations { get; set; }

        public IdValueText SelectedMode { get; set; }
    }
}
