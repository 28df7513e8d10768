/*
 * Builds the Eon / MELVAVEL142R / MELVAVEL30 families the way the program does: the Bootstrapper's singletons
 * (logger, communication service over the event aggregator, checksum, shared variables, settings,
 * serial log, comm manager, programming log stub) in a Unity container behind the service locator,
 * then what the family's module registers in DependenciesSetup/OnInitialization (EonMotorProgramModule:
 * IEonMotorProgramService and the default IMotorProgramService -> EonMotorProgramService<UserMemoryEon,
 * SecondaryUserMemoryEon>; MELVAVEL142RMotorProgramModule: I142RMotorProgramService). The licence provider and the interactivity service are the tests' doubles.
 * The memory-map definitions the families read beside the program (Eon vEE5P0Def.bin1, sEE_Type1_Def.bin1; 142R)
 * are not in the repository: the harness writes them once, as XML of the project's own map classes,
 * encrypted with the project's own DorsaTra.Common.Encryption. The map lists every parameter the
 * family's memory classes name, 4 bytes apart in the vEE block, with each section's checksum word at its end
 * and a non-blank word at its start.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.DataAccess;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.DataAcccess;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Motors.Eon.BusinessLogic;
using DorsaTra.Motors.Eon.Infrastructure.BusinessLogic.Interfaces;
using DorsaTra.Motors.Eon.Infrastructure.Models.MotorMemory;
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
using Families.Tests.EonPlus;
using MELVAVEL.Shared.ApplicationSettings.Base;
using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
using MELVAVELFactoryProgrammer.Modules.ProgrammingLog;
using MELVAVELFactoryProgrammer.Modules.ProgrammingLog.DataAccess;
using Microsoft.Practices.ServiceLocation;
using Microsoft.Practices.Unity;
using Prism.Events;
using Prism.Unity;
using DorsaTra.Motors._142R.BusinessLogic;
using DorsaTra.Motors._142R.Infrastructure.Business_Logic;
using EonConstants = DorsaTra.Motors.Eon.Infrastructure.Constants;
using Constants142R = DorsaTra.Motors._142R.Infrastructure.Constants;
using Constants30 = DorsaTra.Motors.MELVAVEL30.Infrastructure.Constants;

namespace Families.Tests.Eon
{
    internal sealed class EonHarness
    {
        public const string Customer = "Acme Fans";

        private static readonly string Home = Path.Combine(Path.GetTempPath(), "Families.Tests.Eon-" + Guid.NewGuid().ToString("N"));
        private static IUnityContainer _container;
        private static ApplicationSettingsService _settings;

        public readonly EonPlusLicense License = new EonPlusLicense(Customer);
        public readonly EonPlusInteractivity Interactivity = new EonPlusInteractivity();
        public readonly string ApplicationFolder;

        public EonHarness()
        {
            if (_container == null)
            {
                Directory.CreateDirectory(Home);
                Environment.SetEnvironmentVariable("DORSATRA_DOCUMENTS", Path.Combine(Home, "documents"));
                EonFiles.Write(AppDomain.CurrentDomain.BaseDirectory);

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

                // MotorProgramModuleBase.DependenciesSetup, EonMotorProgramModule.DependenciesSetup and OnInitialization.
                _container.RegisterType(typeof(IProgramRepository), typeof(ProgramRepository));
                _container.RegisterType(typeof(IApplicationRepository), typeof(ApplicationRepository));
                _container.RegisterType(typeof(IEonMotorProgramService), typeof(EonMotorProgramService<UserMemoryEon, SecondaryUserMemoryEon>));
                _container.RegisterType(typeof(IMotorProgramService), typeof(EonMotorProgramService<UserMemoryEon, SecondaryUserMemoryEon>));
                // MELVAVEL142RMotorProgramModule.DependenciesSetup.
                _container.RegisterType<I142RMotorProgramService, MELVAVEL142RMotorProgramService>();
                EonFiles.Write(AppDomain.CurrentDomain.BaseDirectory, Constants142R.MOTOR_TYPE_DEFINITION_FILE, Constants142R.MOTOR_TYPE_SECONDARY_DEFINITION_FILE, EonFiles.Parameters142R);
                EonFiles.Write(AppDomain.CurrentDomain.BaseDirectory, Constants30.MOTOR_TYPE_DEFINITION_FILE, Constants30.MOTOR_TYPE_SECONDARY_DEFINITION_FILE, EonFiles.ParametersMELVAVEL30);
                // The vEE-to-sEE copy map the 142R service names (no entries to copy).
                EonFiles.Encrypt(new MemorySecondaryMemoryMapDefinitionBase<MemorySecondaryMemoryMapEntryBase>(), Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "vEE_sEE_Type0_Def.bin1"));
            }

            // Other harnesses of this test assembly build containers of their own.
            ServiceLocator.SetLocatorProvider(() => new UnityServiceLocatorAdapter(_container));
            License.Products.Add(ProductTypes.Eon2);
            _container.RegisterInstance<ILicenseProvider>(License);
            _container.RegisterInstance<IInteractivityService>(Interactivity);

            ApplicationFolder = Directory.CreateDirectory(Path.Combine(Home, "Applications-" + Guid.NewGuid().ToString("N"))).FullName;
            _settings.FilePaths.ApplicationPath = ApplicationFolder;
        }

        public IEonMotorProgramService Service => _container.Resolve<IEonMotorProgramService>();

        public I142RMotorProgramService Service142R => _container.Resolve<I142RMotorProgramService>();

        public ICommManager CommManager => _container.Resolve<ICommManager>();

        public T Resolve<T>() => _container.Resolve<T>();

        public string FileOf(string applicationName) => Path.Combine(ApplicationFolder, applicationName + ".MELVAVEL_Application");

        public static ApplicationDataModel NewApplication(string name) => new ApplicationDataModel
        {
            Name = name,
            Customer = Customer,
            MotorProductType = EonConstants.MOTOR_TYPE_IDENTIFIER,
            ProgramConfigurations = new List<ProgramConfigurationModel>()
        };
    }

    /// <summary>
    /// Writes the Eon vEE and sEE map definitions the program reads beside its assemblies.
    /// </summary>
    internal static class EonFiles
    {
        public static void Write(string folder) =>
            Write(folder, EonConstants.MOTOR_TYPE_DEFINITION_FILE, EonConstants.MOTOR_TYPE_SECONDARY_DEFINITION_FILE, PrimaryParameters);

        public static void Write(string folder, string definitionFile, string secondaryDefinitionFile, IEnumerable<string> primaryParameters)
        {
            var primary = new SerializableMemoryMapDefinitionBase<MemoryMapDefinitionEntryBase, MemoryMapMetaDataBase>
            {
                Entries = new List<MemoryMapDefinitionEntryBase>(),
                MetaData = new MemoryMapMetaDataBase
                {
                    MemoryMapType = 1, BlockVEEBegin = 0x2800, BlockVEELength = 0x400, NumberCheckSumSection = 4,
                    ChksumSection0Begin = "0", ChksumSection0End = "FD",
                    ChksumSection1Begin = "100", ChksumSection1End = "1FD",
                    ChksumSection2Begin = "200", ChksumSection2End = "2FD",
                    ChksumSection3Begin = "300", ChksumSection3End = "3FD"
                }
            };
            for (short section = 0; section < 4; section++)
            {
                Add(primary.Entries, "_nvChecksum" + section, (short)(section * 0x100 + 0xFE));
                // A section of only 0x00/0xFF bytes reads as blank memory.
                Add(primary.Entries, "_nvRev" + section, (short)(section * 0x100 + 0x04), "165");
            }
            short offset = 0x10;
            foreach (var name in primaryParameters.Concat(Numbered("GUID_", 16)).Concat(Numbered("_nvLtr", 9).Skip(1))
                         .Concat(new[] { "_nvVspmin", "_nvVspmax", "_nvCool", "_nvHP", "_nvBack" }.SelectMany(p => Numbered(p, 4))))
            {
                if (offset % 0x100 >= 0xFC) offset += 0xC;
                Add(primary.Entries, name, offset);
                offset += 4;
            }
            Encrypt(primary, Path.Combine(folder, definitionFile));

            var secondary = new SecondaryMemoryMapDefinitionBase<SecondaryMemoryMapDefinitionEntryBase, SecondaryMemoryMapMetaDataBase>
            {
                Entries = new List<SecondaryMemoryMapDefinitionEntryBase>(),
                MetaData = new SecondaryMemoryMapMetaDataBase
                {
                    EntireChipLength = "800", BlaKBoxType = "1", BlockSEEBegin = "0", BlockSEELength = "200", NumberCheckSumSection = 2,
                    ChksumSection0Begin = "0", ChksumSection0End = "FF", ChksumSection2Begin = "100", ChksumSection2End = "1FF"
                }
            };
            offset = 0x10;
            foreach (var name in SecondaryParameters)
            {
                secondary.Entries.Add(new SecondaryMemoryMapDefinitionEntryBase { Id = secondary.Entries.Count + 1, Parameter = name, Parameter_Size = "W", Parameter_Default = "0", Parameter_Description = name, Offset_Dec = offset, Offset_Hex = offset.ToString("X") });
                offset += 4;
            }
            Encrypt(secondary, Path.Combine(folder, secondaryDefinitionFile));
        }

        // The program's own settings (flags, speeds, slew rates, delays), which a write copies from the
        // program into the motor (GUI_Customer "Y"); the motor's identity (type, serial, dates) stays.
        private static readonly string[] CustomerSettings = { "_nvFlg", "_nvMFlg", "_nvSpd", "_nvSr", "_nvDelFlg", "_nvDf_", "_nvOnDel", "_nvVsp", "_nvLospdLim" };

        private static IEnumerable<string> Numbered(string stem, int count) => Enumerable.Range(0, count).Select(i => stem + i);

        private static void Add(List<MemoryMapDefinitionEntryBase> entries, string name, short offset, string defaultValue = "0") =>
            entries.Add(new MemoryMapDefinitionEntryBase { Id = entries.Count + 1, Parameter = name, Parameter_Size = "W", Parameter_Default = defaultValue, Parameter_Default_Hex = "0", Offset_Dec = offset, Offset_Hex = offset.ToString("X"), GUI_Customer = CustomerSettings.Any(name.StartsWith) ? "Y" : "N", GUI_Lab = "N", Parameter_Description = name, Units = "" });

        public static void Encrypt<T>(T value, string file)
        {
            var xml = file + ".xml";
            using (var writer = new StreamWriter(xml)) new XmlSerializer(typeof(T)).Serialize(writer, value);
            Encryption.EncryptTextFile(xml, file);
            File.Delete(xml);
        }

        // The names UserMemory and UserMemoryMELVAVEL30 read or write.
        public static readonly string[] ParametersMELVAVEL30 = {
            "_NFBurnin", "_NFCTHipot", "_NFMTHipot", "_NPBurnin", "_NPCTInitial", "_NPCustInitial", "_NPMTPostBI", "_NPMTinitial",
            "_nvChecksum4", "_nvContRev", "_nvContType", "_nvCutExp", "_nvCutNL", "_nvCutSR", "_nvCutSRoffSpd", "_nvCutoff",
            "_nvDelFlg0", "_nvDelFlg1", "_nvDelFlg10", "_nvDelFlg11", "_nvDelFlg12", "_nvDelFlg13", "_nvDelFlg14", "_nvDelFlg15",
            "_nvDelFlg16", "_nvDelFlg17", "_nvDelFlg2", "_nvDelFlg3", "_nvDelFlg4", "_nvDelFlg5", "_nvDelFlg6", "_nvDelFlg7",
            "_nvDelFlg8", "_nvDelFlg9", "_nvDelMax", "_nvDf_off", "_nvDf_on", "_nvFeatureSet", "_nvFeatureSet2", "_nvFeatureSet3",
            "_nvFlg1", "_nvFlg2", "_nvFlg3", "_nvFlg5", "_nvFlg6", "_nvLospdLim", "_nvLtr4", "_nvMPT", "_nvMflg0", "_nvMfrDate0",
            "_nvMfrDate1", "_nvMfrDate2", "_nvMfrDate3", "_nvMfrDate4", "_nvMfrDate5", "_nvOnDel_0", "_nvOnDel_1", "_nvOnDel_12",
            "_nvOnDel_2", "_nvOnDel_4", "_nvOnDel_6", "_nvPassmarksNew", "_nvProgBy", "_nvSerNum", "_nvSpd12", "_nvSpd13",
            "_nvSpd14", "_nvSpd15", "_nvSpd16", "_nvSpd17", "_nvSpd2", "_nvSpd4", "_nvSpd5", "_nvSpd6", "_nvSr1", "_nvSr12",
            "_nvSr13", "_nvSr14", "_nvSr15", "_nvSr16", "_nvSr17", "_nvSr2", "_nvSr4", "_nvSr5", "_nvSr6", "_nvSrVsp", "_nvVspFlgs",
            "_nvVspdMax", "_nvVspdMin"
        };

        // The names UserMemory, UserMemory142R and the program service read or write.
        public static readonly string[] Parameters142R = {
            "TB_ver_major", "TB_ver_minor", "TB_ver_build", "TB_ver_rev", "_NFBurnin", "_NFCTHipot", "_NFMTHipot", "_NPBurnin",
            "_NPCTInitial", "_NPCustInitial", "_NPMTPostBI", "_NPMTinitial", "_nvChecksum4", "_nvContFixt", "_nvContRev",
            "_nvContType", "_nvCutExp", "_nvCutNL", "_nvCutSR", "_nvCutSRoffSpd", "_nvCutoff", "_nvDefDmnd", "_nvDelFlg0",
            "_nvDelFlg1", "_nvDelFlg10", "_nvDelFlg11", "_nvDelFlg12", "_nvDelFlg13", "_nvDelFlg14", "_nvDelFlg15", "_nvDelFlg16",
            "_nvDelFlg17", "_nvDelFlg2", "_nvDelFlg3", "_nvDelFlg4", "_nvDelFlg5", "_nvDelFlg6", "_nvDelFlg7", "_nvDelFlg8",
            "_nvDelFlg9", "_nvDelMax", "_nvDf_off", "_nvDf_on", "_nvFbkKd", "_nvFbkKi", "_nvFbkKp", "_nvFeatureSet",
            "_nvFeatureSet2", "_nvFeatureSet3", "_nvFlg1", "_nvFlg2", "_nvFlg3", "_nvFlg5", "_nvFlg6", "_nvLospdLim", "_nvLtr1",
            "_nvLtr4", "_nvMFlg1", "_nvMPT", "_nvMflg0", "_nvMfrDate0", "_nvMfrDate1", "_nvMfrDate2", "_nvMfrDate3", "_nvMfrDate4",
            "_nvMfrDate5", "_nvMotrFixt", "_nvOnDel_0", "_nvOnDel_1", "_nvOnDel_12", "_nvOnDel_2", "_nvOnDel_4", "_nvOnDel_6",
            "_nvPassmarksNew", "_nvProgBy", "_nvSerNum", "_nvSpd0", "_nvSpd1", "_nvSpd10", "_nvSpd11", "_nvSpd12", "_nvSpd13",
            "_nvSpd14", "_nvSpd15", "_nvSpd16", "_nvSpd17", "_nvSpd2", "_nvSpd4", "_nvSpd5", "_nvSpd6", "_nvSpd7", "_nvSpd8",
            "_nvSpd9", "_nvSpeed", "_nvSr0", "_nvSr1", "_nvSr10", "_nvSr11", "_nvSr12", "_nvSr13", "_nvSr14", "_nvSr15", "_nvSr16",
            "_nvSr17", "_nvSr2", "_nvSr4", "_nvSr5", "_nvSr6", "_nvSr7", "_nvSr8", "_nvSr9", "_nvSrVsp", "_nvTestCount",
            "_nvToolRevLim", "_nvVspFlgs", "_nvVspdMax", "_nvVspdMin"
        };

        // The names UserMemory, UserMemory5P0, UserMemoryEon and the program service read or write.
        private static readonly string[] PrimaryParameters = {
            "_NFBurnin", "_NFCTHipot", "_NFMTHipot", "_NPBurnin", "_NPCTInitial", "_NPCustInitial", "_NPMTPostBI", "_NPMTinitial",
            "_nvA1", "_nvA2", "_nvA3", "_nvA4", "_nvAdjByt1", "_nvAdjByt2", "_nvAdjByt3", "_nvCfmScl", "_nvChecksum4",
            "_nvContFixt", "_nvContRev", "_nvContType", "_nvCutExp", "_nvCutNL", "_nvCutOff", "_nvCutSR", "_nvCutSRoffSpd",
            "_nvDelFlg0", "_nvDelFlg1", "_nvDelFlg2", "_nvDelFlg3", "_nvDelFlg4", "_nvDelFlg5", "_nvDelFlg6", "_nvDelFlg7", "_nvDelFlg8",
            "_nvDelFlg9", "_nvDelFlg10", "_nvDelFlg11", "_nvDelFlg12", "_nvDelFlg13", "_nvDelFlg14", "_nvDelFlg15", "_nvDelFlg16", "_nvDelFlg17",
            "_nvDelMax", "_nvDf_off", "_nvDf_on", "_nvEMOF", "_nvEMPR", "_nvEMSR", "_nvFac1", "_nvFac2", "_nvFbkKd", "_nvFbkKi", "_nvFbkKp",
            "_nvFeatureSet", "_nvFeatureSet2", "_nvFeatureSet3", "_nvFlg1", "_nvFlg1_23", "_nvFlg2", "_nvFlg2_23", "_nvFlg3", "_nvFlg3_23",
            "_nvFlg4", "_nvFlg4_23", "_nvFlg5", "_nvFlg6", "_nvHtOF", "_nvHtPR", "_nvHtSR", "_nvK0", "_nvK1", "_nvK2", "_nvK2spdHi",
            "_nvK2spdLo", "_nvK3", "_nvK4", "_nvK5", "_nvK6", "_nvKcomb", "_nvKdehum", "_nvKem", "_nvKfan", "_nvLospdLim", "_nvMFlg1",
            "_nvMPT", "_nvMaxCFM", "_nvMflg0", "_nvMfrDate0", "_nvMfrDate1", "_nvMfrDate2", "_nvMfrDate3", "_nvMfrDate4", "_nvMfrDate5",
            "_nvMinSpd", "_nvMotrFixt", "_nvN_Pulses", "_nvOfDel0", "_nvOfDel1", "_nvOfDel2", "_nvOfDel3", "_nvOnDel_0", "_nvOnDel_1",
            "_nvOnDel_2", "_nvOnDel_4", "_nvOnDel_6", "_nvOnDel_12", "_nvPSrDel0", "_nvPSrDel1", "_nvPSrDel2", "_nvPSrDel3", "_nvPassmarksNew",
            "_nvPoles", "_nvPrDel0", "_nvPrDel1", "_nvPrDel2", "_nvPrDel3", "_nvProgBy", "_nvRates", "_nvSerNum", "_nvSpd1", "_nvSpd2",
            "_nvSpd4", "_nvSpd5", "_nvSpd6", "_nvSpd12", "_nvSpd13", "_nvSpd14", "_nvSpd15", "_nvSpd16", "_nvSpd17", "_nvSpdExp", "_nvSpeed",
            "_nvSr2", "_nvSr4", "_nvSr5", "_nvSr6", "_nvSr12", "_nvSr13", "_nvSr14", "_nvSr15", "_nvSr16", "_nvSr17", "_nvSrVsp",
            "_nvTestCount", "_nvToolRevLim", "_nvVspFlgs", "_nvVspdMax", "_nvVspdMin", "eeUL_fault"
        };
        private static readonly string[] SecondaryParameters = {
            "eeAddr_AK", "eeAddr_CT", "eeCeiling", "eeChecksum0", "eeChecksum2", "eeContFixt", "eeContRev", "eeContType", "eeDevice_code",
            "eeDevice_misc", "eeFWRevShort", "eeFeatureSet", "eeFeatureSet3", "eeFlg1", "eeFlg6", "eeICT_CalRev", "eeICT_Fixt", "eeLast_indx",
            "eeLockout_count", "eeMax_busV", "eeMax_temp", "eeMflg0", "eeMotrFixt", "eeOOP_count", "eeOemId_CT", "eeOsc_count", "eePassmarks",
            "eePassmarksNew", "eeProgBy", "eeSerNum", "eeTB_ver_build", "eeTB_ver_major", "eeTB_ver_minor", "eeTB_ver_rev", "eeTestCount",
            "eeTime_tcutb", "eeToolRevLim", "eeUL_fault", "eeVb2_ratio", "eeVspdMax", "eeVspdMin"
        };
    }
}
