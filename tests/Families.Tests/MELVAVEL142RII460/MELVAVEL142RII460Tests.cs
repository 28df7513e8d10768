/*
 * MELVAVEL142RII460 family (the DorsaTra.Motors.MELVAVEL142RII460 assemblies) on the Outdoor460 base the Outdoor460 tests
 * cover: its own program service, as MELVAVEL142RII460MotorProgramModule registers it, writes a
 * program to a simulated 142R II 460 motor and reads the motor back into a program; its
 * configuration logic applies the licence's lower-speed gate for its own product type.
 */
using System.IO;
using System.Linq;
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Motors.Ensite.Infrastructure.Models;
using DorsaTra.Motors.MELVAVEL142RII460.BusinessLogic;
using DorsaTra.Motors.MELVAVEL142RII460.Infrastructure.BusinessLogic.Interfaces;
using DorsaTra.Motors.MELVAVEL142RII460.Infrastructure.Models;
using DorsaTra.Motors.Outdoor460.DataAccess;
using DorsaTra.Motors.Outdoor460.Infrastructure.Models;
using DorsaTra.Tests.Devices;
using DorsaTra.Utilities.Logging.Interfaces;
using Families.Tests.Outdoor460;
using Microsoft.Practices.Unity;
using Tests.Shared;
using Xunit;

namespace Families.Tests.MELVAVEL142RII460
{
    /// <summary>
    /// xUnit does not run tests of the "Devices" collection in parallel with one another, so these
    /// tests never share the simulated devices or the serial port at the same time.
    /// </summary>
    [Collection("Devices")]
    public class MELVAVEL142RII460Tests
    {
        /// <summary>
        /// The enum name of product type 53 keys both the named configuration-logic registration
        /// and its lookup in the licence test, so both must use this same string.
        /// </summary>
        private static readonly string ProductName = ((ProductTypes)53).ToString();

        /// <summary>The registrations of MELVAVEL142RII460MotorProgramModule.DependenciesSetup, on the Outdoor460 harness.</summary>
        private static Outdoor460Harness Harness(TestLicense license)
        {
            var harness = new Outdoor460Harness(license);
            // The program service gets the MELVAVEL142RII460 user memory and the Outdoor460
            // secondary memory as its type arguments, and tests resolve it through
            // IECM142RII460MotorProgramService.
            harness.Container.RegisterType<IECM142RII460MotorProgramService, MELVAVEL142RII460MotorProgramService<UserMemoryMELVAVEL142RII460, SecondaryUserMemoryOutdoor460>>();
            // The InjectionConstructor fixes the constructor arguments: the repository resolved
            // under the name "repository", this harness's licence and the container's logger. Each
            // harness's logic therefore sees the licence it was built with.
            harness.Container.RegisterType<IConfigurationBusinessLogic, MELVAVEL142RII460ConfigurationBusinessLogic>(ProductName,
                new InjectionConstructor(new ResolvedParameter<Outdoor460MetadataRepository>("repository"), license, harness.Container.Resolve<IAppLogger>()));
            return harness;
        }

        private static MELVAVEL142RII460ConfigurationModel NewProgram(double demand)
        {
            var program = new MELVAVEL142RII460ConfigurationModel(MaxDiscreteSpeeds.FiveSpeeds) { Name = "Condenser", HP = HorsePower.OneHalf };
            program.AddTap().Demand = demand;
            return program;
        }

        /// <summary>A motor of the given product type holding a program (Motorola S-records), as the device stand-in's arguments.</summary>
        private static string MotorImage(Outdoor460Harness harness, byte productType)
        {
            // The image comes from a program whose tap demand is 100, while the written program
            // asks for 600. A read-back of 600 therefore shows the write replaced the motor's
            // memory.
            var image = NewProgram(100).UserMemory;
            image.UpdateByteValueAt("_nvMPT", productType);
            // Checksums are recalculated after _nvMPT is patched, so the stored checksums cover
            // the changed byte.
            image.RecalculateStoredChecksums();
            var file = Path.Combine(harness.ApplicationFolder, "motor.s19");
            image.SaveToMotorolaHexFile(file);
            // The product type goes in twice, in the image's _nvMPT and as --mpt in hex. For 53,
            // ToString("x2") gives "35", so the argument is --mpt 0x35.
            return "--no-aldaza --timeout 120 --box-args \"--mpt 0x" + productType.ToString("x2") + " --map-type 11 --image " + file + "\"";
        }

        [Fact]
        public void ProgramIsWrittenToA142RII460MotorAndReadBack()
        {
            var harness = Harness(new TestLicense());
            var program = NewProgram(600);

            var service = harness.Container.Resolve<IECM142RII460MotorProgramService>();

            using (new DeviceStandIns(MotorImage(harness, 53)))
            {
                harness.CommManager.OpenPortName = "COM7";
                harness.CommManager.OpenCommunication();
                var written = service.WriteToMotor(program.UserMemory, null, memory => memory, program, out var message, out _, out _, out _, out _);
                Assert.True(written, message + " " + string.Join(" | ", harness.Interactivity.Messages));

                harness.WaitForTheCloseAfterWrite();
                var memory = service.ReadFromMotor(out var readCode);
                harness.CommManager.CloseCommunication(false);

                Assert.Equal(MotorReadCode.Success, readCode);
                Assert.IsType<UserMemoryMELVAVEL142RII460>(memory);
                // InitializeConfigurationModel builds a program from the read memory; the cast to
                // Outdoor460ConfigurationModel exposes HP and the taps for comparison.
                var read = (Outdoor460ConfigurationModel)service.InitializeConfigurationModel(memory);
                Assert.Equal(HorsePower.OneHalf, read.HP);
                // The demands are compared to one decimal place, so encoding 600 into memory and
                // decoding it again may differ only below that precision.
                Assert.Equal(program.Taps.First().Demand, read.Taps.First().Demand, 1);
            }
        }

        [Fact]
        public void ConfigurationLogicRefusesTheLowestLowSpeedLimitWithoutTheLowerSpeedLicence()
        {
            // With this licence the logic leaves out the lowest low-speed limit, so only "300 RPM"
            // remains.
            var harness = Harness(new TestLicense(false, "LowerSpeed"));

            // The lookup by ProductName resolves the named registration made in Harness, with this
            // test's licence in it.
            var trimmed = (Outdoor460MetadataConfiguration)harness.Container.Resolve<IConfigurationBusinessLogic>(ProductName).GetMetadataConfiguration();

            Assert.Equal(new[] { "300 RPM" }, trimmed.LowSpeedLimits.Select(l => l.Text));
        }
    }
}
