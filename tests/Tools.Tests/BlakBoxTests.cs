// BlaKBox report (DorsaTra.Modules.BlakBoxReport and its BusinessLogic and Presentation) from its services down, against the serial box + motor stand-in with an
// EON+ motor: as the report's Read does, the connected motor's type is determined (DetermineConnectedMotorTypeEvent,
// answered by the motor program's MotorIdentityService), then the family's motor program service (EON+, as
// the family module calls it) reads the secondary memory into the report model; the report service
// writes it as CSV and reads it back, and the family rebuilds the same model from the imported rows. The
// EON+ memory-map files are written by the EON+ family tests' own helper (tests/Families.Tests/EonPlus, linked in).
// The report panel offers the factory reset to an internal-use licence from the start. Every parameter the
// BlaKBox groups of Ensite, MELVAVEL142RR and EON+ read is in the family's secondary map. An EonC record (BlaKBox type 6,
// on the EonC family harness) imports through the EonC service, and an EonC motor read over the box gives the values
// seeded in its secondary memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DorsaTra.Common;
using DorsaTra.Modules.BlakBoxReport.BusinessLogic;
using DorsaTra.Modules.BlakBoxReport.Infrastructure.BusinessLogic.Interfaces;
using DorsaTra.Modules.BlakBoxReport.Presentation.ViewModels;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Motors._142RR.BusinessLogic;
using DorsaTra.Motors.Ensite.BusinessLogic;
using DorsaTra.Motors.Ensite.Infrastructure.Models;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Motors.EonC.Infrastructure.Models.MotorMemory;
using DorsaTra.Motors.EonPlus.BusinessLogic;
using DorsaTra.Motors.EonPlus.Infrastructure.Models.MotorMemory;
using DorsaTra.Shared.ApplicationSettings;
using DorsaTra.Shared.Communication.SerialBox.Interfaces;
using DorsaTra.Shared.Communication.SerialLog.Interfaces;
using DorsaTra.Shared.EmailService;
using DorsaTra.Shared.EmailService.Interfaces;
using DorsaTra.Shared.Licensing.Interfaces;
using DorsaTra.Shared.ModulesCommunication.Events;
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using DorsaTra.Shared.ModulesCommunication.Interfaces;
using DorsaTra.Shared.ModulesCommunication.Models.BlakBoxReport;
using DorsaTra.Shared.ModulesCommunication.Models.BlakBoxReport.DataTypeDefinitions;
using DorsaTra.Shared.ReportingService;
using DorsaTra.Shared.ReportingService.Interfaces;
using DorsaTra.Utilities.IntegrityVerification;
using DorsaTra.Utilities.Logging;
using DorsaTra.Utilities.Logging.Interfaces;
using DorsaTra.Tests.Devices;
using MELVAVEL.Shared.ApplicationSettings.Base;
using MELVAVEL.Shared.ApplicationSettings.Base.Enums;
using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
using Microsoft.Practices.Unity;
using Families.Tests.EonC;
using Tests.Shared;
using EonCMemoryMapHelper = DorsaTra.Motors.EonC.Infrastructure.Helpers.MemoryMapHelper;
using Xunit;

namespace Tools.Tests
{
    internal static class BlakBoxHarness
    {
        /// <summary>The EON+ program service over the harness's comm manager, behind a licence for EON+ only.</summary>
        public static EonPlusMotorProgramService Service(bool internalUse = false)
        {
            var c = SerialBox(ProductTypes.EonPlus, out var license, internalUse);
            return new EonPlusMotorProgramService(c.Resolve<IApplicationSettingsServiceBase>(), null, null, c.Resolve<ICommunicationService>(),
                c.Resolve<ISharedVariablesService>(), c.Resolve<IAppLogger>(), c.Resolve<ISerialLogService>(), c.Resolve<ICommManager>(),
                license, ToolsHarness.Interactivity, c.Resolve<IIntegrityVerification>(), null);
        }

