/*
 * Program-editing view model of the EnsiteAir460 motor (and, through EnduraProII460's subclass, of
 * the EnduraProII460 motor): the shared motor-program view model with the EnsiteAir460
 * configuration view model, metadata and program service.
 */
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Modules.MotorProgram.ViewModels;
using DorsaTra.Motors.EnsiteAir460.Infrastructure.BusinessLogic.Interfaces;
using DorsaTra.Motors.EnsiteAir460.Infrastructure.Models;
using DorsaTra.Shared.Communication.SerialBox.Interfaces;
using DorsaTra.Shared.HelpService.Interfaces;
using DorsaTra.Shared.Interactivity.Interfaces;
using DorsaTra.Shared.Licensing.Interfaces;
using DorsaTra.Shared.ModulesCommunication.Interfaces;
using DorsaTra.Shared.ReportingService.Interfaces;
using DorsaTra.Utilities.Logging.Interfaces;
using DorsaTra.Utilities.Miscellaneous.Interfaces;
using MELVAVEL.Shared.ApplicationSettings.Base;
using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
using Microsoft.Practices.ServiceLocation;

namespace DorsaTra.Motors.EnsiteAir460.ViewModels
{
    public class EnsiteAir460MotorProgramViewModel : MotorProgramViewModel
    {
        /// <summary>
        /// Protected so that subclasses can reach the interactivity service. It is set only by the
        /// full constructor.
        /// </summary>
        protected IInteractivityService _interactivityService;

        /// <summary>
        /// The parameterless path leaves ConfigurationViewModel, MetadataConfigurations and
        /// _interactivityService null.
        /// </summary>
        public EnsiteAir460MotorProgramViewModel()
        {
        }

        /// <summary>
        /// Most services are resolved from the service locator, not taken as parameters. The
        /// program service is resolved as IEnsiteAir460MotorProgramService, so its registration in
        /// the module's DependenciesSetup must be done before the first view model is built.
        /// </summary>
        public EnsiteAir460MotorProgramViewModel(MotorProgramModel model,
                                                 IConfigurationBusinessLogic configurationBusinessLogic,
                                                 IInteractivityService interactivityService,
                                                 ISharedVariablesService sharedVariablesService,
                                                 IAppLogger logger,
                                                 MotorType motorType,
                                                 bool isEditMode = false,
                                                 bool loadFromModel = false)
            : base(model,
                   ServiceLocator.Current.GetInstance<ICommunicationService>(),
                   ServiceLocator.Current.GetInstance<IEnsiteAir460MotorProgramService>(),
                   ServiceLocator.Current.GetInstance<IApplicationSettingsServiceBase>(),
                   ServiceLocator.Current.GetInstance<IMiscellaneous>(),
                   sharedVariablesService,
                   logger,
                   ServiceLocator.Current.GetInstance<IReportingService>(),
                   interactivityService,
                   motorType,
                   ServiceLocator.Current.GetInstance<IHelpService>(),
                   ServiceLocator.Current.GetInstance<ILicenseProvider>(),
                   ServiceLocator.Current.GetInstance<ICommManager>(),
                   isEditMode,
                   loadFromModel)
        {
            // Built after the base constructor has run. If the program configuration is not an
            // EnsiteAir460ConfigurationModel, the as-cast passes null to the configuration view
            // model.
            ConfigurationViewModel = new EnsiteAir460ConfigurationViewModel(configurationBusinessLogic,
                                                                            model.ProgramConfiguration as EnsiteAir460ConfigurationModel,
                                                                            ServiceLocator.Current.GetInstance<ICommunicationService>(),
                                                                            interactivityService,
                                                                            ServiceLocator.Current.GetInstance<IApplicationSettingsServiceBase>(),
                                                                            ServiceLocator.Current.GetInstance<ILicenseProvider>(),
                                                                            isEditMode,
                                                                            loadFromModel);

            // Cleared after the configuration view model is attached, so a freshly opened program
            // starts as unchanged even if the steps above had flagged it.
            IsDirty = false;
            // Unlike the as-cast in DevUnitContentViewModel, this explicit cast throws
            // InvalidCastException for another metadata type. Null passes through as null.
            MetadataConfigurations = (EnsiteAir460MetadataConfiguration)configurationBusinessLogic.GetMetadataConfiguration();
            _interactivityService = interactivityService;
        }

        public EnsiteAir460MetadataConfiguration MetadataConfigurations { get; set; }

        public EnsiteAir460ConfigurationViewModel ConfigurationViewModel
        {
            // The value is stored in the base property, so the base class works with the same
            // instance. The getter returns null if the base holds some other configuration view
            // model type.
            get { return base.ConfigurationViewModel as EnsiteAir460ConfigurationViewModel; }
            set { base.ConfigurationViewModel = value; }
        }
    }
}
