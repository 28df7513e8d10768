/*
 * Plugs the MPT51 motor into the motor-programming host, as the Bootstrapper adds it
 * (ConfigureModuleCatalogPerLicense). The base registers the motor type only when the licence
 * supports application and program functions for the MPT51. DependenciesSetup registers the MPT51
 * program service, configuration logic (MPT51 metadata), development-unit descriptor and PWM
 * support by the product type's name, and the MPT51 cross-programming converter the program service
 * resolves. Reading, writing, BlaKBox and the other motor events come from MotorProgramModuleBase,
 * filtered by this module's motor type identifier. The program screen is the shared one with the
 * MPT51 configuration view model.
 */
using System.Collections.Generic;
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram;
using DorsaTra.Modules.MotorProgram.CrossProgramming;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic.IntegrationPoints;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.DataAcccess;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Modules.MotorProgram.ViewModels;
using DorsaTra.Modules.MotorProgram.ViewModels.Base;
using DorsaTra.Motors.Ensite.Infrastructure.Models;
using DorsaTra.Motors.MPT51.BusinessLogic;
using DorsaTra.Motors.MPT51.CrossProgramming;
using DorsaTra.Motors.MPT51.DataAccess;
using DorsaTra.Motors.MPT51.Infrastructure.BusinessLogic.Interfaces;
using DorsaTra.Motors.MPT51.Infrastructure.Models;
using DorsaTra.Motors.MPT51.ViewModels;
using DorsaTra.Shared.Communication.SerialBox.Interfaces;
using DorsaTra.Shared.DevelopmentUnitDescriptor.Interfaces;
using DorsaTra.Shared.Interactivity.Interfaces;
using DorsaTra.Shared.Licensing.Interfaces;
using DorsaTra.Shared.Modularity.Interfaces;
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using DorsaTra.Shared.ModulesCommunication.Events.Args.FactoryProgrammer;
using DorsaTra.Shared.ModulesCommunication.Interfaces;
using DorsaTra.Shared.Navigation.Interfaces;
using DorsaTra.Utilities.Logging.Interfaces;
using MELVAVEL.Shared.ApplicationSettings.Base;
using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
using Microsoft.Practices.ServiceLocation;
using Microsoft.Practices.Unity;
using Prism.Modularity;

namespace DorsaTra.Motors.MPT51
{
    [Module(ModuleName = "MPT51MotorProgramModule")]
    public class MPT51MotorProgramModule : MotorProgramModuleBase<MPT51ConfigurationModel, MPT51CrossProgrammingConverter,
        MotorProgramViewModel, UserMemoryMPT51, MPT51ConfigurationViewModel, SecondaryUserMemoryMPT51>
    {
        public MPT51MotorProgramModule(INavigationService navigationService, ICommunicationService communicationService,
            IModuleTracker moduleTracker, ICommManager commManager, IInteractivityService interactivityService,
            ISharedVariablesService sharedVariablesService, IAppLogger logger, IApplicationSettingsServiceBase applicationSettingsService,
            ILicenseProvider licenseProvider)
            : base("MPT51MotorProgramModule", (int)ProductTypes.MPT51, navigationService, communicationService, moduleTracker, commManager,
                interactivityService, sharedVariablesService, logger, applicationSettingsService, licenseProvider, 6)
        {
            MotorType = new MotorType
            {
                TypeIdentifier = (int)ProductTypes.MPT51,
                Title = "EON Pace",
                DefinitionFile = "vEE_MPT51_Def.bin1",
                SecondaryMemoryDefinitionFile = "sEE_Type6_Def.bin1",
                BlaKBoxType = 6
            };
            _configurationBusinessLogic = ServiceLocator.Current.GetInstance<IConfigurationBusinessLogic>(_productTypeName);
            MotorProgramService = ServiceLocator.Current.GetInstance<IMPT51MotorProgramService>();
        }

        /// <summary>
        /// Registers the MPT51 implementations after the base setup, named by the product type so
        /// that code resolving by that name (view models, development unit) gets the MPT51 ones.
        /// </summary>
        protected override void DependenciesSetup()
        {
            base.DependenciesSetup();
            var container = ServiceLocator.Current.GetInstance<IUnityContainer>();
            container.RegisterType<IMPT51MotorProgramService, MPT51MotorProgramService<UserMemoryMPT51, SecondaryUserMemoryMPT51>>();
            container.RegisterType<IMPT51CrossProgrammingConverter, MPT51CrossProgrammingConverter>();
            container.RegisterType<IMotorProgramService, MPT51MotorProgramService<UserMemoryMPT51, SecondaryUserMemoryMPT51>>(_productTypeName);
            container.RegisterType<IMotorPWMSupport, MPT51MotorProgramService<UserMemoryMPT51, SecondaryUserMemoryMPT51>>(_productTypeName);
            container.RegisterType<IDevUnitDescriptor, DevUnitBusinessLogic>(_productTypeName);
            container.RegisterType<IMetadataRepository, MPT51MetadataRepository>(_productTypeName);
            container.RegisterType<IConfigurationBusinessLogic, MPT51ConfigurationBusinessLogic>(_productTypeName, new InjectionConstructor(
                new ResolvedParameter<MPT51MetadataRepository>(), container.Resolve<ILicenseProvider>(), container.Resolve<IAppLogger>()));
        }

        /// <summary>
        /// Wraps the memory in an MPT51 configuration model; model and configuration share it.
        /// </summary>
        protected override MotorProgramModel InitializeProgramModel(UserMemoryMPT51 userMemory)
        {
            return new MotorProgramModel(userMemory, new MPT51ConfigurationModel(userMemory));
        }

        protected override bool CanIHandleThisProgram(ProgrammingMotorStartingArgs args)
        {
            return args.MotorTypeIdentifier == MotorTypeIdentifier && args.FileMotorTypeIdentifier == MotorTypeIdentifier;
        }

        protected override void HandleOnMotorProgramLoading(MotorProgramLoadingEventArgs args)
        {
            if (args.MotorTypeId != MotorTypeIdentifier) return;
            if (!MotorProgramService.ProgramIsValid(args.ApplicationPath, args.ProgramName)) args.Cancel = true;
        }

        protected override void HandleOnMotorApplicationLoading(MotorApplicationLoadingEventArgs args)
        {
            if (args.MotorTypeId != MotorTypeIdentifier) return;

            var service = (IMPT51MotorProgramService)MotorProgramService;
            var speeds = service.GetApplicationSpeed(args.Application);
            if (!service.ApplicationIsValid(args.Application.FilePath)) args.Cancel = true;
            args.Application.AdditionalInformation = speeds == MaxDiscreteSpeeds.Five ? "5 Speeds" : "9 Speeds";
        }

        protected override void HandleOnApplicationListMotorTypeAdded(ApplicationListMotorTypeAddedEventArgs args)
        {
        }
    }
}
