/*
 * Programs one motor type by supplying the type-specific pieces that the inherited Ensite
 * programming flow calls. Validity is decided in several places: whether the license allows a tap
 * count, an application or a program; whether the motor and program voltages match; and whether
 * the cable tests pass. The product-type code sets up the NFC verification record, and program
 * filtering forwards to the base filter and fills the caller's event args in place. Audit text
 * decodes a stored program and prints its header, its rotation and a table of taps. Each tap's
 * torque in that table is converted on every call through metadata fetched from the service
 * locator.
 */
using MELVAVEL.Shared.ApplicationSettings.Base;
using MELVAVEL.Shared.ApplicationSettings.Base.Enums;
using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
using MELVAVEL.Shared.Communication.Nfc.Base;
using MELVAVELFactoryProgrammer.Modules.ProgrammingLog;
using DorsaTra.Common;
using DorsaTra.Common.Helpers;
using DorsaTra.Modules.MotorProgram;
using DorsaTra.Modules.MotorProgram.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic.IntegrationPoints;
using DorsaTra.Modules.MotorProgram.Infrastructure.Helpers;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.DataAcccess;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Modules.MotorProgram.Interfaces;
using DorsaTra.Motors.Ensite.BusinessLogic;
using DorsaTra.Motors.Ensite.Infrastructure.Models;
using DorsaTra.Motors.EnduraProII.Infrastructure.BusinessLogic.Interfaces;
using DorsaTra.Motors.EnduraProII.Infrastructure.Helpers;
using MemoryMapHelper = DorsaTra.Motors.EnduraProII.Infrastructure.Helpers.MemoryMapHelper;
using Encryption = DorsaTra.Modules.MotorProgram.Infrastructure.Helpers.Encryption;
using DorsaTra.Motors.EnduraProII.Infrastructure.Models;
using DorsaTra.Shared.Communication.SerialBox;
using DorsaTra.Shared.Communication.SerialBox.Interfaces;
using DorsaTra.Shared.Communication.SerialLog.Interfaces;
using DorsaTra.Shared.Interactivity.Interfaces;
using DorsaTra.Shared.Licensing.Interfaces;
using DorsaTra.Shared.ModulesCommunication.Events.Args.FactoryProgrammer;
using DorsaTra.Shared.ModulesCommunication.Interfaces;
using DorsaTra.Utilities.IntegrityVerification;
using DorsaTra.Utilities.Logging;
using DorsaTra.Utilities.Logging.Interfaces;
using Microsoft.Practices.ServiceLocation;
using System;
using System.Linq;
using System.Text;
using E = DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;

