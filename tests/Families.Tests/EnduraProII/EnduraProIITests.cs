/*
 * EnduraProII family (the DorsaTra.Motors.EnduraProII assemblies): its configuration logic over the shipped
 * EnduraProII metadata, built as the module registers it, refuses what the licence does not grant;
 * a new EnduraProII program, opened in its editor as the module opens it, is written from the
 * editor to the simulated EnduraProII motor (product type 54) and read back.
 */
using System.Linq;
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Motors.Ensite.Infrastructure.Models;
using DorsaTra.Motors.EnduraProII.BusinessLogic;
using DorsaTra.Motors.EnduraProII.DataAccess;
using DorsaTra.Motors.EnduraProII.Infrastructure.Models;
using DorsaTra.Motors.EnduraProII.ViewModels;
using DorsaTra.Tests.Devices;
using DorsaTra.Utilities.Logging;
using DorsaTra.Utilities.Logging.Interfaces;
using Families.Tests.Ensite;
using MELVAVEL.Shared.ApplicationSettings.Base;
using Tests.Shared;
using Xunit;

namespace Families.Tests.EnduraProII
{
    [Collection("Devices")]
    public class EnduraProIITests
    {
        /// <summary>
        /// The configuration logic is built directly here, not resolved from a container. It gets
        /// its own metadata repository, the given licence and a new logger, and the metadata it
        /// returns is cast to EnsiteMetadataConfiguration.
        /// </summary>
        private static EnsiteMetadataConfiguration Metadata(TestLicense license) =>
            (EnsiteMetadataConfiguration)new EnduraProIIConfigurationBusinessLogic(new EnduraProIIMetadataRepository(), license, new AppLogger()).GetMetadataConfiguration();

        [Fact]
        public void ConfigurationLogicRefusesVariableSpeedAndTheLowestLowSpeedLimitUnlessLicensed()
        {
            var trimmed = Metadata(new TestLicense(false, "VariableSpeed", "LowerSpeed"));
            Assert.DoesNotContain("Variable Speed", trimmed.ConfigModes.Select(m => m.Text));
            Assert.Single(trimmed.LowSpeedLimits);

            // The same logic with a default TestLicense keeps the Variable Speed mode. This shows
            // that the mode missing above comes from the licence and not from the metadata.
            Assert.Contains("Variable Speed", Metadata(new TestLicense()).ConfigModes.Select(m => m.Text));
        }

        [Fact]
        public void NewProgramIsWrittenFromTheEditorAndReadBack()
        {
            // Disposing the harness at the end of the using ends it even when an assertion fails.
            using (var harness = new EnsiteHarness(new TestLicense()))
            {
                // EnsiteFamilyMotorProgramModuleBase.OpenNewProgram and EnduraProIIMotorProgramModule.NewProgramViewModel.
                var motorType = new MotorType { TypeIdentifier = (int)ProductTypes.EnduraProII, Title = "Endura Pro II" };
                var program = new EnduraProIIConfigurationModel(MaxDiscreteSpeeds.FiveSpeeds);
                var model = new MotorProgramModel { ProgramConfiguration = program, Application = new ApplicationDataModel(motorType) };
                program.Initialize();
                var editor = new EnduraProIIMotorProgramViewModel(model, harness.Resolve<IConfigurationBusinessLogic>(ProductTypes.EnduraProII.ToString()),
                    harness.Interactivity, harness.Resolve<ISharedVariablesService>(), harness.Resolve<IAppLogger>(), motorType);
                // The value goes on the second tap, and it is changed after the editor exists. The
                // editor therefore writes the change made in the model it wraps.
                program.Taps[1].Demand = 650;

                // The motor's image comes from a separate default model's memory, not from the
                // program being written. The motor therefore starts with default contents and only
                // the product type set.
                using (new DeviceStandIns(harness.BoxArgs(new EnduraProIIConfigurationModel().UserMemory, ProductTypes.EnduraProII)))
                {
                    harness.WriteFromEditor(editor);
                    var memory = harness.EnduraProIIService.ReadFromMotor(out var readCode);
                    Assert.Equal(MotorReadCode.Success, readCode);
                    // InitializeConfigurationModel turns the memory that was read back into a
                    // configuration model. The cast is to the shared EnsiteConfigurationModel
                    // base, because only its members are checked.
                    var read = (EnsiteConfigurationModel)harness.EnduraProIIService.InitializeConfigurationModel(memory);
                    // The demand is compared at one decimal place, so a stored value that differs
                    // slightly from 650 after conversion still passes.
                    Assert.Equal(650, read.Taps[1].Demand, 1);
                    // A GUID_EE that matches the written program's shows the memory read back is
                    // the one this write produced.
                    Assert.Equal(program.UserMemory.GUID_EE, read.Guid);
                }
            }
        }
    }
}
