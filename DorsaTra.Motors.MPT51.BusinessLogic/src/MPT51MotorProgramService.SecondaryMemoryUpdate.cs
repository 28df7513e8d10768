/*
 * Reads the motor's NFC-area secondary memory and writes selected regions of a
 * SecondaryUserMemory's SEE image back to the motor. ReadSecondaryMemory gets the NFC bytes in one
 * of two ways: through GetMotorSecondaryMemory, or, when overrides are present, by a raw
 * CommManager read at the caller's offsets. A bad checksum is reported through an out flag rather
 * than failing the read. Each update method slices its bytes out of SEE at its area's offset and
 * writes them with one retry; the NFC and production areas are then read back and their checksum
 * checked. One userPrompted flag is passed by ref through all of them, so after a write retry has
 * shown a cable-check dialog, later failures give up without asking the operator again.
 */
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic.IntegrationPoints;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Motors.EnsiteBase.BusinessLogic;
using DorsaTra.Motors.MPT51.Infrastructure.BusinessLogic.Interfaces;
using DorsaTra.Motors.MPT51.Infrastructure.Helpers;
using DorsaTra.Motors.MPT51.Infrastructure.Models;
using DorsaTra.Utilities.IntegrityVerification;
using DorsaTra.Utilities.Logging;
using System;
using System.Linq;

