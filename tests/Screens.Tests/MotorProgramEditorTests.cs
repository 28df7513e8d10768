using System.IO;
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.BusinessLogic;
using DorsaTra.Motors.Eon.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Modules.MotorProgram.ViewModels;
using DorsaTra.Motors.Eon.Infrastructure.Models;
using DorsaTra.Motors.Eon.Infrastructure.Models.MotorMemory;
using DorsaTra.Shared.HelpService.Interfaces;
using DorsaTra.Shared.ReportingService.Interfaces;
using DorsaTra.Utilities.Miscellaneous.Interfaces;
using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
using Microsoft.Practices.Unity;
using Moq;
using Xunit;

namespace Screens.Tests
{
    /// <summary>
    /// A new program opens in the editor (MotorProgramViewModel) as the Eon module opens it
    /// (MotorProgramModuleBase.OpenNewMotorProgramConfigurationView) and is changed there: the tab is
    /// marked unsaved, and the application and program the editor holds are saved by the calls its
    /// OnSave makes. (OnSave itself names the label editors, whose diagram collection is a WPF type,
    /// so the Save command cannot run without WPF.) The editor's toolbar counts a connected motor
    /// of another type as not connected.
    /// </summary>
    public class MotorProgramEditorTests
    {
        [Fact]
        public void NewProgramIsChangedAndSavedThroughTheEditor()
        {
            var harness = new ScreensHarness();
            var eon = new MotorType { TypeIdentifier = (int)ProductTypes.Eon2, Title = "Eon" };
            // EonMotorProgramModule.OnInitialization (the Eon service by product type name) and the Bootstrapper's services the editor resolves.
            var container = harness.Container;
            container.RegisterType(typeof(IMotorProgramService), typeof(EonMotorProgramService<UserMemoryEon, SecondaryUserMemoryEon>), eon.MotorTypeEnum.ToString());
            container.RegisterInstance(new Mock<IMiscellaneous>().Object);
            container.RegisterInstance(new Mock<IReportingService>().Object);
            container.RegisterInstance(new Mock<IHelpService>().Object);
            var configuration = new EonConfigurationModel();
            var model = new MotorProgramModel { ProgramConfiguration = configuration, Application = new ApplicationDataModel(eon) { Customer = ScreensHarness.Customer } };
            model.ProgramConfiguration.Initialize();
            var editor = new MotorProgramViewModel(model, eon, false, false);

            editor.ApplicationDataViewModel.ApplicationName = "Furnace";
            editor.ApplicationDataViewModel.ProgramName = "Blower";
            editor.ApplicationDataViewModel.PartNumber = "4711";
            configuration.TestMode = "RampDown";
            Assert.Equal("Blower*", editor.Header);

            var data = editor.ApplicationDataViewModel;
            data.Validate();
            Assert.True(data.IsValid);
            Assert.True(harness.Service.SaveApplication(data.ApplicationModel));
            Assert.True(harness.Service.AddProgramData(data.ProgramModel, data.ApplicationName));
            Assert.True(harness.Service.GetProgramWithApplicationData<ApplicationDataModel, EonConfigurationModel>(
                harness.FileOf("Furnace"), "Blower", out var application, out var saved));
            Assert.Equal((int)ProductTypes.Eon2, application.MotorProductType);
            Assert.Equal("4711", saved.PartNumber);
            Assert.Equal("RampDown", saved.TestMode);
        }

        [Fact]
        public void ToolbarCountsOnlyAMotorOfItsOwnTypeAsConnected()
        {
            var harness = new ScreensHarness();
            var motor = harness.SharedVariables.ConnectedMotor;
            motor.Connected((int)ProductTypes.Eon2, "Eon");
            try
            {
                var toolBar = new MotorProgramToolBarViewModel(harness.SharedVariables,
                    harness.Container.Resolve<IApplicationSettingsServiceBase>(), ScreensHarness.MotorTypeId);

                Assert.False(toolBar.MotorTypeConnected);
                motor.MotorTypeIdentifier = ScreensHarness.MotorTypeId;
                Assert.True(toolBar.MotorTypeConnected);
                toolBar.Dispose();
            }
            finally
            {
                motor.Disconnected();
            }
        }
    }
}
