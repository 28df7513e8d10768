/*
 * Plugs the EnduraProII motor family into the motor-programming host (the module the Bootstrapper
 * adds for ProductTypes.EnduraProII; same shape as the EnsiteAir module). It describes the motor
 * type, registers the EnduraProII program service, the Ensite cross-programming converter the
 * Ensite-based service resolves, and the configuration logic, and opens EnduraProII programs in the
 * Ensite program screens (EnduraProIIMotorProgramViewModel with the Ensite configuration view).
 * Reading, writing, BlaKBox and the other motor events come from MotorProgramModuleBase, filtered
 * by this module's motor type identifier.
 */
namespace DorsaTra.Motors.EnduraProII
{
    using System;
    using System.Collections.Generic;
    using BusinessLogic;
    using Common;
    using Ensite.BusinessLogic;
    using Ensite.CrossProgramming;
    using DataAccess;
    using Ensite.Infrastructure.Models;
    using Ensite.ViewModels;
    using Ensite.Views;
    using Infrastructure.BusinessLogic.Interfaces;
    using Infrastructure.Models;
    using MELVAVEL.Shared.ApplicationSettings.Base;
    using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
    using Microsoft.Practices.ServiceLocation;
    using Microsoft.Practices.Unity;
    using Modules.MotorProgram;
    using Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
    using Modules.MotorProgram.Infrastructure.Interfaces.DataAcccess;
    using Modules.MotorProgram.Infrastructure.Models;
    using Modules.MotorProgram.Infrastructure.Models.MotorMemory;
    using Modules.MotorProgram.Interfaces;
    using Modules.MotorProgram.ViewModels;
    using Modules.MotorProgram.Views;
    using Prism.Modularity;
    using Shared.Communication.SerialBox.Interfaces;
    using Shared.Interactivity.Interfaces;
    using Shared.Licensing.Interfaces;
    using Shared.Modularity.Interfaces;
    using Shared.ModulesCommunication.Events.Args;
    using Shared.ModulesCommunication.Events.Args.FactoryProgrammer;
    using Shared.ModulesCommunication.Interfaces;
    using Shared.Navigation.Interfaces;
    using Utilities.Logging;
    using Utilities.Logging.Interfaces;
    using ViewModels;

    [Module(ModuleName = Constants.MODULE_NAME)]
    public class EnduraProIIMotorProgramModule : MotorProgramModuleBase<EnduraProIIConfigurationModel, EnsiteCrossProgrammingConverter, EnsiteMotorProgramViewModel, UserMemoryEnduraProII, ConfigurationViewModel, SecondaryUserMemoryEnsite>
    {
        public EnduraProIIMotorProgramModule(INavigationService navigationService, ICommunicationService communicationService, IModuleTracker moduleTracker, ICommManager commManager, IInteractivityService interactivityService, ISharedVariablesService sharedVariablesService, IAppLogger logger, IApplicationSettingsServiceBase applicationSettingsService, ILicenseProvider licenseProvider)
            : base(Constants.MODULE_NAME, Constants.MOTOR_TYPE_IDENTIFIER, navigationService, communicationService, moduleTracker, commManager, interactivityService, sharedVariablesService, logger, applicationSettingsService, licenseProvider, Constants.BLAK_BOX_TYPE)
        {
            NewButtonsViewType = typeof(Ensite.Views.ApplicationListToolBarButtons.NewButtonsView);

            MotorType = new MotorType
            {
                TypeIdentifier = Constants.MOTOR_TYPE_IDENTIFIER,
                Title = Constants.MOTOR_TYPE_TITLE,
                DefinitionFile = Constants.MOTOR_TYPE_DEFINITION_FILE,
                SecondaryMemoryDefinitionFile = Constants.MOTOR_TYPE_SECONDARY_DEFINITION_FILE,
                BlaKBoxType = Constants.BLAK_BOX_TYPE
            };

            var crossProgrammingTypes = new EnsiteCrossProgrammingConverter().CrossProgrammingTypesSupported;
            MotorType.CrossTypesSupported = new List<int>(crossProgrammingTypes);

            _configurationBusinessLogic = ServiceLocator.Current.GetInstance<IConfigurationBusinessLogic>(ProductTypes.EnduraProII.ToString());

            MotorProgramService = (IMotorProgramService)ServiceLocator.Current.GetInstance<IEnduraProIIMotorProgramService>();
            MotorProgramService.CrossProgrammingTypesSupported = new List<int>(crossProgrammingTypes);
        }

