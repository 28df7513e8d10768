/*
 * EonC family (046, 048): a program of the EonC configuration model is saved into an application
 * file and read back through the EonC program service with the same settings; the EonC memory
 * refuses a feedback constant outside 0-255.
 */
using System;
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Motors.EonC.Infrastructure.Models;
using Xunit;

namespace Families.Tests.EonC
{
    [Collection("Devices")]
    public class EonCTests
    {
        [Fact]
        public void ProgramIsSavedAndReadBackWithTheSameSettings()
        {
            var harness = new EonCHarness();
            var program = new EonCConfigurationModel();
            program.Name = "Blower";
            program.Kp = 40;
            program.Ki = 12;

            Assert.True(harness.Service.SaveApplication(EonCHarness.NewApplication("Furnace")));
            Assert.True(harness.Service.AddProgramData(program, "Furnace"));

            Assert.True(harness.Service.GetProgramWithApplicationData<ApplicationDataModel, EonCConfigurationModel>(
                harness.FileOf("Furnace"), "Blower", out var application, out var read));
            Assert.Equal((int)ProductTypes.EonC, application.MotorProductType);
            Assert.Equal(40, read.Kp);
            Assert.Equal(12, read.Ki);
        }

        [Fact]
        public void FeedbackConstantOutsideAByteIsRefused()
        {
            new EonCHarness();
            var program = new EonCConfigurationModel();

            Assert.Throws<ArgumentException>(() => program.Kp = 300);
            Assert.Equal(0, program.UserMemory.GetFeedbackConstant(FeedbackConstantLetter.Kp));
        }
    }
}
