/*
 * EnduraPro family (the DorsaTra.Motors.EnduraBase, Endura and EnduraPro assemblies): a program of a legacy Endura (X13) application
 * file is cross-programmed by the converter the EnduraPro module registers
 * (IEnduraCrossProgrammingConverter) into a new EnduraPro application holding the same program;
 * a file of a type it cannot take is refused; a program made from the EnduraPro configuration is
 * written to the simulated EnduraPro motor (product type 26) and read back with the same settings;
 * a new EnduraPro program is written from its editor with the variable-speed demands changed; a
 * new program saved from the editor is opened again with its horsepower; an output left empty leaves
 * the output state in memory as it was; an on-delay set on a tap reads back.
 */
using System.IO;
using System.Xml.Linq;
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.CrossProgramming;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Modules.MotorProgram.ViewModels;
using DorsaTra.Modules.MotorProgram.ViewModels.Base;
using DorsaTra.Motors.EnduraPro.BusinessLogic;
using DorsaTra.Motors.EnduraPro.CrossProgramming;
using DorsaTra.Motors.EnduraPro.Infrastructure.Models;
using DorsaTra.Motors.EnduraPro.Infrastructure.Models.MotorMemory;
using DorsaTra.Tests.Devices;
using Families.Tests.Eon;
using Xunit;

namespace Families.Tests.EnduraPro
{
    /// <summary>
    /// Sharing the "Devices" collection keeps xUnit from running these tests in parallel with the
    /// other device test classes.
    /// </summary>
    [Collection("Devices")]
    public class EnduraProTests
    {
        /// <summary>A legacy Endura application (schema 5: values in plain text) with one program.</summary>
        private static string LegacyApplication(EonHarness harness, int productType)
        {
            // The file is written into the harness's application folder under a fixed name, so
            // every call in a test writes over the same file.
            var file = Path.Combine(harness.ApplicationFolder, "Legacy.X13_Application");
            // The MotorProductType element is the only value the caller varies. The program's
            // t1RotDir of CCW is what the cross-programming test expects to find again after
            // conversion.
            new XElement("application",
                new XElement("SchemaVer", 5),
                new XElement("customer", EonHarness.Customer),
                new XElement("MotorProductType", productType),
                new XElement("motorPrograms",
                    new XElement("motorProgram", new XAttribute("name", "Fan"),
                        new XElement("name", "Fan"),
                        new XElement("horsepower", "One"),
                        new XElement("t1RotDir", "CCW"),
                        new XElement("overrides")))).Save(file);
            return file;
        }

        [Fact]
        public void EnduraProgramIsCrossProgrammedIntoAnEnduraProApplication()
        {
            var harness = new EonHarness();

            // Convert takes the legacy file's path and the name of the program to carry over. It
            // returns a result code and the path of the converted file, which is loaded next.
            var (code, converted) = new EnduraProCrossProgrammingConverter().Convert(LegacyApplication(harness, (int)ProductTypes.ENDURA), "Fan");

            Assert.Equal(CrossProgrammingConverterCode.Success, code);
            // If the converted file has no motorPrograms or motorProgram element, Element returns
            // null and the test fails with an exception rather than on an assertion.
            var program = XDocument.Load(converted).Root.Element("motorPrograms").Element("motorProgram");
            Assert.Equal("Fan", program.Attribute("name").Value);
            // The legacy t1RotDir value reappears under the EnduraPro element name VSpdRotDir.
            Assert.Equal("CCW", program.Element("VSpdRotDir").Value);
        }

        [Fact]
        public void FileOfAnotherFamilyIsRefused()
        {
            var harness = new EonHarness();

            // The file and program name are the same as in the previous test; only the product
            // type differs, so the refusal comes from the family check.
            var (code, converted) = new EnduraProCrossProgrammingConverter().Convert(LegacyApplication(harness, (int)ProductTypes.MELVAVEL30), "Fan");

            Assert.Equal(CrossProgrammingConverterCode.Unable, code);
            // On refusal the converter gives an empty path, not null.
            Assert.Equal(string.Empty, converted);
        }

