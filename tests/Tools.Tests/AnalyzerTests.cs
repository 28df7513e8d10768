// The analyzer pane (AnalyzerViewModel) summarises a saved EON+ program through the EON+ summary
// view model (EonPlusProgramSummaryViewModel), registered as EonPlusMotorProgramModule registers it, from the EON+ family's files.
// A saved EonC program selected in the pane is analysed by the EonC unit once it is powered on an EonC motor.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Motors.EonC.BusinessLogic;
using DorsaTra.Motors.EonC.Infrastructure.Models;
using DorsaTra.Motors.EonPlus.Infrastructure.Models;
using DorsaTra.Motors.EonPlus.Infrastructure.Models.DevUnit;
using DorsaTra.Motors.EonPlus.Presentation.ViewModels.DevUnit;
using DorsaTra.Shared.ApplicationSettings;
using DorsaTra.Shared.Communication.SerialBox.Interfaces;
using DorsaTra.Shared.DevelopmentUnitAndAnalyzerCore;
using DorsaTra.Shared.ModulesCommunication.Events;
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using DorsaTra.Shared.ModulesCommunication.Interfaces;
using DorsaTra.Tests.Devices;
using DorsaTra.ViewModels;
using Families.Tests.EonC;
using Families.Tests.EonPlus;
using MELVAVEL.Shared.ApplicationSettings.Base;
using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
using Microsoft.Practices.ServiceLocation;
using Microsoft.Practices.Unity;
using Xunit;
using EonCGraphViewModel = DorsaTra.Motors.EonC.Presentation.ViewModels.DevUnit.ProgramAnalysisGraphViewModel;
using EonCProgramSummaryViewModel = DorsaTra.Motors.EonC.Presentation.ViewModels.DevUnit.EonCProgramSummaryViewModel;
using EonCSharedModel = DorsaTra.Motors.EonC.Infrastructure.Models.DevUnit.DevelopmentUnitAndAnalyzerSharedModel;

namespace Tools.Tests
{
    /// <summary>
    /// Each test saves a program through a family harness, points the registered motor's
    /// application list at the saved file, then drives AnalyzerViewModel by selecting that program.
    /// </summary>
    public class AnalyzerTests
    {
        /// <summary>
        /// The analyzer pane over EON+ program "Blower" saved in application "Furnace", with the summary view models
        /// registered as EonPlusMotorProgramModule registers them and the application list as the program loads it at
        /// start (MotorTypesService over the program service).
        /// </summary>
        private static AnalyzerViewModel AnalyzerOverASavedProgram(EonPlusHarness harness, IUnityContainer c)
        {
            // The product type name is used as the registration name for both view models, so they
            // sit in the container as named registrations for EON+.
            var name = EonPlusHarness.ProductTypeName;
            // ContainerControlledLifetimeManager keeps one shared model per container, so both
            // Resolve calls below hand the summary and graph view models the same object.
            c.RegisterType(typeof(DevelopmentUnitAndAnalyzerSharedModel), new ContainerControlledLifetimeManager());
            // InjectionConstructor fixes the constructor arguments here, using services resolved
            // at registration time rather than when the view model is built.
            c.RegisterType<ProgramSummaryViewModelBase, EonPlusProgramSummaryViewModel>(name, new InjectionConstructor(
                harness.ConfigurationLogic, c.Resolve<IApplicationSettingsServiceBase>(), harness.Service, c.Resolve<DevelopmentUnitAndAnalyzerSharedModel>()));
            c.RegisterType<ProgramAnalysisGraphViewModelBase, ProgramAnalysisGraphViewModel>(name, new InjectionConstructor(c.Resolve<DevelopmentUnitAndAnalyzerSharedModel>()));

            var program = (EonPlusConfigurationModel)harness.ConfigurationLogic.GetMetaDataAsConfigurationModel();
            // Only Name and Voltage are set. The other values the summary shows come from the
            // model as GetMetaDataAsConfigurationModel and Initialize leave it.
            program.Initialize();
            program.Name = "Blower";
            program.Voltage = "115V";
            // The application is saved before the program is added, because AddProgramData names
            // the application it goes into.
            Assert.True(harness.Service.SaveApplication(EonPlusHarness.NewApplication("Furnace")));
            Assert.True(harness.Service.AddProgramData(program, "Furnace"));
            var shared = c.Resolve<ISharedVariablesService>();
            var motor = shared.RegisteredMotors.First(m => m.MotorTypeEnum == ProductTypes.EonPlus);
            // The motor's applications are replaced by the one read back from the saved file, so
            // the pane lists "Blower" and nothing left over from other tests.
            motor.Applications.Clear();
            motor.Applications.Add(harness.Service.ReadMotorTypeApplicationInformation(new FileInfo(harness.FileOf("Furnace"))));
            shared.ApplicationCreationSupported = new[] { ProductTypes.EonPlus };
            return new AnalyzerViewModel(c.Resolve<ICommunicationService>(), null, shared, harness.ConfigurationLogic,
                harness.Service, (IApplicationSettingsService)c.Resolve<IApplicationSettingsServiceBase>(), new HelpDouble(), c.Resolve<ICommManager>());
        }

