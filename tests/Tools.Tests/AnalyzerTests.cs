// J47 (tools): the analyzer pane (117 AnalyzerViewModel) summarises a saved EON+ program through the EON+ summary
// view model (029), registered as EonPlusMotorProgramModule (113) registers it, from the EON+ family's files.
using System.IO;
using System.Linq;
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Motors.EonPlus.Infrastructure.Models;
using DorsaTra.Motors.EonPlus.Infrastructure.Models.DevUnit;
using DorsaTra.Motors.EonPlus.Presentation.ViewModels.DevUnit;
using DorsaTra.Shared.ApplicationSettings;
using DorsaTra.Shared.Communication.SerialBox.Interfaces;
using DorsaTra.Shared.DevelopmentUnitAndAnalyzerCore;
using DorsaTra.Shared.ModulesCommunication.Events;
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using DorsaTra.Shared.ModulesCommunication.Interfaces;
using DorsaTra.ViewModels;
using Families.Tests.EonPlus;
using MELVAVEL.Shared.ApplicationSettings.Base;
using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
using Microsoft.Practices.ServiceLocation;
using Microsoft.Practices.Unity;
using Xunit;

namespace Tools.Tests
{
    public class AnalyzerTests
    {
        [Fact]
        public void SelectingASavedProgram_ShowsItsSummary()
        {
            var harness = new EonPlusHarness();
            var c = ServiceLocator.Current.GetInstance<IUnityContainer>();
            var name = EonPlusHarness.ProductTypeName;
            c.RegisterType(typeof(DevelopmentUnitAndAnalyzerSharedModel), new ContainerControlledLifetimeManager());
            c.RegisterType<ProgramSummaryViewModelBase, EonPlusProgramSummaryViewModel>(name, new InjectionConstructor(
                harness.ConfigurationLogic, c.Resolve<IApplicationSettingsServiceBase>(), harness.Service, c.Resolve<DevelopmentUnitAndAnalyzerSharedModel>()));
            c.RegisterType<ProgramAnalysisGraphViewModelBase, ProgramAnalysisGraphViewModel>(name, new InjectionConstructor(c.Resolve<DevelopmentUnitAndAnalyzerSharedModel>()));

            var program = (EonPlusConfigurationModel)harness.ConfigurationLogic.GetMetaDataAsConfigurationModel();
            program.Initialize();
            program.Name = "Blower";
            program.Voltage = "115V";
            Assert.True(harness.Service.SaveApplication(EonPlusHarness.NewApplication("Furnace")));
            Assert.True(harness.Service.AddProgramData(program, "Furnace"));
            // The application list as the program loads it at start (MotorTypesService over the program service).
            var shared = c.Resolve<ISharedVariablesService>();
            var motor = shared.RegisteredMotors.First(m => m.MotorTypeEnum == ProductTypes.EonPlus);
            motor.Applications.Clear();
            motor.Applications.Add(harness.Service.ReadMotorTypeApplicationInformation(new FileInfo(harness.FileOf("Furnace"))));
            shared.ApplicationCreationSupported = new[] { ProductTypes.EonPlus };
            DevUnitAnalyzerDataLoadedEventArgs loaded = null;
            c.Resolve<ICommunicationService>().SubscribeToEvent<DevUnitAnalyzerDataLoadedEvent, DevUnitAnalyzerDataLoadedEventArgs>(a => loaded = a);

            var vm = new AnalyzerViewModel(c.Resolve<ICommunicationService>(), null, shared, harness.ConfigurationLogic,
                harness.Service, (IApplicationSettingsService)c.Resolve<IApplicationSettingsServiceBase>(), new HelpDouble(), c.Resolve<ICommManager>());
            vm.SelectedProgram = vm.MotorProgramInformations.Single(p => p.Name == "Blower");
            vm.SelectedProgramChangedCommand.Execute();

            var summary = (EonPlusProgramSummaryViewModel)vm.ProgramSummaryViewModelBase;
            Assert.Equal("PWM", summary.OperatingMode);
            Assert.Equal("115V", summary.Volts);
            Assert.Equal("1/2 HP", summary.HorsePower);
            Assert.Equal("Torque", summary.RegulationMode);
            Assert.Equal("Blower", summary.DevelopmentUnitAndAnalyzerSharedModel.ProgramConfigurationModel.Name);
            Assert.False(loaded.IsDefaultValuesLoaded);
            Assert.Equal("1/2 HP", loaded.HorsePower);
        }
    }
}