        protected override void DependenciesSetup()
        {
            base.DependenciesSetup();

            var unityContainer = ServiceLocator.Current.GetInstance<IUnityContainer>();

            unityContainer.RegisterType<IEnduraProIIMotorProgramService, EnduraProIIMotorProgramService<UserMemoryEnduraProII, SecondaryUserMemoryEnsite>>();
            unityContainer.RegisterType<IEnsiteCrossProgrammingConverter, EnsiteCrossProgrammingConverter>();

            unityContainer.RegisterType<IMetadataRepository, EnduraProIIMetadataRepository>(ProductTypes.EnduraProII.ToString());
            unityContainer.RegisterType<IConfigurationBusinessLogic, EnduraProIIConfigurationBusinessLogic>(ProductTypes.EnduraProII.ToString(),
                new InjectionConstructor(new ResolvedParameter<EnduraProIIMetadataRepository>("repository"),
                unityContainer.Resolve<ILicenseProvider>(),
                unityContainer.Resolve<IAppLogger>()));
        }

        protected override void OnNewProgram(NewApplicationOrProgramBaseEventArgs baseEventArgs)
        {
            var args = baseEventArgs as NewProgramEventArgs;
            var maxDiscreteSpeeds = args?.MaxDescritSpeedCount ?? 0;

            if (maxDiscreteSpeeds == 0)
            {
                maxDiscreteSpeeds = LicenseProvider.IsNineSpeedModeSupported(ProductTypes.EnduraProII) ? 9 : 5;
            }

            var programModel = new MotorProgramModel
            {
                ProgramConfiguration = new EnduraProIIConfigurationModel((MaxDiscreteSpeeds)maxDiscreteSpeeds),
                Application = baseEventArgs.MotorApplication != null ? new ApplicationDataModel(baseEventArgs.MotorApplication) : new ApplicationDataModel(baseEventArgs.MotorType)
            };

            programModel.ProgramConfiguration.Initialize();
            InitializeProgramViewModel(programModel);
        }

        protected override MotorProgramModel InitializeProgramModel(UserMemoryEnduraProII userMemory)
        {
            return new MotorProgramModel(userMemory, new EnduraProIIConfigurationModel(userMemory, userMemory.MaxDiscreteSpeeds));
        }

