/*
 * Holds the user memory image of this motor family in the base class's M_VEE buffer and reads it
 * through a private copy of the shared map. The constructor either loads defaults or copies a
 * supplied image, and attaches a secondary memory set up for revision-level reads. The operating
 * mode comes from three mutually exclusive flags. Full-output torque is looked up from the
 * Horsepower model, and each tap's slew rates come from the two nibbles of one byte. Many base
 * members used by other families, such as production copies, taps, demand, checksums and output
 * state, return zero or disabled here, or do nothing.
 */
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Motors.MELVAVEL30.Infrastructure.Helpers;
using System;
using System.ComponentModel;

namespace DorsaTra.Motors.MELVAVEL30.Infrastructure.Models.MotorMemory
{
    public class UserMemoryMELVAVEL30 : UserMemory
    {
        public UserMemoryMELVAVEL30() : this(null)
        {
        }

        public UserMemoryMELVAVEL30(byte[] memoryData)
        {
            // Set before and again after loading, so the value is MELVAVEL30 whatever InitDefaults or
            // the copy do in between.
            MotorProductType = ProductTypes.MELVAVEL30;

            MemoryMapType = Constants.MOTOR_TYPE_MEMORY_MAP_TYPE;
            // Each instance gets its own deep copy, so edits to one instance's map do not leak
            // into others.
            Map = MemoryMapHelper.GetUserMemoryMap();
            SecondaryUserMemory = new SecondaryUserMemoryMELVAVEL30(MemoryMapHelper.GetSecondaryMemoryMap(), SecondaryMemoryReadType.REVISION_LEVELS);

            // A null or empty array both mean no image was read, so defaults are used.
            if (memoryData == null || memoryData.Length == 0)
            {
                InitDefaults();
            }
            else
            {
                // Clearing first means bytes past a shorter image end up zero. A 100-byte image
                // fills bytes 0 to 99 and leaves the rest zero. An image longer than M_VEE makes
                // Array.Copy throw.
                Array.Clear(M_VEE, 0, M_VEE.Length);
                Array.Copy(memoryData, M_VEE, memoryData.Length);
            }

            MotorProductType = ProductTypes.MELVAVEL30;
        }


        /// <summary>
        /// This family never reports a low speed limit.
        /// </summary>
        public override bool LowSpeedLimitFlag()
        {
            return false;
        }        

        /// <summary>
        /// This family has no production copy regions, so all their sizes and offsets are zero.
        /// </summary>
        public override short ProductionCopyABytesToReadWrite
        {
            get
            {
                return 0;
            }
        }
        public override byte ProductionCopyABytesToReadWriteLow
        {
            get
            {
                return 0;
            }
        }
        public override byte ProductionCopyABytesToReadWriteHigh
        {
            get
            {
                return 0;
            }
        }
        public override byte ProductionCopyBBytesToReadWriteLow
        {
            get
            {
                return 0;
            }
        }
        public override byte ProductionCopyBBytesToReadWriteHigh
        {
            get
            {
                return 0;
            }
        }
        public override byte ProductionCopyAStartingOffsetLow
        {
            get
            {
                return 0;
            }
        }
        public override byte ProductionCopyAStartingOffsetHigh
        {
            get
            {
                return 0;
            }
        }
        public override short ProductionCopyBBytesToReadWrite
        {
            get
            {
                return 0;
            }
        }
        public override byte ProductionCopyBStartingOffsetLow
        {
            get
            {
                return 0;
            }
        }
        public override byte ProductionCopyBStartingOffsetHigh
        {
            get
            {
                return 0;
            }
        }

        public override string RptHorsepower
        {
            get { return null; }
        }

        public override short UserMemoryPassMarksBytesToReadWrite
        {
            get { return 0; }
        }

        public override byte UserMemoryPassMarksStartingOffsetHigh
        {
            get { return 0; }
        }

        /// <summary>
        /// Checks the flags in priority order: PWM, then Discrete, then Serial. If several flags
        /// are set, PWM wins. If none are set, it falls back to Discrete.
        /// </summary>
        public override OperatingMode OpMode
        {
            get
            {
                if (PWMMode)
                    return OperatingMode.PWM;
                if (DiscreteMode)
                    return OperatingMode.Discrete;
                if (SerialInputMode)
                    return OperatingMode.Serial;

                return OperatingMode.Discrete;            // It cannot be read

            }
            // Clears the other two flags before setting the chosen one, so at most one flag is
            // set. An unknown value clears all three, after which the getter reports Discrete.
            set
            {
                switch (value)
                {
                    case OperatingMode.PWM:
                        DiscreteMode = false;
                        SerialInputMode = false;
                        PWMMode = true;
                        break;

                    case OperatingMode.Discrete:
                        PWMMode = false;
                        SerialInputMode = false;
                        DiscreteMode = true;
                        break;

                    case OperatingMode.Serial:
                        PWMMode = false;
                        DiscreteMode = false;
                        SerialInputMode = true;
                        break;

                    default:                        // Unknown mode
                        PWMMode = false;
                        DiscreteMode = false;
                        SerialInputMode = false;
                        break;
                }
            }
        }
        


