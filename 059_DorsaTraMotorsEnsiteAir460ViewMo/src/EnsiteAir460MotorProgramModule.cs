/*
 * Plugs the EnsiteAir460 motor family into the motor-programming host (the module the Bootstrapper
 * adds for ProductTypes.EnsiteAir460). It describes the motor type, registers the EnsiteAir460
 * program service and configuration logic (metadata from the EnsiteAir460 repository), and opens
 * EnsiteAir460 programs in EnsiteAir460MotorProgramViewModel with the EnsiteAir460 configuration
 * view. Reading, writing, BlaKBox and the other motor events come from MotorProgramModuleBase,
 * filtered by this module's motor type identifier. No cross-programming into this family.
 */
namespace DorsaTra.Motors.EnsiteAir460
{
    using System;
    using System.Collections.Generic;
    using BusinessLogic;
    using Common;
    using DataAccess;
    using Infrastructure.BusinessLogic.Interfaces;
    using Infrastructure.Models;
    using MaxDiscreteSpeeds = Ensite.Infrastructure.Models.MaxDiscreteSpeeds;
    using MELVAVEL.Shared.ApplicationSettings.Base;
    using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
    using Microsoft.Practices.ServiceLocation;
    using Microsoft.Practices.Unity;
    using Modules.MotorProgram;
    using Modules.MotorProgram.BusinessLogic;
    using Modules.MotorProgram.CrossProgramming;
    using Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
    using Modules.MotorProgram.Infrastructure.Interfaces.DataAcccess;
    using Modules.MotorProgram.Infrastructure.Models;
    using Modules.MotorProgram.Infrastructure.Models.MotorMemory;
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
    using Views;

    [Module(ModuleName = Constants.MODULE_NAME)]
    public class EnsiteAir460MotorProgramModule : MotorProgramModuleBase<EnsiteAir460ConfigurationModel, CrossProgrammingConverterBase, EnsiteAir460MotorProgramViewModel, UserMemoryEnsiteAir460, EnsiteAir460ConfigurationViewModel, SecondaryUserMemoryEnsiteAir460>
    {
        public EnsiteAir460MotorProgramModule(INavigationService navigationService, ICommunicationService communicationService, IModuleTracker moduleTracker, ICommManager commManager, IInteractivityService interactivityService, ISharedVariablesService sharedVariablesService, IAppLogger logger, IApplicationSettingsServiceBase applicationSettingsService, ILicenseProvider licenseProvider)
            : base(Constants.MODULE_NAME, (int)ProductTypes.EnsiteAir460, navigationService, communicationService, moduleTracker, commManager, interactivityService, sharedVariablesService, logger, applicationSettingsService, licenseProvider, Constants.BLAK_BOX_TYPE)
        {
            NewButtonsViewType = typeof(Ensite.Views.ApplicationListToolBarButtons.NewButtonsView);

            MotorType = new MotorType
            {
                TypeIdentifier = (int)ProductTypes.EnsiteAir460,
                Title = Resources.MotorTypeTitle1,
                DefinitionFile = Constants.MOTOR_TYPE_DEFINITION_FILE,
                SecondaryMemoryDefinitionFile = Constants.MOTOR_TYPE_SECONDARY_DEFINITION_FILE,
                BlaKBoxType = Constants.BLAK_BOX_TYPE,
                CrossTypesSupported = new List<int>()
            };

            _configurationBusinessLogic = ServiceLocator.Current.GetInstance<IConfigurationBusinessLogic>(ProductTypes.EnsiteAir460.ToString());
            MotorProgramService = ServiceLocator.Current.GetInstance<IEnsiteAir460MotorProgramService>();
        }