        /// <summary>The Ensite program service as the Ensite module registers it, behind a licence for Ensite only.</summary>
        public static EnsiteMotorProgramService<UserMemoryEnsite, SecondaryUserMemoryEnsite> EnsiteService(bool internalUse = false)
        {
            var c = SerialBox(ProductTypes.Ensite, out var license, internalUse);
            return new EnsiteMotorProgramService<UserMemoryEnsite, SecondaryUserMemoryEnsite>(c.Resolve<IApplicationSettingsServiceBase>(), null, null,
                c.Resolve<ICommunicationService>(), c.Resolve<ISharedVariablesService>(), c.Resolve<IAppLogger>(), c.Resolve<ISerialLogService>(),
                c.Resolve<ICommManager>(), license, ToolsHarness.Interactivity, c.Resolve<IIntegrityVerification>(), null, null);
        }

        /// <summary>The MELVAVEL142RR program service as its module registers it, behind a licence for 142RR only.</summary>
        public static MELVAVEL142RRMotorProgramService Service142RR(bool internalUse = false)
        {
            var c = SerialBox((ProductTypes)42, out var license, internalUse);
            return new MELVAVEL142RRMotorProgramService(c.Resolve<IApplicationSettingsServiceBase>(), null, null, c.Resolve<ICommunicationService>(),
                c.Resolve<ISharedVariablesService>(), c.Resolve<IAppLogger>(), c.Resolve<ISerialLogService>(), c.Resolve<ICommManager>(),
                license, ToolsHarness.Interactivity, c.Resolve<IIntegrityVerification>(), null);
        }

        private static IUnityContainer SerialBox(ProductTypes product, out ToolsLicenseDouble license, bool internalUse = false)
        {
            var c = ToolsHarness.Container;
            ToolsHarness.Settings.SelectedCommInterfaceType = CommInterfaceEnum.SerialBox;
            c.Resolve<ICommManager>().OpenPortName = "COM7";
            // The memory classes ask the service locator for the licence, as the program registers it.
            license = new ToolsLicenseDouble(product) { IsInternalUse = internalUse };
            c.RegisterInstance<ILicenseProvider>(license);
            return c;
        }

        /// <summary>
        /// The comm manager is one for the whole test run, as in the program: a link (or its passthru/test-mode
        /// state) left by an earlier test would still belong to that test's stand-in. Opening and closing it on
        /// this stand-in resets the box and clears that state.
        /// </summary>
        public static void ResetLink()
        {
            var commManager = ToolsHarness.Container.Resolve<ICommManager>();
            commManager.CloseCommunication();
            commManager.OpenPortName = "COM7";
            commManager.OpenCommunication();
            commManager.CloseCommunication();
            // The box's reset banner that closing provokes comes 0.2-0.3 s later; let it pass before the next open.
            System.Threading.Thread.Sleep(500);
        }

        /// <summary>Puts the bytes in the motor's secondary memory over the box, where the window reads and writes it.</summary>
        public static void WriteSecondaryMemory(SecondaryUserMemory window, byte[] data, ICommManager commManager = null)
        {
            commManager = commManager ?? ToolsHarness.Container.Resolve<ICommManager>();
            Assert.True(commManager.OpenCommunication() && commManager.EnsurePasstruAndTestModeActive());
            Assert.True(commManager.WriteSecondaryUserMemory(window.UserMemoryStartingOffsetLow, window.UserMemoryStartingOffsetHigh, window.UserMemoryBytesToReadWrite, data));
            commManager.CloseCommunication();
        }

        /// <summary>What the report's Read asks first: the connected motor's product type.</summary>
        public static int DetermineConnectedMotorType(ICommunicationService communication = null)
        {
            var args = new DetermineConnectedMotorTypeEventArgs();
            (communication ?? ToolsHarness.Container.Resolve<ICommunicationService>()).PublishEvent<DetermineConnectedMotorTypeEvent, DetermineConnectedMotorTypeEventArgs>(args);
            return args.MotorType;
        }
    }

