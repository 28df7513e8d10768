/*
 * Builds the Outdoor460 family the way the program does: the Bootstrapper's singletons (logger,
 * communication service over the event aggregator, checksum, shared variables, settings, serial
 * log, comm manager, programming log stub) in a Unity container behind the service locator, then
 * what Outdoor460MotorProgramModule.DependenciesSetup registers (IOutdoor460MotorProgramService ->
 * Outdoor460MotorProgramService<UserMemoryOutdoor460, SecondaryUserMemoryOutdoor460>, the
 * Outdoor460 configuration logic over Outdoor460MetadataRepository by the product name). The
 * licence provider and the interactivity service are the Ensite tests' doubles.
 * The files the family reads beside the program are not in the repository: the harness writes
 * them once with the project's own classes - the vEE_MPT50 / sEE_Type6 memory maps as XML of the
 * map classes encrypted with DorsaTra.Common.Encryption (every parameter the Outdoor460 memory,
 * the base memory and the services name, one word each in the 640 bytes the service reads, each vEE section's checksum word at its
 * end and a non-blank word at its start), the speed-tap table as plain XML of
 * SpeedTapMemoryMapDefinition (five and nine speeds, AC and DC) and the metadata
 * (Outdoor460MetadataConfiguration, encrypted).
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.BusinessLogic;
using DorsaTra.Modules.MotorProgram.DataAccess;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.DataAcccess;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Motors.Ensite.Infrastructure.Models.MotorMemory;
using DorsaTra.Motors.Outdoor460.BusinessLogic;
using DorsaTra.Motors.Outdoor460.DataAccess;
using DorsaTra.Motors.Outdoor460.Infrastructure.BusinessLogic.Interfaces;
using DorsaTra.Motors.Outdoor460.Infrastructure.Models;
using DorsaTra.Shared.ApplicationSettings;
using DorsaTra.Shared.Communication.SerialBox.Implementation;
using DorsaTra.Shared.Communication.SerialBox.Interfaces;
using DorsaTra.Shared.Communication.SerialLog;
using DorsaTra.Shared.Communication.SerialLog.Interfaces;
using DorsaTra.Shared.Interactivity.Interfaces;
using DorsaTra.Shared.Licensing.Interfaces;
using DorsaTra.Shared.ModulesCommunication;
using DorsaTra.Shared.ModulesCommunication.Interfaces;
using DorsaTra.Utilities.IntegrityVerification;
using DorsaTra.Utilities.IntegrityVerification.Implementation;
using DorsaTra.Utilities.Logging;
using DorsaTra.Utilities.Logging.Interfaces;
using Families.Tests.Ensite;
using MELVAVEL.Shared.ApplicationSettings.Base;
using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
using MELVAVELFactoryProgrammer.Modules.ProgrammingLog;
using MELVAVELFactoryProgrammer.Modules.ProgrammingLog.DataAccess;
using Microsoft.Practices.ServiceLocation;
using Microsoft.Practices.Unity;
using Prism.Events;
using Prism.Unity;

namespace Families.Tests.Outdoor460
{
    internal sealed class Outdoor460Harness
    {
        private static readonly string Home = Path.Combine(Path.GetTempPath(), "Families.Tests.Outdoor460-" + Guid.NewGuid().ToString("N"));
        private static IUnityContainer _container;

        public readonly EnsiteInteractivity Interactivity = new EnsiteInteractivity();
        public readonly string Folder;

        public Outdoor460Harness(ILicenseProvider license)
        {
            if (_container == null)
            {
                Directory.CreateDirectory(Home);
                Environment.SetEnvironmentVariable("DORSATRA_DOCUMENTS", Path.Combine(Home, "documents"));
                Outdoor460Files.Write(AppDomain.CurrentDomain.BaseDirectory);

                _container = new UnityContainer();
                _container.RegisterInstance<IUnityContainer>(_container);
                _container.RegisterType<IEventAggregator, EventAggregator>(new ContainerControlledLifetimeManager());
                _container.RegisterType<IAppLogger, AppLogger>(new ContainerControlledLifetimeManager());
                _container.RegisterType<ICommunicationService, CommunicationService>(new ContainerControlledLifetimeManager());
                _container.RegisterType<IIntegrityVerification, FletcherChecksum>(new ContainerControlledLifetimeManager());
                _container.RegisterType<ISharedVariablesService, SharedVariablesService>(new ContainerControlledLifetimeManager());
                _container.RegisterInstance<IApplicationSettingsServiceBase>(new ApplicationSettingsService());
                _container.RegisterType<ISerialLogService, SerialLogService>(new ContainerControlledLifetimeManager());
                _container.RegisterType<ICommManager, CommManager>(new ContainerControlledLifetimeManager());
                _container.RegisterType<IProgrammingLog, ProgrammingLogStub>(new ContainerControlledLifetimeManager());

                // MotorProgramModuleBase.DependenciesSetup, then Outdoor460MotorProgramModule.DependenciesSetup.
                _container.RegisterType(typeof(IProgramRepository), typeof(ProgramRepository));
                _container.RegisterType(typeof(IApplicationRepository), typeof(ApplicationRepository));
                _container.RegisterType(typeof(IMetadataRepository), typeof(MetadataRepositoryBase));
                _container.RegisterType(typeof(IConfigurationBusinessLogic), typeof(ConfigurationBusinessLogicBase));
                _container.RegisterType<IOutdoor460MotorProgramService, Outdoor460MotorProgramService<UserMemoryOutdoor460, SecondaryUserMemoryOutdoor460>>();
                _container.RegisterType<IMetadataRepository, Outdoor460MetadataRepository>(ProductTypes.Outdoor.ToString());
            }

            _container.RegisterInstance<ILicenseProvider>(license);
            _container.RegisterInstance<IInteractivityService>(Interactivity);
            _container.RegisterType<IConfigurationBusinessLogic, Outdoor460ConfigurationBusinessLogic>(ProductTypes.Outdoor.ToString(),
                new InjectionConstructor(new ResolvedParameter<Outdoor460MetadataRepository>("repository"), license, _container.Resolve<IAppLogger>()));
            ServiceLocator.SetLocatorProvider(() => new UnityServiceLocatorAdapter(_container));
            Folder = Directory.CreateDirectory(Path.Combine(Home, Guid.NewGuid().ToString("N"))).FullName;
        }

        public IOutdoor460MotorProgramService Service => _container.Resolve<IOutdoor460MotorProgramService>();

        public IConfigurationBusinessLogic ConfigurationLogic => _container.Resolve<IConfigurationBusinessLogic>(ProductTypes.Outdoor.ToString());

        public ICommManager CommManager => _container.Resolve<ICommManager>();
    }

    /// <summary>
    /// Writes the Outdoor460 memory maps, speed-tap table and metadata the program reads beside its assemblies.
    /// </summary>
    internal static class Outdoor460Files
    {
        public static readonly int[] FiveSpeedSlots = { 1, 2, 4, 5, 6 };
        public static readonly int[] NineSpeedSlots = { 1, 2, 4, 5, 6, 12, 13, 14, 15 };

        public static void Write(string folder)
        {
            var primary = new SerializableMemoryMapDefinitionBase<MemoryMapDefinitionEntryBase, MemoryMapMetaDataBase>
            {
                Entries = new List<MemoryMapDefinitionEntryBase>(),
                MetaData = new MemoryMapMetaDataBase
                {
                    MemoryMapType = 11, BlockVEEBegin = 0x2800, BlockVEELength = 0x280, NumberCheckSumSection = 4,
                    ChksumSection0Begin = "0", ChksumSection0End = "9D",
                    ChksumSection1Begin = "A0", ChksumSection1End = "13D",
                    ChksumSection2Begin = "140", ChksumSection2End = "1DD",
                    ChksumSection3Begin = "1E0", ChksumSection3End = "27D"
                }
            };
            for (short section = 0; section < 4; section++)
            {
                Add(primary.Entries, "_nvChecksum" + section, (short)(section * 0xA0 + 0x9E));
                // A section of only 0x00/0xFF bytes reads as blank memory.
                Add(primary.Entries, "_nvRev" + section, (short)(section * 0xA0 + 0x04), "165");
            }
            short offset = 0x10;
            var slots = Enumerable.Range(0, 18).ToList();
            foreach (var name in PrimaryParameters.Concat(Numbered("GUID_", 16)).Concat(Numbered("_nvLtr", 9).Skip(1))
                         .Concat(new[] { "_nvSpd", "_nvDelFlg", "_nvOnDel_", "_nvSr", "_nvsr" }.SelectMany(p => Numbered(p, 18))).Distinct())
            {
                if (offset % 0xA0 >= 0x9C) offset += 0x14;
                Add(primary.Entries, name, offset);
                offset += 2;
            }
            Encrypt(primary, Path.Combine(folder, "vEE_MPT50_Def.bin1"));

            var secondary = new SecondaryMemoryMapDefinitionBase<SecondaryMemoryMapDefinitionEntryBase, SecondaryMemoryMapMetaDataBase>
            {
                Entries = new List<SecondaryMemoryMapDefinitionEntryBase>(),
                MetaData = new SecondaryMemoryMapMetaDataBase
                {
                    EntireChipLength = "1000", BlaKBoxType = "6", BlockSEEBegin = "0", BlockSEELength = "800", NumberCheckSumSection = 2,
                    ChksumSection0Begin = "0", ChksumSection0End = "3FF", ChksumSection2Begin = "400", ChksumSection2End = "7FF"
                }
            };
            offset = 0x10;
            foreach (var name in SecondaryParameters)
            {
                if (offset == 0x3FC) offset = 0x410;
                secondary.Entries.Add(new SecondaryMemoryMapDefinitionEntryBase { Id = secondary.Entries.Count + 1, Parameter = name, Parameter_Size = "W", Parameter_Default = "0", Parameter_Description = name, Offset_Dec = offset, Offset_Hex = offset.ToString("X") });
                offset += 4;
            }
            secondary.Entries.Add(new SecondaryMemoryMapDefinitionEntryBase { Id = secondary.Entries.Count + 1, Parameter = "eeChecksum0", Parameter_Size = "W", Parameter_Default = "0", Parameter_Description = "eeChecksum0", Offset_Dec = 0x3FE, Offset_Hex = "3FE" });
            secondary.Entries.Add(new SecondaryMemoryMapDefinitionEntryBase { Id = secondary.Entries.Count + 1, Parameter = "eeChecksum2", Parameter_Size = "W", Parameter_Default = "0", Parameter_Description = "eeChecksum2", Offset_Dec = 0x7FE, Offset_Hex = "7FE" });
            Encrypt(secondary, Path.Combine(folder, "sEE_Type6_Def.bin1"));

            var speedTaps = new SpeedTapMemoryMapDefinition
            {
                Logics = new[] { 5, 9 }.SelectMany(logic => new[] { ControlVoltage.AC, ControlVoltage.DC }.Select(voltage => new SpeedTapMemoryMapLogic
                {
                    SpeedLogic = logic,
                    ControlVoltage = voltage,
                    Entries = (logic == 5 ? FiveSpeedSlots : NineSpeedSlots)
                        .Select((slot, tap) => new SpeedTapMemoryMapLogicEntry { SpeedTap = (MotorTap)(tap + 1), MemorySpeedIndex = slot }).ToArray()
                })).ToArray()
            };
            using (var writer = new StreamWriter(Path.Combine(folder, "speedTap_nvSpd_Def.xml"))) new XmlSerializer(typeof(SpeedTapMemoryMapDefinition)).Serialize(writer, speedTaps);

            var metadata = new Outdoor460MetadataConfiguration();
            metadata.OffDelaysList.Add(new ControlledText { Text = "0", Controlled = false });
            metadata.OffDelaysList.Add(new ControlledText { Text = "90", Controlled = true });
            metadata.LowSpeedLimits.Add(new IdValueText { Id = 1, Text = "200 RPM" });
            metadata.LowSpeedLimits.Add(new IdValueText { Id = 2, Text = "300 RPM" });
            foreach (var mode in new[] { "Discrete Speeds", "PWM Variable Speed", "0-10V Variable Speed", "Autoswitch" })
                metadata.Modes.Add(new IdValueText { Id = metadata.Modes.Count + 1, Text = mode });
            Encrypt(metadata, Path.Combine(Path.GetDirectoryName(typeof(Outdoor460MetadataRepository).BaseType.Assembly.Location), "Outdoor460MetadataConfiguration.bin1"));
        }

        private static IEnumerable<string> Numbered(string stem, int count) => Enumerable.Range(0, count).Select(i => stem + i);

        private static void Add(List<MemoryMapDefinitionEntryBase> entries, string name, short offset, string defaultValue = "0") =>
            entries.Add(new MemoryMapDefinitionEntryBase { Id = entries.Count + 1, Parameter = name, Parameter_Size = "W", Parameter_Default = defaultValue, Parameter_Default_Hex = "0", Offset_Dec = offset, Offset_Hex = offset.ToString("X"), GUI_Customer = "N", GUI_Lab = "N", Parameter_Description = name, Units = "" });

        private static void Encrypt<T>(T value, string file)
        {
            var xml = file + ".xml";
            using (var writer = new StreamWriter(xml)) new XmlSerializer(typeof(T)).Serialize(writer, value);
            Encryption.EncryptTextFile(xml, file);
            File.Delete(xml);
        }

        // The names UserMemory, UserMemoryOutdoor460 and the program services read or write (slot-numbered ones are added above).
        private static readonly string[] PrimaryParameters = {
            "_NFBurnin", "_NFCTHipot", "_NFMTHipot", "_NPBurnin", "_NPCTInitial", "_NPCustInitial", "_NPMTPostBI",
            "_NPMTinitial", "_nvA1", "_nvA2", "_nvA3", "_nvA4", "_nvAdjByt1", "_nvAdjByt2", "_nvAdjByt3", "_nvBack", "_nvCfmScl",
            "_nvContFixt", "_nvContRev", "_nvContType", "_nvCool", "_nvCutExp", "_nvCutNL", "_nvCutOff", "_nvCutSR",
            "_nvCutSRoffSpd", "_nvCutoff", "_nvDefDmnd", "_nvDelMax", "_nvDf_off", "_nvDf_on", "_nvEMOF", "_nvEMPR", "_nvEMSR",
            "_nvFac1", "_nvFac2", "_nvFbkKd", "_nvFbkKi", "_nvFbkKp", "_nvFeatureSet", "_nvFeatureSet2", "_nvFeatureSet3",
            "_nvFlg1", "_nvFlg1_23", "_nvFlg2", "_nvFlg2_23", "_nvFlg3", "_nvFlg3_23", "_nvFlg4", "_nvFlg4_23", "_nvFlg5",
            "_nvFlg6", "_nvHP", "_nvHtOF", "_nvHtPR", "_nvHtSR", "_nvK0", "_nvK1", "_nvK2", "_nvK2spdHi", "_nvK2spdLo", "_nvK3",
            "_nvK4", "_nvK5", "_nvK6", "_nvKcomb", "_nvKdehum", "_nvKem", "_nvKfan", "_nvLospdLim", "_nvMFlg1", "_nvMPT",
            "_nvMaxCFM", "_nvMflg0", "_nvMfrDate0", "_nvMfrDate1", "_nvMfrDate2", "_nvMfrDate3", "_nvMfrDate4", "_nvMfrDate5",
            "_nvMinSpd", "_nvMotrFixt", "_nvN_Pulses", "_nvNumTaps", "_nvOfDel0", "_nvOfDel1", "_nvOfDel2", "_nvOfDel3",
            "_nvPSrDel0", "_nvPSrDel1", "_nvPSrDel2", "_nvPSrDel3", "_nvPassmarksNew", "_nvPoles", "_nvPrDel0", "_nvPrDel1",
            "_nvPrDel2", "_nvPrDel3", "_nvProgBy", "_nvRates", "_nvSerNum", "_nvSpdExp", "_nvSpeed", "_nvSrVsp", "_nvTestCount",
            "_nvToolRevLim", "_nvVspFlgs", "_nvVspdMax", "_nvVspdMin", "_nvVspmax", "_nvVspmin"
        };
        private static readonly string[] SecondaryParameters = {
            "eeAddr_AK", "eeAddr_CT", "eeAvgCyT_", "eeAvgCyT_0_", "eeAvgRunT_", "eeAvgRunT_0_", "eeBadPkt_Burst_H",
            "eeBadPkt_Burst_L", "eeBadPkt_HiPwr_H", "eeBadPkt_HiPwr_L", "eeBadPkt_HiTemp_H", "eeBadPkt_HiTemp_L",
            "eeBadPkt_LoPwr_H", "eeBadPkt_LoPwr_L", "eeBadPkt_MedPwr_H", "eeBadPkt_MedPwr_L", "eeBadPkt_strt_H",
            "eeBadPkt_strt_L", "eeBinPointer", "eeCeiling", "eeCoherTrip_H", "eeCoherTrip_L", "eeContFixt", "eeContRev",
            "eeContType", "eeCurrTrip_H", "eeCurrTrip_L", "eeDemand_", "eeDemand_0_", "eeDevice_code", "eeDevice_misc",
            "eeEventCode_", "eeEventCode_0", "eeFWRevShort", "eeFault0Code_", "eeFault0Count_", "eeFaultCode_", "eeFaultCount_",
            "eeFeatureSet", "eeFeatureSet3", "eeFlg1", "eeFlg6", "eeGUID_", "eeGUID_0", "eeICT_CalRev", "eeICT_Fixt",
            "eeLRTrip_H", "eeLRTrip_L", "eeLast_busV_", "eeLast_busV_0", "eeLast_busV_1", "eeLast_busV_2", "eeLast_busV_3",
            "eeLast_indx", "eeLast_pout_", "eeLast_pout_0", "eeLast_pout_1", "eeLast_pout_2", "eeLast_pout_3", "eeLast_temp_",
            "eeLast_temp_0", "eeLast_temp_1", "eeLast_temp_2", "eeLast_temp_3", "eeLast_time", "eeLast_time0", "eeLast_time0_L",
            "eeLast_time1", "eeLast_time1_L", "eeLast_time2", "eeLast_time2_L", "eeLast_time3", "eeLast_time3_L",
            "eeLast_torque_", "eeLast_torque_0", "eeLast_torque_1", "eeLast_torque_2", "eeLast_torque_3", "eeLockout_count",
            "eeLtr", "eeMax_busV", "eeMax_temp", "eeMflg0", "eeMfrDate", "eeMfrDate0", "eeMin_temp", "eeMotrFixt", "eeNFCreads_",
            "eeNak_count", "eeNak_count_L", "eeNumTaps", "eeOOP_Burst_H", "eeOOP_Burst_L", "eeOOP_HiPwr_H", "eeOOP_HiPwr_L",
            "eeOOP_HiTemp_H", "eeOOP_HiTemp_L", "eeOOP_LoPwr_H", "eeOOP_LoPwr_L", "eeOOP_MedPwr_H", "eeOOP_MedPwr_L",
            "eeOOP_count", "eeOOP_count_L", "eeOOPstart_H", "eeOOPstart_L", "eeOVthresh", "eeOVtrip_H", "eeOVtrip_L",
            "eeOemId_CT", "eeOpenP_count", "eeOsc_count", "eePassmarks", "eePassmarksNew", "eePassmarksNew_0",
            "eePassmarksNew_1", "eePassmarksNew_2", "eePassmarksNew_3", "eePassmarksNew_4", "eePassmarksNew_5",
            "eePassmarksNew_6", "eePassmarksNew_7", "eePavg_", "eePavg_0_", "eePmax_", "eePmax_0_", "eePreload_", "eeProgBy",
            "eePwrThresh", "eeReset_count", "eeReset_count_L", "eeRev_count", "eeRun_Cycles_L", "eeRun_cycles", "eeSerNum",
            "eeSpeed", "eeSpeed_", "eeSpeed_0_", "eeStall_count", "eeStall_count_L", "eeStartCohCnt_H", "eeStartCohCnt_L",
            "eeStartRasCnt_H", "eeStartRasCnt_L", "eeStartTmoCnt_H", "eeStartTmoCnt_L", "eeStartUVCnt_H", "eeStartUVCnt_L",
            "eeTB_ver_build", "eeTB_ver_major", "eeTB_ver_minor", "eeTB_ver_rev", "eeTestCount", "eeTestCountControl",
            "eeTestCountMotor", "eeThm_shock", "eeThm_shock_L", "eeTimeAtTemp_0", "eeTimeAtTemp_0_H", "eeTimeAtTemp_0_L",
            "eeTimeAtTemp_1", "eeTimeAtTemp_1_H", "eeTimeAtTemp_1_L", "eeTimeAtTemp_2", "eeTimeAtTemp_2_H", "eeTimeAtTemp_2_L",
            "eeTimeAtTemp_3", "eeTimeAtTemp_3_H", "eeTimeAtTemp_3_L", "eeTimeAtVolt_0", "eeTimeAtVolt_0_H", "eeTimeAtVolt_0_L",
            "eeTimeAtVolt_1", "eeTimeAtVolt_1_H", "eeTimeAtVolt_1_L", "eeTimeAtVolt_2", "eeTimeAtVolt_2_H", "eeTimeAtVolt_2_L",
            "eeTimeAtVolt_3", "eeTimeAtVolt_3_H", "eeTimeAtVolt_3_L", "eeTime_cutb", "eeTime_cutb_L", "eeTime_mntmp",
            "eeTime_mxbusv", "eeTime_mxbusv_H", "eeTime_mxbusv_L", "eeTime_mxbusv_M", "eeTime_mxtmp", "eeTime_mxtmp_L",
            "eeTime_p80", "eeTime_p80_L", "eeTime_pwrd", "eeTime_pwrd_L", "eeTime_run", "eeTime_run_L", "eeTime_tcutb",
            "eeTime_tcutb_L", "eeTiminband1", "eeTiminband1_L", "eeTiminband2", "eeTiminband2_L", "eeToolRevLim", "eeUL_fault",
            "eeUVthresh", "eeUVtrip_H", "eeUVtrip_L", "eeUserAbort_H", "eeUserAbort_L", "eeUserKey_", "eeUser_", "eeVb2_ratio",
            "eeVspdMax", "eeVspdMin", "eeWwdg_count", "eeWwdg_count_L", "eeX_ADchkDev_H", "eeX_ADchkDev_L", "eeX_ADchkSDev_L",
            "eeX_ADchk_H", "eeX_ADchk_L", "eeX_TdevDev_H", "eeX_TdevDev_L", "eeX_Tdev_H", "eeX_Tdev_L", "eeX_TmodDev_H",
            "eeX_TmodDev_L", "eeX_Tmod_H", "eeX_Tmod_L", "eeX_VbusDev_H", "eeX_VbusDev_L", "eeX_Vbus_H", "eeX_Vbus_L"
        };
    }
}