        protected override void DependenciesSetup()
        {
            base.DependenciesSetup();

            var unityContainer = ServiceLocator.Current.GetInstance<IUnityContainer>();

            unityContainer.RegisterType<IEnsiteAir460MotorProgramService, EnsiteAir460MotorProgramService<UserMemoryEnsiteAir460, SecondaryUserMemoryEnsiteAir460>>();
            unityContainer.RegisterType<IMetadataRepository, EnsiteAir460MetadataRepository>(ProductTypes.EnsiteAir460.ToString());
            unityContainer.RegisterType<IConfigurationBusinessLogic, ConfigurationBusinessLogicBase>(ProductTypes.EnsiteAir460.ToString(),
                new InjectionConstructor(new ResolvedParameter<EnsiteAir460MetadataRepository>("repository"),
                unityContainer.Resolve<ILicenseProvider>(),
                unityContainer.Resolve<IAppLogger>()));
        }

        protected override void OnNewProgram(NewApplicationOrProgramBaseEventArgs baseEventArgs)
        {
            var maxDiscreteSpeeds = (baseEventArgs as NewProgramEventArgs)?.MaxDescritSpeedCount ?? 0;

            if (maxDiscreteSpeeds == 0)
            {
                maxDiscreteSpeeds = LicenseProvider.IsNineSpeedModeSupported(ProductTypes.EnsiteAir460) ? 9 : 5;
            }

            var programModel = new MotorProgramModel
            {
                ProgramConfiguration = new EnsiteAir460ConfigurationModel((MaxDiscreteSpeeds)maxDiscreteSpeeds),
                Application = baseEventArgs.MotorApplication != null ? new ApplicationDataModel(baseEventArgs.MotorApplication) : new ApplicationDataModel(baseEventArgs.MotorType)
            };

            programModel.ProgramConfiguration.Initialize();
            InitializeProgramViewModel(programModel);
        }

        protected override MotorProgramModel InitializeProgramModel(UserMemoryEnsiteAir460 userMemory)
        {
            return new MotorProgramModel(userMemory, new EnsiteAir460ConfigurationModel(userMemory, userMemory.MaxDiscreteSpeeds));
        }

        protected override bool InitializeProgramViewModel(MotorProgramModel programModel, bool isEditMode = false, bool loadFromMotor = false, bool? isDirty = null)
        {
            MotorProgramView motorProgramView = null;

            try
            {
                var regionManager = NavigationService.CreateRegionManager();

                var viewModel = new EnsiteAir460MotorProgramViewModel(programModel, _configurationBusinessLogic, InteractivityService, SharedVariablesService, Logger, MotorType, isEditMode, loadFromMotor)
                {
                    RegionManager = regionManager,
                    IsEditMode = isEditMode,
                    ShowLabEditor = LicenseProvider.IsInternalUse,
                    ShowDistributorLabel = true,
                    ShowFactoryLabel = true,
                    LabEditorViewModel = new LabEditorViewModel(Logger, InteractivityService)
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
                NavigationService.AddViewToRegion(regionManager, "ConfigurationRegion", new ConfigurationView(viewModel.ConfigurationViewModel, ProductTypes.EnsiteAir460));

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
            return args.MotorTypeIdentifier == MotorTypeIdentifier && args.MotorTypeIdentifier == args.FileMotorTypeIdentifier;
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

            var speeds = ((IEnsiteAir460MotorProgramService)MotorProgramService).GetApplicationSpeed(args.Application);

            if (!MotorProgramService.ApplicationIsValid(args.Application.FilePath))
            {
                args.Cancel = true;
            }

            args.Application.AdditionalInformation = speeds == MaxDiscreteSpeeds.Five ? "5 Speeds" : "9 Speeds";
        }

        protected override void HandleOnApplicationListMotorTypeAdded(ApplicationListMotorTypeAddedEventArgs args)
        {
            if (args.MotorType?.TypeIdentifier != MotorTypeIdentifier) { return; }

            if (args.RegionManager != null) { return; }

            if (LicenseProvider.IsFiveSpeedModeSupported(ProductTypes.EnsiteAir460) &&
                LicenseProvider.IsNineSpeedModeSupported(ProductTypes.EnsiteAir460))
            {
                args.ItemTemplateKey = "EnsiteMotorTypeTreeNodeMultiple";
            }
        }
    }
}
