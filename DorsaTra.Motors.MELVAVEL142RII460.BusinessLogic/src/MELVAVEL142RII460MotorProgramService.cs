/*
 * Motor program service for the MELVAVEL142R II 460, built on the Outdoor 460 service. The constructor
 * fixes the product type, its numeric id, the secondary memory mapping file and the memory
 * sections read from the motor. The remaining overrides adapt base workflows to this product. They
 * cover building user memory and configuration models from raw bytes and filtering stored programs
 * into event args. They also check programs and tap counts against the five- and nine-speed
 * licenses, build the NFC check on the motor product type, and write an audit summary for a stored
 * program.
 */
using MELVAVEL.Shared.ApplicationSettings.Base;
using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
using MELVAVEL.Shared.Communication.Nfc.Base;
using MELVAVELFactoryProgrammer.Modules.ProgrammingLog;
using DorsaTra.Common;
using DorsaTra.Common.Helpers;
using DorsaTra.Modules.MotorProgram.Infrastructure.Exceptions;
using DorsaTra.Modules.MotorProgram.Infrastructure.Helpers;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic.IntegrationPoints;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.DataAcccess;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.Models;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Modules.MotorProgram.Interfaces;
using DorsaTra.Motors.MELVAVEL142RII460.Infrastructure.BusinessLogic.Interfaces;
using DorsaTra.Motors.MELVAVEL142RII460.Infrastructure.Helpers;
using MemoryMapHelper = DorsaTra.Motors.MELVAVEL142RII460.Infrastructure.Helpers.MemoryMapHelper;
using Encryption = DorsaTra.Modules.MotorProgram.Infrastructure.Helpers.Encryption;
using DorsaTra.Motors.MELVAVEL142RII460.Infrastructure.Models;
using DorsaTra.Motors.Outdoor460.BusinessLogic;
using DorsaTra.Motors.Outdoor460.Infrastructure.BusinessLogic;
using DorsaTra.Motors.Outdoor460.Infrastructure.Models;
using DorsaTra.Shared.Communication.SerialBox;
using DorsaTra.Shared.Communication.SerialBox.Interfaces;
using DorsaTra.Shared.Communication.SerialLog.Interfaces;
using DorsaTra.Shared.Interactivity.Interfaces;
using DorsaTra.Shared.Licensing.Interfaces;
using DorsaTra.Shared.ModulesCommunication.Events.Args.FactoryProgrammer;
using DorsaTra.Shared.ModulesCommunication.Interfaces;
using DorsaTra.Utilities.IntegrityVerification;
using DorsaTra.Utilities.Logging.Interfaces;
using Microsoft.Practices.ServiceLocation;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using DorsaTra.Modules.MotorProgram.BusinessLogic;
using DorsaTra.Motors.Ensite.Infrastructure.Models;

