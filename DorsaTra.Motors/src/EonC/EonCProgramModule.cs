/*
 * Plugs the EonC motor into the shared motor-program framework as a Prism module. The constructor
 * sets up the motor type description and pulls its services from the service locator.
 * DependenciesSetup registers the EonC implementations in Unity, mostly as named registrations
 * keyed by the product type string. The event handlers then react to framework events. Reading a
 * motor runs on a worker task, builds a program model from the memory read and opens or overwrites
 * a configuration tab. Other handlers filter program lists, accept programs this motor can take
 * (including cross-programmed types) and cancel loads whose program or application fails
 * validation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using DorsaTra.Modules.MotorProgram;
using DorsaTra.Modules.MotorProgram.BusinessLogic;
using DorsaTra.Modules.MotorProgram.CrossProgramming;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic.IntegrationPoints;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.DataAcccess;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Modules.MotorProgram.Interfaces;
using DorsaTra.Modules.MotorProgram.ViewModels;
using DorsaTra.Modules.MotorProgram.Views;
using DorsaTra.Motors.EonC.CrossProgramming;
using DorsaTra.Motors.EonC.Infrastructure;
using DorsaTra.Motors.EonC.Infrastructure.Business_logic;
using DorsaTra.Motors.EonC.Infrastructure.Models;
using DorsaTra.Motors.EonC.Infrastructure.Models.DevUnit;
using DorsaTra.Motors.EonC.Infrastructure.Models.MotorMemory;
using DorsaTra.Motors.EonC.Presentation.ViewModels;
using DorsaTra.Motors.EonC.Presentation.ViewModels.DevUnit;
using DorsaTra.Motors.EonC.Presentation.Views;
using DorsaTra.Shared.Communication.SerialBox.Interfaces;
using DorsaTra.Shared.DevelopmentUnitDescriptor.Interfaces;
using DorsaTra.Shared.HelpService.Interfaces;
using DorsaTra.Shared.Interactivity.Interfaces;
using DorsaTra.Shared.Licensing.Interfaces;
using DorsaTra.Shared.Modularity.Interfaces;
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using DorsaTra.Shared.ModulesCommunication.Events.Args.FactoryProgrammer;
using DorsaTra.Shared.ModulesCommunication.Interfaces;
using DorsaTra.Shared.Navigation.Interfaces;
using DorsaTra.Utilities.Miscellaneous.Interfaces;
using DorsaTra.Utilities.Logging.Interfaces;
using DorsaTra.Shared.DevelopmentUnitAndAnalyzerCore;
using DorsaTra.Common;
using DorsaTra.Shared.ApplicationSettings;
using DorsaTra.Motors.EonC.BusinessLogic;
using Microsoft.Practices.ServiceLocation;
using Microsoft.Practices.Unity;
using Prism.Modularity;
using MELVAVEL.Shared.ApplicationSettings.Base;
using MELVAVEL.Shared.ApplicationSettings.Base.Enums;
using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
using DorsaTra.Utilities.Logging;
using Constants = DorsaTra.Motors.EonC.Infrastructure.Constants;

namespace DorsaTra.Motors.EonC
{
     /// <summary>
     /// The module name here is the same string passed to the base constructor.
     /// </summary>
     [Module(ModuleName = "EonCMotorProgramModule")]
    public class EonCProgramModule : MotorProgramModuleBase<EonCConfigurationModel, CrossProgrammingConverterBase,
        EonCMotorProgramViewModel, UserMemoryEonC, EonCConfigurationViewModel,SecondaryUserMemoryEonC>
    {
       /// <summary>
       /// Holds the last result of FilterPrograms. Each program-list update passes it in and stores
       /// what comes back, so it carries over from one update to the next.
       /// </summary>
       private EonCConfigurationModel _configurationModel;
       /// <summary>
       /// Backing field for CrossProgrammingConverter, filled on first access.
       /// </summary>
       private ICrossProgrammingConverter _crossProgrammingConverter;
        
         /// <summary>
         /// The steps run in order: the motor type description is set first, then the supported
         /// cross types are copied from the converter, then services are resolved from the locator.
         /// The motor program service is resolved as IEonCMotorProgramService and cast to
         /// IMotorProgramService, so that cast throws if the resolved object does not implement
         /// both.
         /// </summary>
         public EonCProgramModule(INavigationService navigationService, ICommunicationService communicationService,
            IModuleTracker moduleTracker, ICommManager commManager, IInteractivityService interactivityService,
            ISharedVariablesService sharedVariablesService, IAppLogger logger, IApplicationSettingsServiceBase applicationSettingsService, ILicenseProvider licenseProvider)
            : base("EonCMotorProgramModule", (int)BlakBoxMotorTypes.EonC,navigationService, communicationService, moduleTracker, commManager, interactivityService, sharedVariablesService, logger, applicationSettingsService, licenseProvider,(int)Constants.BlakBoxType)
         {
             NewButtonsViewType = typeof(NewButtonsDefault);
             MotorType = new MotorType()
             {
                 TypeIdentifier = (int)BlakBoxMotorTypes.EonC,
                 Title = "EONc",
                 DefinitionFile = Constants.MOTOR_TYPE_DEFINITION_FILE,
                 SecondaryMemoryDefinitionFile = Constants.MOTOR_TYPE_SECONDARY_DEFINITION_FILE,
                 BlaKBoxType =  (byte)Constants.BlakBoxType,
             };
             // The motor type and the service each get a fresh List copy, so adding to one list
             // changes neither the other nor the converter.
             MotorType.CrossTypesSupported = new List<int>(CrossProgrammingConverter.CrossProgrammingTypesSupported);
             _configurationBusinessLogic = ServiceLocator.Current.GetInstance<IConfigurationBusinessLogic>(_productTypeName);
             MotorProgramService = ServiceLocator.Current.GetInstance<IEonCMotorProgramService>();
             MotorProgramService.CrossProgrammingTypesSupported = new List<int>(CrossProgrammingConverter.CrossProgrammingTypesSupported);
             FileWatcher = ServiceLocator.Current.GetInstance<IApplicationFilesWatcher>();
             ConfigurationViewType = typeof(ConfigurationView);
        }

         /// <summary>
         /// Adds the EonC templates to the application-wide resources after the base templates are
         /// registered. Each call adds another copy of the dictionary.
         /// </summary>
         protected override void RegisterMotorTemplates()
         {
             base.RegisterMotorTemplates();

             // Pack URI for the XAML resource compiled into the EonC presentation assembly.
             Uri resourceLocator =
                 new Uri("pack://application:,,,/DorsaTra.Motors.EonC.Presentation;component/Templates/EonCTemplates.xaml",
                     UriKind.RelativeOrAbsolute);
             Application.Current.Resources.MergedDictionaries.Add(new ResourceDictionary { Source = resourceLocator });
         }

       /// <summary>
       /// Registers the EonC implementations after the base setup. Most registrations are named
       /// with ProductTypes.EonC's string, so code resolving by that name gets the EonC variant
       /// next to other motor models. The unnamed registrations (IEonCMotorProgramService,
       /// IEonCCrossProgrammingConverter) are the defaults for those interfaces.
       /// </summary>
       protected override void DependenciesSetup()
       {
           base.DependenciesSetup();
           var container = ServiceLocator.Current.GetInstance<Microsoft.Practices.Unity.IUnityContainer>();
           // EonCMotorProgramService is registered against several interfaces with Unity's default
           // transient lifetime. Each resolve therefore builds a separate instance, not one shared
           // object.
           container.RegisterType<IEonCMotorProgramService, EonCMotorProgramService>();
           container.RegisterType<IDevUnitDescriptor, EonCDevUnitBusinessLogic>((ProductTypes.EonC).ToString());
           container.RegisterType<IMotorProgramService, EonCMotorProgramService>((ProductTypes.EonC).ToString());
           container.RegisterType<IMotorPWMSupport, EonCMotorProgramService>((ProductTypes.EonC).ToString());
           container.RegisterType<MotorProgramService<UserMemory, SecondaryUserMemoryType4>, EonCMotorProgramService>((ProductTypes.EonC).ToString());
           // The InjectionConstructor fixes the constructor arguments. The repository is resolved
           // from the container, under the name "repository", each time an instance is built. The
           // license provider and logger are resolved once, now, and reused for every instance.
           container.RegisterType<IConfigurationBusinessLogic, EonCConfigurationBusinessLogic>((ProductTypes.EonC).ToString(), new InjectionConstructor(
               new ResolvedParameter<EonCMetadataRepository>("repository"), container.Resolve<ILicenseProvider>(), container.Resolve<IAppLogger>()));
           container.RegisterType<IEonCCrossProgrammingConverter, EonCCrossProgrammingConverter>();
           // Makes the EonC repository resolvable as IMetadataRepository under the product type
           // name.
           container.RegisterType<IMetadataRepository, EonCMetadataRepository>((ProductTypes.EonC).ToString());
           // ContainerControlledLifetimeManager makes DevelopmentUnitAndAnalyzerSharedModel a
           // container singleton. This registration must come before the GetInstance calls below.
           // Otherwise the instance they resolve would be separate from the singleton, and the
           // view models would not share data.
           ServiceLocator.Current.GetInstance<Microsoft.Practices.Unity.IUnityContainer>().RegisterType(typeof(DevelopmentUnitAndAnalyzerSharedModel), new Microsoft.Practices.Unity.ContainerControlledLifetimeManager() );
           // Every argument is resolved once, at registration time, and handed to each
           // DevUnitContentViewModel built later. The named IConfigurationBusinessLogic,
           // IDevUnitDescriptor and IMotorPWMSupport lookups depend on the registrations above.
           // The argument order must match a constructor of DevUnitContentViewModel.
           container.RegisterType<DevUnitContentViewModelBase, DevUnitContentViewModel>((ProductTypes.EonC).ToString(), new InjectionConstructor(
               ServiceLocator.Current.GetInstance<IAppLogger>(),
               ServiceLocator.Current.GetInstance<ICommunicationService>(),
               ServiceLocator.Current.GetInstance<IConfigurationBusinessLogic>((ProductTypes.EonC).ToString()),
               ServiceLocator.Current.GetInstance<INavigationService>(),
               ServiceLocator.Current.GetInstance<IInteractivityService>(),
               ServiceLocator.Current.GetInstance<ICommManager>(),
               ServiceLocator.Current.GetInstance<ISharedVariablesService>(),
               ServiceLocator.Current.GetInstance<IApplicationSettingsServiceBase>(),
               ServiceLocator.Current.GetInstance<IDevUnitDescriptor>((ProductTypes.EonC).ToString()),
               ServiceLocator.Current.GetInstance<IMiscellaneous>(),
               ServiceLocator.Current.GetInstance<IHelpService>(),
               ServiceLocator.Current.GetInstance<IEonCMotorProgramService>(),
               ServiceLocator.Current.GetInstance<DevelopmentUnitAndAnalyzerSharedModel>(),
               ServiceLocator.Current.GetInstance<ApplicationSettingsService>(),
               ServiceLocator.Current.GetInstance<IMotorPWMSupport>((ProductTypes.EonC).ToString())
               ));
           // Same pattern as above: the arguments are fixed now, and the shared model is the
           // singleton registered earlier, so the summary and dev unit view models see the same
           // instance.
           container.RegisterType<ProgramSummaryViewModelBase, EonCProgramSummaryViewModel>((ProductTypes.EonC).ToString(), new InjectionConstructor(
               ServiceLocator.Current.GetInstance<IConfigurationBusinessLogic>((ProductTypes.EonC).ToString()),
               ServiceLocator.Current.GetInstance<IApplicationSettingsServiceBase>(),
               ServiceLocator.Current.GetInstance<IEonCMotorProgramService>(),
               ServiceLocator.Current.GetInstance<DevelopmentUnitAndAnalyzerSharedModel>()
               ));
           // The graph view model also receives the singleton shared model, resolved once here.
           container.RegisterType<ProgramAnalysisGraphViewModelBase, ProgramAnalysisGraphViewModel>((ProductTypes.EonC).ToString(), new InjectionConstructor(
                ServiceLocator.Current.GetInstance<DevelopmentUnitAndAnalyzerSharedModel>()
                ));
       }

        #region EventHandlers

        /// <summary>
        /// Marks the event handled at once and does the read on a thread-pool task, so the handler
        /// returns before the motor is read. If the memory is null or not EonC (the as cast gives
        /// null), the handler turns the busy UI off and publishes a navigation event. It sends the
        /// done arguments if the read was aborted, and the empty-application arguments otherwise.
        /// If the memory is read, it becomes a program model opened as a read-from-motor tab, or
        /// loaded into the active tab when args.Override is set.
        /// </summary>
        protected override void OnReadFromMotor(ReadFromMotorEventArgs args)
        {
            args.Handled = true;
            Task.Run(() =>
            {
                // The read takes the data recovery callback, as the base read does. Interfaces
                // that are not serial read the NFC tag; a failed read leaves no memory.
                NotificationId = InteractivityService.ShowNotification(Resource.MSG_READ_FROM_MOTOR);
                var userMemory = MotorProgramService.CreateUserMemory(null) as UserMemoryEonC;
                MotorReadCode readCode;
                if (!(IsSerialTypeInterface
                        ? MotorProgramService.ReadFromMotor(userMemory, out readCode, recoveryCB: GetDataRecoveryInfo)
                        : MotorProgramService.ReadFromMotorNfc(userMemory, out readCode, false, GetDataRecoveryInfo)))
                    userMemory = null;
              
              if (userMemory == null)
                {
                    Logger.Debug(LogTypes.Internal, ModuleName, $"EonCProgramModule.OnReadFromMotor() - userMemory is null");

                    InteractivityService.HideNotification(NotificationId);
                    NotificationId = 0;

                    if (readCode == MotorReadCode.Aborted)
                        Logger.Log(LogTypes.Internal, LogLevels.Medium, ModuleName, Resource.Msg_ReadFromMotorAborted);
                    else
                        InteractivityService.ErrorDialog(CommonResource.Msg_DataReadFailure, CommonResource.Title_MotorReadFailure);

                    return;
                }

                Logger.Debug(LogTypes.Internal, ModuleName, $"EonCProgramModule.OnReadFromMotor() - userMemory = {userMemory}");
                InteractivityService.HideNotification(NotificationId);
                NotificationId = 0;
           
                var programModel = InitializeProgramModel(userMemory);
                var config = programModel.ProgramConfiguration;
                bool userAbort;
                // The view is built on the UI thread.
                Application.Current.Dispatcher.Invoke(() => OpenMotorProgramConfigurationView(programModel, out userAbort, isEditMode: false, overWrite: args.Override, loadFromMotor: true));
            });
        }
        #endregion

        #region HelperMethods
    
        /// <summary>
        /// Chooses one of three outcomes, in order. First, if a tab with the same program Id and
        /// application name (compared case-insensitively in the current culture) is open, that tab
        /// is activated. Otherwise, if overWrite is set, the model is loaded into the active tab.
        /// Otherwise a new tab is created through InitializeProgramViewModel, whose result is
        /// returned. For example, an open tab for Id 7 named "fan" matches a read program Id 7
        /// named "Fan". userAbort is always false here.
        /// </summary>
        private bool OpenMotorProgramConfigurationView(MotorProgramModel programModel, out bool userAbort, bool isEditMode = false, bool overWrite = false, bool loadFromMotor = false)
        {
            userAbort = false;
            if (OpenedMotorPrograms != null &&
                OpenedMotorPrograms.Any(
                    p =>
                        p.ViewModel.ApplicationDataViewModel.ProgramModel.Id ==
                        programModel.ProgramConfiguration.Id &&
                        string.Equals(p.ViewModel.ApplicationDataViewModel.ApplicationName,
                            programModel.Application.Name, StringComparison.CurrentCultureIgnoreCase)))
            {
                // program already exists
                var motorProgramView = OpenedMotorPrograms.FirstOrDefault(
                    p =>
                        p.ViewModel.ApplicationDataViewModel.ProgramModel.Id ==
                        programModel.ProgramConfiguration.Id &&
                        string.Equals(p.ViewModel.ApplicationDataViewModel.ApplicationName,
                            programModel.Application.Name, StringComparison.CurrentCultureIgnoreCase));
                motorProgramView.ViewModel.IsActive = true;
               
              
                return true;
            }

            // On overwrite, the read configuration replaces the content of whichever tab has
            // IsActive set, instead of opening a new tab.
            if (overWrite)
            {
                // get the tab that is active!
                var motorProgramView = OpenedMotorPrograms.FirstOrDefault(mp => ((MotorProgramViewModel)mp.DataContext).IsActive);

                EonCMotorProgramViewModel motorProgramViewModel = motorProgramView?.DataContext as EonCMotorProgramViewModel;
              
                var configModel = programModel.ProgramConfiguration as EonCConfigurationModel;
                // Returns false without changing anything when no active tab holds an EonC view
                // model or the configuration is not an EonC model.
                if (configModel == null || motorProgramViewModel == null)
                {
                    return false;
                }
                // The configuration view is rebound to the new model and the tab is flagged dirty.
                // The lab editor gets the same user memory object, so both views work on one
                // memory.
                motorProgramViewModel.ConfigurationViewModel.BindModel(configModel, true);
                motorProgramViewModel.IsDirty = true;
                motorProgramViewModel.LabEditorViewModel.UserMemory = configModel.UserMemory;
               
                return true;
            }
            return InitializeProgramViewModel(programModel, isEditMode, loadFromMotor);
        }

        /// <summary>
        /// Wraps the memory in an EonC configuration model and pairs both in a MotorProgramModel,
        /// so the same memory object ends up in the model and in its configuration.
        /// </summary>
        protected override MotorProgramModel InitializeProgramModel(UserMemoryEonC userMemory)
        {
            var config = new EonCConfigurationModel(userMemory);
            return new MotorProgramModel(userMemory, config);
        }

        /// <summary>
        /// The base handler runs first and may handle the event. If motor data was read, the list
        /// is filtered with GetDataRecoveryInfo passed in. Otherwise it is filtered with null, but
        /// only when the connected motor is EonC. In any other case _configurationModel is left as
        /// it was.
        /// </summary>
        protected override void HandleOnUpdateProgramsList(UpdateProgramsListEventArgs args)
        {
            base.HandleOnUpdateProgramsList(args);
            if (args.Handled)
                return;

            if (args.ReadMotorData)
            {
                _configurationModel = ((IEonCMotorProgramService)MotorProgramService).FilterPrograms(args, _configurationModel, GetDataRecoveryInfo);
            } else if (SharedVariablesService.ConnectedMotor?.MotorTypeIdentifier == (int)BlakBoxMotorTypes.EonC)
            {
                _configurationModel = ((IEonCMotorProgramService)MotorProgramService).FilterPrograms(args, _configurationModel, null);
            }
        }

        #endregion

        #region EventHandlers

        /// <summary>
        /// Runs after the base handler unless that handler already handled the event. It then
        /// claims the event and has ExtractProgramData fill a model that starts as null, passed by
        /// ref.
        /// </summary>
        protected override void HandleFactoryProgrammerSelectedProgramChanged(
            FactoryProgrammerSelectedProgramChangedArgs args)
        {
            base.HandleFactoryProgrammerSelectedProgramChanged(args);
            if (args.Handled)
                return;

            args.Handled = true;

            EonCConfigurationModel motorProgramModel = null;
            ExtractProgramData(args, ref motorProgramModel);
        }

        /// <summary>
        /// Over CANbus_1939 or DirectCAN, a file of EonC type or of a supported cross type is
        /// accepted whatever motor type is connected. Otherwise, and for CAN files that fail that
        /// first test, the connected motor must be EonC, and the file must be EonC or in the cross
        /// list. For example, an EonC motor with an MELVAVEL_6 file returns true through the cross list,
        /// while a non-EonC motor on another interface returns false.
        /// </summary>
        protected override bool CanIHandleThisProgram(ProgrammingMotorStartingArgs args)
        {
            if (ApplicationSettingsService.CommInterface.SelectedCommInterfaceType == CommInterfaceEnum.CANbus_1939 || ApplicationSettingsService.CommInterface.SelectedCommInterfaceType == CommInterfaceEnum.DirectCAN )
            {
                if (args.FileMotorTypeIdentifier == (int) BlakBoxMotorTypes.EonC ||
                    MotorProgramService.CrossProgrammingTypesSupported.Contains(args.FileMotorTypeIdentifier))
                    return true;
            }

            if (args.MotorTypeIdentifier != (int)BlakBoxMotorTypes.EonC)
                return false;

            if (args.MotorTypeIdentifier == args.FileMotorTypeIdentifier)
                return true;
            else
                return MotorProgramService.CrossProgrammingTypesSupported.Contains(args.FileMotorTypeIdentifier);
        }

        /// <summary>
        /// Acts only for this module's motor type and cancels the load when ProgramIsValid rejects
        /// the named program in the application file. It never clears Cancel, so a cancel set by
        /// another handler stays in place.
        /// </summary>
        protected override void HandleOnMotorProgramLoading(MotorProgramLoadingEventArgs args)
        {
            if (args.MotorTypeId != MotorTypeIdentifier)
                return;

            var ok = MotorProgramService.ProgramIsValid(args.ApplicationPath, args.ProgramName);
            if (!ok)
                args.Cancel = true;
        }

        /// <summary>
        /// Same rule as program loading, applied to the whole application file through
        /// ApplicationIsValid. A false result cancels the load, and a true result leaves Cancel
        /// untouched.
        /// </summary>
        protected override void HandleOnMotorApplicationLoading(MotorApplicationLoadingEventArgs args)
        {
            if (args.MotorTypeId != MotorTypeIdentifier)
                return;

            var ok = ((IEonCMotorProgramService)MotorProgramService).ApplicationIsValid(args.Application.FilePath);
            if (!ok)
                args.Cancel = true;
        }

        /// <summary>
        /// For this motor type, sets the tree item template key only when no region manager is
        /// supplied; otherwise the key is left unchanged. A null MotorType compares unequal to the
        /// identifier, so the handler returns.
        /// </summary>
        protected override void HandleOnApplicationListMotorTypeAdded(
            ApplicationListMotorTypeAddedEventArgs args)
        {
            if (args.MotorType?.TypeIdentifier != MotorTypeIdentifier)
                return;

            if (args.RegionManager == null)
                args.ItemTemplateKey = "MotorTypeTreeNode";
        }
        #endregion

        /// <summary>
        /// Created on first read with Activator.CreateInstance and then cached. The constructor
        /// reads it, so it is built directly instead of being resolved from the container.
        /// </summary>
        protected ICrossProgrammingConverter CrossProgrammingConverter
        {
            get { return _crossProgrammingConverter ?? (_crossProgrammingConverter = (ICrossProgrammingConverter)Activator.CreateInstance(typeof(EonCCrossProgrammingConverter))); }
        }
    }
}
