/*
 * Ensite Air motor program service built on the generic Ensite service, with the user memory types
 * fixed to UserMemoryEnsiteAir and SecondaryUserMemoryEnsite. The constructor sets the motor type
 * id and the memory mapping file that the base uses. The overrides gate programs, applications and
 * tap counts by the licensed five- or nine-speed modes, and check voltage before programming. They
 * also build the NFC verification record for the MPT parameter and run cable tests on the shared
 * CommManager. The cross-programming converter is resolved through the service locator.
 */
using MELVAVEL.Shared.ApplicationSettings.Base;
using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
using MELVAVEL.Shared.Communication.Nfc.Base;
using MELVAVELFactoryProgrammer.Modules.ProgrammingLog;
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic.IntegrationPoints;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.DataAcccess;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.Models;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Motors.Ensite.BusinessLogic;
using DorsaTra.Motors.Ensite.Infrastructure.Models;
using DorsaTra.Motors.EnsiteAir.Infrastructure.BusinessLogic.Interfaces;
using DorsaTra.Motors.EnsiteAir.Infrastructure.Helpers;
using DorsaTra.Motors.EnsiteAir.Infrastructure.Models;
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
using System.Collections.Generic;
using System.Linq;

namespace DorsaTra.Motors.EnsiteAir.BusinessLogic
{
    public class EnsiteAirMotorProgramService<TUserMemory, TSecondaryUserMemory> : EnsiteMotorProgramService<UserMemoryEnsiteAir, SecondaryUserMemoryEnsite>, IEnsiteAirMotorProgramService, IMotorPWMSupport
    {
        public EnsiteAirMotorProgramService(IApplicationSettingsServiceBase applicationSettingService, IApplicationRepository applicationRepository,
            IProgramRepository programRepository, ICommunicationService communicationService, ISharedVariablesService sharedVariablesService,
            IAppLogger logger, ISerialLogService serialLogService, ICommManager commManager, ILicenseProvider licenseProvider,
            IInteractivityService interactivityService, IIntegrityVerification integrityVerificationService, IConfigurationBusinessLogic configurationManager,
            IProgrammingLog programmingLog) : base(applicationSettingService, applicationRepository,
            programRepository, communicationService, sharedVariablesService, logger, serialLogService, commManager, licenseProvider,
            interactivityService, integrityVerificationService, configurationManager, programmingLog)

        {
            // The product type is stored as an int so the base can use it to match programs and
            // filters.
            MotorTypeId = (int)ProductTypes.EnsiteAir;
            MEMORY_SECONDARY_MEMORY_MAPPING_FILE_PATH = "vEE_MPT34_sEE_Type4_Ensite_Def.bin1";
        }

        public override ProgramConfigurationModel InitializeConfigurationModel(UserMemory userMemory)
        {
            // Callers must pass a UserMemoryEnsiteAir. Any other type casts to null, and the next
            // line throws NullReferenceException.
            var userMemoryEnsiteAir = userMemory as UserMemoryEnsiteAir;
            var maxDiscreteSpeeds = userMemoryEnsiteAir.MaxDiscreteSpeeds;
            return new EnsiteAirConfigurationModel(userMemoryEnsiteAir, maxDiscreteSpeeds);
        }

        public override UserMemory CreateUserMemory(byte[] memoryData)
        {
            return MemoryMapHelper.CreateUserMemory(memoryData);
        }

        public override UserMemory CreateUserMemory(byte[] memoryData, int mptToBeProgrammed)
        {
            // mptToBeProgrammed is ignored, so both overloads build the memory the same way.
            return CreateUserMemory(memoryData);
        }