        [Fact]
        public void SelectingASavedProgram_ShowsItsSummary()
        {
            var harness = new EonPlusHarness();
            // The helper's registrations go into the ServiceLocator's current container.
            var c = ServiceLocator.Current.GetInstance<IUnityContainer>();
            var vm = AnalyzerOverASavedProgram(harness, c);
            DevUnitAnalyzerDataLoadedEventArgs loaded = null;
            // Subscribing before the selection catches the event it publishes. Without this,
            // loaded stays null and the last checks throw.
            c.Resolve<ICommunicationService>().SubscribeToEvent<DevUnitAnalyzerDataLoadedEvent, DevUnitAnalyzerDataLoadedEventArgs>(a => loaded = a);

            vm.SelectedProgram = vm.MotorProgramInformations.Single(p => p.Name == "Blower");
            vm.SelectedProgramChangedCommand.Execute();

            var summary = (EonPlusProgramSummaryViewModel)vm.ProgramSummaryViewModelBase;
            // PWM, 1/2 HP and Torque are not set by the test; they come from the model as it was
            // saved.
            Assert.Equal("PWM", summary.OperatingMode);
            Assert.Equal("115V", summary.Volts);
            Assert.Equal("1/2 HP", summary.HorsePower);
            Assert.Equal("Torque", summary.RegulationMode);
            Assert.Equal("Blower", summary.DevelopmentUnitAndAnalyzerSharedModel.ProgramConfigurationModel.Name);
            // False means the event carried a saved program, not default values.
            Assert.False(loaded.IsDefaultValuesLoaded);
            Assert.Equal("1/2 HP", loaded.HorsePower);
        }

        [Fact]
        public void ArchivingAListedProgram_TakesItOffTheList()
        {
            var harness = new EonPlusHarness();
            var c = ServiceLocator.Current.GetInstance<IUnityContainer>();
            var vm = AnalyzerOverASavedProgram(harness, c);
            Assert.Contains(vm.MotorProgramInformations, p => p.Name == "Blower");

            // As the application list publishes a status change: the program's model first takes the new status.
            var motor = c.Resolve<ISharedVariablesService>().RegisteredMotors.First(m => m.MotorTypeEnum == ProductTypes.EonPlus);
            var blower = motor.Applications[0].Programs.Single(p => p.Name == "Blower");
            blower.Status = MotorProgramPublicationStatus.Archived;
            c.Resolve<ICommunicationService>().PublishEvent<ProgramChangeStatusEvent, ProgramChangeStatusEventArgs>(new ProgramChangeStatusEventArgs { ProgramInformation = blower });

            // Publishing the status change alone removes the archived program from the pane's
            // list.
            Assert.DoesNotContain(vm.MotorProgramInformations, p => p.Name == "Blower");
        }

