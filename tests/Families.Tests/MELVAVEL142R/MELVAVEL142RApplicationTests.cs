/*
 * MELVAVEL142R family, factory-programmer jobs against the simulated 142R motor: a program stored in
 * an application file is programmed into the motor (the module's converter, then ProgramAMotor) and
 * an audit finds the application and program the motor holds by its program identifier (GetAuditData).
 */
using System;
using System.Collections.Generic;
using System.IO;
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.CrossProgramming;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Motors._142R.Infrastructure;
using DorsaTra.Motors._142R.Infrastructure.Models.MotorMemory;
using DorsaTra.Shared.Licensing.Interfaces;
using DorsaTra.Tests.Devices;
using Families.Tests.Eon;
using Microsoft.Practices.Unity;
using Tests.Shared;
using Xunit;

namespace Families.Tests.MELVAVEL142R
{
    [Collection("Devices")]
    public class MELVAVEL142RApplicationTests
    {
        /// <summary>The application "Exhaust" saved with one program "Roof fan" (1/2 HP, speed range High), through the program's own repositories.</summary>
        private static MELVAVEL142RConfigurationModel SaveApplicationWithProgram(EonHarness harness)
        {
            var memory = (UserMemory142R)harness.Service142R.CreateUserMemory();
            memory.GUID_EE = Guid.NewGuid();
            var program = new MELVAVEL142RConfigurationModel(memory) { Name = "Roof fan", HP = HorsePower.OneHalf, SpeedRange = "High" };
            Assert.True(harness.Service142R.SaveApplication(new ApplicationDataModel
            {
                Name = "Exhaust", Customer = EonHarness.Customer, MotorProductType = 10,
                ProgramConfigurations = new List<ProgramConfigurationModel>()
            }));
            Assert.True(harness.Service142R.AddProgramData(program, "Exhaust"));
            return program;
        }

        /// <summary>The simulated 142R motor (product type 10) holding the given memory.</summary>
        private static DeviceStandIns Motor(EonHarness harness, UserMemory memory)
        {
            memory.UpdateByteValueAt("_nvMPT", 10);
            memory.RecalculateStoredChecksums();
            var image = Path.Combine(harness.ApplicationFolder, "142r.s19");
            memory.SaveToMotorolaHexFile(image);
            var motor = new DeviceStandIns("--no-aldaza --timeout 120 --box-args \"--mpt 0x0A --image " + image + "\"");
            harness.CommManager.OpenPortName = "COM7";
            // As the factory programmer leaves the link before it raises the job's event.
            harness.CommManager.OpenCommunication();
            harness.CommManager.EnsurePasstruAndTestModeActive();
            return motor;
        }

        [Fact]
        public void ProgramOfAnApplicationFileIsProgrammedIntoTheMotor()
        {
            var harness = new EonHarness();
            var program = SaveApplicationWithProgram(harness);

            var motor = harness.Service142R.CreateUserMemory();
            motor.Horsepower = HorsePower.OneHalf;
            using (Motor(harness, motor))
            {
                // As the module's handler (MotorProgramModuleBase.OnProgrammingMotorStarting) goes: the 142R module's converter (the base
                // one) answers that the program needs no conversion, so it is programmed from its own file.
                Assert.Equal(CrossProgrammingConverterCode.XProgrammingConversionNotRequired, new CrossProgrammingConverterBase().Convert(harness.FileOf("Exhaust"), "Roof fan").Item1);
                var programmed = harness.Service142R.ProgramAMotor<MELVAVEL142RConfigurationModel>(harness.FileOf("Exhaust"), "Roof fan", true,
                    null, memory => memory, null, null, null, out _, out _, out _);
                Assert.True(programmed, string.Join(" | ", harness.Interactivity.Messages));

                harness.WaitForTheCloseAfterWrite();
                var read = harness.Service142R.ReadFromMotor(out var readCode);
                harness.CommManager.CloseCommunication(false);

                Assert.Equal(MotorReadCode.Success, readCode);
                Assert.Equal(0x20, read.GetByteValueAt("_nvMFlg1") & 0x20);   // speed range High
                Assert.Equal(program.Guid, read.GUID_EE);
            }
        }

        [Fact]
        public void AuditFindsTheProgramTheMotorHolds()
        {
            var harness = new EonHarness();
            // The audit is for internal-use (or LAB) licences.
            harness.Container.RegisterInstance<ILicenseProvider>(new TestLicense(internalUse: true));
            var program = SaveApplicationWithProgram(harness);

            using (Motor(harness, program.UserMemory))
            {
                var programId = Guid.Empty;
                var audit = new List<string>();
                Assert.True(harness.Service142R.GetAuditData(new List<string> { "Exhaust" }, ref programId, audit));
                harness.CommManager.CloseCommunication(false);

                Assert.Equal(program.Guid, programId);
                Assert.Contains("Name: Exhaust~Roof fan", audit);
            }
        }
    }
}