    /// <summary>A serial box with a motor of the given box arguments (stubs/devices/USAGE.md).</summary>
    public abstract class BoxMotorFixture : IDisposable
    {
        private readonly string _events = Environment.GetEnvironmentVariable("FAKEMODEM_EVENTS");
        private readonly DeviceStandIns _devices;

        protected BoxMotorFixture(string boxArgs)
        {
            _devices = new DeviceStandIns("--no-aldaza --box-args \"" + boxArgs + "\"");
            BlakBoxHarness.ResetLink();
        }

        public void Dispose()
        {
            // Leaves the comm manager closed and reset on this stand-in for whatever test comes next.
            BlakBoxHarness.ResetLink();
            _devices.Dispose();
            Environment.SetEnvironmentVariable("FAKEMODEM_EVENTS", _events);
        }
    }

    /// <summary>A serial box with an EON+ motor (0x20) that keeps BlaKBox data (BlaKBox type 1).</summary>
    public sealed class EonPlusMotorFixture : BoxMotorFixture
    {
        public EonPlusMotorFixture() : base("--mpt 0x20 --firmware 010203 --blakbox-type 1") { }
    }

    [CollectionDefinition("eonplus motor")]
    public class EonPlusMotorCollection : ICollectionFixture<EonPlusMotorFixture>
    {
    }

    [Collection("eonplus motor")]
    public class BlakBoxTests
    {
        [Fact]
        public void ReadFromMotor_FillsTheReportModelFromTheSecondaryMemory_AndItsCsvImportsBackEqual()
        {
            var service = BlakBoxHarness.Service();
            // What the motor holds: a known pattern in its secondary memory.
            var window = new UserMemoryEonPlus(null, SecondaryMemoryReadType.Old).SecondaryUserMemory;
            var pattern = Enumerable.Range(0, window.UserMemoryBytesToReadWrite).Select(i => (byte)(i * 7 + 3)).ToArray();
            BlakBoxHarness.WriteSecondaryMemory(window, pattern);

            Assert.Equal((int)ProductTypes.EonPlus, BlakBoxHarness.DetermineConnectedMotorType());
            var read = service.ReadBlaKBoxMotorDiagnostic();

            var model = Assert.Single(read.Models);
            Assert.Equal(string.Join("", pattern.Select(b => b + "|")), model.RawBytes);
            Assert.Equal("01.02.03", model.FirmwareVersion);
            Assert.NotEmpty(model.DiagnosticsInfo);

            // Export (with header), import, and the family rebuilds the record from the rows.
            var file = Path.Combine(Path.GetTempPath(), "blakbox-" + Guid.NewGuid().ToString("N") + ".csv");
            var reportService = new BlakBoxReportService(ToolsHarness.Container.Resolve<IApplicationSettingsService>());
            Assert.True(reportService.ExportToCSV(model, file, false));
            var rows = reportService.ImportFromCSV(file, out var blakBoxType);
            var imported = Assert.Single(service.ImportBlaKBoxMotorDiagnostic(rows).Models);

            Assert.Equal(model.BlakBoxType, blakBoxType);
            Assert.Equal(model.RawBytes, imported.RawBytes);
            Assert.Equal(model.SerialNumberBase36, imported.SerialNumberBase36);
            Assert.Equal(model.FirmwareVersion, imported.FirmwareVersion);
            Assert.Equal(model.DiagnosticsInfo.Select(g => g.GroupName), imported.DiagnosticsInfo.Select(g => g.GroupName));
        }

        [Fact]
        public void ExportToCsv_Appending_AddsARowUnderTheHeaderOfTheDay()
        {
            var service = BlakBoxHarness.Service();
            BlakBoxHarness.DetermineConnectedMotorType();
            var model = Assert.Single(service.ReadBlaKBoxMotorDiagnostic().Models);
            var file = Path.Combine(Path.GetTempPath(), "blakbox-" + Guid.NewGuid().ToString("N") + ".csv");
            var reportService = new BlakBoxReportService(ToolsHarness.Container.Resolve<IApplicationSettingsService>());

            reportService.ExportToCSV(model, file, false);
            reportService.ExportToCSV(model, file, true);

            Assert.Equal(3, File.ReadAllLines(file).Length);
            Assert.Equal(2, reportService.ImportFromCSV(file, out _).Count);
        }
    }