namespace DorsaTra.Motors.MELVAVEL142RII460.BusinessLogic
{
    /// <summary>
    /// The base class is closed over UserMemoryMELVAVEL142RII460 and SecondaryUserMemoryOutdoor460
    /// regardless of this class's own type arguments.
    /// </summary>
    public class MELVAVEL142RII460MotorProgramService<TUserMemory, TSecondaryUserMemory> : Outdoor460MotorProgramService<UserMemoryMELVAVEL142RII460, SecondaryUserMemoryOutdoor460>,
        IECM142RII460MotorProgramService, IMotorPWMSupport
        where TUserMemory : UserMemory
        where TSecondaryUserMemory : SecondaryUserMemory
    {
        #region Constructors

        /// <summary>
        /// All dependencies go straight to the base; the assignments below then replace the base's
        /// product-specific settings.
        /// </summary>
        public MELVAVEL142RII460MotorProgramService(IApplicationSettingsServiceBase applicationSettingService,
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
                                               IConfigurationBusinessLogic configurationManager,
                                               IProgrammingLog programmingLog)
            : base(applicationSettingService, applicationRepository, programRepository, communicationService,
                   sharedVariablesService, logger, serialLogService, commManager, licenseProvider, interactivityService,
                   integrityVerificationService, configurationManager, programmingLog)
        {

            MotorProductType = ProductTypes.MELVAVEL142R_MELVAVEL2_460;
            // MotorTypeId is the numeric value of MotorProductType, so the two always name the
            // same product.
            MotorTypeId = (int)MotorProductType;
            MEMORY_SECONDARY_MEMORY_MAPPING_FILE_PATH = @"vEE_MPT50_sEE_Type6_Def.bin1";
            // Memory sections of this motor, listed in the order RAM, FLASH, EEPROM.
            MemorySections = new[]
                                 {
                                     MemorySectionNumber.RAM_49,
                                     MemorySectionNumber.FLASH_50,
                                     MemorySectionNumber.EEPROM_51
                                 };

        }
        #endregion

        /// <summary>
        /// Expects an MELVAVEL142RII460 user memory; any other type makes the cast null and reading
        /// MaxDiscreteSpeeds throws. The model is an Outdoor460 model sized by the memory's maximum
        /// discrete speed count.
        /// </summary>
        public override ProgramConfigurationModel InitializeConfigurationModel(UserMemory userMemory)
        {
            var userMem = userMemory as UserMemoryMELVAVEL142RII460;
            var maxDiscreteSpeedsSupported = userMem.MaxDiscreteSpeeds;
            return new Outdoor460ConfigurationModel(userMem, maxDiscreteSpeedsSupported);
        }

        /// <summary>
        /// Raw memory bytes are turned into a user memory object by MemoryMapHelper.
        /// </summary>
        public override UserMemory CreateUserMemory(byte[] memoryData)
        {
            return MemoryMapHelper.CreateUserMemory(memoryData);
        }

        /// <summary>
        /// Filters out invalid programs and applications for this motor type.
        /// </summary>
        /// <param name="args">Event args containing the list of programs.</param>
        /// <param name="configurationModelFilter">Initial construct model to use for matching</param>
        /// <returns>A new model based on the constructor construct.</returns>
        public MELVAVEL142RII460ConfigurationModel FilterPrograms(UpdateProgramsListEventArgs args, MELVAVEL142RII460ConfigurationModel configurationModelFilter, Func<DataRecoveryInfo> getDataRecoveryInfo = null)
        {
            try
            {
                ProgramFilterModel programFilterModel = new ProgramFilterModel()
                {
                    ApplicationName = args.ApplicationName,
                    MotorTypeId = args.MotorTypeId,
                    ProgramStatus = args.ProgramStatus,
                    CrossProgrammingMotorTypes = CrossProgrammingTypesSupported?.ToList(),
                };

                // Calls the base overload that takes a ProgramFilterModel.
                var programs = FilterPrograms(programFilterModel);

                //add results
                if (programs?.Count > 0)
                {
                    args.MotorPrograms.AddRange(programs);
                }
            }
            catch (Exception ex)
            {
                // Failures are logged twice, as an info read error and then as an error with the
                // exception, and then swallowed; args keeps whatever programs it already had.
                Logger.Log(Utilities.Logging.LogTypes.Log, Utilities.Logging.LogLevels.Info, DorsaTra.Motors.Outdoor460.BusinessLogic.Resource.LOGGING_MODULE_NAME,
                    DorsaTra.Common.CommonResource.Msg_ReadFromMotorError, null);
                Logger.Error(Utilities.Logging.LogTypes.Error, DorsaTra.Motors.Outdoor460.BusinessLogic.Resource.LOGGING_MODULE_NAME, ex.Message, ex);
            }

            return configurationModelFilter;
        }

        /// <summary>
        /// Only 5 and 9 taps map to a licensed speed mode; any other tap count is reported invalid.
        /// </summary>
        protected override bool IsValidatelicense(byte numOfTaps)
        {
            switch (numOfTaps)
            {
                case 5:
                    return LicenseProvider.IsFiveSpeedModeSupported(MotorProductType);
                case 9:
                    return LicenseProvider.IsNineSpeedModeSupported(MotorProductType);
                default:
                    return false;
            }
        }

        /// <summary>
        /// Builds one NFC verification entry that compares the motor product type stored in
        /// secondary memory. The same index serves as both Index and Dependency.
        /// </summary>
        protected AldazaVerification NfcSetupMptVerification(SecondaryUserMemoryOutdoor460 secondaryMemory, MELVAVEL142RII460ConfigurationModel model, byte index)
        {
            var assertion = new AldazaVerification();
            //index number of the last applied condition (not considering options) is number of conditions
            assertion.Index = index;
            //Actual value is the first two bytes of the MPT.
            assertion.Comparison = new byte[] { 0x10, 0x00 };
            //Which condition we are working on.
            assertion.Dependency = index;
            //From the .bin the MPT is 0x10 for this product.
            assertion.Value0 = (byte)(MotorProductType);
            //When we need to check the valueAtIndex against comparison[0].
            assertion.Op = ((byte)Operator.MPT000x_Equals);
            //Changes nothing.
            assertion.Mask = (byte)0xFF;
            //Where the MPT is located on Secondary user memory.
            assertion.Address = (UInt16)secondaryMemory.EEMap.OffsetOfParameter("eeMPT");
            return assertion;
        }

        public override bool ProgramIsValid(string applicationPathPath, string programName)
        {
            // The program is loaded and decoded in place before its speed count is read.
            var model = GetProgramData<MELVAVEL142RII460ConfigurationModel>(applicationPathPath, programName);
            Encryption.Decode(model);
            // Valid only when the license covers the program's discrete speed count; any count
            // other than five or nine is rejected.
            switch (model.MaxDiscreteSpeedsSupported)
            {
                case MaxDiscreteSpeeds.Nine:
                    return LicenseProvider.IsNineSpeedModeSupported(MotorProductType);
                case (MaxDiscreteSpeeds.Five):
                    return LicenseProvider.IsFiveSpeedModeSupported(MotorProductType);
                default:
                    return false;
            }
        }

        public override bool ApplicationIsValid(string applicationPathPath)
        {
            // An application is valid exactly when its speed can be read, whatever that speed is.
            var appSpeed = GetApplicationSpeed(applicationPathPath);
            if (!appSpeed.HasValue)
                return false;

            return true;
        }

        protected override ICrossProgrammingConverter CrossProgramingConverter
        {
            get
            {
                // Resolved from the service locator on every read, so
                // IOutdoor460CrossProgrammingConverter must be registered in the container or this
                // getter throws.
                return ServiceLocator.Current.GetInstance<IOutdoor460CrossProgrammingConverter>();
            }
        }


        /// <summary>
        /// Produces the plain-text audit block: name, horsepower, operating mode and, except for
        /// Run_No_Ramping, the direction of rotation.
        /// </summary>
        protected override string PopulateAuditOutput(string applicationName, string programName)
        {
            var applicationFilePath = Path.Combine(ApplicationSettingService.FilePaths.ApplicationPath,
                applicationName + ".MELVAVEL_Application");
            string signature;
            var model = GetProgramData<MELVAVEL142RII460ConfigurationModel>(applicationFilePath, programName, out signature);
            // Decoding uses the signature returned by the load.
            Encryption.Decode(model, signature);

            string operatingMode;
            // Any mode other than discrete or variable speed, Run_No_Ramping included, is reported
            // as "No Run".
            if (model.OpMode == OperatingMode.DiscreteSpeed)
                operatingMode = "Discrete Speeds";
            else if (model.OpMode == OperatingMode.VariableSpeed)
                operatingMode = "Variable Speed";
            else
                operatingMode = "No Run";

            StringBuilder programDetails = new StringBuilder();
            // Application and program names are joined with "~": application "Plant" and program
            // "P1" give "Name: Plant~P1", then a blank line.
            programDetails.AppendLine("Name: " + applicationName + "~" + model.Name).AppendLine();
            // Horsepower is written as the enum's description text.
            programDetails.AppendLine(CommonResource.PopulateAuditOutput_Horse_Power + EnumUtils<HorsePower>.GetDescription(model.HP));
            programDetails.AppendLine().AppendLine(CommonResource.PopulateAuditOutput_Op_Mode + operatingMode).AppendLine();
            
            // Programs that run without ramping stop after the mode line and get no rotation line.
            if (model.OpMode == OperatingMode.Run_No_Ramping)
                return programDetails.ToString();

            // Direction is written by enum name and followed by a blank line.
            programDetails.AppendLine(CommonResource.PopulateAuditOutput_Rotation + model.DirectionOfRotation.ToString());
            programDetails.AppendLine();
            return programDetails.ToString();
        }
    }
}