        [Fact]
        public void SelectingASavedEonCProgram_ThePoweredUnitAnalysesWhatTheProgramSets()
        {
            var harness = new EonCHarness();
            var c = harness.Container;
            var name = EonCHarness.ProductTypeName;
            // One shared model is handed to the summary, the graph and the powered unit, so all
            // three work on the same object.
            var shared = new EonCSharedModel();
            c.RegisterType<ProgramSummaryViewModelBase, EonCProgramSummaryViewModel>(name, new InjectionConstructor(
                harness.ConfigurationLogic, c.Resolve<IApplicationSettingsServiceBase>(), harness.Service, shared));
            c.RegisterType<ProgramAnalysisGraphViewModelBase, EonCGraphViewModel>(name, new InjectionConstructor(shared));

            var program = (EonCConfigurationModel)harness.ConfigurationLogic.GetMetaDataAsConfigurationModel();
            program.Initialize();
            program.Name = "Blower";
            // Worked: 26/255 is 10.2 % duty, 51/255 is 20.0 %, and 204/255 is 80 %, the figures
            // checked in the analysis text.
            program.VariableSpeedOff = 26;
            program.VariableSpeedOn = 51;
            program.VariableSpeedMaxDemand = 204;
            // The application is built inline with an empty program list; the program is added to
            // it next.
            var application = new ApplicationDataModel { Name = "Furnace", Customer = EonCHarness.Customer, MotorProductType = (int)ProductTypes.EonC, ProgramConfigurations = new List<ProgramConfigurationModel>() };
            Assert.True(harness.Service.SaveApplication(application));
            Assert.True(harness.Service.AddProgramData(program, "Furnace"));
            var motors = c.Resolve<ISharedVariablesService>();
            var motor = motors.RegisteredMotors.First(m => m.MotorTypeEnum == ProductTypes.EonC);
            motor.Applications.Clear();
            motor.Applications.Add(harness.Service.ReadMotorTypeApplicationInformation(new FileInfo(harness.FileOf("Furnace"))));
            motors.ApplicationCreationSupported = new[] { ProductTypes.EonC };

            string analysis;
            // The EonC motor runs only inside this block, so the analysis is read and the unit
            // powered off before the block ends.
            using (new DeviceStandIns(DevUnitTests.EonCMotor))
            {
                var unit = DevUnitTests.EonCUnit(harness, new EonCDevUnitBusinessLogic(), shared);
                var vm = new AnalyzerViewModel(c.Resolve<ICommunicationService>(), null, motors, harness.ConfigurationLogic,
                    harness.Service, (IApplicationSettingsService)c.Resolve<IApplicationSettingsServiceBase>(), new HelpDouble(), harness.CommManager);
                vm.SelectedProgram = vm.MotorProgramInformations.Single(p => p.Name == "Blower");
                vm.SelectedProgramChangedCommand.Execute();
                unit.PowerOnCommand.Execute();
                // The analysis reads "Power is OFF" until the powered unit reports; the wait ends
                // once the text changes.
                DevUnitTests.WaitFor(() => vm.ProgramAnalysis != "Power is OFF");
                analysis = vm.ProgramAnalysis;
                unit.PowerOffCommand.Execute();
            }

            // The program's PWM off and on points (26 and 51 of 255) and maximum demand (204 of 255).
            Assert.Equal("Blower", shared.ProgramConfigurationModel.Name);
            Assert.Contains("Off Point: 0 % of Full Torque at 10.2% Duty Cycle", analysis);
            Assert.Contains("On Point: 9 % of Full Torque at 20.0% Duty Cycle", analysis);
            Assert.Contains("Full On Demand: 80 % of Full Torque", analysis);
        }
    }
}