    public class BlakBoxMapTests
    {
        /// <summary>
        /// Every parameter the BlaKBox groups of Ensite, MELVAVEL142RR and EON+ read (all groups: an internal-use licence)
        /// is in the family's secondary map: a report imported from a good record (all zeros) logs no missing offset.
        /// </summary>
        [Fact]
        public void Import_OfEnsite142RRAndEonPlusRecords_FindsEveryParameterTheGroupsReadInTheMaps()
        {
            var row = new BlaKBoxImportFromCSVRowEntity { RawBytes = string.Concat(Enumerable.Repeat("0|", 0x800)) };
            var logged = new List<LogEntity>();
            var logger = ToolsHarness.Container.Resolve<ICallbackLogger>();
            logger.Callback = logged.Add;
            try
            {
                Assert.NotNull(BlakBoxHarness.EnsiteService(internalUse: true).ImportBlaKBoxMotorDiagnostic(new List<BlaKBoxImportFromCSVRowEntity> { row }));
                Assert.NotNull(BlakBoxHarness.Service142RR(internalUse: true).ImportBlaKBoxMotorDiagnostic(new List<BlaKBoxImportFromCSVRowEntity> { row }));
                Assert.NotNull(BlakBoxHarness.Service(internalUse: true).ImportBlaKBoxMotorDiagnostic(new List<BlaKBoxImportFromCSVRowEntity> { row }));
            }
            finally
            {
                logger.Callback = null;
            }

            Assert.Empty(logged.Where(entry => entry.Message.StartsWith("Could not find offset")).Select(entry => entry.Message));
        }
    }

    public class EonCBlakBoxTests
    {
        /// <summary>An EonC record (BlaKBox type 6) imports through the EonC service as the EonC module resolves it, giving the record's values.</summary>
        [Fact]
        public void Import_OfAnEonCRecord_GivesTheRecordsSerialNumberAndFirmware()
        {
            using (var harness = new EonCHarness())
            {
                var record = new SecondaryUserMemoryEonC(EonCMemoryMapHelper.GetSecondaryMemoryMap());
                record.UpdateEE(Enumerable.Range(0, 0x800).Select(i => (byte)(i % 251 + 1)).ToArray());
                var row = new BlaKBoxImportFromCSVRowEntity { Firmware = "01.02.03", RawBytes = string.Concat(record.SEE.Select(b => b + "|")) };

                var imported = harness.Resolve<IMotorProgramService>(EonCHarness.ProductTypeName).ImportBlaKBoxMotorDiagnostic(new List<BlaKBoxImportFromCSVRowEntity> { row });

                var model = Assert.Single(imported.Models);
                Assert.Equal(record.SerialNumberAsBase36, model.SerialNumberBase36);
                Assert.Equal("01.02.03", model.FirmwareVersion);
            }
        }

        /// <summary>An EonC motor's BlaKBox read over the serial box, through the EonC service as the EonC module resolves it, gives the values seeded in its secondary memory.</summary>
        [Fact]
        public void ReadFromMotor_OfAnEonCMotorOverTheSerialBox_GivesTheSeededSecondaryMemory()
        {
            using (new DeviceStandIns("--no-aldaza --box-args \"--mpt 40 --firmware 010203 --blakbox-type 6\""))
            using (var harness = new EonCHarness())
            {
                var record = new SecondaryUserMemoryEonC(EonCMemoryMapHelper.GetSecondaryMemoryMap());
                var data = Enumerable.Range(0, record.UserMemoryBytesToReadWrite).Select(i => (byte)(i % 251 + 1)).ToArray();
                record.UpdateEE(data);
                harness.CommManager.OpenPortName = "COM7";
                BlakBoxHarness.WriteSecondaryMemory(record, data, harness.CommManager);

                var service = harness.Resolve<IMotorProgramService>(EonCHarness.ProductTypeName);
                // What the report's Read asks first (MotorIdentityService, which the service builds): the connected motor's type.
                Assert.Equal((int)ProductTypes.EonC, BlakBoxHarness.DetermineConnectedMotorType(harness.Resolve<ICommunicationService>()));
                var model = Assert.Single(service.ReadBlaKBoxMotorDiagnostic().Models);

                Assert.Equal(string.Concat(data.Select(b => b + "|")), model.RawBytes);
                Assert.Equal(record.SerialNumberAsBase36, model.SerialNumberBase36);
            }
        }
    }