        protected override bool InitializeProgramViewModel(MotorProgramModel programModel, bool isEditMode = false, bool loadFromMotor = false, bool? isDirty = null)
        {
            MotorProgramView motorProgramView = null;

            try
            {
                var regionManager = NavigationService.CreateRegionManager();

                var viewModel = new EnduraProIIMotorProgramViewModel(programModel, _configurationBusinessLogic, InteractivityService, SharedVariablesService, Logger, MotorType, isEditMode, loadFromMotor)
                {
                    RegionManager = regionManager,
                    IsEditMode = isEditMode,
                    ShowLabEditor = LicenseProvider.IsInternalUse,
                    ShowDistributorLabel = true,
                    ShowFactoryLabel = true,
                    LabEditorViewModel = new EnsiteLabEditorViewModel(Logger, InteractivityService)
                };

                viewModel.IsActive = true;
                viewModel.FactoryLabelEditorViewModel = new LabelEditorViewModel(Logger, ApplicationSettingsService, InteractivityService);
                viewModel.DistributorLabelEditorViewModel = new LabelEditorViewModel(Logger, ApplicationSettingsService, InteractivityService);
                viewModel.RequestOpeningNewProgramView += OpenNewMotorProgramView;

                if (!isDirty.HasValue && !isEditMode)
                {
                    viewModel.Header = GetNewApplicationName();
                }
                else if (isDirty.HasValue)
                {
                    viewModel.IsDirty = isDirty.Value;
                }

                motorProgramView = new MotorProgramView(viewModel);

                viewModel.CommandsProxy.Save.RegisterCommand(viewModel.ConfigurationViewModel.Save);
                viewModel.CommandsProxy.Save.RegisterCommand(viewModel.FactoryLabelEditorViewModel.SerializeLabelCommand);
                viewModel.CommandsProxy.Save.RegisterCommand(viewModel.DistributorLabelEditorViewModel.SerializeLabelCommand);
                viewModel.CommandsProxy.WriteToMotor.RegisterCommand(viewModel.ConfigurationViewModel.WriteToMotor);
                viewModel.CommandsProxy.Save.RegisterCommand(viewModel.SaveCommand);

                OpenedMotorPrograms.Add(motorProgramView);
                NavigationService.AddViewToRegion("ContentRegion", motorProgramView);
                NavigationService.AddViewToRegion(regionManager, "ConfigurationRegion", new ConfigurationView(viewModel.ConfigurationViewModel, ProductTypes.EnduraProII));

                ConfigureLabelEditor(motorProgramView.FactorylabelEditorSettingsView, motorProgramView.FactoryLabelEditor, motorProgramView, viewModel.ShowFactoryLabel, regionManager, viewModel.FactoryLabelEditorViewModel, isEditMode, programModel, programModel.ProgramConfiguration.FactoryLabel);
                ConfigureLabelEditor(motorProgramView.DistributorLabelEditorSettingsView, motorProgramView.DistributorLabelEditor, motorProgramView, viewModel.ShowDistributorLabel, regionManager, viewModel.DistributorLabelEditorViewModel, isEditMode, programModel, programModel.ProgramConfiguration.DistributorLabel);

                if (viewModel.ShowLabEditor)
                {
                    NavigationService.AddViewToRegion(regionManager, "ToolbarRegion", new LabEditorToolBarView(viewModel.LabEditorViewModel));
                }

                return true;
            }
            catch (Exception exception)
            {
                OpenedMotorPrograms.Remove(motorProgramView);
                Logger.Error(LogTypes.ErrorDialog, Constants.MODULE_NAME, Modules.MotorProgram.Resource.Msg_UnableToLoadProgramData, exception);
            }

            return false;
        }

        protected override bool CanIHandleThisProgram(ProgrammingMotorStartingArgs args)
        {
            return args.MotorTypeIdentifier == MotorTypeIdentifier &&
                   (args.MotorTypeIdentifier == args.FileMotorTypeIdentifier ||
                    MotorProgramService.CrossProgrammingTypesSupported.Contains(args.FileMotorTypeIdentifier));
        }

        protected override void HandleOnMotorProgramLoading(MotorProgramLoadingEventArgs args)
        {
            if (args.MotorTypeId != MotorTypeIdentifier) { return; }

            if (!MotorProgramService.ProgramIsValid(args.ApplicationPath, args.ProgramName))
            {
                args.Cancel = true;
            }
        }

        protected override void HandleOnMotorApplicationLoading(MotorApplicationLoadingEventArgs args)
        {
            if (args.MotorTypeId != MotorTypeIdentifier) { return; }

            var service = (IEnduraProIIMotorProgramService)MotorProgramService;
            var speeds = service.GetApplicationSpeed(args.Application);

            if (!service.ApplicationIsValid(args.Application.FilePath))
            {
                args.Cancel = true;
            }

            args.Application.AdditionalInformation = speeds == MaxDiscreteSpeeds.Five ? "5 Speeds" : "9 Speeds";
        }

        protected override void HandleOnApplicationListMotorTypeAdded(ApplicationListMotorTypeAddedEventArgs args)
        {
            if (args.MotorType?.TypeIdentifier != MotorTypeIdentifier) { return; }

            if (args.RegionManager != null) { return; }

            if (LicenseProvider.IsFiveSpeedModeSupported(ProductTypes.EnduraProII) &&
                LicenseProvider.IsNineSpeedModeSupported(ProductTypes.EnduraProII))
            {
                args.ItemTemplateKey = Constants.MOTOR_TYPE_MULTIPLE_SPEEDS_ITEM_TEMPLATE_KEY;
            }
        }
    }
}