namespace DorsaTra.Motors.EnduraProII.BusinessLogic
{
    /// <summary>
    /// Endura Pro II Motor Program Service Implementation.
    /// Enables Endura Pro II Motor Programming.
    /// </summary>
    public class EnduraProIIMotorProgramService<TUserMemory, TSecondaryUserMemory>
        : EnsiteMotorProgramService<UserMemoryEnduraProII, SecondaryUserMemoryEnsite>
        , IEnduraProIIMotorProgramService
        , IMotorProgramService
        , IMotorPWMSupport
    {
        /// <summary>
        /// Set by the constructor, but replaced with a keyed service-locator instance each time
        /// GetMaxTorqueForHorsePower runs, so after the first audit it holds that instance rather
        /// than the injected one.
        /// </summary>
        private E.IConfigurationBusinessLogic _configurationManager;

        /// <summary>
        /// Initializes a new instance of the <see cref="EnduraProIIMotorProgramService{TUserMemory, TSecondaryUserMemory}" /> class.
        /// </summary>
        /// <param name="applicationSettingService">The application setting service.</param>
        /// <param name="applicationRepository">The application repository.</param>
        /// <param name="programRepository">The program repository.</param>
        /// <param name="communicationService">The communication service.</param>
        /// <param name="sharedVariablesService">The shared variables service.</param>
        /// <param name="logger">The logger.</param>
        /// <param name="serialLogService">The serial log service.</param>
        /// <param name="commManager">The communication manager used for the backward compatibility.</param>
        public EnduraProIIMotorProgramService(
            IApplicationSettingsServiceBase applicationSettingService,
            IApplicationRepository applicationRepository,
            IProgramRepository programRepository,
            ICommunicationService communicationService,
            ISharedVariablesService sharedVariablesService,
            IAppLogger logger,
            ISerialLogService serialLogService,
            ICommManager commManager,
            ILicenseProvider licenseProvider,
            IInteractivityService interactivityService,
            IIntegrityVerification integrityVerificationService,
            E.IConfigurationBusinessLogic configurationManager,
            IProgrammingLog programmingLog)
            : base(applicationSettingService, applicationRepository, programRepository, communicationService, sharedVariablesService, logger, serialLogService, commManager, licenseProvider, interactivityService, integrityVerificationService, configurationManager, programmingLog)
        {
            // These three assignments configure base-class state that the inherited read and
            // program flow relies on: the product type id, the secondary memory mapping file, and
            // the memory sections handled, in that order.
            MotorTypeId = (int)ProductTypes.EndruaPROII;
            MEMORY_SECONDARY_MEMORY_MAPPING_FILE_PATH = "vEE_MPT34_sEE_Type4_Ensite_Def.bin1";
            MemorySections = new[] { MemorySectionNumber.AppInfo, MemorySectionNumber.UserSpace, MemorySectionNumber.UserSpaceSec };
            this._configurationManager = configurationManager;
        }

        /// <summary>
        /// Initializes the configuration model.
        /// </summary>
        /// <param name="userMemory">The user memory.</param>
        /// <returns></returns>
        public override ProgramConfigurationModel InitializeConfigurationModel(UserMemory userMemory)
        {
            // The `as` cast gives null for any other memory type, so the next line would then
            // throw a NullReferenceException instead of building a model.
            var userMemoryMotorType = userMemory as UserMemoryEnduraProII;
            var maxDiscreteSpeeds = userMemoryMotorType.MaxDiscreteSpeeds;
            return new EnduraProIIConfigurationModel(userMemoryMotorType, maxDiscreteSpeeds);
        }

        /// <summary>
        /// Create User Memory from a provided MemoryData.
        /// </summary>
        /// <param name="memoryData">The memory data.</param>
        /// <returns></returns>
        public override UserMemory CreateUserMemory(byte[] memoryData)
        {
            return MemoryMapHelper.CreateUserMemory(memoryData);
        }

        /// <summary>
        /// Create User Memory from a provided MemoryData.
        /// </summary>
        /// <param name="memoryData">The memory data.</param>
        /// <returns></returns>
        public override UserMemory CreateUserMemory(byte[] memoryData, int mptToBeProgrammed)
        {
            // Forwards to the one-argument overload, so both overloads build the memory the same
            // way regardless of the second argument.
            return CreateUserMemory(memoryData);
        }

        /// <summary>
        /// Filter programs data for Endura Pro II.
        /// Acts as the MotorProgramService repository.
        /// </summary>
        /// <param name="args"></param>
        /// <param name="configurationModelFilter"></param>
        /// <param name="getDataRecoveryInfo"></param>
        /// <returns></returns>
        public EnduraProIIConfigurationModel FilterPrograms(UpdateProgramsListEventArgs args, EnduraProIIConfigurationModel configurationModelFilter, Func<DataRecoveryInfo> getDataRecoveryInfo = null)
        {
            try
            {
                // CrossProgrammingTypesSupported is read with the null-conditional operator, so if
                // it is null the filter gets a null list rather than an empty one.
                var filter = new ProgramFilterModel
                {
                    ApplicationName = args.ApplicationName,
                    MotorTypeId = args.MotorTypeId,
                    ProgramStatus = args.ProgramStatus,
                    CrossProgrammingMotorTypes = CrossProgrammingTypesSupported?.ToList()
                };
                var result = base.FilterPrograms(filter);
                // A null result makes the comparison null and therefore false, so only a non-empty
                // list is appended to args.MotorPrograms, which the caller receives through args,
                // not through the return value.
                if (result?.Count > 0)
                {
                    args.MotorPrograms.AddRange(result);
                }
            }
            catch (Exception ex)
            {
                // Any failure in filtering is logged twice, once as trace and once as an error,
                // and is then swallowed, so the caller still gets its configuration model back
                // unchanged.
                Logger.Log(LogTypes.Trace, LogLevels.Detailed, "Endura Pro II Motor Program", "Could not read data from the motor memory");
                Logger.Error(LogTypes.Error, "Endura Pro II Motor Program", ex.Message, ex);
            }
            return configurationModelFilter;
        }

        /// <summary>
        /// Determines whether the license size is valid.
        /// </summary>
        /// <param name="numOfTaps">The taps.</param>
        /// <returns>
        ///   <c>true</c> if is valid size; otherwise, <c>false</c>.
        /// </returns>
        protected override bool IsValidatelicense(byte numOfTaps)
        {
            // Only 5 or 9 taps can pass, and each depends on the license for that speed mode on
            // this product type; for example, 7 taps or 0 taps always give false.
            switch (numOfTaps)
            {
                case 5:
                    return LicenseProvider.IsFiveSpeedModeSupported(ProductTypes.EndruaPROII);
                case 9:
                    return LicenseProvider.IsNineSpeedModeSupported(ProductTypes.EndruaPROII);
                default:
                    return false;
            }
        }

        /// <summary>
        /// Configures the secondary memory configuration for program operation.
        /// </summary>
        /// <returns></returns>
        protected override AldazaVerification NfcSetupMptVerification(SecondaryUserMemoryEnsite secondaryMemory, EnsiteConfigurationModel model, byte index)
        {
            // The record ties the check to the address of the "eeMPT" parameter in the secondary
            // memory map and to this product type's value, and it uses the same index for both
            // Index and Dependency.
            return new AldazaVerification()
            {
                Index = index,
                Comparison = new byte[] { 0x10, 0x00 },
                Dependency = index,
                Value0 = (byte)ProductTypes.EndruaPROII,
                Op = 0x7,
                Mask = 0xff,
                Address = (ushort)secondaryMemory.EEMap.OffsetOfParameter("eeMPT")
            };
        }

        /// <summary>
        /// Determines whether Program is valid the specified Program Path.
        /// </summary>
        /// <param name="applicationPathPath">The Application Path.</param>
        /// <param name="programName">The Program Name.</param>
        /// <returns>
        ///   <c>true</c> if Program Is Valid; otherwise, <c>false</c>.
        /// </returns>
        public override bool ProgramIsValid(string applicationPathPath, string programName)
        {
            // The program data is loaded as this motor's configuration model and decoded before
            // its speed mode is read. Any speed mode other than Five or Nine is rejected without
            // checking the license.
            var programData = GetProgramData<EnduraProIIConfigurationModel>(applicationPathPath, programName);
            Encryption.Decode(programData);
            switch (programData.MaxDiscreteSpeedsSupported)
            {
                case MaxDiscreteSpeeds.Five:
                    return LicenseProvider.IsFiveSpeedModeSupported(ProductTypes.EndruaPROII);
                case MaxDiscreteSpeeds.Nine:
                    return LicenseProvider.IsNineSpeedModeSupported(ProductTypes.EndruaPROII);
                default:
                    return false;
            }
        }

        /// <summary>
        /// Matches the motor and program voltage.
        /// </summary>
        /// <param name="motorData">The user memory retrieved from the motor.</param>
        /// <param name="newUserMemory">The new user memory from the configuration model.</param>
        protected override bool VerifyVoltage(UserMemory motorData, UserMemory newUserMemory)
        {
            #region Motor Voltage category
            //DC320VMotorProgram cannot be programmed on an AC320VMotor
            //AC320VMotorProgram cannot be programmed on a DC320VMotor
            if (newUserMemory.ProgramExpectedVoltage.ToLower() != "any" &&
                motorData.MotorVoltage != newUserMemory.MotorVoltage)
            {
                // The message reports the program voltage first and the motor voltage second. It
                // goes only to the trace log, and the false return is what stops the programming.
                var voltageMismatch = $"Voltage mismatch detected. The program is '{newUserMemory.MotorVoltage}'. The motor is configured as '{motorData.MotorVoltage}'. Operation aborted.";
                Logger.Log(LogTypes.Trace, LogLevels.Detailed, "Motor Communication", voltageMismatch);
                return false;
            }
            #endregion
            return true;
        }
        
        /// <summary>
        /// Runs both ways cable test.
        /// </summary>
        /// <returns></returns>
        public override bool RunCableTest(out string message)
        {
            message = string.Empty;

            // Any communication code other than Success fails the test, and the message is left
            // empty in that case.
            if (CommManager.RunCableTestBothDirections(out var responseByteA, out var responseByteB) != CommManagerCode.Success)
            {
                return false;
            }

            // Byte A must have all four high bits set and byte B its top three bits. For example,
            // 0xF3 with 0xE1 passes, while 0xB3 fails on byte A.
            return ((responseByteA & 0xf0) == 0xf0) && ((responseByteB & 0xe0) == 0xe0);
        }
        /// <summary>
        /// Runs both ways Express cable test.
        /// </summary>
        /// <returns></returns>
        public override bool RunExpressCableTest(out string message)
        {
            message = string.Empty;

            // Unlike the standard test, a failed communication code is passed back as its enum
            // name in the message.
            var cableTest = CommManager.RunExpressCableTestBothDirections(out var responseByteA, out var responseByteB);
            if (cableTest != CommManagerCode.Success)
            {
                message = cableTest.ToString();
                return false;
            }

            // Byte B's high nibble must be exactly 0xE here. For example, 0xF5 passes the standard
            // test (0xF5 & 0xE0 = 0xE0) but fails this one (0xF5 & 0xF0 = 0xF0).
            return ((responseByteA & 0xf0) == 0xf0) && ((responseByteB & 0xf0) == 0xe0);
        }
        /// <summary>
        /// Determines whether Application Is Valid
        /// </summary>
        /// <param name="applicationPathPath">The Application Path.</param>
        /// <returns>
        ///   <c>true</c> if Application Is Valid; otherwise, <c>false</c>.
        /// </returns>
        public override bool ApplicationIsValid(string applicationPathPath)
        {
            var speedMode = GetApplicationSpeed(applicationPathPath);
            // A null speed mode means the application's speed could not be found, and such an
            // application is rejected before any license check.
            if (speedMode == null)
            {
                return false;
            }

            // Every mode that is not Five is checked against the nine-speed license, whereas
            // ProgramIsValid rejects any mode outside Five and Nine.
            var is5speed = speedMode == MaxDiscreteSpeeds.Five;
            if (is5speed && !LicenseProvider.IsFiveSpeedModeSupported(ProductTypes.EndruaPROII))
            {
                return false;
            }

            if (!is5speed && !LicenseProvider.IsNineSpeedModeSupported(ProductTypes.EndruaPROII))
            {
                return false;
            }

            return true;
        }
        
        /// <summary>
        /// Gets the Program Converter
        /// </summary>
        protected override ICrossProgrammingConverter CrossProgramingConverter => ServiceLocator.Current.GetInstance<ICrossProgrammingConverter>();
        /// <summary>
        /// Populates a string with the key attributes of a program for audit purposes.
        /// </summary>
        /// <param name="applicationName">Name of the application.</param>
        /// <param name="programName">Name of the program.</param>
        /// <returns>La stringa contente le informazioni dell'applicazione e del programma</returns>
        protected override string PopulateAuditOutput(string applicationName, string programName)
        {
            // Builds the full path of the application file from its name plus the
            // ".MELVAVEL_Application" extension; the program is then loaded from it together with an
            // integrity value that the decode step receives.
            var applName = System.IO.Path.Combine(ApplicationSettingService.FilePaths.ApplicationPath, applicationName + ".MELVAVEL_Application");
            var key = this.GetProgramData<EnduraProIIConfigurationModel>(applName, programName, out var integrity);
            Encryption.Decode(key, integrity);
            string operationMode;

            // This three-way choice sets the label printed on the Op Mode line, and any mode other
            // than the two tested gets the "No Run" label.
            if (key.OpMode == OperatingMode.VariableSpeed)
            {
                operationMode = "Discrete Speeds";
            }
            else if (key.OpMode == OperatingMode.SpeedSensingTorque)
            {
                operationMode = "Variable Speed";
            }
            else
            {
                operationMode = "No Run";
            }

            // The header holds the name as application~program, then the horsepower description
            // and the op mode label, with a blank line after each.
            var returnedString = new StringBuilder().AppendLine("Name: " + applicationName + "~" + key.Name)
                .AppendLine().AppendLine(CommonResource.PopulateAuditOutput_Horse_Power + EnumUtils<HorsePower>.GetDescription(key.HP)).AppendLine()
                .AppendLine(CommonResource.PopulateAuditOutput_Op_Mode + operationMode).AppendLine();

            // Only NoRun ends the text here. Any other mode, including ones that fell to the "No
            // Run" label, goes on to print rotation.
            if (key.OpMode == OperatingMode.NoRun)
            {
                return returnedString.ToString();
            }

            returnedString.AppendLine(CommonResource.PopulateAuditOutput_Rotation + key.DirectionOfRotation.ToString())
            .AppendLine();

            // Only VariableSpeed gets the tap table, so SpeedSensingTorque programs end after the
            // rotation line.
            if (key.OpMode == OperatingMode.VariableSpeed)
            {
                // The unit header and CalculateTapDisplayValue read the same TorqueDemandUnits
                // setting, so the column heading matches the converted values in the rows below
                // it.
                returnedString.AppendLine(CommonResource.PopulateAuditOutput_Demand_Unit + EnumUtils<TorqueDemandUnits>.GetDescription(ApplicationSettingService.ValuesAndStatistics.TorqueDemandUnits)).AppendLine().
                Append(CommonResource.PopulateAuditOutput_Taps)
                    .Append(CommonResource.PopulateAuditOutput_Separator)
                    .Append(CommonResource.PopulateAuditOutput_Torque)
                    .Append(CommonResource.PopulateAuditOutput_Separator)
                    .Append(CommonResource.PopulateAuditOutput_torquePercentage)
                    .Append(CommonResource.PopulateAuditOutput_Separator);

                // Taps are numbered from 1 in the output. The torque is rounded to 2 places and
                // then formatted with one decimal place, so 7.456 becomes 7.46 and prints as
                // "07.5". The percentage column uses the raw demand, and 100 prints as "100.0"
                // because "00.0" only sets a minimum number of digits.
                for (short i = 0; i < key.Taps.Count; i++)
                {
                    returnedString.AppendLine()
                        .Append(Resource.TapsNamePhrase).Append(i + 1).Append(CommonResource.PopulateAuditOutput_Separator)
                        .Append(Math.Round(CalculateTapDisplayValue(key.Taps[i].Demand, key.HP), 2).ToString("00.0")).Append(CommonResource.PopulateAuditOutput_Separator)
                        .Append(CommonResource.PopulateAuditOutput_Separator)
                        .Append(Math.Round(DemandUnitConverterHelper.DemandToPercentage(key.Taps[i].Demand), 1).ToString("00.0")).Append("%")
                        .Append(CommonResource.PopulateAuditOutput_Separator);
                }
            }

            return returnedString.ToString();
        }
        /// <summary>
        /// Is Motor Audit Allowed
        /// </summary>
        /// <returns></returns>
        protected override OperationSuccess IsMotorAuditAllowed()
        {
            // Tries the base check as is first, and only if that fails retries it with a fresh
            // memory of this motor's type. The result of the second attempt is returned whatever
            // it is.
            var baseResult = base.IsMotorAuditAllowed();
            if (baseResult.Success)
            {
                return baseResult;
            }
            return base.IsMotorAuditAllowed(new UserMemoryEnduraProII());
        }
        /// <summary>
        /// Get the maximum Torque based on the Motors Horsepower
        /// </summary>
        private double GetMaxTorqueForHorsePower(HorsePower hp)
        {
            // Looks up the configuration logic keyed by the product type's enum name on every
            // call, so each audited tap goes to the service locator once.
            _configurationManager = ServiceLocator.Current.GetInstance<E.IConfigurationBusinessLogic>(ProductTypes.EndruaPROII.ToString());
            // The direct cast throws if the metadata is some other type. A horsepower id with no
            // matching entry, or a null Max, gives 0 as the maximum torque.
            return ((EnsiteMetadataConfiguration)_configurationManager.GetMetadataConfiguration()).Horsepowers.FirstOrDefault(h => h.Id == (int)hp)?.Max ?? 0;
        }

        /// <summary>
        ///Calculate Tap Display Value based on the demand unit the user has selected
        /// </summary>
        private double CalculateTapDisplayValue(double demandValue, HorsePower hp)
        {
            //Get the Max Torque for the specified Horse Power
            var maxTorque = GetMaxTorqueForHorsePower(hp);

            // Maximum torque is fetched before the switch, even for Percent and for unknown units
            // where it goes unused; the OzFt and NewtonMeter conversions scale the demand against
            // it.
            switch (ApplicationSettingService.ValuesAndStatistics.TorqueDemandUnits)
            {
                case TorqueDemandUnits.Percent:
                    // Percent gives the same figure as the audit's percentage column, apart from
                    // that column's rounding to one place.
                    return DemandUnitConverterHelper.DemandToPercentage(demandValue);
                case TorqueDemandUnits.OzFt:
                    return DemandUnitConverterHelper.DemandToOz(demandValue, maxTorque);
                case TorqueDemandUnits.NewtonMeter:
                    return DemandUnitConverterHelper.DemandToNewton(demandValue, maxTorque);
                default:
                    // A unit not handled here falls back to the raw demand value, without any
                    // conversion.
                    return demandValue;
            }
        }
    }
}
