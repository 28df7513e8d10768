/*
 * Builds the EonC family the way the program does: the Bootstrapper's singletons (logger,
 * communication service over the event aggregator, checksum, shared variables, settings, serial log,
 * comm manager, programming log stub) in a Unity container behind the service locator, then the
 * registrations of EonCProgramModule.DependenciesSetup that need no view (IEonCMotorProgramService,
 * IMotorProgramService by the product type's name). The licence provider and the
 * interactivity service are the tests' doubles.
 * The memory-map definitions the family reads beside the program are not in the repository: the
 * harness writes them once, as XML of the project's own map classes, encrypted with the project's
 * own DorsaTra.Common.Encryption; every parameter the EonC memory classes name gets its own place.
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
using DorsaTra.Motors.EonC.BusinessLogic;
using DorsaTra.Motors.EonC.Infrastructure.Business_logic;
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
using MELVAVEL.Shared.ApplicationSettings.Base;
using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
using MELVAVELFactoryProgrammer.Modules.ProgrammingLog;
using MELVAVELFactoryProgrammer.Modules.ProgrammingLog.DataAccess;
using Microsoft.Practices.ServiceLocation;
using Microsoft.Practices.Unity;
using Prism.Events;
using Prism.Unity;
using Constants = DorsaTra.Motors.EonC.Infrastructure.Constants;

namespace Families.Tests.EonC
{
    internal sealed class EonCHarness
    {
        public const string Customer = "Acme Fans";
        public static readonly string ProductTypeName = Constants.MotorTypeIdentifier.ToString();

        private static readonly string Home = Path.Combine(Path.GetTempPath(), "Families.Tests.EonC-" + Guid.NewGuid().ToString("N"));
        private static IUnityContainer _container;
        private static ApplicationSettingsService _settings;

        public readonly EonPlus.EonPlusLicense License = new EonPlus.EonPlusLicense(Customer, product: ProductTypes.EonC);
        public readonly EonPlus.EonPlusInteractivity Interactivity = new EonPlus.EonPlusInteractivity();
        public readonly string ApplicationFolder;

        public EonCHarness()
        {
            if (_container == null)
            {
                Directory.CreateDirectory(Home);
                Environment.SetEnvironmentVariable("HOME", Home);
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Home, ".config"));
                Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Home, ".local", "share"));
                Environment.SetEnvironmentVariable("LOCALAPPDATA", Path.Combine(Home, "AppData", "Local"));
                Environment.SetEnvironmentVariable("APPDATA", Path.Combine(Home, "AppData", "Roaming"));
                Environment.SetEnvironmentVariable("DORSATRA_DOCUMENTS", Path.Combine(Home, "documents"));
                EonCFiles.Write(AppDomain.CurrentDomain.BaseDirectory);

                _settings = new ApplicationSettingsService();
                _container = new UnityContainer();
                _container.RegisterInstance<IUnityContainer>(_container);
                _container.RegisterType<IEventAggregator, EventAggregator>(new ContainerControlledLifetimeManager());
                _container.RegisterType<IAppLogger, AppLogger>(new ContainerControlledLifetimeManager());
                _container.RegisterType<ICommunicationService, CommunicationService>(new ContainerControlledLifetimeManager());
                _container.RegisterType<IIntegrityVerification, FletcherChecksum>(new ContainerControlledLifetimeManager());
                _container.RegisterType<ISharedVariablesService, SharedVariablesService>(new ContainerControlledLifetimeManager());
                _container.RegisterInstance<IApplicationSettingsServiceBase>(_settings);
                _container.RegisterType<ISerialLogService, SerialLogService>(new ContainerControlledLifetimeManager());
                _container.RegisterType<ICommManager, CommManager>(new ContainerControlledLifetimeManager());
                _container.RegisterType<IProgrammingLog, ProgrammingLogStub>(new ContainerControlledLifetimeManager());

                // MotorProgramModuleBase.DependenciesSetup, then EonCProgramModule.DependenciesSetup.
                _container.RegisterType(typeof(IProgramRepository), typeof(ProgramRepository));
                _container.RegisterType(typeof(IApplicationRepository), typeof(ApplicationRepository));
                _container.RegisterType<IEonCMotorProgramService, EonCMotorProgramService>();
                _container.RegisterType<IMotorProgramService, EonCMotorProgramService>(ProductTypeName);

                // What the module's base publishes when the licence supports the type (MotorTypeRegisteredEvent).
                _container.Resolve<ISharedVariablesService>().RegisteredMotors.Add(new MotorType { TypeIdentifier = (int)Constants.MotorTypeIdentifier, Title = "EONc" });
            }

            // The service locator is process-wide and other families' harnesses set theirs too.
            ServiceLocator.SetLocatorProvider(() => new UnityServiceLocatorAdapter(_container));
            _container.RegisterInstance<ILicenseProvider>(License);
            _container.RegisterInstance<IInteractivityService>(Interactivity);

            ApplicationFolder = Directory.CreateDirectory(Path.Combine(Home, "Applications-" + Guid.NewGuid().ToString("N"))).FullName;
            _settings.FilePaths.ApplicationPath = ApplicationFolder;
        }

        public IEonCMotorProgramService Service => _container.Resolve<IEonCMotorProgramService>();

        public ICommManager CommManager => _container.Resolve<ICommManager>();

        public string FileOf(string applicationName) => Path.Combine(ApplicationFolder, applicationName + ".MELVAVEL_Application");

        public static ApplicationDataModel NewApplication(string name) => new ApplicationDataModel
        {
            Name = name,
            Customer = Customer,
            MotorProductType = (int)Constants.MotorTypeIdentifier,
            ProgramConfigurations = new List<ProgramConfigurationModel>()
        };
    }

    /// <summary>
    /// Writes the EonC memory-map definitions the program reads beside its assemblies.
    /// </summary>
    internal static class EonCFiles
    {
        public static void Write(string folder)
        {
            var primary = new MemoryMapDefinition
            {
                Entries = new List<MemoryMapDefinitionEntry>(),
                MetaData = new MemoryMapMetaData
                {
                    MemoryMapType = Constants.MOTOR_TYPE_MEMORY_MAP_TYPE, BlockVEEBegin = 0x2800, BlockVEELength = 0x400, NumberCheckSumSection = 4,
                    ChksumSection0Begin = "0", ChksumSection0End = "FD", ChksumSection1Begin = "100", ChksumSection1End = "1FD",
                    ChksumSection2Begin = "200", ChksumSection2End = "2FD", ChksumSection3Begin = "300", ChksumSection3End = "3FD"
                }
            };
            short offset = 0x10;
            foreach (var name in PrimaryParameters)
            {
                primary.Entries.Add(new MemoryMapDefinitionEntry { Id = primary.Entries.Count + 1, Parameter = name, Parameter_Size = "W", Parameter_Default = Default(name), GUI_Customer = "N", Offset_Dec = offset, Offset_Hex = offset.ToString("X") });
                offset += 4;
            }
            Encrypt(primary, Path.Combine(folder, Constants.MOTOR_TYPE_DEFINITION_FILE));

            var secondary = new SecondaryMemoryMapDefinitionBase<SecondaryMemoryMapDefinitionEntryBase, SecondaryMemoryMapMetaDataBase>
            {
                Entries = new List<SecondaryMemoryMapDefinitionEntryBase>(),
                MetaData = new SecondaryMemoryMapMetaDataBase
                {
                    EntireChipLength = "800", BlaKBoxType = "6", BlockSEEBegin = "0", BlockSEELength = "400", NumberCheckSumSection = 2,
                    ChksumSection0Begin = "0", ChksumSection0End = "1FF", ChksumSection2Begin = "200", ChksumSection2End = "3FF"
                }
            };
            offset = 0x10;
            foreach (var name in SecondaryParameters)
            {
                secondary.Entries.Add(new SecondaryMemoryMapDefinitionEntryBase { Id = secondary.Entries.Count + 1, Parameter = name, Parameter_Size = "W", Parameter_Default = "0", Parameter_Description = name, Offset_Dec = offset, Offset_Hex = offset.ToString("X") });
                offset += 4;
            }
            Encrypt(secondary, Path.Combine(folder, Constants.MOTOR_TYPE_SECONDARY_DEFINITION_FILE));
        }

        /// <summary>The defaults of a new EonC program: an EonC (product type 40) 1 HP motor, everything else zero.</summary>
        private static string Default(string parameter) =>
            parameter == "_nvContType" ? ((int)HorsePower.One).ToString()
            : parameter == "_nvMPT" ? ((int)Constants.MotorTypeIdentifier).ToString()
            : "0";

        private static void Encrypt<T>(T value, string file)
        {
            var xml = file + ".xml";
            using (var writer = new StreamWriter(xml)) new XmlSerializer(typeof(T)).Serialize(writer, value);
            Encryption.EncryptTextFile(xml, file);
            File.Delete(xml);
        }

        private static readonly string[] PrimaryParameters = {
            "GUID_", "_NFBurnin", "_NFCTHipot", "_NFMTHipot", "_NPBurnin", "_NPCTInitial", "_NPCustInitial", "_NPMTPostBI",
            "_NPMTinitial", "_nv", "_nvCfmScl", "_nvChecksum0", "_nvChecksum1", "_nvChecksum2", "_nvChecksum3", "_nvChecksum4",
            "_nvContRev", "_nvContType", "_nvCutExp", "_nvCutNL", "_nvCutOff", "_nvCutSR", "_nvCutSRoffSpd", "_nvCutoff",
            "_nvDefDmnd", "_nvDelFlg0", "_nvDelFlg1", "_nvDelFlg10", "_nvDelFlg11", "_nvDelFlg12", "_nvDelFlg13", "_nvDelFlg14",
            "_nvDelFlg15", "_nvDelFlg16", "_nvDelFlg17", "_nvDelFlg2", "_nvDelFlg3", "_nvDelFlg4", "_nvDelFlg5", "_nvDelFlg6",
            "_nvDelFlg7", "_nvDelFlg8", "_nvDelFlg9", "_nvDelMax", "_nvDf_off", "_nvDf_on", "_nvFbkKd", "_nvFbkKi",
            "_nvFbkKp", "_nvFeatureSet", "_nvFeatureSet2", "_nvFeatureSet3", "_nvFlg1", "_nvFlg2", "_nvFlg3", "_nvFlg5",
            "_nvFlg6", "_nvK", "_nvLospdLim", "_nvLtr", "_nvLtr4", "_nvMFlg1", "_nvMPT", "_nvMaxCFM",
            "_nvMflg0", "_nvMfrDate0", "_nvMfrDate1", "_nvMfrDate2", "_nvMfrDate3", "_nvMfrDate4", "_nvMfrDate5", "_nvOnDel_0",
            "_nvOnDel_1", "_nvOnDel_12", "_nvOnDel_2", "_nvOnDel_4", "_nvOnDel_6", "_nvPassmarksNew", "_nvProgBy", "_nvSerNum",
            "_nvSpd1", "_nvSpd12", "_nvSpd13", "_nvSpd14", "_nvSpd15", "_nvSpd16", "_nvSpd17", "_nvSpd2",
            "_nvSpd3", "_nvSpd4", "_nvSpd5", "_nvSpd6", "_nvSpd8", "_nvSpdExp", "_nvSr0", "_nvSr1",
            "_nvSr10", "_nvSr11", "_nvSr12", "_nvSr13", "_nvSr14", "_nvSr15", "_nvSr16", "_nvSr17",
            "_nvSr2", "_nvSr4", "_nvSr5", "_nvSr6", "_nvSr7", "_nvSr8", "_nvSr9", "_nvSrVsp",
            "_nvVspFlgs", "_nvVspdMax", "_nvVspdMin", "_nvSpd0", "_nvSpd7", "_nvSpd9", "_nvSpd10", "_nvSpd11",
            "_nvSr3", "GUID_0", "GUID_1", "GUID_2", "GUID_3", "GUID_4", "GUID_5", "GUID_6",
            "GUID_7", "GUID_8", "GUID_9", "GUID_10", "GUID_11", "GUID_12", "GUID_13", "GUID_14",
            "GUID_15", "_nvLtr1", "_nvLtr2", "_nvLtr3", "_nvLtr5"
        };
        private static readonly string[] SecondaryParameters = {
            "BI_Fail_Value", "BI_Fault_Code", "BI_Num_Cycles", "eeAddr_AK", "eeAddr_CT", "eeAvgCyT_", "eeAvgCyT_0_", "eeAvgRunT_",
            "eeAvgRunT_0_", "eeBadPkt_Burst_H", "eeBadPkt_Burst_L", "eeBadPkt_HiPwr_H", "eeBadPkt_HiPwr_L", "eeBadPkt_HiTemp_H", "eeBadPkt_HiTemp_L", "eeBadPkt_LoPwr_H",
            "eeBadPkt_LoPwr_L", "eeBadPkt_MedPwr_H", "eeBadPkt_MedPwr_L", "eeBadPkt_strt_H", "eeBadPkt_strt_L", "eeBinPointer", "eeCeiling", "eeChecksum0",
            "eeChecksum2", "eeCoherTrip_H", "eeCoherTrip_L", "eeContFixt", "eeContRev", "eeContType", "eeCurrTrip_H", "eeCurrTrip_L",
            "eeDemand_", "eeDemand_0_", "eeDevice_code", "eeDevice_misc", "eeFWRevShort", "eeFault0Code_", "eeFault0Count_", "eeFaultCode_",
            "eeFaultCount_", "eeFeatureSet", "eeFeatureSet3", "eeFlg1", "eeFlg6", "eeGUID_", "eeICT_CalRev", "eeICT_Fixt",
            "eeLRTrip_H", "eeLRTrip_L", "eeLast_indx", "eeLockout_count", "eeLtr", "eeMflg0", "eeMotrFixt", "eeNFCreads_",
            "eeOOP_Burst_H", "eeOOP_Burst_L", "eeOOP_HiPwr_H", "eeOOP_HiPwr_L", "eeOOP_HiTemp_H", "eeOOP_HiTemp_L", "eeOOP_LoPwr_H", "eeOOP_LoPwr_L",
            "eeOOP_MedPwr_H", "eeOOP_MedPwr_L", "eeOOPstart_H", "eeOOPstart_L", "eeOVthresh", "eeOVtrip_H", "eeOVtrip_L", "eeOemId_CT",
            "eeOpenP_count", "eeOsc_count", "eePassmarks", "eePassmarksNew", "eePavg_", "eePavg_0_", "eePmax_", "eePmax_0_",
            "eeProgBy", "eePwrThresh", "eeRev_count", "eeSerNum", "eeSpeed_", "eeSpeed_0_", "eeStartCohCnt_H", "eeStartCohCnt_L",
            "eeStartRasCnt_H", "eeStartRasCnt_L", "eeStartTmoCnt_H", "eeStartTmoCnt_L", "eeStartUVCnt_H", "eeStartUVCnt_L", "eeTB_ver_build", "eeTB_ver_major",
            "eeTB_ver_minor", "eeTB_ver_rev", "eeTestCount", "eeToolRevLim", "eeUL_fault", "eeUVthresh", "eeUVtrip_H", "eeUVtrip_L",
            "eeUserAbort_H", "eeUserAbort_L", "eeVb2_ratio", "eeVspdMax", "eeVspdMin", "eeX_ADchkDev_L", "eeX_ADchk_L", "eeX_Tdev_L",
            "eeX_TmodDev_L", "eeX_Tmod_L", "eeX_VbusDev_L", "eeX_Vbus_L", "eelsRec1", "eelsRec2", "eelzRec1", "eelzRec2"
        };
    }
}