        /// <summary>
        /// Looks up the value by model. Some IL and OC variants of the same model differ (80
        /// against 47, 42 against 23) and others match. Any model not listed gives 0.
        /// </summary>
        public override double GetFullOutputTorque()
        {
            double torque;

            switch (Horsepower)
            {
                case HorsePower.MELVAVEL30_80_050_0027_EC_IL:
                    torque = 80;
                    break;

                case HorsePower.MELVAVEL30_80_050_0027_EC_OC:
                    torque = 47;
                    break;

                case HorsePower.MELVAVEL30_66_050_0015_EC_IL:
                    torque = 66;
                    break;

                case HorsePower.MELVAVEL30_66_050_0015_EC_OC:
                    torque = 66;
                    break;

                case HorsePower.MELVAVEL30_35_050_0007_EC_IL:
                    torque = 35;
                    break;

                case HorsePower.MELVAVEL30_42_050_0013_EC_IL:
                    torque = 42;
                    break;

                case HorsePower.MELVAVEL30_42_050_0013_EC_OC:
                    torque = 23;
                    break;

                case HorsePower.MELVAVEL30_28_050_0007_EC_IL:
                    torque = 28;
                    break;

                case HorsePower.MELVAVEL30_28_050_0007_EC_OC:
                    torque = 28;
                    break;

                case HorsePower.TRANCO_EC_3P000_3_8_7_1_M5_8_IL:
                    torque = 16;
                    break;

                default:
                    torque = 0;
                    break;
            }

            return torque;
        }
        #region Slew
        /// <summary>
        /// The off rate is the low nibble of the tap's slew byte. Taps 3, 4 and 5 read _nvSr4,
        /// _nvSr6 and _nvSr12. For a byte of 0x3A, the low nibble 0xA is passed to GetSlewRate as
        /// "10". A tap outside 1 to 5 throws InvalidEnumArgumentException.
        /// </summary>
        public override SlewRate SlewOff(MotorTap tapNo)
        {
            switch (tapNo)
            {
                case MotorTap.Tap1:
                    return UserMemory.GetSlewRate((GetByteValueAt("_nvSr1") & 0x0F).ToString());


                case MotorTap.Tap2:
                    return UserMemory.GetSlewRate((GetByteValueAt("_nvSr2") & 0x0F).ToString());

                case MotorTap.Tap3:
                    return UserMemory.GetSlewRate((GetByteValueAt("_nvSr4") & 0x0F).ToString());

                case MotorTap.Tap4:
                    return UserMemory.GetSlewRate((GetByteValueAt("_nvSr6") & 0x0F).ToString());

                case MotorTap.Tap5:
                    return UserMemory.GetSlewRate((GetByteValueAt("_nvSr12") & 0x0F).ToString());

                default:
                    throw new InvalidEnumArgumentException();
            }
        }

        /// <summary>
        /// The on rate is the high nibble of the same byte SlewOff uses. For 0x3A, shifting right
        /// by 4 and masking gives 3, which is passed as "3".
        /// </summary>
        public override SlewRate SlewOn(MotorTap tapNo)
        {
            switch (tapNo)
            {
                case MotorTap.Tap1:
                    return UserMemory.GetSlewRate(((GetByteValueAt("_nvSr1") >> 4) & 0x0F).ToString());

                case MotorTap.Tap2:
                    return UserMemory.GetSlewRate(((GetByteValueAt("_nvSr2") >> 4) & 0x0F).ToString());

                case MotorTap.Tap3:
                    return UserMemory.GetSlewRate(((GetByteValueAt("_nvSr4") >> 4) & 0x0F).ToString());

                case MotorTap.Tap4:
                    return UserMemory.GetSlewRate(((GetByteValueAt("_nvSr6") >> 4) & 0x0F).ToString());

                case MotorTap.Tap5:
                    return UserMemory.GetSlewRate(((GetByteValueAt("_nvSr12") >> 4) & 0x0F).ToString());

                default:
                    throw new InvalidEnumArgumentException();
            }
        }
        #endregion Slew

        /// <summary>
        /// Always reports output disabled, and the setter discards any value.
        /// </summary>
        public override OutputMode OutputState
        {
            get
            {
                return OutputMode.OutputDisabled;
            }

            set
            {
            }
        }

        /// <summary>
        /// Every tap reports disabled, whatever tap number or tap count is given.
        /// </summary>
        public override TapState TapActive(MotorTap tapNo, int numTaps = 0)
        {
            return TapState.Disable;
        }

        #region Checksums
        /// <summary>
        /// No checksum is verified or recalculated for this family: the check always passes and the
        /// recalculation does nothing.
        /// </summary>
        public override bool Checksums_OK()
        {
            return true;
        }

        public override void RecalculateStoredChecksums()
        {
            
        }
        #endregion Checksums

        /// <summary>
        /// Taken as the low and high bytes of one address, 0 and 40 give a starting address of 40 ×
        /// 256 = 10240.
        /// </summary>
        public override byte UserMemoryStartingOffsetLow
        {
            get
            {
                return 0;
            }
        }

        public override byte UserMemoryStartingOffsetHigh
        {
            get
            {
                return 40;
            }
        }

        /// <summary>
        /// Speed conversion, tap counts and demand are not supported here: they return 0 or do
        /// nothing.
        /// </summary>
        public override int SpeedInRpm(int speed)
        {
            return 0;
        }

        public override short Taps()
        {
            return 0;
        }

        public override short NumTapsAllowed(ControlVoltageLevel appInputVoltage)
        {
            return 0;
        }

        public override void Demand(MotorTap tapNo, double value)
        {
        }
    }
}
