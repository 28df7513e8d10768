/*
 * What the test harnesses that build the program's services start from (linked into each such test
 * project): the services the Bootstrapper registers as singletons (logger, communication service over
 * the event aggregator, checksum, shared variables, settings under both its interfaces, serial log,
 * comm manager, programming log stub) in a new Unity container.
 */
using DorsaTra.Shared.ApplicationSettings;
using DorsaTra.Shared.Communication.SerialBox.Implementation;
using DorsaTra.Shared.Communication.SerialBox.Interfaces;
using DorsaTra.Shared.Communication.SerialLog;
using DorsaTra.Shared.Communication.SerialLog.Interfaces;
using DorsaTra.Shared.ModulesCommunication;
using DorsaTra.Shared.ModulesCommunication.Interfaces;
using DorsaTra.Utilities.IntegrityVerification;
using DorsaTra.Utilities.IntegrityVerification.Implementation;
using DorsaTra.Utilities.Logging;
using DorsaTra.Utilities.Logging.Interfaces;
using MELVAVEL.Shared.ApplicationSettings.Base;
using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
using MELVAVELFactoryProgrammer.Modules.ProgrammingLog;
using MELVAVELFactoryProgrammer.Modules.ProgrammingLog.DataAccess;
using Microsoft.Practices.Unity;
using Prism.Events;

namespace Tests.Shared
{
    internal static class TestContainer
    {
        /// <summary>A container with the Bootstrapper's singletons, the given settings among them.</summary>
        public static IUnityContainer Bootstrap(ApplicationSettingsService settings)
        {
            var container = new UnityContainer();
            container.RegisterInstance<IUnityContainer>(container);
            container.RegisterType<IEventAggregator, EventAggregator>(new ContainerControlledLifetimeManager());
            container.RegisterType<IAppLogger, AppLogger>(new ContainerControlledLifetimeManager());
            container.RegisterType<ICommunicationService, CommunicationService>(new ContainerControlledLifetimeManager());
            container.RegisterType<IIntegrityVerification, FletcherChecksum>(new ContainerControlledLifetimeManager());
            container.RegisterType<ISharedVariablesService, SharedVariablesService>(new ContainerControlledLifetimeManager());
            container.RegisterInstance<IApplicationSettingsServiceBase>(settings);
            container.RegisterInstance<IApplicationSettingsService>(settings);
            container.RegisterType<ISerialLogService, SerialLogService>(new ContainerControlledLifetimeManager());
            container.RegisterType<ICommManager, CommManager>(new ContainerControlledLifetimeManager());
            container.RegisterType<IProgrammingLog, ProgrammingLogStub>(new ContainerControlledLifetimeManager());
            return container;
        }
    }
}
