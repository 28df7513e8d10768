/*
 * Adds the motor-specific steps to the base motor program service's read and write pipeline.
 * Before a read, it fetches the secondary memory over NFC, retrying or asking the firmware to
 * rebuild it when missing or failing its checksum, and copies its user block into the user
 * memory's secondary copy. The read itself copies secondary program data into primary memory and
 * refreshes checksum 1. After the read, it applies secondary values, rejects DC control,
 * licence-blocked modes and excess speed counts, then fixes the speed logic at 5 or 9. Before a
 * write, it checks braking, low-speed, emulation and customer limits against the connected motor
 * and zeroes settings for speeds above the configured count.
 */
using System;
using System.Linq;
using MELVAVELFactoryProgrammer.Modules.ProgrammingLog;
using MELVAVEL.Shared.ApplicationSettings.Base;
using MELVAVEL.Shared.Communication.Base;
using MELVAVEL.Shared.Communication.Nfc.Base;
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Enums;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Motors.Ensite.Infrastructure.Models;
using DorsaTra.Motors.EnsiteBase.BusinessLogic;
using DorsaTra.Motors.MPT51.Infrastructure.BusinessLogic.Interfaces;
using DorsaTra.Motors.MPT51.Infrastructure.Helpers;
using DorsaTra.Motors.MPT51.Infrastructure.Enums;
using DorsaTra.Motors.MPT51.Infrastructure.Models;
using DorsaTra.Shared.Licensing;
using DorsaTra.Utilities.IntegrityVerification;
using DorsaTra.Utilities.Logging;

