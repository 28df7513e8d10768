/*
 * What the modules of the families built on the Ensite screens (EnsiteAir, EnduraProII,
 * EnsiteAir460, MELVAVEL142RII460) share: the motor type and program service set up in the
 * constructor, new programs with the licence's speed count, the program and application loading
 * checks, the tree-node template, the cross-programming check and the program view they open. A
 * family module gives its types, product type, service, registrations and view model.
 */
namespace DorsaTra.Motors.Ensite
{
    using System;
    using System.Collections.Generic;
    using Common;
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
    using Modules.MotorProgram.ViewModels.Base;
    using Modules.MotorProgram.Views;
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
    using Views.ApplicationListToolBarButtons;

    /// <summary>
    /// Only the three abstract factories (configuration, program view model, configuration view)
    /// must be supplied by a family; the rest is virtual with defaults or fixed here, and the new()
    /// constraint on the converter lets the constructor build one just to read its supported types.
    /// </summary>
    public abstract class EnsiteFamilyMotorProgramModuleBase<TProgramConfigurationModel, TCrossProgrammingConverter, TMotorProgramViewModel, TUserMemory, TConfigurationViewModel, TSecondaryUserMemory>
        : MotorProgramModuleBase<TProgramConfigurationModel, TCrossProgrammingConverter, TMotorProgramViewModel, TUserMemory, TConfigurationViewModel, TSecondaryUserMemory>
        where TProgramConfigurationModel : ProgramConfigurationModel, new()
        where TCrossProgrammingConverter : ICrossProgrammingConverter, new()
        where TMotorProgramViewModel : MotorProgramViewModel, new()
        where TUserMemory : UserMemory
        where TConfigurationViewModel : ConfigurationViewModelBase
        where TSecondaryUserMemory : SecondaryUserMemory
    {
        /// <summary>
        /// With crossProgramming the converter's types are the ones the motor type and the service
        /// accept; the service is resolved after DependenciesSetup has registered it.
        /// </summary>
        protected EnsiteFamilyMotorProgramModuleBase(string moduleName, int motorTypeIdentifier, string title, string definitionFile, string secondaryDefinitionFile, byte blakBoxType, bool crossProgramming, Func<IMotorProgramService> motorProgramService,
            INavigationService navigationService, ICommunicationService communicationService, IModuleTracker moduleTracker, ICommManager commManager, IInteractivityService interactivityService, ISharedVariablesService sharedVariablesService, IAppLogger logger, IApplicationSettingsServiceBase applicationSettingsService, ILicenseProvider licenseProvider)
            : base(moduleName, motorTypeIdentifier, navigationService, communicationService, moduleTracker, commManager, interactivityService, sharedVariablesService, logger, applicationSettingsService, licenseProvider, blakBoxType)
        {
            NewButtonsViewType = typeof(NewButtonsView);

            // Title, definition files and BlaKBox type are kept only on this MotorType; the base
            // constructor receives the identifier and BlaKBox type separately.
            MotorType = new MotorType
            {
                TypeIdentifier = motorTypeIdentifier,
                Title = title,
                DefinitionFile = definitionFile,
                SecondaryMemoryDefinitionFile = secondaryDefinitionFile,
                BlaKBoxType = blakBoxType
            };

            // The converter's list is read once and copied into two new lists, so the motor type
            // and the service never share one list instance; when crossProgramming is false
            // neither property is assigned here.
            var crossProgrammingTypes = crossProgramming ? new TCrossProgrammingConverter().CrossProgrammingTypesSupported : null;
            if (crossProgramming) { MotorType.CrossTypesSupported = new List<int>(crossProgrammingTypes); }

            // The lookup is keyed by the product type name, the same key
            // RegisterConfigurationBusinessLogic uses, so a registration under that name must
            // already exist in the container when the module is constructed, or the service
            // locator throws.
            _configurationBusinessLogic = ServiceLocator.Current.GetInstance<IConfigurationBusinessLogic>(_productTypeName);

            // The factory is invoked once here and its result is kept for the module's lifetime,
            // so the cross types copied below stay on that one service instance.
            MotorProgramService = motorProgramService();
            if (crossProgramming) { MotorProgramService.CrossProgrammingTypesSupported = new List<int>(crossProgrammingTypes); }
        }

        /// <summary>
        /// The identifier is cast straight to the enum, so each family's motor type identifier must
        /// equal its ProductTypes value for the licence checks to ask about the right product.
        /// </summary>
        protected ProductTypes ProductType => (ProductTypes)MotorTypeIdentifier;

        protected virtual string LoggingModuleName => ModuleName;

        /// <summary>
        /// Used by HandleOnApplicationListMotorTypeAdded only when both five and nine speed modes
        /// are licensed; a family can override it to point to its own template.
        /// </summary>
        protected virtual string MultipleSpeedsItemTemplateKey => "EnsiteMotorTypeTreeNodeMultiple";

        protected abstract ProgramConfigurationModel NewProgramConfiguration(MaxDiscreteSpeeds maxDiscreteSpeeds);

        protected abstract TMotorProgramViewModel NewProgramViewModel(MotorProgramModel programModel, bool isEditMode, bool loadFromMotor);

        protected abstract object NewConfigurationView(TMotorProgramViewModel viewModel);

        protected virtual LabEditorViewModel NewLabEditorViewModel() => new EnsiteLabEditorViewModel(Logger, InteractivityService);

        /// <summary>
        /// The default casts the service to IEnsiteMotorProgramService, so a family whose service
        /// does not implement that interface must override this method or application loading
        /// throws.
        /// </summary>
        protected virtual MaxDiscreteSpeeds? GetApplicationSpeed(MotorApplicationInformation application) => ((IEnsiteMotorProgramService)MotorProgramService).GetApplicationSpeed(application);

        /// <summary>The family's configuration logic over its metadata repository, both under the product type's name.</summary>
        protected void RegisterConfigurationBusinessLogic<TMetadataRepository, TConfigurationBusinessLogic>(IUnityContainer unityContainer)
            where TMetadataRepository : IMetadataRepository
            where TConfigurationBusinessLogic : IConfigurationBusinessLogic
        {
            // The licence provider and logger are resolved once, at registration, and those same
            // instances are passed to every configuration logic later built; both must already be
            // registered before this call.
            unityContainer.RegisterType<IMetadataRepository, TMetadataRepository>(_productTypeName);
            unityContainer.RegisterType<IConfigurationBusinessLogic, TConfigurationBusinessLogic>(_productTypeName,
                new InjectionConstructor(new ResolvedParameter<TMetadataRepository>("repository"),
                unityContainer.Resolve<ILicenseProvider>(),
                unityContainer.Resolve<IAppLogger>()));
        }

        /// <summary>A speed count of 0 (or none) takes 9 when the licence allows nine speeds, else 5.</summary>
        protected override void OnNewProgram(NewApplicationOrProgramBaseEventArgs baseEventArgs)
        {
            // Event args of any other type, or a null count, give 0, which is then treated like an
            // unspecified count.
            var maxDiscreteSpeeds = (baseEventArgs as NewProgramEventArgs)?.MaxDescritSpeedCount ?? 0;

            if (maxDiscreteSpeeds == 0)
            {
                // E.g. a plain base event with nine-speed mode licensed gives 0 here and then 9;
                // without that licence it gives 5.
                maxDiscreteSpeeds = LicenseProvider.IsNineSpeedModeSupported(ProductType) ? 9 : 5;
            }

            // The count is passed as an int and cast to MaxDiscreteSpeeds in OpenNewProgram
            // without a range check.
            OpenNewProgram(baseEventArgs.MotorType, baseEventArgs.MotorApplication, maxDiscreteSpeeds);
        }

        protected void OpenNewProgram(MotorType motor, MotorApplicationInformation application, int maxDiscreteSpeeds)
        {
            // With no application, the application data is built from the motor type instead.
            var programModel = new MotorProgramModel
            {
                ProgramConfiguration = NewProgramConfiguration((MaxDiscreteSpeeds)maxDiscreteSpeeds),
                Application = application != null ? new ApplicationDataModel(application) : new ApplicationDataModel(motor)
            };

            // Initialize runs before the view model is created, so the view model sees an
            // initialized configuration.
            programModel.ProgramConfiguration.Initialize();
            InitializeProgramViewModel(programModel);
        }

        protected override bool InitializeProgramViewModel(MotorProgramModel programModel, bool isEditMode = false, bool loadFromMotor = false, bool? isDirty = null)
        {
            MotorProgramView motorProgramView = null;

            try
            {
                // Each program gets its own region manager, so its configuration and toolbar
                // regions are scoped to this view, while the view itself goes to the shared
                // content region below.
                var regionManager = NavigationService.CreateRegionManager();

                var viewModel = NewProgramViewModel(programModel, isEditMode, loadFromMotor);
                viewModel.RegionManager = regionManager;
                viewModel.IsEditMode = isEditMode;
                // The lab editor appears only under an internal-use licence; this flag also
                // decides whether the toolbar view is added further down.
                viewModel.ShowLabEditor = LicenseProvider.IsInternalUse;
                viewModel.ShowDistributorLabel = true;
                viewModel.ShowFactoryLabel = true;
                viewModel.LabEditorViewModel = NewLabEditorViewModel();

                viewModel.IsActive = true;
                viewModel.FactoryLabelEditorViewModel = new LabelEditorViewModel(Logger, ApplicationSettingsService, InteractivityService);
                viewModel.DistributorLabelEditorViewModel = new LabelEditorViewModel(Logger, ApplicationSettingsService, InteractivityService);
                viewModel.RequestOpeningNewProgramView += OpenNewMotorProgramView;

                // Header and dirty state are set before the view is built from the view model.
                SetHeaderOrDirty(viewModel, isEditMode, isDirty);

                motorProgramView = new MotorProgramView(viewModel);

                // Save fans out to four commands (configuration save, both label serializers and
                // the view model's own save); WriteToMotor reaches only the configuration's
                // command.
                viewModel.CommandsProxy.Save.RegisterCommand(viewModel.ConfigurationViewModel.Save);
                viewModel.CommandsProxy.Save.RegisterCommand(viewModel.FactoryLabelEditorViewModel.SerializeLabelCommand);
                viewModel.CommandsProxy.Save.RegisterCommand(viewModel.DistributorLabelEditorViewModel.SerializeLabelCommand);
                viewModel.CommandsProxy.WriteToMotor.RegisterCommand(viewModel.ConfigurationViewModel.WriteToMotor);
                viewModel.CommandsProxy.Save.RegisterCommand(viewModel.SaveCommand);

                // The view is recorded before it is placed in regions, so a failure in any later
                // step is undone by the removal in the catch block.
                OpenedMotorPrograms.Add(motorProgramView);
                NavigationService.AddViewToRegion("ContentRegion", motorProgramView);
                NavigationService.AddViewToRegion(regionManager, "ConfigurationRegion", NewConfigurationView(viewModel));

                // The label editors are configured last, once the view and configuration region
                // exist, each with the label it edits.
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
                // If the failure came before the view was constructed, motorProgramView is still
                // null here.
                OpenedMotorPrograms.Remove(motorProgramView);
                LogProgramViewError(exception);
            }

            return false;
        }

        /// <summary>A new program gets a generated name; a given dirty flag is applied instead.</summary>
        protected virtual void SetHeaderOrDirty(MotorProgramViewModel viewModel, bool isEditMode, bool? isDirty)
        {
            // Three cases: no flag on a new program gives a generated header; a given flag is
            // applied whether or not in edit mode; edit mode with no flag leaves both untouched.
            if (!isDirty.HasValue && !isEditMode)
            {
                viewModel.Header = GetNewApplicationName();
            }
            else if (isDirty.HasValue)
            {
                viewModel.IsDirty = isDirty.Value;
            }
        }

        protected virtual void LogProgramViewError(Exception exception)
        {
            Logger.Error(LogTypes.ErrorDialog, LoggingModuleName, Modules.MotorProgram.Resource.Msg_UnableToLoadProgramData, exception);
        }

        protected override bool CanIHandleThisProgram(ProgrammingMotorStartingArgs args)
        {
            // The motor type must match first; then the file must be of the same type or in the
            // service's cross list, and a null list counts as no match, e.g. motor 5 with file 7
            // passes only when the list holds 7.
            return args.MotorTypeIdentifier == MotorTypeIdentifier &&
                   (args.MotorTypeIdentifier == args.FileMotorTypeIdentifier ||
                    MotorProgramService.CrossProgrammingTypesSupported?.Contains(args.FileMotorTypeIdentifier) == true);
        }

        protected override void HandleOnMotorProgramLoading(MotorProgramLoadingEventArgs args)
        {
            if (args.MotorTypeId != MotorTypeIdentifier) { return; }

            // Cancel is only ever set to true here, never reset, so a cancel set by another
            // handler stays in place.
            if (!MotorProgramService.ProgramIsValid(args.ApplicationPath, args.ProgramName))
            {
                args.Cancel = true;
            }
        }

        /// <summary>The speed count is read before the check, so a cancelled application is labelled too.</summary>
        protected override void HandleOnMotorApplicationLoading(MotorApplicationLoadingEventArgs args)
        {
            if (args.MotorTypeId != MotorTypeIdentifier) { return; }

            var speeds = GetApplicationSpeed(args.Application);

            if (!MotorProgramService.ApplicationIsValid(args.Application.FilePath))
            {
                args.Cancel = true;
            }

            // Any speed other than Five, including null or ThreeSpeeds, is labelled "9 Speeds";
            // Five is an alias of FiveSpeeds, so both match.
            args.Application.AdditionalInformation = speeds == MaxDiscreteSpeeds.Five ? "5 Speeds" : "9 Speeds";
        }

        protected override void HandleOnApplicationListMotorTypeAdded(ApplicationListMotorTypeAddedEventArgs args)
        {
            if (args.MotorType?.TypeIdentifier != MotorTypeIdentifier) { return; }

            // Only the call without a region manager changes the template, and only when both
            // speed modes are licensed; otherwise the key is left as the event set it.
            if (args.RegionManager != null) { return; }

            if (LicenseProvider.IsFiveSpeedModeSupported(ProductType) &&
                LicenseProvider.IsNineSpeedModeSupported(ProductType))
            {
                args.ItemTemplateKey = MultipleSpeedsItemTemplateKey;
            }
        }
    }
}
