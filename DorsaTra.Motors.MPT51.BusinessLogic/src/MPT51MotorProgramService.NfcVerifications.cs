/*
 * Three groups of members share this partial service class. DiscreteApplicationTypeAllowed reads
 * FeatureSet bit 1, FeatureSet bit 7 and FeatureSet3 bit 0 of the motor's secondary memory through
 * the IsFeature helpers, and it logs a warning before every false result. Each NfcSetup builder
 * uses the secondary memory only to look up an EEPROM address by parameter name, then fills the
 * value and mask bytes from the configuration model. A builder returns null, or an empty list,
 * when its feature is off, so the caller must skip those results. Recovery first fills the
 * secondary memory's SEE image from the production area and names a recovery file by the base-36
 * serial, and later copies the sEE NFC backup into vEE in two regions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using MELVAVEL.Shared.ApplicationSettings.Base;
using MELVAVEL.Shared.Communication.Nfc.Base;
using DorsaTra.Common;
using DorsaTra.Motors.Ensite.Infrastructure.Models;
using DorsaTra.Motors.EnsiteBase.BusinessLogic;
using DorsaTra.Motors.MPT51.Infrastructure.BusinessLogic.Interfaces;
using DorsaTra.Motors.MPT51.Infrastructure.Helpers;
using DorsaTra.Motors.MPT51.Infrastructure.Enums;
using DorsaTra.Motors.MPT51.Infrastructure.Models;
using DorsaTra.Modules.MotorProgram.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Utilities.IntegrityVerification;
using DorsaTra.Utilities.Logging;

namespace DorsaTra.Motors.MPT51.BusinessLogic
{
    public partial class MPT51MotorProgramService<TUserMemory, TSecondaryUserMemory> : EnsiteBaseMotorProgramService<UserMemoryMPT51, SecondaryUserMemoryMPT51>, IMPT51MotorProgramService
    {

        #region discrete speeds

        /// <summary>
        /// Returns true for any mode other than Discrete. In Discrete mode, FeatureSet bit 1 must
        /// be clear. FeatureSet bit 7 and FeatureSet3 bit 0 then pick one of four cases, tested in
        /// order: both clear allows only a Five application, bit 7 clear with bit 0 set allows
        /// none, bit 7 set with bit 0 clear allows any, and the remaining case (both set) allows
        /// only Nine.
        /// </summary>
        bool DiscreteApplicationTypeAllowed(UserMemory userMemoryMotor, MPT51ConfigurationModel MPT51ConfigurationModel)
        {
            // Check to make sure that if we are trying to program discrete speeds we are only allowing speeds
            // valid for the type of motor that is currently connected (5-Speed only, 9-Speed only, or Any Speed)
           
            if (MPT51ConfigurationModel.OpMode == OperatingMode.Discrete)
            {
                // Make sure 5 speed motors do not have the Feature 9 speed bit set
                if ((userMemoryMotor.SecondaryUserMemory.FeatureSet & 0x02) == 0)
                {
                    // Example: FeatureSet 0x00 with FeatureSet3 0x00 lands here, so a Nine
                    // application is refused and a Five application passes.
                    if (IsFeature5SpeedOnlySupported(userMemoryMotor.SecondaryUserMemory))
                    {
                        if (MPT51ConfigurationModel.MaxDiscreteSpeedsSupported != MaxDiscreteSpeeds.Five)
                        {
                            Logger.Log(LogTypes.Warning, LogLevels.High, Resource.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION, "The connected motor is a 5-speed motor only which cannot support a 9-speed application. Please use a 5-speed application or " +
                                                                "connect a 9-speed motor before trying again.");
                            return false;
                        }
                        return true;
                    }
                    if (IsFeatureNoSpeedSupported(userMemoryMotor.SecondaryUserMemory))
                    {
                        Logger.Log(LogTypes.Warning, LogLevels.High, Resource.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION, "The current feature set bits prevent the programming of this motor.");
                        return false;
                    }
                    // With bit 7 set and FeatureSet3 bit 0 clear, the application's speed count is
                    // not checked at all.
                    if (IsFeatureAnySpeedSupported(userMemoryMotor.SecondaryUserMemory))
                    {
                        return true; // Any Speed allowed
                    }
                    // Motor must be a 9-speed
                    if (MPT51ConfigurationModel.MaxDiscreteSpeedsSupported != MaxDiscreteSpeeds.Nine)
                    {
                        // Only the both-bits-set case reaches this point, because the three tests
                        // above cover the other combinations. For example, FeatureSet 0x80 with
                        // FeatureSet3 0x01 refuses a Five application here.
                        Logger.Log(LogTypes.Warning, LogLevels.High, Resource.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION, "The connected motor is a 9-speed motor only which cannot support a 5-speed application. Please use a 9-speed application or " +
                            "connect a 5-speed motor before trying again.");
                        return false;
                    }
                    return true;
                }
                else
                {
                    // motor doesn't support discrete speeds
                    Logger.Log(LogTypes.Warning, LogLevels.High, Resource.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION, "The connected motor does not support discrete speeds. Please connect a motor which supports discrete speeds or use a different application type before trying again.");
                    // A set FeatureSet bit 1 fails discrete mode before any speed-count bit is
                    // read.
                    return false;
                }
            }
            return true; //must be speed control mode, always pass this check
        }

        #endregion

        #region MPT51 programming nfc verifications

        /// <summary>
        /// sets up the aldaza MPT verification
        /// </summary>
        /// <param name="secondaryMemory">used to determine addresses</param>
        protected virtual AldazaVerification NfcSetupMptVerification(SecondaryUserMemoryMPT51 secondaryMemory, MPT51ConfigurationModel model, byte index)
        {
            // Covers the whole eeMPT byte (mask 0xFF) with Value0 0x33, and the entry names its
            // own index as Dependency. Because the method is virtual, a derived service can
            // replace this entry.
            return new AldazaVerification
            {
                Index = index,
                Comparison = new byte[] { 0x10, 0x00 },
                Dependency = index,
                Value0 = 0x33,
                Op = 0x07,
                Mask = 0xFF,
                Address = (ushort)secondaryMemory.EEMap.OffsetOfParameter("eeMPT")
            };
        }

        /// <summary>
        /// sets up the aldaza feature set verifications
        /// </summary>
        /// <param name="secondaryMemory">used to determine addresses</param>
        private AldazaVerification NfcSetupFeatureSetVerificationPart1(SecondaryUserMemoryMPT51 secondaryMemory, MPT51ConfigurationModel model, byte index)
        {
            // The address comes from the secondary memory map; the value and mask bytes are filled
            // afterwards according to the operating mode.
            var verification = new AldazaVerification
            {
                Index = index,
                Comparison = new byte[] { 0x10, 0x00 },
                Dependency = index,
                Op = 0x07,
                Address = (ushort)secondaryMemory.EEMap.OffsetOfParameter("eeFeatureSet")
            };
            if (model.OpMode == OperatingMode.Discrete)
            {
                // Discrete mode selects FeatureSet bit 1 with value 0.
                verification.Value0 = (byte)0;
                verification.Mask = 0x02;
                // A nine-speed model adds bit 7 with value 1, giving Value0 0x80 and Mask 0x82.
                if (model.MaxDiscreteSpeedsSupported == MaxDiscreteSpeeds.Nine)
                {
                    verification.Value0 |= 0x80;
                    verification.Mask |= 0x80;
                }
            }
            else if (model.OpMode == OperatingMode.Speed)
            {
                // Speed mode ORs bit 0 into the mask and sets Value0 to 0.
                verification.Value0 = (byte)0;
                verification.Mask |= 0x01;
            }
            else
            {
                // Any other operating mode produces no entry, so the caller receives null.
                return null;
            }

            return verification;
        }

        /// <summary>
        /// sets up the aldaza feature set verifications
        /// </summary>
        /// <param name="secondaryMemory">used to determine addresses</param>
        private AldazaVerification NfcSetupFeatureSetVerificationPart2(SecondaryUserMemoryMPT51 secondaryMemory, MPT51ConfigurationModel model, byte index)
        {
            // Only a memory with braking turned on gets an entry, which selects a single
            // eeFeatureSet bit with value 0.
            if (secondaryMemory.IsBrakingOn)
            {
                return new AldazaVerification
                {
                    Index = index,
                    Comparison = new byte[] { 0x10, 0x00 },
                    Dependency = index,
                    Op = 0x07,
                    Value0 = 0,
                    Mask = 0x20, //00100000 mask bit 5 for braking on selection
                    Address = (ushort)secondaryMemory.EEMap.OffsetOfParameter("eeFeatureSet")
                };
            }

            // otherwise don't do this aldaza
            return null;
        }

        /// <summary>
        /// sets up the aldaza horsepower verifications
        /// </summary>
        /// <param name="secondaryMemory">used to determine addresses</param>
        private AldazaVerification NfcSetupHorsepowerVerification(SecondaryUserMemoryMPT51 secondaryMemory, MPT51ConfigurationModel model, byte index)
        {
            // Value0 is the model's HP cast to byte, and it covers the full eeContType byte.
            return new AldazaVerification
            {
                Index = index,
                Comparison = new byte[] { 0x10, 0x00 },
                Dependency = index,
                Op = 0x07,
                Address = (ushort)secondaryMemory.EEMap.OffsetOfParameter("eeContType"),
                Value0 = (byte)model.HP,
                Mask = 0xFF
            };
        }

        /// <summary>
        /// sets up the aldaza voltage verifications
        /// </summary>
        /// <param name="secondaryMemory">used to determine addresses</param>
        private AldazaVerification NfcSetupVoltageVerification(SecondaryUserMemoryMPT51 secondaryMemory, MPT51ConfigurationModel model, byte index)
        {
            // Only bits 5 to 7 of eeMflg0 take part, so each branch below places 0x00, 0x40 or
            // 0x80 in those bits.
            var verification = new AldazaVerification
            {
                Index = index,
                Comparison = new byte[] { 0x10, 0x00 },
                Dependency = index,
                Op = 0x07,
                Mask = 0xE0, //11100000
                Address = (ushort)secondaryMemory.EEMap.OffsetOfParameter("eeMflg0")
            };
            // Matching is by prefix, and the first match wins, so a Voltage such as 120-240 takes
            // this branch. A null Voltage throws here.
            if (model.Voltage.StartsWith("115") || model.Voltage.StartsWith("120"))
            {
                verification.Value0 = 0x40;
            }
            else if (model.Voltage.StartsWith("230"))
            {
                verification.Value0 = 0x00;
            }
            else if (model.Voltage.StartsWith("277"))
            {
                verification.Value0 = 0x80;
            }

            return verification;
        }

        /// <summary>
        /// sets up the aldaza tool rev limit verifications
        /// </summary>
        /// <param name="secondaryMemory">used to determine addresses</param>
        private AldazaVerification NfcSetupToolRevLimitVerification(SecondaryUserMemoryMPT51 secondaryMemory, MPT51ConfigurationModel model, byte index)
        {
            // Uses a different Comparison and Op from the bit entries: Value0 0 and Value1 255,
            // followed by ToolboxRevisionLimit in both Value2 and Value3, over the whole
            // eeToolRevLim byte.
            return new AldazaVerification
            {
                Index = index,
                Comparison = new byte[] { 0x11, 0x14 },
                Dependency = index,
                Op = 0x00,
                Address = (ushort)secondaryMemory.EEMap.OffsetOfParameter("eeToolRevLim"),
                Value0 = 0,
                Value1 = 255,
                Value2 = ToolboxRevisionLimit,
                Value3 = ToolboxRevisionLimit,
                Mask = 0xFF
            };
        }

        /// <summary>
        /// sets up the aldaza enduraEmulation verifications
        /// </summary>
        /// <param name="secondaryMemory">used to determine addresses</param>
        private AldazaVerification NfcSetupEnduraEmulationVerification(SecondaryUserMemoryMPT51 secondaryMemory, MPT51ConfigurationModel model, byte index)
        {
            // Only models with EnduraEmulation set get an entry. It selects eeFeatureSet3 bit 2
            // with value 1, and with Dependency 0xFF it is not tied to another entry's index.
            if (model.EnduraEmulation)
            {
                return new AldazaVerification
                {
                    Index = index,
                    Comparison = new byte[] { 0x10, 0x00 },
                    Op = 0x07,
                    Dependency = 0xFF, //don't have a dependency
                    Value0 = 0x04,
                    Mask = 0x04,
                    Address = (ushort)secondaryMemory.EEMap.OffsetOfParameter("eeFeatureSet3")
                };
            }

            return null;
        }

        /// <summary>
        /// sets up the aldaza customer letters verifications
        /// </summary>
        /// <param name="secondaryMemory">used to determine addresses</param>
        private List<AldazaVerification> NfcSetupCustomerLettersVerification(SecondaryUserMemoryMPT51 secondaryMemory, MPT51ConfigurationModel model, byte index)
        {
            // Internal-use licenses return an empty list, so no indices are consumed; otherwise
            // four entries take index through index + 3.
            var verifications = new List<AldazaVerification>();
            if (LicenseProvider.IsInternalUse == false) //don't get the letters if we are internal
            {
                // Only the first three ASCII bytes of CustomerID are used. An ID shorter than
                // three characters makes the indexing below throw IndexOutOfRangeException.
                var customerLetters = Encoding.ASCII.GetBytes(LicenseProvider.CustomerID);
                // The three bytes of this code pair one-to-one with the three customer letters:
                // the letter goes in Value2 and the code byte in Value3.
                var secretCode = Encoding.ASCII.GetBytes("LAB");

                // set up the customer letter flag in feature set 3
                verifications.Add(new AldazaVerification
                {
                    Index = index,
                    Comparison = new byte[] { 0x10, 0x00 },
                    Op = 0x07,
                    Dependency = 0xFF, //don't have a dependency
                    Value0 = 0x02,
                    Mask = 0x02,
                    Address = (ushort)secondaryMemory.EEMap.OffsetOfParameter("eeFeatureSet3")
                });

                // set up the 3-line letters with the secret code in them
                verifications.Add(new AldazaVerification
                {
                    Index = index + 1,
                    Comparison = new byte[] { 0x11, 0x11 },
                    Op = 0x00,
                    Dependency = index,
                    Value0 = 0,
                    Value1 = 255,
                    Value2 = customerLetters[0],
                    Value3 = secretCode[0],
                    Mask = 0xFF,
                    Address = (ushort)secondaryMemory.EEMap.OffsetOfParameter("eeLtr1")
                });

                // Each letter entry names the flag entry's index as its Dependency, so all three
                // depend on the eeFeatureSet3 flag entry rather than on each other.
                verifications.Add(new AldazaVerification
                {
                    Index = index + 2,
                    Comparison = new byte[] { 0x11, 0x11 },
                    Op = 0x00,
                    Dependency = index,
                    Value0 = 0,
                    Value1 = 255,
                    Value2 = customerLetters[1],
                    Value3 = secretCode[1],
                    Mask = 0xFF,
                    Address = (ushort)secondaryMemory.EEMap.OffsetOfParameter("eeLtr2")
                });

                // Third pair: customerLetters[2] and code byte 2 go to eeLtr3 at index + 3.
                verifications.Add(new AldazaVerification
                {
                    Index = index + 3,
                    Comparison = new byte[] { 0x11, 0x11 },
                    Op = 0x00,
                    Dependency = index,
                    Value0 = 0,
                    Value1 = 255,
                    Value2 = customerLetters[2],
                    Value3 = secretCode[2],
                    Mask = 0xFF,
                    Address = (ushort)secondaryMemory.EEMap.OffsetOfParameter("eeLtr3")
                });

            }
            // The list keeps insertion order: the flag entry first, then eeLtr1 to eeLtr3.
            return verifications;
        }

        #region data union initializers

        /// <summary>
        /// The four helpers split FeatureSet bit 7 and FeatureSet3 bit 0 into their four
        /// combinations, so exactly one of them is true for any memory. This group reads a
        /// UserMemoryMPT51.
        /// </summary>
        private bool IsFeature5SpeedOnlySupported(UserMemoryMPT51 userMemoryMotor)
        {
            return (userMemoryMotor.FeatureSet & 0x80) == 0 && (userMemoryMotor.FeatureSet3 & 0x01) == 0;
        }

        private bool IsFeatureNoSpeedSupported(UserMemoryMPT51 userMemoryMotor)
        {
            return (userMemoryMotor.FeatureSet & 0x80) == 0 && (userMemoryMotor.FeatureSet3 & 0x01) == 0x01;
        }

        private bool IsFeature9SpeedOnlySupported(UserMemoryMPT51 userMemoryMotor)
        {
            // Both bits set: the case DiscreteApplicationTypeAllowed reaches by falling through.
            return (userMemoryMotor.FeatureSet & 0x80) == 0x80 && (userMemoryMotor.FeatureSet3 & 0x01) == 0x01;
        }

        private bool IsFeatureAnySpeedSupported(UserMemoryMPT51 userMemoryMotor)
        {
            return (userMemoryMotor.FeatureSet & 0x80) == 0x80 && (userMemoryMotor.FeatureSet3 & 0x01) == 0;
        }

        /// <summary>
        /// Same tests as above, but reading a SecondaryUserMemory, which is the type
        /// DiscreteApplicationTypeAllowed passes.
        /// </summary>
        private bool IsFeature5SpeedOnlySupported(SecondaryUserMemory userMemoryMotor)
        {
            return (userMemoryMotor.FeatureSet & 0x80) == 0 && (userMemoryMotor.FeatureSet3 & 0x01) == 0;
        }

        private bool IsFeatureNoSpeedSupported(SecondaryUserMemory userMemoryMotor)
        {
            return (userMemoryMotor.FeatureSet & 0x80) == 0 && (userMemoryMotor.FeatureSet3 & 0x01) == 0x01;
        }

        private bool IsFeatureAnySpeedSupported(SecondaryUserMemory userMemoryMotor)
        {
            return (userMemoryMotor.FeatureSet & 0x80) == 0x80 && (userMemoryMotor.FeatureSet3 & 0x01) == 0;
        }

        #endregion

        #endregion

        #region motor recovery

        /// <summary>
        /// Reads the production area into a new production-only SecondaryUserMemoryMPT51. A failed
        /// read or a bad checksum calls recoveryCb and sets the out array to null. Otherwise the
        /// bytes are copied into the given memory's SEE image, the serial is encoded in base 36,
        /// and a .mot file named after it is looked up in the recovery path. A missing file also
        /// calls recoveryCb but leaves the out array holding the bytes that were read.
        /// </summary>
        private DorsaTra.Common.DataRecoveryInfo MotorRecoveryGetRecoveryInfo(Func<DorsaTra.Common.DataRecoveryInfo> recoveryCb, UserMemory userMemory, out byte[] sEEProductionBytes)
        {
            DataRecoveryInfo result;
            // Only its map-derived start offset and length are used, to drive the read below.
            var motorMemory = new SecondaryUserMemoryMPT51(MemoryMapHelper.GetSecondaryMemoryMap(), SecondaryMemoryReadType.ProductionAreaOnly);
            if (!CommManager.ReadSecondaryUserMemory(motorMemory.UserMemoryStartingOffsetLow, motorMemory.UserMemoryStartingOffsetHigh, motorMemory.UserMemoryBytesToReadWrite, out sEEProductionBytes))
            {
                Logger.Log(LogTypes.Error, LogLevels.Severe, Resource.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION, "Could not read the production area from sEE. Must prompt user for SN.");
                result = recoveryCb();
                // Cleared after the callback so that callers cannot use bytes that failed the
                // read.
                sEEProductionBytes = null;
            }
            else if (!IntegrityVerificationService.IsChecksumValid(sEEProductionBytes))
            {
                Logger.Log(LogTypes.Error, LogLevels.Severe, Resource.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION, "The production area of sEE is not valid. Must prompt user for SN.");
                result = recoveryCb(); //prompt user if they don't know the motor's serial number
                sEEProductionBytes = null;
            }
            else
            {
                // The start offset is built from two bytes, high byte first: High 0x02 and Low
                // 0x10 give 0x0210, which is 528.
                var offset = (motorMemory.UserMemoryStartingOffsetHigh << 8) + motorMemory.UserMemoryStartingOffsetLow;
                // Places the production bytes at their map offset in the SEE image before the
                // serial is read from that same memory object. SEE must hold offset plus the read
                // length, or Array.Copy throws.
                Array.Copy(sEEProductionBytes, 0, userMemory.SecondaryUserMemory.SEE, offset, sEEProductionBytes.Length);
                string encodedSerialNumber = userMemory.SecondaryUserMemory.SerialNumberAsBase36;
                var recoveryFile = new FileInfo(Path.Combine(ApplicationSettingService.FilePaths.RecoveryFilePath, encodedSerialNumber + ".mot"));
                if (!recoveryFile.Exists)
                {
                    Logger.Log(LogTypes.Error, LogLevels.Severe, Resource.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION, "Could not find a recovery file for SN (encoded) " + encodedSerialNumber + " (raw) " +
                        userMemory.SecondaryUserMemory.SerialNumber.ToString("X2") + " at " + ApplicationSettingService.FilePaths.RecoveryFilePath);
                    result = recoveryCb(); //prompt user if we can't find the recovery file
                }
                else
                {
                    // A found file yields a result with only SerialNumber set.
                    result = new DataRecoveryInfo {SerialNumber = encodedSerialNumber};
                }
            }

            return result;
        }

        /// <summary>
        /// Needs the full secondary memory from the motor and retries the read once if the first
        /// returns null; if both return null, the method exits without changing anything. The sEE
        /// image is merged into the given memory at the map offset and checksum 0 is tested. Only
        /// then is the NFC slice copied out and handed to the byte-array overload.
        /// </summary>
        void MotorRecoveryCopysEENFCTovEE(UserMemory userMemory)
        {
            // this method is specific to the motor and will handle copying data from the NFC US
            // sEE to the vEE for proper programming of a motor that hasn't been programmed with CI

            // We have to retrieve the sEE from the motor so we know where to write the recovered data
            var sEE = GetMotorSecondaryMemory<SecondaryUserMemoryMPT51>(SecondaryMemoryReadType.All) ?? 
                GetMotorSecondaryMemory<SecondaryUserMemoryMPT51>(SecondaryMemoryReadType.All);
            if (sEE == null)
            {
                return;
            }

            // Same high/low composition as in MotorRecoveryGetRecoveryInfo; for example, High 0x01
            // with Low 0x00 gives 256.
            var offset = (sEE.UserMemoryStartingOffsetHigh << 8) + sEE.UserMemoryStartingOffsetLow;
            // before we copy the recovery data from the map to the undefined motor we must verify
            // the restored RAM checksum so we know that it was valid
            userMemory.SecondaryUserMemory.UpdateEE(sEE.SEE, offset, (int)sEE.UserMemoryBytesToReadWrite);
            if (userMemory.SecondaryUserMemory.Checksum0_OK()) //make sure checksum0 is valid
            {
                // Sliced from the merged image, so it holds exactly the bytes that passed the
                // checksum test.
                var sEENFC = new byte[sEE.UserMemoryBytesToReadWrite];
                Array.Copy(userMemory.SecondaryUserMemory.SEE, offset,
                           sEENFC, 0, sEENFC.Length);
                MotorRecoveryCopysEENFCTovEE(sEENFC, userMemory);
                Logger.Log(LogTypes.Error, LogLevels.Low, Resource.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION,
                           "Patched RAM copy of sEE NFC into vEE during motor recovery.");
            }
            else
            {
                // On a bad checksum, vEE is left untouched and only a log entry records it.
                Logger.Log(LogTypes.Error, LogLevels.High, Resource.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION,
                           "sEE NFC section not valid to patch onto the recovered vEE.");
            }
        }

        /// <summary>
        /// Expects sEENFC to start with the byte for _nvSpd0 and to reach at least byteOffset + 26,
        /// where byteOffset is the span computed below. The span is copied as a block, then 19
        /// single bytes follow, then 5 letter bytes, NumOfTaps and _nvFlg6.
        /// </summary>
        void MotorRecoveryCopysEENFCTovEE(byte[] sEENFC, UserMemory userMemory)
        {
            // vEE Speed Section to vEE Start of cutback-specific data
            var byteOffset = userMemory.Map.OffsetOfParameter("_nvDelFlg17") - userMemory.Map.OffsetOfParameter("_nvSpd0") + 1;
            // The span includes both ends: if _nvSpd0 sits at 10 and _nvDelFlg17 at 40, byteOffset
            // is 31, and bytes 0 to 30 of sEENFC go to vEE offsets 10 to 40. byteOffset then
            // serves as the read cursor for everything that follows.
            userMemory.UpdateVEE(sEENFC, 0, (int)userMemory.Map.OffsetOfParameter("_nvSpd0"), byteOffset); //update our vEE to match our sEE backup

            // Copy all of the NFC data that we need for Tool Rapid Programming that is :
            // a) unchanged after the motor has been programmed with CI
            // b) can't be gotten from the motor by reading the regular parts of user memory
            // Make sure to copy the data with a 2-step process :
            // (1) Copy from NFC back-up to a vEE region to make sure the region actually exists and gets copied (it might read right the first time but fail on a tool)
            // (2) Read from the motor that's connected and copy the NFC data from vEE back over into our vEE
            // There are two regions to copy :

            // (1) Speed Section to vEE Start of cutback-specific data
            // Speed Attribute flags thru flags5 (3 flag vars) + feature sets (3)
            userMemory.SpeedLimitCutback = sEENFC[byteOffset++];
            // Each assignment reads one byte and advances the cursor, so the order of these 19
            // lines decides which byte lands in which field. In the example the first read is
            // index 31, and FeatureSet later gets index 47.
            userMemory.NoLoadSpeed = sEENFC[byteOffset++];
            userMemory.VspMin = sEENFC[byteOffset++];
            userMemory.VspMax = sEENFC[byteOffset++];
            userMemory.VspSlewRates = sEENFC[byteOffset++];
            userMemory.VspAttributeFlags = sEENFC[byteOffset++];
            userMemory.SpdLimitCutbackShape = sEENFC[byteOffset++];
            userMemory.LowSpdLimit = sEENFC[byteOffset++];
            userMemory.MaxOffDelay = sEENFC[byteOffset++];
            userMemory.SpeedCutbackSlewRate = sEENFC[byteOffset++];
            userMemory.CutbackZoneSlewRate = sEENFC[byteOffset++];
            userMemory.Flags1 = sEENFC[byteOffset++];
            userMemory.Flags3 = sEENFC[byteOffset++];
            userMemory.Flags5 = sEENFC[byteOffset++];
            userMemory.VspdOnThreshold = sEENFC[byteOffset++];
            userMemory.VspdOffThreshold = sEENFC[byteOffset++];
            userMemory.FeatureSet = sEENFC[byteOffset++];
            userMemory.FeatureSet2 = sEENFC[byteOffset++];
            // After FeatureSet3 the cursor stands 19 bytes past the span, which is 50 in the
            // example.
            userMemory.FeatureSet3 = sEENFC[byteOffset++];
            // the _nvFlg1, _nvFlg2, and _nvAcclFlg18 variables are meaningful without CI, no need to copy them from NFC

            // (2) _nvLtr1 to the end of vEE : copy non-CI-affected parameters not otherwise retrievable from motor
            // Explicit motor info needed :
            userMemory.UpdateVEE(sEENFC, byteOffset,
                                 (int)userMemory.Map.OffsetOfParameter("_nvLtr1"), 5);
            // The five bytes at the cursor went to vEE starting at _nvLtr1 without advancing the
            // cursor. NumOfTaps and _nvFlg6 are therefore read at fixed distances 5 and 6 from it,
            // indices 55 and 56 in the example.
            userMemory.NumOfTaps = sEENFC[byteOffset+5];
            // _nvFlg6 has no property here, so it is written by parameter name.
            userMemory.UpdateByteValueAt("_nvFlg6", sEENFC[byteOffset+6]);
            // The rest of the memory (_nvDelFlg1-_nvDelFlg31) is stuff like delay timer values and tap sensitivies and such; don't need it
        }

        #endregion
    }
}