namespace DorsaTra.Motors.MPT51.BusinessLogic
{
    public partial class MPT51MotorProgramService<TUserMemory, TSecondaryUserMemory> :
        EnsiteBaseMotorProgramService<UserMemoryMPT51, SecondaryUserMemoryMPT51>, IMPT51MotorProgramService
        where TUserMemory : UserMemory, new()
        where TSecondaryUserMemory : SecondaryUserMemory, new()
    {
        /// <summary>
        /// Runs after a read and returns false to reject the read data; handledByUser is always set
        /// to false here. The secondary mapping update comes first, so every later check sees
        /// values already refreshed from secondary memory.
        /// </summary>
        protected override bool MotorSpecificActionsAfterRead(UserMemory userMemory,
            out bool handledByUser)
        {
            handledByUser = false;

            // Applies the secondary memory values through the mapping file; if that fails, no
            // further checks run.
            if (!UpdateUserMemoryBySecondaryMemory(userMemory, MEMORY_SECONDARY_MEMORY_MAPPING_FILE_PATH))
            {
                return false;
            }

            // The cast is required because OpMode, NumOfTaps, SupportingAdditionalSpeeds and
            // CurrentSpeedLogic used below exist only on UserMemoryMPT51; any other memory type is
            // rejected.
            if (!(userMemory is UserMemoryMPT51 ensiteAir460UserMemory))
            {
                Logger.Log(LogTypes.Failure, LogLevels.Warn, Resource.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION,
                    "Must be ensite air 460 user memory");
                return false;
            }

            // ReSharper disable once SwitchStatementMissingSomeCases
            switch (ensiteAir460UserMemory.OpMode)
            {
                case OperatingMode.VariableDrive:
                    // In VariableDrive mode the feature bits must identify which variable speed
                    // application applies, otherwise the speed limits below cannot be chosen.
                    if (IsFeatureNoSpeedSupported(ensiteAir460UserMemory.SecondaryUserMemory))
                    {
                        Logger.Log(LogTypes.Debug, LogLevels.Warn, Resource.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION,
                            "The feature set bits makes it impossible to determine the type of variable speed application that this motor is programmed for.");
                        return false;
                    }

                    // The speed count limit is 9 with additional speeds and 5 without; for
                    // example, 7 taps passes only when SupportingAdditionalSpeeds is true.
                    if (ensiteAir460UserMemory.SupportingAdditionalSpeeds && ensiteAir460UserMemory.NumOfTaps > 9)
                    {
                        Logger.Log(LogTypes.Debug, LogLevels.Warn, Resource.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION,
                            $"The number of speeds configured exceeds the number of speeds [9] allowed by the features configured for this motor.");
                        return false;
                    }

                    if (!ensiteAir460UserMemory.SupportingAdditionalSpeeds && ensiteAir460UserMemory.NumOfTaps > 5)
                    {
                        Logger.Log(LogTypes.Debug, LogLevels.Warn, Resource.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION,
                            $"The number of speeds configured exceeds the number of speeds [5] allowed by the features configured for this motor.");
                        return false;
                    }

                    break;
            }

            // DC control voltage is rejected in every operating mode, not only VariableDrive.
            if (ensiteAir460UserMemory.GetControlVoltage() == ControlVoltage.DC)
            {
                Logger.Log(LogTypes.Debug, LogLevels.Warn, Resource.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION,
                    Resource.Msg_DCNotSupported);
                return false;
            }

            // ReSharper disable once SwitchStatementMissingSomeCases
            switch (ensiteAir460UserMemory.OpMode)
            {
                // Each of these modes needs its own licence for the motor's product type; modes
                // not listed here pass without a licence check.
                case OperatingMode.DSI:
                    if (!LicenseProvider.IsDSIControllerSupported(ensiteAir460UserMemory.MotorProductType))
                    {
                        Logger.Log(LogTypes.Debug, LogLevels.Warn, Resource.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION,
                            CommonResource.Msg_LicenseVariableSpeedNotSupported);
                        return false;
                    }

                    break;
                case OperatingMode.EnduraAuto:
                    if (!LicenseProvider.IsAutoswitchSupported(ensiteAir460UserMemory.MotorProductType))
                    {
                        Logger.Log(LogTypes.Debug, LogLevels.Warn, Resource.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION,
                            CommonResource.Msg_LicenseVariableSpeedNotSupported);
                        return false;
                    }

                    break;
                case OperatingMode.Endura:
                    if (!LicenseProvider.IsVariableSpeedSupported(ensiteAir460UserMemory.MotorProductType))
                    {
                        Logger.Log(LogTypes.Debug, LogLevels.Warn, Resource.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION,
                            CommonResource.Msg_LicenseVariableSpeedNotSupported);
                        return false;
                    }
                    break;
            }

            // verify number of speeds supported
            if (ensiteAir460UserMemory.OpMode == OperatingMode.VariableDrive)
            {
                // The product type used for the speed-mode licence checks is taken from the
                // "_nvMPT" byte of the memory just read.
                var configType =
                    (ProductTypes)userMemory.GetByteValueAt("_nvMPT");
                // The block is entered only when the licence lacks at least one of the two speed
                // modes; when both are licensed, no speed-mode restriction applies.
                if (!LicenseProvider.IsFiveSpeedModeSupported(configType) ||
                    !LicenseProvider.IsNineSpeedModeSupported(configType))
                {
                    if (LicenseProvider.IsFiveSpeedModeSupported(configType))
                    {
                        // only 5 speed mode is supported by license: not allow > 5 speed features in user mem
                        if (IsFeature9SpeedOnlySupported(ensiteAir460UserMemory))
                        {
                            Logger.Log(LogTypes.Debug, LogLevels.Warn, Resource.LOGGING_MODULE_NAME,
                                "The license file prevents the reading of data from a 9-speed motor.");
                            return false;
                        }

                        // Under a 5-speed-only licence, a motor whose features allow any speed
                        // count is still accepted unless it is configured with more than 5 taps.
                        if (IsFeatureAnySpeedSupported(ensiteAir460UserMemory) &&
                            ensiteAir460UserMemory.NumOfTaps > 5)
                        {
                            Logger.Log(LogTypes.Debug, LogLevels.Warn, Resource.LOGGING_MODULE_NAME,
                                "The license file prevents the reading of a 9-speed application.");
                            return false;
                        }
                    }
                    else if (LicenseProvider.IsNineSpeedModeSupported(configType)
                             && IsFeature5SpeedOnlySupported(ensiteAir460UserMemory))
                    {
                        // only 9 speed mode is supported by license: not allow 5 speed features in user mem
                        Logger.Log(LogTypes.Debug, LogLevels.Warn, Resource.LOGGING_MODULE_NAME,
                            "The license file prevents the reading of data from a 5-speed motor.");
                        return false;
                    }
                }
            }
            // Exactly 5 taps selects 5-speed logic and every other count selects 9; for example, 3
            // taps gives 9. This runs for every operating mode, and the value later sets the upper
            // bound of the tap-clearing loop before a write.
            ensiteAir460UserMemory.CurrentSpeedLogic = (ensiteAir460UserMemory.NumOfTaps == 5) ? 5 : 9;

            return true;
        }

        /// <summary>
        /// Returns false to stop the read when valid secondary memory cannot be obtained; on
        /// success, the user memory's secondary copy holds the motor's sEE user block.
        /// </summary>
        protected override bool ValidateMotorSpecificBeforeRead(UserMemory userMemory)
        {
            // use sNFC
            var secondaryUserMemory = GetMotorSecondaryMemory<SecondaryUserMemoryMPT51>(SecondaryMemoryReadType.Secondary);
            if (secondaryUserMemory == null)
            {
                // A single retry after a 100 ms pause is made before giving up and asking the user
                // to cycle motor power.
                System.Threading.Thread.Sleep(100);
                secondaryUserMemory = GetMotorSecondaryMemory<SecondaryUserMemoryMPT51>(SecondaryMemoryReadType.Secondary);
                if (secondaryUserMemory == null)
                {
                    Logger.Log(LogTypes.Debug, LogLevels.Failure, Resource.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION,
                        "Failed to obtain the data from secondary memory after primary memory was recovered. " +
                        "The motor will fix the data from secondary memory next time power is applied. " +
                        "Please cycle motor power and try again.");
                    return false;
                }
            }

            // The checksum covers only the first UserMemoryBytesToReadWrite bytes of SEE, which is
            // the same user block that is copied at the end of this method.
            if (!IntegrityVerificationService.IsChecksumValid
                (
                    secondaryUserMemory.SEE
                        .Take(secondaryUserMemory.UserMemoryBytesToReadWrite)
                        .ToArray()
                )
            )
            {
                Logger.Log(LogTypes.Failure, LogLevels.Failure, Resource.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION,
                    "The sEE NFC is not valid post recovery. Asking FW to update the sEE NFC.");
                // After asking the firmware to copy vEE into the sEE NFC area, the outcome is
                // judged by re-reading and re-checking the secondary memory rather than by this
                // call's result.
                CommManager.CopyvEETosEENfc();

                // The secondary memory is read again with no retry pause; a null result ends the
                // read with a request to cycle motor power.
                secondaryUserMemory = GetMotorSecondaryMemory<SecondaryUserMemoryMPT51>(SecondaryMemoryReadType.Secondary);
                if (secondaryUserMemory == null)
                {
                    Logger.Log(LogTypes.Failure, LogLevels.Failure, Resource.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION,
                        "Could not read the sEE after asking FW to update it.");
                    Logger.Log(LogTypes.Debug, LogLevels.Failure, Resource.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION,
                        "Could not confirm data from secondary memory after primary memory was recovered. " +
                        "The motor will fix the data from secondary memory next time power is applied. " +
                        "Please cycle motor power and try again.");
                    return false;
                }
                // The repaired data must pass the same checksum over the same byte range before
                // the method continues.
                if (!IntegrityVerificationService.IsChecksumValid
                    (
                        secondaryUserMemory.SEE
                            .Take(secondaryUserMemory.UserMemoryBytesToReadWrite)
                            .ToArray()
                    )
                )
                {
                    Logger.Log(LogTypes.Debug, LogLevels.Failure, Resource.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION,
                        "Secondary memory data still invalid after asking FW to update it. " +
                        "The motor will fix the data from secondary memory next time power is applied. " +
                        "Please cycle motor power and try again.");
                    return false;
                }

                // Recovery succeeded at this point, so the method goes on and returns true; the
                // message only warns that some application data may have been reset to defaults.
                Logger.Log(LogTypes.Debug, LogLevels.Failure, Resource.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION,
                    "The recovery process _might_ have defaulted some of the application " +
                    "data last stored in the motor. Please make sure to send the application " +
                    "you plan on using to the motor.");
            }

            // again, recovery use sNFC
            var secondaryMemoryMap = new SecondaryUserMemoryMPT51(MemoryMapHelper.GetSecondaryMemoryMap(),
                SecondaryMemoryReadType.Secondary);
            // The offset is built big-endian from two bytes of the standard secondary memory map,
            // for example high 0x01 and low 0x20 give 0x0120, or 288.
            var offset = (ushort)((secondaryMemoryMap.UserMemoryStartingOffsetHigh << 8)
                                  + secondaryMemoryMap.UserMemoryStartingOffsetLow);
            // The read SEE supplies the data, while the map supplies where it goes and how many
            // bytes are copied.
            userMemory.SecondaryUserMemory.UpdateEE(secondaryUserMemory.SEE, offset, 
                secondaryMemoryMap.UserMemoryBytesToReadWrite);
            return true;
        }

        /// <summary>
        /// The base check must pass first, and abortByUser comes only from it. The extra rule
        /// rejects a change from a 20 to a 25 horsepower setting when SpeedTooHigh reports true,
        /// with the new memory passed as both of its arguments.
        /// </summary>
        protected override bool VerifyHorsePower(UserMemory currentMotorUserMemory,
            ref UserMemory newMotorUserMemory,
            Func<UserMemory, UserMemory> updateDisplay, out bool abortByUser,
            bool displayWarning = false)
        {
            if (!base.VerifyHorsePower(currentMotorUserMemory, ref newMotorUserMemory,
                updateDisplay, out abortByUser, displayWarning))
                return false;

            // if the change requires a motor type change, check if it's a 20 setting
            if ((currentMotorUserMemory.Horsepower == HorsePower.Two)
                && (newMotorUserMemory.Horsepower == HorsePower.TwoAndHalf)
                && SpeedTooHigh(ref newMotorUserMemory, ref newMotorUserMemory))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns true only when the secondary memory was read, repaired if needed, and copied
        /// into primary memory. A failed checksum 0 triggers one firmware copy of vEE to sEE NFC
        /// and one re-read; if either fails, the read fails.
        /// </summary>
        protected override bool ReadMemorySpecificMotor(UserMemory motorUserMemory)
        {
            // ReSharper disable once InvertIf
            if (ReadSecondaryMemory(motorUserMemory))
            {
                if (!motorUserMemory.SecondaryUserMemory.Checksum0_OK())
                {
                    if (!CommManager.CopyvEETosEENfc())
                        return false;

                    if (!ReadSecondaryMemory(motorUserMemory))
                        return false;
                }

                // Copying program data from secondary into primary changes the primary bytes,
                // which is why the programmed-by byte and checksum 1 are refreshed afterwards.
                CopySecondaryProgramDataMemoryToPrimary(motorUserMemory, motorUserMemory.SecondaryUserMemory);

                // copy Program-by flag
                motorUserMemory.UpdateByteValueAt(
                    "_nvProgBy",
                    motorUserMemory.SecondaryUserMemory
                        .ByteValueAt("eeProgBy"));

                // update the chksum1
                motorUserMemory.StoredChecksum1 = motorUserMemory.CalculatedChecksum1();

                return true;
            }

            return false;
        }

        /// <summary>
        /// userMemory is the program about to be written, while userMemoryMotor is the memory read
        /// from the connected motor, whose secondary feature bits decide what the motor accepts.
        /// Each rejection logs a message, shows a popup where one is raised and returns false
        /// before anything is written.
        /// </summary>
        protected override bool ValidateBeforeWriteMotorMotorSpecific(UserMemory userMemory,
            UserMemory userMemoryMotor, ProgramConfigurationModel programConfigurationModel)
        {
            if (!(userMemory is UserMemoryMPT51 userMemEnsiteAir460))
            {
                Logger.Log(LogTypes.Failure, LogLevels.Warn, Resource.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION,
                    "Must be Ensite Air 460 usermemory");
                return false;
            }

            // Clears GuidAutoUpdateAllowed on the program to be written before any check runs.
            userMemEnsiteAir460.GuidAutoUpdateAllowed = false; // don't support UB update

            // check for unsupported features in Endura mode
            if (userMemEnsiteAir460.OpMode == OperatingMode.Endura)
            {
                // Endura mode uses no discrete speeds, so NumOfTaps is forced to 0; the clearing
                // loop below then resets taps 1 through CurrentSpeedLogic.
                userMemEnsiteAir460.NumOfTaps = 0;
            }
            else
            {
                // For every other mode, the discrete application type must be allowed for this
                // motor and configuration.
                if (!DiscreteApplicationTypeAllowed(userMemoryMotor, programConfigurationModel as MPT51ConfigurationModel))
                {
                    DisplayPopupErrorMessage(ErrorMessageCodes.ProgrammingFailedTransferAborted, string.Empty, null);
                    return false;
                }
            }

            // Braking is rejected only when the program turns it on and the motor's secondary
            // memory does not support it.
            if (!userMemoryMotor.SecondaryUserMemory.IsBrakingFeatureSupported
                && userMemory.IsBrakingOn)
            {
                Logger.Log(LogTypes.Debug, LogLevels.Warn, Resource.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION,
                    "Braking cannot be enabled because the motor does not support it. " +
                    "Please connect a motor which support breaking or set braking to 'NO' before trying again.");

                DisplayPopupErrorMessage(ErrorMessageCodes.MotorDoesNotSupportBreaking, string.Empty, null);
                return false;
            }

            // The product type here comes from the program being written, not from the motor.
            var prodType = (ProductTypes)userMemory.GetByteValueAt("_nvMPT");

            // A low speed limit in the program requires the lower speed licence for that product
            // type.
            if (userMemory.LowSpeedLimitFlag() && !LicenseProvider.IsLowerSpeedSupported(prodType))
            {
                Logger.Log(LogTypes.Debug, LogLevels.Warn, Resource.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION,
                    CommonResource.ParamNotRecognizedInAppFile);

                DisplayPopupErrorMessage(ErrorMessageCodes.ProgrammingFailedTransferAborted, string.Empty, null);
                return false;
            }

            // Endura emulation is refused when the motor's FeatureSet3 has the EnduraDisabled bit
            // clear.
            if ((programConfigurationModel as MPT51ConfigurationModel).EnduraEmulation &&
                ((userMemoryMotor.SecondaryUserMemory.FeatureSet3 & (byte)FeatureSetBit3.EnduraDisabled) == 0))
            {
                Logger.Log(LogTypes.Debug, LogLevels.Warn, Resource.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION,
                    "Feature set settings do not allow changing of Endura torque emulation on this motor.");

                DisplayPopupErrorMessage(ErrorMessageCodes.EnduraEmulationConfigurationIsNotSupported, string.Empty, null);
                return false;
            }

            // ensure customer is valid if not internal use
            if (!LicenseProvider.IsInternalUse)
            {
                // The customer check applies only when the motor's RestrictCustomer bit is set and
                // the licence is not for internal use; CustomerLettersOK then has to accept the
                // motor's secondary memory.
                if (((userMemoryMotor.SecondaryUserMemory.FeatureSet3 & (byte)FeatureSetBit3.RestrictCustomer) ==
                     (byte)FeatureSetBit3.RestrictCustomer) &&
                    !CustomerLettersOK(
                        userMemoryMotor.SecondaryUserMemory as SecondaryUserMemoryMPT51))
                {
                    Logger.Log(LogTypes.Debug, LogLevels.Warn, Resource.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION,
                        "MELVAVEL program is for a different customer than the motor being programmed.");

                    DisplayPopupErrorMessage(ErrorMessageCodes.WrongCustomerProgramUsed, string.Empty, null);
                    return false;
                }
            }

            // clear parameters for invalid speeds (if we had not checked existing speed count)
            // ReSharper disable once ForCanBeConvertedToForeach
            for (var tap = (int)userMemEnsiteAir460.NumOfTaps + 1;
                tap <= userMemEnsiteAir460.CurrentSpeedLogic;
                tap++)
            {
                // use max speeds about according to configuration
                if (programConfigurationModel is EnsiteConfigurationModel configurationModel)
                {
                    // The loop covers taps above NumOfTaps up to CurrentSpeedLogic; for example, 3
                    // taps with 9-speed logic resets taps 4 to 9. Nothing is cleared unless the
                    // configuration is an EnsiteConfigurationModel. Rotation is rewritten with its
                    // own current value, while demand, delays and slews are set to zero, each
                    // using MaxDiscreteSpeedsSupported.
                    userMemEnsiteAir460.Rotation((MotorTap)tap,
                        userMemEnsiteAir460.Rotation((MotorTap)tap),
                        configurationModel.MaxDiscreteSpeedsSupported);

                    // Demand for the unused tap is set to zero.
                    userMemEnsiteAir460.Demand((MotorTap)tap, 0,
                        configurationModel.MaxDiscreteSpeedsSupported);

                    // The off delay for the unused tap is set to zero.
                    userMemEnsiteAir460.OffDelay((MotorTap)tap, 0,
                        configurationModel.MaxDiscreteSpeedsSupported);

                    // The on delay for the unused tap is set to zero.
                    userMemEnsiteAir460.OnDelay((MotorTap)tap, 0,
                        configurationModel.MaxDiscreteSpeedsSupported);

                    // The slew-on value for the unused tap is set to zero.
                    userMemEnsiteAir460.SlewOn((MotorTap)tap, 0,
                        configurationModel.MaxDiscreteSpeedsSupported);

                    // The slew-off value for the unused tap is set to zero.
                    userMemEnsiteAir460.SlewOff((MotorTap)tap, 0,
                        configurationModel.MaxDiscreteSpeedsSupported);
                }
            }

            // All checks passed, and any settings for speeds above the configured count have been
            // reset in the program to be written.
            return true;
        }
    }
}