    public class BlakBoxReportPanelTests
    {
        /// <summary>The report panel offers the factory reset to an internal-use licence on the serial box as soon as it is built.</summary>
        [Fact]
        public void FactoryReset_IsAllowedForAnInternalLicence_FromTheStart()
        {
            var c = ToolsHarness.Container;
            ToolsHarness.Settings.SelectedCommInterfaceType = CommInterfaceEnum.SerialBox;
            // The panel asks the service locator for these two, as the program registers them.
            c.RegisterType<IReportingService, ReportingService>();
            c.RegisterType<IEmailService, EmailService>();
            var panelScope = c.CreateChildContainer();
            panelScope.RegisterInstance<ILicenseProvider>(new TestLicense(internalUse: true));
            panelScope.RegisterType<IBlakBoxReportService, BlakBoxReportService>();

            Assert.True(panelScope.Resolve<BlakBoxReportViewModel>().ToolBarViewModel.FactoryResetAllowed);
        }

        /// <summary>E-mailing a report that cannot be built (no record loaded) logs the error instead of dropping it.</summary>
        [Fact]
        public void Email_ThatFails_LogsTheError()
        {
            var c = ToolsHarness.Container;
            c.RegisterType<IReportingService, ReportingService>();
            c.RegisterType<IEmailService, EmailService>();
            var panelScope = c.CreateChildContainer();
            panelScope.RegisterInstance<ILicenseProvider>(new TestLicense());
            panelScope.RegisterType<IBlakBoxReportService, BlakBoxReportService>();
            var panel = panelScope.Resolve<BlakBoxReportViewModel>();
            var logged = new List<LogEntity>();
            var logger = c.Resolve<ICallbackLogger>();
            logger.Callback = logged.Add;
            try
            {
                panel.ToolBarViewModel.OnEmailCommand();
            }
            finally
            {
                logger.Callback = null;
            }

            Assert.Contains(logged, entry => entry.Level == LogLevels.Error);
        }

        [Fact]
        public void SelectingAGroupWithoutRows_ShowsNoTable()
        {
            var details = new DiagnosticInfoDetailsViewModel();
            details.CurrentMasterItem = new MotorMemoryDiagnosticGridDataGroup<IMotorMemoryDiagnosticDataType>();

            Assert.Null(details.DiagnosticDataView);
        }
    }

    /// <summary>A motor without BlaKBox support (the motor answers the secondary-memory read "unsupported").</summary>
    public sealed class NoBlakBoxDevicesFixture : BoxMotorFixture
    {
        public NoBlakBoxDevicesFixture() : base("--mpt 0x20 --blakbox-type 0") { }
    }

    [CollectionDefinition("no-blakbox motor")]
    public class NoBlakBoxCollection : ICollectionFixture<NoBlakBoxDevicesFixture>
    {
    }

    [Collection("no-blakbox motor")]
    public class NoBlakBoxTests
    {
        [Fact]
        public void ReadFromMotor_WithoutBlakBoxSupport_GivesNoReportModel()
        {
            var service = BlakBoxHarness.Service();

            Assert.Equal((int)ProductTypes.EonPlus, BlakBoxHarness.DetermineConnectedMotorType());
            Assert.Null(service.ReadBlaKBoxMotorDiagnostic());
        }
    }
}