        public EnsiteAirConfigurationModel FilterPrograms(UpdateProgramsListEventArgs args, EnsiteAirConfigurationModel configurationModelFilter, Func<DataRecoveryInfo> getDataRecoveryInfo = null)
        {
            try
            {
                // The filter copies the application, motor type and status from the event args. A
                // null CrossProgrammingTypesSupported leaves CrossProgrammingMotorTypes null
                // through the ?. operator.
                var filter = new ProgramFilterModel
                {
                    ApplicationName = args.ApplicationName,
                    MotorTypeId = args.MotorTypeId,
                    ProgramStatus = args.ProgramStatus,
                    CrossProgrammingMotorTypes = this.CrossProgrammingTypesSupported?.ToList(),
                };
                List<MotorProgramInformation> filteredPrograms = FilterPrograms(filter);
                // A null or empty result leaves args.MotorPrograms as it was. Matches are appended
                // to whatever the list already holds, so the event args carry the result.
                if (filteredPrograms?.Count > 0)
                {
                    args.MotorPrograms.AddRange(filteredPrograms);
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and not rethrown, so the caller always gets
                // configurationModelFilter back unchanged.
                Logger.Log(LogTypes.Application, LogLevels.Debug, "Ensite Air Motor Program", "Could not read data from the motor memory");
                Logger.Error(LogTypes.File, "Ensite Air Motor Program", ex.Message, ex);
            }

            return configurationModelFilter;
        }

        protected override bool IsValidatelicense(byte numOfTaps)
        {
            // Only 5 and 9 taps map to a license check. Any other count, such as 3, is rejected.
            switch (numOfTaps)
            {
                case 5:
                    return LicenseProvider.IsFiveSpeedModeSupported(ProductTypes.EnsiteAir);
                case 9:
                    return LicenseProvider.IsNineSpeedModeSupported(ProductTypes.EnsiteAir);
                default:
                    return false;
            }
        }
        protected override AldazaVerification NfcSetupMptVerification(SecondaryUserMemoryEnsite secondaryMemory, EnsiteConfigurationModel model, byte index)
        {
            // Index and Dependency both take the given index. Address is the offset of the eeMPT
            // parameter in the secondary memory's EE map.
            return new AldazaVerification()
            {
                Index = index,
                Comparison = new byte[2] { 0x10, 0x00 },
                Dependency = index,
                Value0 = 0x29,//Hex for 41 (Product Type including Ensite AIR)
                Op = 0x07,
                Mask = 0xFF,
                Address = (ushort)secondaryMemory.EEMap.OffsetOfParameter("eeMPT"),
            };
        }

        public override bool ProgramIsValid(string applicationPathPath, string programName)
        {
            EnsiteAirConfigurationModel motorProgram = GetProgramData<EnsiteAirConfigurationModel>(applicationPathPath, programName);
            // The program model is decoded before its speed mode is read by the switch below.
            Modules.MotorProgram.Infrastructure.Helpers.Encryption.Decode(motorProgram);

            // Speed modes other than five and nine are never valid, whatever the license allows.
            switch (motorProgram.MaxDiscreteSpeedsSupported)
            {
                case MaxDiscreteSpeeds.FiveSpeed:
                    return LicenseProvider.IsFiveSpeedModeSupported(ProductTypes.EnsiteAir);
                case MaxDiscreteSpeeds.NineSpeed:
                    return LicenseProvider.IsNineSpeedModeSupported(ProductTypes.EnsiteAir);
                default:
                    return false;
            }
        }

        override protected bool VerifyVoltage(UserMemory motorData, UserMemory newUserMemory)
        {
            // An expected voltage of "any", in any case, skips the comparison. Otherwise the
            // program's MotorVoltage must equal the motor's.
            if (newUserMemory.ProgramExpectedVoltage.ToLower() != "any"
                && motorData.MotorVoltage != newUserMemory.MotorVoltage)
            {
                // A mismatch is only logged at debug level and reported as false; it does not
                // throw.
                var  msg= $"Voltage mismatch detected. The program is '{newUserMemory.MotorVoltage}'. The motor is configured as '{motorData.MotorVoltage}'. Operation aborted.";
                Logger.Log(LogTypes.Application, LogLevels.Debug, "Motor Communication", msg);
                return false;
            }
            return true;
        }

        public override bool RunCableTest(out string message)
        {
            // message stays empty in every outcome of this test, including failure.
            message = string.Empty;

            byte receivedStatusTxd1;
            byte receivedStatusTxd2;
            CommManagerCode status = CommManager.RunCableTestBothDirections(out receivedStatusTxd1, out receivedStatusTxd2);
            if (status != CommManagerCode.OK)
            {
                return false;
            }
            // Same byte thresholds as the diagnostics cable test: upper four bits of the first
            // byte, upper three of the second.
            return (receivedStatusTxd1 & 0xF0) == 0xF0 && (receivedStatusTxd2 & 0xE0) == 0xE0;
        }

        public override bool RunExpressCableTest(out string message)
        {

            message = string.Empty;

            byte receivedStatusTxd1;
            byte receivedStatusTxd2;
            CommManagerCode status = CommManager.RunExpressCableTestBothDirections(out receivedStatusTxd1, out receivedStatusTxd2);
            if (status != CommManagerCode.OK)
            {
                // Only a comm failure fills message, with the status name. A byte check failure
                // below returns false with an empty message.
                message = status.ToString();
                return false;
            }
            // The second byte is masked with 0xF0 but compared with 0xE0, so bits 0xE0 must be set
            // and bit 0x10 clear. For example, 0xE5 passes and 0xF5 fails.
            return (receivedStatusTxd1 & 0xF0) == 0xF0 && (receivedStatusTxd2 & 0xF0) == 0xE0;
        }

        public override bool ApplicationIsValid(string applicationPathPath)
        {
            MaxDiscreteSpeeds? maxDiscreteSpeeds = GetApplicationSpeed(applicationPathPath);
            // An application whose speed mode cannot be found is invalid.
            if(maxDiscreteSpeeds == null)

            {
                return false;
            }
            // Every speed other than FiveSpeed falls under the nine-speed license check.
            bool isFiveSpeeds = maxDiscreteSpeeds == MaxDiscreteSpeeds.FiveSpeed;
            if (isFiveSpeeds && !LicenseProvider.IsFiveSpeedModeSupported(ProductTypes.EnsiteAir))
            {
                return false;
            }
            if (!isFiveSpeeds && !LicenseProvider.IsNineSpeedModeSupported(ProductTypes.EnsiteAir))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// The converter is looked up from the global service locator each time this property is
        /// read.
        /// </summary>
        protected override Modules.MotorProgram.Interfaces.ICrossProgrammingConverter CrossProgramingConverter => ServiceLocator.Current.GetInstance<IEnsiteAirCrossProgrammingConverter>();
    }
}
