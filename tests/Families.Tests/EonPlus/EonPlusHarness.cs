/*
 * Builds the EON+ family the way the program does: the Bootstrapper's singletons (logger,
 * communication service over the event aggregator, checksum, shared variables, settings, serial log,
 * comm manager, programming log stub) in a Unity container behind the service locator, then the
 * registrations of EonPlusMotorProgramModule.DependenciesSetup (program service, configuration logic
 * over the EON+ metadata repository, by the product type's name). The licence provider and the
 * interactivity service are the tests' doubles.
 * The files the family reads beside the program (memory-map definitions, EON+ metadata) are not in
 * the repository: the harness writes them once, as XML of the project's own map and metadata classes,
 * encrypted with the project's own DorsaTra.Common.Encryption. The map lists every parameter the
 * EON+ memory classes name, one after the other in the vEE block.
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
using DorsaTra.Motors.EonPlus.BusinessLogic;
using DorsaTra.Motors.EonPlus.DataAccess;
using DorsaTra.Motors.EonPlus.Infrastructure;
using DorsaTra.Motors.EonPlus.Infrastructure.Interfaces;
using DorsaTra.Motors.EonPlus.Infrastructure.Models;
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
using Constants = DorsaTra.Motors.EonPlus.Infrastructure.Constants;

namespace Families.Tests.EonPlus
{
    internal sealed class EonPlusHarness
    {
        public const string Customer = "Acme Fans";
        public static readonly string ProductTypeName = Constants.MotorTypeIdentifier.ToString();

        private static readonly string Home = Path.Combine(Path.GetTempPath(), "Families.Tests.EonPlus-" + Guid.NewGuid().ToString("N"));
        private static IUnityContainer _container;
        private static ApplicationSettingsService _settings;

        public readonly EonPlusLicense License = new EonPlusLicense(Customer);
        public readonly EonPlusInteractivity Interactivity = new EonPlusInteractivity();
        public readonly string ApplicationFolder;

        public EonPlusHarness()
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
                EonPlusFiles.Write(AppDomain.CurrentDomain.BaseDirectory);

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

                // MotorProgramModuleBase.DependenciesSetup, then EonPlusMotorProgramModule.DependenciesSetup.
                _container.RegisterType(typeof(IProgramRepository), typeof(ProgramRepository));
                _container.RegisterType(typeof(IApplicationRepository), typeof(ApplicationRepository));
                _container.RegisterType<IEonPlusMotorProgramService, EonPlusMotorProgramService>();
                _container.RegisterType<IMotorProgramService, EonPlusMotorProgramService>(ProductTypeName);
                _container.RegisterType<IMetadataRepository, EonPlusMetadataRepository>(ProductTypeName);
                _container.RegisterType<IConfigurationBusinessLogic, EonPlusConfigurationBusinessLogic>(ProductTypeName, new InjectionConstructor(
                    new ResolvedParameter<EonPlusMetadataRepository>(), new ResolvedParameter<ILicenseProvider>(), new ResolvedParameter<IAppLogger>()));

                // What the module's base publishes when the licence supports the type (MotorTypeRegisteredEvent).
                _container.Resolve<ISharedVariablesService>().RegisteredMotors.Add(new MotorType { TypeIdentifier = (int)Constants.MotorTypeIdentifier, Title = "EON+" });
            }

            // The service locator is process-wide and other families' harnesses set theirs too.
            ServiceLocator.SetLocatorProvider(() => new UnityServiceLocatorAdapter(_container));
            _container.RegisterInstance<ILicenseProvider>(License);
            _container.RegisterInstance<IInteractivityService>(Interactivity);

            ApplicationFolder = Directory.CreateDirectory(Path.Combine(Home, "Applications-" + Guid.NewGuid().ToString("N"))).FullName;
            _settings.FilePaths.ApplicationPath = ApplicationFolder;
        }

        public IEonPlusMotorProgramService Service => _container.Resolve<IEonPlusMotorProgramService>();

        public IConfigurationBusinessLogic ConfigurationLogic => _container.Resolve<IConfigurationBusinessLogic>(ProductTypeName);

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
    /// Writes the EON+ files the program reads beside its assemblies: the vEE map definition, the
    /// sEE map definition, the vEE-to-sEE mapping, and the EON+ metadata (the configuration's choices).
    /// </summary>
    internal static class EonPlusFiles
    {
        public static void Write(string folder)
        {
            // Four checksum sections of 0x100 bytes, each closed by its checksum word (_nvChecksum0..3
            // at 0xFE, 0x1FE, ...); the other parameters are spread over the sections, and each section
            // holds a marker byte so that no section reads as blank.
            var primary = new SerializableMemoryMapDefinitionBase<MemoryMapDefinitionEntryBase, MemoryMapMetaDataBase>
            {
                Entries = new List<MemoryMapDefinitionEntryBase>(),
                MetaData = new MemoryMapMetaDataBase
                {
                    MemoryMapType = 5, BlockVEEBegin = 0x2800, BlockVEELength = 0x400, NumberCheckSumSection = 4,
                    ChksumSection0Begin = "0", ChksumSection0End = "FD",
                    ChksumSection1Begin = "100", ChksumSection1End = "1FD",
                    ChksumSection2Begin = "200", ChksumSection2End = "2FD",
                    ChksumSection3Begin = "300", ChksumSection3End = "3FD"
                }
            };
            var next = new short[] { 0x00, 0x100, 0x200, 0x300 };
            void AddPrimary(string name, short offset, string dflt) =>
                primary.Entries.Add(new MemoryMapDefinitionEntryBase { Id = primary.Entries.Count + 1, Parameter = name, Parameter_Size = "W", Parameter_Default = dflt, GUI_Customer = CustomerSettings.Contains(name) ? "Y" : "N", Offset_Dec = offset, Offset_Hex = offset.ToString("X") });
            for (var section = 0; section < 4; section++)
            {
                AddPrimary("_nvChecksum" + section, (short)(section * 0x100 + 0xFE), "0");
                AddPrimary("TestSectionMarker" + section, next[section], "90");
                next[section] += 4;
            }
            var i = 0;
            foreach (var name in PrimaryParameters.Where(n => !n.StartsWith("_nvChecksum")))
            {
                AddPrimary(name, next[i % 4], Default(name));
                next[i % 4] += 4;
                i++;
            }
            Encrypt(primary, Path.Combine(folder, Constants.DefinitionFile));

            var secondary = new SecondaryMemoryMapDefinitionBase<SecondaryMemoryMapDefinitionEntryBase, SecondaryMemoryMapMetaDataBase>
            {
                Entries = new List<SecondaryMemoryMapDefinitionEntryBase>(),
                MetaData = new SecondaryMemoryMapMetaDataBase
                {
                    EntireChipLength = "800", BlaKBoxType = "1", BlockSEEBegin = "0", BlockSEELength = "200", NumberCheckSumSection = 2,
                    ChksumSection0Begin = "0", ChksumSection0End = "FF", ChksumSection2Begin = "100", ChksumSection2End = "1FF"
                }
            };
            short offset = 0x10;
            foreach (var name in SecondaryParameters)
            {
                secondary.Entries.Add(new SecondaryMemoryMapDefinitionEntryBase { Id = secondary.Entries.Count + 1, Parameter = name, Parameter_Size = "W", Parameter_Default = "0", Parameter_Description = name, Offset_Dec = offset, Offset_Hex = offset.ToString("X") });
                offset += 4;
            }
            Encrypt(secondary, Path.Combine(folder, Constants.SecondaryDefinitionFile));

            // Which vEE parameters the service copies into the sEE after a write: none here.
            Encrypt(new MemorySecondaryMemoryMapDefinitionBase<MemorySecondaryMemoryMapEntryBase>
            {
                CustomerEntries = new List<MemorySecondaryMemoryMapEntryBase>(),
                SpecialEntries = new List<MemorySecondaryMemoryMapEntryBase>()
            }, Path.Combine(folder, "vEE_sEE_Type1_Def.bin1"));

            var metadata = new EonPlusMetadataConfiguration();
            metadata.Modes.Add(new IdValueText { Id = (int)OperatingMode.PWM, Text = "PWM", Selected = true });
            metadata.Voltages.Add(new IdValueText { Id = 1, Text = "115V", Selected = true });
            metadata.Horsepowers.Add(new HorsepowerRange { Id = (int)HorsePower.OneHalf, Text = "1/2 HP", Selected = true });
            metadata.DirectionOfRotations.Add(new IdValueText { Id = 0, Text = "CW", Selected = true });
            metadata.RegulationModes.Add(new IdValueText { Id = (int)RegulationMode.Torque, Text = "Torque", Selected = true });
            Encrypt(metadata, Path.Combine(Path.GetDirectoryName(typeof(MetadataRepositoryBase).Assembly.Location), "EonPlusMetadataConfiguration.bin1"));
        }

        /// <summary>The defaults of a new EON+ program: an EON+ (product type 0x20) 115 V 1/2 HP motor, everything else zero.</summary>
        private static string Default(string parameter) =>
            parameter == "_nvContType" ? ((int)HorsePower.OneHalf).ToString()
            : parameter == "_nvMflg0" ? "64"
            : parameter == "_nvMPT" ? ((int)Constants.MotorTypeIdentifier).ToString()
            : "0";

        /// <summary>The customer settings a write copies from the program (modes, rescue mode and speed, interpolation).</summary>
        private static readonly string[] CustomerSettings = { "_nvFlg1", "_nvFlg5", "_nvDefDmnd" };

        private static void Encrypt<T>(T value, string file)
        {
            var xml = file + ".xml";
            using (var writer = new StreamWriter(xml)) new XmlSerializer(typeof(T)).Serialize(writer, value);
            Encryption.EncryptTextFile(xml, file);
            File.Delete(xml);
        }

        private static readonly string[] PrimaryParameters = {
            "_nvA1", "_nvA2", "_nvA3", "_nvA4", "_nvLtr1", "_nvLtr2", "_nvLtr3", "_nvLtr4", "_nvLtr5", "_nvToolRevLim",
            "GUID_0", "GUID_1", "GUID_2", "GUID_3", "GUID_4", "GUID_5", "GUID_6", "GUID_7",
            "GUID_8", "GUID_9", "GUID_10", "GUID_11", "GUID_12", "GUID_13", "GUID_14", "GUID_15",
            "GUID_", "_NFBurnin", "_NFCTHipot", "_NFMTHipot", "_NPBurnin", "_NPCTInitial", "_NPCustInitial", "_NPMTPostBI",
            "_NPMTinitial", "_nv", "_nvCfmScl", "_nvChecksum0", "_nvChecksum1", "_nvChecksum2", "_nvChecksum3", "_nvChecksum4",
            "_nvContRev", "_nvContType", "_nvCutExp", "_nvCutNL", "_nvCutOff", "_nvCutSR", "_nvCutSRoffSpd", "_nvCutoff",
            "_nvDefDmnd", "_nvDelFlg0", "_nvDelFlg1", "_nvDelFlg10", "_nvDelFlg11", "_nvDelFlg12", "_nvDelFlg13", "_nvDelFlg14",
            "_nvDelFlg15", "_nvDelFlg16", "_nvDelFlg17", "_nvDelFlg2", "_nvDelFlg3", "_nvDelFlg4", "_nvDelFlg5", "_nvDelFlg6",
            "_nvDelFlg7", "_nvDelFlg8", "_nvDelFlg9", "_nvDelMax", "_nvDf_off", "_nvDf_on", "_nvFeatureSet", "_nvFeatureSet2",
            "_nvFeatureSet3", "_nvFlg1", "_nvFlg1_23", "_nvFlg2", "_nvFlg2_23", "_nvFlg3", "_nvFlg3_23", "_nvFlg4",
            "_nvFlg4_23", "_nvFlg5", "_nvFlg6", "_nvKfan", "_nvLospdLim", "_nvLtr", "_nvLtr4", "_nvMFlg1",
            "_nvMPT", "_nvMaxCFM", "_nvMflg0", "_nvMfrDate0", "_nvMfrDate1", "_nvMfrDate2", "_nvMfrDate3", "_nvMfrDate4",
            "_nvMfrDate5", "_nvMinSpd", "_nvN_Pulses", "_nvOnDel_0", "_nvOnDel_1", "_nvOnDel_12", "_nvOnDel_2", "_nvOnDel_4",
            "_nvOnDel_6", "_nvPassmarksNew", "_nvPoles", "_nvProgBy", "_nvSerNum", "_nvSpd12", "_nvSpd13", "_nvSpd14",
            "_nvSpd15", "_nvSpd16", "_nvSpd17", "_nvSpd2", "_nvSpd4", "_nvSpd5", "_nvSpd6", "_nvSpdExp",
            "_nvSr12", "_nvSr13", "_nvSr14", "_nvSr15", "_nvSr16", "_nvSr17", "_nvSr2", "_nvSr4",
            "_nvSr5", "_nvSr6", "_nvSrVsp", "_nvVspFlgs", "_nvVspdMax", "_nvVspdMin", "_nvflg3_23", "eeUL_fault"
        };
        private static readonly string[] SecondaryParameters = {
            "BI_Fail_Value", "BI_Fault_Code", "BI_Num_Cycles", "eeAddr_AK", "eeAddr_CT", "eeCeiling", "eeChecksum0", "eeChecksum2",
            "eeContFixt", "eeContRev", "eeContType", "eeDevice_code", "eeDevice_misc", "eeFWRevShort", "eeFeatureSet", "eeFeatureSet3",
            "eeFlg1", "eeFlg6", "eeGUID_", "eeICT_CalRev", "eeICT_Fixt", "eeLast_indx", "eeLockout_count", "eeMflg0",
            "eeMotrFixt", "eeOOP_count_L", "eeOemId_CT", "eeOpenP_count", "eeOsc_count", "eePassmarks", "eePassmarksNew", "eeProgBy",
            "eeRev_count", "eeSerNum", "eeTB_ver_build", "eeTB_ver_major", "eeTB_ver_minor", "eeTB_ver_rev", "eeTestCount", "eeToolRevLim",
            "eeUL_fault", "eeVb2_ratio", "eeVspdMax", "eeVspdMin", "eelsRec1", "eelsRec2", "eelzRec1", "eelzRec2"
        };
    }
}