        [Fact]
        public void ProgramFromConfigurationIsWrittenToTheMotorAndReadBack()
        {
            var harness = new EonHarness();
            // EnduraProMotorProgramModule.OnInitialization: IMotorProgramService -> EnduraProMotorProgramService.
            var service = harness.Resolve<EnduraProMotorProgramService>();
            // The cast needs the service to hand back a UserMemoryEnduraPro; any other memory type
            // throws here.
            var program = new EnduraProConfigurationModel((UserMemoryEnduraPro)service.CreateUserMemory(null)) { Name = "Fan" };
            program.UserMemory.PwmRotation = RotationDirection.CCW;
            // A second fresh memory becomes the motor's starting image. Its checksums are
            // recalculated before saving, so the stored checksums match the default contents that
            // are written out.
            var motor = service.CreateUserMemory(null);
            motor.RecalculateStoredChecksums();
            var image = Path.Combine(harness.ApplicationFolder, "endurapro.s19");
            motor.SaveToMotorolaHexFile(image);

            using (new DeviceStandIns("--no-aldaza --timeout 120 --box-args \"--mpt 0x1A --image " + image + "\""))
            {
                // The port name has to be set before OpenCommunication. The write and read below
                // run on that open connection, which is closed only after the read.
                harness.CommManager.OpenPortName = "COM7";
                harness.CommManager.OpenCommunication();
                // The identity lambda hands the memory on unchanged. The three discarded out
                // values are not checked.
                var written = service.WriteToMotor(program.UserMemory, null, memory => memory, program,
                    out var errorMessage, out var writeCode, out _, out _, out _);
                // If the write fails, the message shows the error text, the write code and every
                // message the harness's interactivity recorded, joined with " | ".
                Assert.True(written, errorMessage + " " + writeCode + " " + string.Join(" | ", harness.Interactivity.Messages));

                // The read starts only after the harness has seen the close that follows a write.
                harness.WaitForTheCloseAfterWrite();
                var read = (UserMemoryEnduraPro)service.ReadFromMotor(out var readCode);
                harness.CommManager.CloseCommunication(false);

                Assert.Equal(MotorReadCode.Success, readCode);
                Assert.Equal(RotationDirection.CCW, read.PwmRotation);
            }
        }

        [Fact]
        public void OutputLeftEmptyKeepsTheOutputStateInMemory()
        {
            // The harness is built only for what its constructor sets up. The instance is not
            // kept.
            new EonHarness();
            var program = new EnduraProConfigurationModel();
            program.Initialize();
            // This captures the value that Initialize left, to compare with after the setter runs.
            var outputState = program.UserMemory.OutputState;

            program.SerializedOutput = null;

            Assert.Equal(outputState, program.UserMemory.OutputState);
        }

        [Fact]
        public void OnDelaySetOnATapReadsBack()
        {
            new EonHarness();
            var program = new EnduraProConfigurationModel();
            program.Initialize();

            // The two-argument OnDelay sets the delay for a tap. The one-argument form reads it.
            program.UserMemory.OnDelay(MotorTap.T1, 3);

            Assert.Equal(3, program.UserMemory.OnDelay(MotorTap.T1));
        }

        [Fact]
        public void SavedProgramIsReopenedWithItsHorsepower()
        {
            var harness = new EonHarness();
            var program = new EnduraProConfigurationModel();
            program.Initialize();

            // SaveAndReopen gets the service, a view model wrapping the program and the EnduraPro
            // product type, and returns the reopened program as the requested model type.
            var saved = harness.SaveAndReopen<EnduraProConfigurationModel>(harness.Resolve<EnduraProMotorProgramService>(),
                new ConfigurationViewModelBase(program, null, false, false), (int)ProductTypes.EnduraPro);

            // Horsepower is never set, so the comparison uses the value Initialize gave the new
            // program.
            Assert.Equal(program.UserMemory.Horsepower, saved.UserMemory.Horsepower);
        }

        [Fact]
        public void NewProgramIsWrittenFromTheEditorWithTheVariableSpeedDemandsAndReadBack()
        {
            var harness = new EonHarness();
            var service = harness.Resolve<EnduraProMotorProgramService>();
            // MotorProgramModuleBase.OpenNewMotorProgramConfigurationView and InitializeProgramViewModel.
            var motorType = new MotorType { TypeIdentifier = (int)ProductTypes.EnduraPro, Title = "Endura Pro" };
            var program = new EnduraProConfigurationModel();
            var model = new MotorProgramModel { ProgramConfiguration = program, Application = new ApplicationDataModel(motorType) };
            program.Initialize();
            // The demands are changed after the editor is built, so the editor writes values that
            // were changed in the model it wraps.
            var editor = new MotorProgramViewModel(model, motorType);
            program.VSpdMinDemand = 25;
            program.VSpdMaxDemand = 90;
            var image = Path.Combine(harness.ApplicationFolder, "endurapro-new.s19");
            // As in the configuration test, a default memory with recalculated checksums becomes
            // the motor's starting image.
            var motor = service.CreateUserMemory(null);
            motor.RecalculateStoredChecksums();
            motor.SaveToMotorolaHexFile(image);

            using (new DeviceStandIns("--no-aldaza --timeout 120 --box-args \"--mpt 0x1A --image " + image + "\""))
            {
                // This test does not open the port itself before writing; it leaves that to
                // WriteFromEditor.
                harness.WriteFromEditor(editor);
                var read = service.ReadFromMotor(out var readCode);

                Assert.Equal(MotorReadCode.Success, readCode);
                // The VSpdMinDemand of 25 and VSpdMaxDemand of 90 set on the program are read back
                // as the MinDemand and MaxDemand PWM levels.
                Assert.Equal(25, read.PwmDemand(PWMDemandLevel.MinDemand));
                Assert.Equal(90, read.PwmDemand(PWMDemandLevel.MaxDemand));
            }
        }
    }
}