namespace DorsaTra.Motors.MPT51.BusinessLogic
{
    public partial class MPT51MotorProgramService<TUserMemory, TSecondaryUserMemory>
        : EnsiteBaseMotorProgramService<UserMemoryMPT51, SecondaryUserMemoryMPT51>,
            IMPT51MotorProgramService, IMotorProgramService, IMotorPWMSupport
    {
        /// <summary>
        /// Returns the NFC-area bytes, or null when the read fails. sEENFCInvalidChecksum is set
        /// true when the checksum over those bytes fails, but the data is still returned so the
        /// caller decides what to do with it. currentMotorSecondaryMemory is only used when
        /// overridesPresent is true.
        /// </summary>
        private byte[] ReadSecondaryMemory(SecondaryUserMemory currentMotorSecondaryMemory, bool overridesPresent, out bool sEENFCInvalidChecksum)
        {
            var productionData = new byte[] { };
            var currentStatus = string.Empty;
            // Cleared first so that every return path, including the two null returns, leaves the
            // out flag with a defined value.
            sEENFCInvalidChecksum = false;
            if (!overridesPresent)
            {
                // This path reads the NFC area through the base-class helper, which signals
                // failure by returning null.
                var secondaryUserMemory = GetMotorSecondaryMemory<SecondaryUserMemoryMPT51>(SecondaryMemoryReadType.NfcArea);

                if (secondaryUserMemory == null)
                {
                    Logger.Log(LogTypes.Error, LogLevels.Error, Resource.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION,
                        "Failed to read data from memory in order to make the update.");
                    return null;
                }
                // Only the first UserMemoryBytesToReadWrite bytes of SEE are checksummed and
                // copied, so any bytes beyond that count are left out of the result.
                sEENFCInvalidChecksum = !IntegrityVerificationService.IsChecksumValid(secondaryUserMemory.SEE.Take(secondaryUserMemory.UserMemoryBytesToReadWrite).ToArray());
                productionData = new byte[secondaryUserMemory.UserMemoryBytesToReadWrite];
                Array.Copy(secondaryUserMemory.SEE, productionData, productionData.Length);
            }
            else
            {
                // A raw read at the start offset and length taken from the caller's memory object;
                // productionData is replaced by whatever the comm layer returns.
                if (!CommManager.ReadSecondaryUserMemory(currentMotorSecondaryMemory.UserMemoryStartingOffsetLow,
                    currentMotorSecondaryMemory.UserMemoryStartingOffsetHigh,
                    currentMotorSecondaryMemory.UserMemoryBytesToReadWrite, out productionData,
                    out var motorStatus, out var numBytesWritten, ref currentStatus))
                {
                    Logger.Log(LogTypes.Error, LogLevels.Error, Resource.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION,
                        Resource.Msg_ErrorWritingDataToMotor);
                    Logger.Log(LogTypes.Status, LogLevels.Error, Resource.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION,
                        "Error reading data from motor secondary memory, " + currentStatus + ".");
                    return null;
                }
                // The checksum length comes from a freshly built NFC-area map, not from
                // currentMotorSecondaryMemory. The checked span is therefore always the NFC-area
                // size, and Take stops early if the read returned fewer bytes.
                var numBytesToReadWrite = new SecondaryUserMemoryMPT51(MemoryMapHelper.GetSecondaryMemoryMap(), SecondaryMemoryReadType.NfcArea).UserMemoryBytesToReadWrite;
                sEENFCInvalidChecksum = !IntegrityVerificationService.IsChecksumValid(productionData.Take(numBytesToReadWrite).ToArray());
            }

            return productionData;
        }

        /// <summary>
        /// Writes the NFC area from the SEE image, then verifies it by reading the area back.
        /// Returns true only when a write succeeded and a read-back passed its checksum; every
        /// false path has already logged the reason.
        /// </summary>
        private bool UpdateSecondaryMemoryNfcArea(SecondaryUserMemory secondaryUserMemory, ref bool userPrompted)
        {
            // The map from MemoryMapHelper supplies where the NFC area sits and how long it is.
            // The caller's object supplies only the data.
            var motorMemoryMap = new SecondaryUserMemoryMPT51(MemoryMapHelper.GetSecondaryMemoryMap(), SecondaryMemoryReadType.NfcArea);

            var offsetLow = motorMemoryMap.UserMemoryStartingOffsetLow;
            var offsetHigh = motorMemoryMap.UserMemoryStartingOffsetHigh;
            var numBytesToWrite = motorMemoryMap.UserMemoryBytesToReadWrite;

            // The high byte is shifted up by 8 and the low byte added. With offsetHigh 0x01 and
            // offsetLow 0x20 the start index is 0x120 (288), so the buffer is SEE from index 288
            // for numBytesToWrite bytes.
            var offset = (offsetHigh << 8) + offsetLow;
            var writeBuffer = secondaryUserMemory.SEE.Skip(offset).Take(numBytesToWrite).ToArray();

            // After a failed first write the operator is always asked to check the cable here,
            // whether or not userPrompted was already set. The same buffer is then sent once more.
            if (!CommManager.WriteSecondaryUserMemory(offsetLow, offsetHigh, numBytesToWrite, writeBuffer))
            {
                Logger.Log(LogTypes.Status, LogLevels.Error, Resource.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION,
                    "Write of sEE NFC failed. Trying again");

                InteractivityService.ErrorDialog(CommonResource.Msg_CableCheckWrite,
                    CommonResource.Title_MotorWriteFailure);
                // Set so that the read-back below, and later sections in the same run, skip their
                // own cable-check prompts.
                userPrompted = true;
                if (!CommManager.WriteSecondaryUserMemory(offsetLow, offsetHigh, numBytesToWrite, writeBuffer))
                {
                    Logger.Log(LogTypes.Error, LogLevels.Error, Resource.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION,
                        "Failed to write the data to the motor.");

                    InteractivityService.ErrorDialog(CommonResource.Msg_ApplicationDataWriteFailure,
                        CommonResource.Title_MotorWriteFailure);
                    return false;
                }
            }

            //Read the memory as a verify step
            var secondaryUserMemoryGet = GetMotorSecondaryMemory<SecondaryUserMemoryMPT51>(SecondaryMemoryReadType.NfcArea);
            // A null read-back gets one more attempt, after a cable-check dialog, only if no
            // dialog was shown by a write retry. A write retry sets userPrompted, so a failed
            // read-back after a retried write ends the update with no second read.
            if (secondaryUserMemoryGet == null)
            {
                Logger.Log(LogTypes.Status, LogLevels.Error, Resource.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION,
                    "Could not read sEE NFC after write.");

                if (!userPrompted)
                {
                    // This dialog does not set userPrompted, so later sections can still show
                    // their own cable-check prompts.
                    InteractivityService.ErrorDialog(CommonResource.Msg_CableCheckReadBack,
                        CommonResource.Title_DataVerificationFailure);
                    secondaryUserMemoryGet = GetMotorSecondaryMemory<SecondaryUserMemoryMPT51>(SecondaryMemoryReadType.NfcArea);
                    if (secondaryUserMemoryGet == null)
                    {
                        Logger.Log(LogTypes.Error, LogLevels.Error, Resource.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION,
                            "Failed to verify the data was written to the motor successfully.");
                        InteractivityService.ErrorDialog(Resource.Msg_DataVerificationFailure,
                            CommonResource.Title_DataVerificationFailure);
                        return false;
                    }
                }
                else
                {
                    Logger.Log(LogTypes.Error, LogLevels.Error, Resource.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION,
                        "Failed to verify the data was written to the motor successfully.");
                    InteractivityService.ErrorDialog(Resource.Msg_DataVerificationFailure,
                        CommonResource.Title_DataVerificationFailure);
                    return false;
                }
            }


            // The checksum covers the first UserMemoryBytesToReadWrite bytes of the read-back. On
            // a mismatch the area is read again, not rewritten, and only when no prompt has been
            // shown yet.
            if (!IntegrityVerificationService.IsChecksumValid(secondaryUserMemoryGet.SEE.Take(secondaryUserMemoryGet.UserMemoryBytesToReadWrite).ToArray()))
            {
                if (!userPrompted)
                {
                    InteractivityService.ErrorDialog(CommonResource.Msg_CableCheckVerify,
                        CommonResource.Title_DataVerificationFailure);

                    secondaryUserMemoryGet = GetMotorSecondaryMemory<SecondaryUserMemoryMPT51>(SecondaryMemoryReadType.NfcArea);

                    if (secondaryUserMemoryGet != null)
                    {
                        if (!IntegrityVerificationService.IsChecksumValid(secondaryUserMemoryGet.SEE.Take(secondaryUserMemoryGet.UserMemoryBytesToReadWrite).ToArray()))
                        {
                            Logger.Log(LogTypes.Error, LogLevels.Error, Resource.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION,
                            "Failed to verify the data was written to the motor successfully.");
                            InteractivityService.ErrorDialog(Resource.Msg_DataVerificationFailure,
                                CommonResource.Title_DataVerificationFailure);
                            return false;
                        }
                    }
                    else
                    {
                        // This path logs the failure but shows no verification dialog.
                        Logger.Log(LogTypes.Error, LogLevels.Error, Resource.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION,
                            "Failed to read secondary memory (NFC) after re-write due to failure.");
                        return false;
                    }
                }
                else
                {
                    Logger.Log(LogTypes.Error, LogLevels.Error, Resource.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION,
                        "Failed to verify the data was written to the motor successfully.");
                    InteractivityService.ErrorDialog(Resource.Msg_DataVerificationFailure,
                        CommonResource.Title_DataVerificationFailure);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Writes the production area from the SEE image, with 22 bytes more than the map's count,
        /// then verifies it by reading back and checking the checksum. The ref userPrompted flag
        /// controls whether a failure is retried after a prompt or ends the update at once.
        /// </summary>
        private bool UpdateSecondaryMemoryProductionArea(SecondaryUserMemory secondaryUserMemory, ref bool userPrompted)
        {
            var motorMemoryMap = new SecondaryUserMemoryMPT51(MemoryMapHelper.GetSecondaryMemoryMap(), SecondaryMemoryReadType.ProductionArea);

            var offsetLow = motorMemoryMap.UserMemoryStartingOffsetLow;
            var offsetHigh = motorMemoryMap.UserMemoryStartingOffsetHigh;
            // The length is the map's byte count plus 22, cast to short for the comm call. For
            // example, a map count of 40 writes 62 bytes starting at the area's offset.
            var numBytesToWrite = (short)(motorMemoryMap.UserMemoryBytesToReadWrite + 22);

            var offset = (offsetHigh << 8) + offsetLow;
            var writeBuffer = secondaryUserMemory.SEE.Skip(offset).Take(numBytesToWrite).ToArray();

            // The cable-check prompt is shown only if no earlier step has prompted. If one has,
            // the first write failure ends the update with no retry.
            if (!CommManager.WriteSecondaryUserMemory(offsetLow, offsetHigh, numBytesToWrite, writeBuffer))
            {
                Logger.Log(LogTypes.Error, LogLevels.Error, Resource.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION,
                    "Failed to write production data to the motor.");
                if (!userPrompted)
                {
                    InteractivityService.ErrorDialog(CommonResource.Msg_CableCheckWrite,
                        CommonResource.Title_MotorWriteFailure);
                    userPrompted = true;
                }
                else
                {
                    Logger.Log(LogTypes.Error, LogLevels.Error, Resource.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION,
                        "Failed to write the data to the motor.");
                    return false;
                }

                // A second failure returns false without its own log line or dialog. The log
                // written before the prompt is the only record of it.
                if (!CommManager.WriteSecondaryUserMemory(offsetLow, offsetHigh, numBytesToWrite, writeBuffer))
                {
                    return false;
                }
            }

            //Read back the memory as a verify step
            var secondaryUserMemoryGet = GetMotorSecondaryMemory<SecondaryUserMemoryMPT51>(22, SecondaryMemoryReadType.ProductionArea);
            // The read-back is requested with the same extra 22 that lengthened the write.
            if (secondaryUserMemoryGet == null)
            {
                Logger.Log(LogTypes.Status, LogLevels.Error, Resource.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION,
                    "Could not read sEE production after write.");

                // The one-shot rule matches the NFC area. The false returns in this method log
                // only and show no verification dialog.
                if (!userPrompted)
                {
                    InteractivityService.ErrorDialog(CommonResource.Msg_CableCheckReadBack,
                        CommonResource.Title_DataVerificationFailure);
                    secondaryUserMemoryGet = GetMotorSecondaryMemory<SecondaryUserMemoryMPT51>(22, SecondaryMemoryReadType.ProductionArea);
                    if (secondaryUserMemoryGet == null)
                    {
                        Logger.Log(LogTypes.Error, LogLevels.Error, Resource.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION,
                            "Failed to verify the data was written to the motor successfully.");
                        return false;
                    }
                }
                else
                {
                    Logger.Log(LogTypes.Error, LogLevels.Error, Resource.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION,
                        "Failed to verify the data was written to the motor successfully.");
                    return false;
                }
            }

            // As in the NFC area, a checksum mismatch leads to one re-read, not a rewrite, and
            // only when the operator has not been prompted yet.
            if (!IntegrityVerificationService.IsChecksumValid(secondaryUserMemoryGet.SEE.Take(secondaryUserMemoryGet.UserMemoryBytesToReadWrite).ToArray()))
            {
                if (!userPrompted)
                {
                    InteractivityService.ErrorDialog(CommonResource.Msg_CableCheckVerify,
                        CommonResource.Title_DataVerificationFailure);
                    secondaryUserMemoryGet = GetMotorSecondaryMemory<SecondaryUserMemoryMPT51>(22, SecondaryMemoryReadType.ProductionArea);
                    if (secondaryUserMemoryGet != null)
                    {
                        if (!IntegrityVerificationService.IsChecksumValid(secondaryUserMemoryGet.SEE.Take(secondaryUserMemoryGet.UserMemoryBytesToReadWrite)
                            .ToArray()))
                        {
                            Logger.Log(LogTypes.Error, LogLevels.Error, Resource.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION,
                                "Failed to verify the data was written to the motor successfully.");
                            return false;
                        }
                    }
                    else
                    {
                        Logger.Log(LogTypes.Error, LogLevels.Error, Resource.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION,
                            "Failed to read secondary memory (production) after re-write due to failure.");
                        return false;
                    }
                }
                else
                {
                    Logger.Log(LogTypes.Error, LogLevels.Error, Resource.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION,
                        "Failed to verify the data was written to the motor successfully.");
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Writes the 6 bytes of the image that start at the offset of the eeTB_ver_major
        /// parameter.
        /// </summary>
        private bool UpdateSecondaryMemoryToolboxVersion(SecondaryUserMemory secondaryUserMemory, ref bool userPrompted)
        {
            return UpdateSecondaryMemorySection(secondaryUserMemory, "eeTB_ver_major", 6, "Failed to write tool version to motor.", ref userPrompted);
        }

        /// <summary>
        /// Writes the 16 bytes of the image that start at the offset of the eeGUID_0 parameter.
        /// </summary>
        private bool UpdateSecondaryMemoryGuid(SecondaryUserMemory secondaryUserMemory, ref bool userPrompted)
        {
            return UpdateSecondaryMemorySection(secondaryUserMemory, "eeGUID_0", 16, "Failed to write guid to the motor.", ref userPrompted);
        }

        /// <summary>
        /// Writes length bytes from SEE, starting at the offset the EE map gives for paramName, and
        /// retries once. No read-back follows, so success means only that a write call returned
        /// true.
        /// </summary>
        private bool UpdateSecondaryMemorySection(SecondaryUserMemory secondaryUserMemory, string paramName, short length, string errorMsg, ref bool userPrompted)
        {
            // The same offset is used as the index into SEE and as the motor address, so the image
            // and the motor's memory use one numbering.
            var offset = secondaryUserMemory.EEMap.OffsetOfParameter(paramName);

            byte[] writeBuffer = secondaryUserMemory.SEE.Skip(offset).Take(length).ToArray();

            // The offset is split into a low and a high byte. An offset of 300 (0x12C) is sent as
            // low byte 0x2C (44) and high byte 0x01.
            if (!CommManager.WriteSecondaryUserMemory((byte)offset, (byte)((offset >> 8) & 0xFF), length,
                writeBuffer))
            {
                Logger.Log(LogTypes.Error, LogLevels.Error, Resource.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION, errorMsg);
                // If an earlier step has already prompted, the first failure here ends the update
                // with an application-data write-failure dialog and no retry.
                if (!userPrompted)
                {
                    InteractivityService.ErrorDialog(CommonResource.Msg_CableCheckWrite,
                        CommonResource.Title_MotorWriteFailure);
                    userPrompted = true;
                }
                else
                {
                    Logger.Log(LogTypes.Error, LogLevels.Error, Resource.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION, errorMsg);
                    InteractivityService.ErrorDialog(CommonResource.Msg_ApplicationDataWriteFailure,
                        CommonResource.Title_MotorWriteFailure);
                    return false;
                }

                // The retry sends the same buffer to the same address. Failing it shows the
                // write-failure dialog, but errorMsg is not logged a second time.
                if (!CommManager.WriteSecondaryUserMemory((byte)offset, (byte)((offset >> 8) & 0xFF), length,
                    writeBuffer))
                {
                    InteractivityService.ErrorDialog(CommonResource.Msg_ApplicationDataWriteFailure,
                        CommonResource.Title_MotorWriteFailure);
                    return false;
                }
            }

            return true;
        }
    }
}
