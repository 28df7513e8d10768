/*
 * Wraps the motor's user-memory byte image and exposes its fields as typed properties, reading and
 * writing single bits, nibbles, bytes and words by tag name through GetByteValueAt,
 * UpdateByteValueAt and GetWordValueAt. The constructor fills the buffer from defaults or from the
 * given bytes, then writes the additional-speeds feature bit, which also sets CurrentSpeedLogic
 * for all per-tap access. Per-tap settings go through SpeedTapDefinition.GetMemorySpeedIndexes
 * with the speed logic and ControlPowerSource; getters read the first returned slot and setters
 * write every slot, while the MaxDiscreteSpeeds overloads pass an explicit 5 or 9 instead of
 * CurrentSpeedLogic. Several settings share a byte (_nvDelFlg, _nvOnDel_, _nvSr, _nvVspFlgs,
 * _nvFlg1), so setters mask to keep neighbouring bits. Speed and torque conversions depend on the
 * stored exponent and on the full-output torque chosen by Horsepower, and
 * RecalculateStoredChecksums refreshes the four checksums that Checksums_OK checks.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using DorsaTra.Common;
using DorsaTra.Motors.Ensite.Infrastructure.Models;
using DorsaTra.Motors.Ensite.Infrastructure.Models.MotorMemory;
using DorsaTra.Motors.Outdoor460.Infrastructure.Helpers;
using MemoryMapHelper = DorsaTra.Motors.Outdoor460.Infrastructure.Helpers.MemoryMapHelper;
using DorsaTra.Modules.MotorProgram.Infrastructure.Helpers;
using Constants = DorsaTra.Motors.Outdoor460.Infrastructure.Constants;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;

namespace DorsaTra.Motors.Outdoor460.Infrastructure.Models
{
    public class UserMemoryOutdoor460 : UserMemory
    {
        /// <summary>
        /// SPD_SCALE and SPD_SHIFT are used only by SpeedInRpm(int), where together they give a
        /// factor of 256*3 / (2^2*22) = 768/88.
        /// </summary>
        private const int SPD_SCALE = 3;
        private const int SPD_SHIFT = 2;
        /// <summary>
        /// DemandScaleFactor returns this unchanged.
        /// </summary>
        private const short BSCALE_FACTOR = 1;

        /// <summary>
        /// Chains to a null image, so InitDefaults fills the buffer and the additional-speeds bit
        /// ends up cleared.
        /// </summary>
        public UserMemoryOutdoor460()
            : this(null)
        {
        }

        /// <summary>
        /// Chains with additional speeds off, so bit 7 of _nvFeatureSet is cleared even when
        /// memoryData had it set.
        /// </summary>
        public UserMemoryOutdoor460(byte[] memoryData)
            : this(memoryData, false)
        {
        }

        /// <summary>
        /// Sixteen slopes, entry n being n*4, from 0 up to 60.
        /// </summary>
        public readonly short[] HiLimRateSlopes = new short[]
        {
            0,  4,  8,  12,  16,  20,  24,  28,  32,  36,  40,  44,  48,  52,  56,  60
        };

        /// <summary>
        /// One divisor per 4-bit slew setting 0 to 15; SlewRateSettingToSeconds computes 7667.595 /
        /// entry / 8, so setting 0 (255) gives about 4 s and setting 15 (5) about 192 s.
        /// </summary>
        protected readonly double[] _arrSlewRateStep = new double[]
        {
            255, 74, 37, 27, 21, 18, 16, 14, 12, 11, 10, 9, 8, 7, 6, 5
        };

        public override bool HasSecondaryMemory { get; protected set; } = true;

        /// <summary>
        /// The order is fixed: map and secondary memory first, then the buffer, then the feature
        /// bit, so the later writes land on the final image.
        /// </summary>
        public UserMemoryOutdoor460(byte[] memoryData, bool supportingAddtionalSpeeds)
        {
            MotorProductType = ProductTypes.Outdoor460;
            MemoryMapType = Constants.MOTOR_TYPE_MEMORY_MAP_TYPE;
            SpeedTapDefinition = MemoryMapHelper.LoadSpeedTapDefinition(null);

            Map = MemoryMapHelper.GetUserMemoryMap();
            SecondaryUserMemory = new SecondaryUserMemoryOutdoor460(MemoryMapHelper.GetSecondaryMemoryMap(), SecondaryMemoryReadType.Eeprom);
            // A null array and an empty array are treated alike and both get the default image.
            if (memoryData == null ||
                memoryData.Length == 0)
            {
                InitDefaults();
            }
            else
            {
                // Clearing first means a shorter image leaves the remaining bytes zero; the copy
                // loop needs memoryData to be no longer than M_VEE.
                Array.Clear(M_VEE, 0, M_VEE.Length);
                for (var i = 0;i < memoryData.Length; i++)
                    M_VEE[i] = (memoryData[i]);
            }

            // This has to follow the buffer fill so its write to _nvFeatureSet is not overwritten;
            // it also sets CurrentSpeedLogic, which otherwise stays 0 and makes TapActive report
            // every tap NotActive.
            SupportingAdditionalSpeeds = supportingAddtionalSpeeds;

            ProgramExpectedVoltage = Constants.MOTOR_PROGRAM_EXPECTED_VOLTAGE;
            GuidAutoUpdateAllowed = true;
        }

        /// <summary>
        /// Hides the base property with a typed view; the as cast yields null when the base holds
        /// another type, and the setter stores any value in the base.
        /// </summary>
        public new SecondaryUserMemoryOutdoor460 SecondaryUserMemory
        {
            get { return base.SecondaryUserMemory as SecondaryUserMemoryOutdoor460; }
            set { base.SecondaryUserMemory = value; }
        }

        public short DemandScaleFactor
        {
            get { return BSCALE_FACTOR; }
        }

        public short DemandShiftFactor
        {
            // The negated stored exponent, e.g. an exponent of 5 gives -5.
            get { return (short)(-DemandSpeedExponent); }
        }

        public short DemandSpeedFactor
        {
            get
            {
                // Bit 1 of _nvFlg5 picks 22, otherwise 44; the speed conversions below use a
                // literal 22 or a passed factor, not this property.
                if ((GetByteValueAt("_nvFlg5") & 0x02) == 0x02)
                    return 22;
                return 44;
            }
        }

        /// <summary>
        /// Written by the SupportingAdditionalSpeeds setter; TapActive only recognises 5 and 9, and
        /// every per-tap accessor passes it to GetMemorySpeedIndexes.
        /// </summary>
        public int CurrentSpeedLogic { get; set; }

        public short DemandSpeedExponent
        {
            // The stored byte is the power-of-two exponent used by every speed conversion below.
            get { return Convert.ToInt16(GetByteValueAt("_nvSpdExp")); }
        }

        public SpeedTapMemoryMapDefinition SpeedTapDefinition { get; protected set; }

        public bool SupportingAdditionalSpeeds
        {
            // Bit 7 of _nvFeatureSet; the other feature bits are kept on write.
            get { return (GetByteValueAt("_nvFeatureSet") & 0x80) > 0; }
            set
            {
                if (value)
                {
                    UpdateByteValueAt("_nvFeatureSet", (byte)(GetByteValueAt("_nvFeatureSet") & Convert.ToByte(0x7F)));
                    UpdateByteValueAt("_nvFeatureSet", (byte)(GetByteValueAt("_nvFeatureSet") | Convert.ToByte(0x80)));
                }
                else
                {
                    UpdateByteValueAt("_nvFeatureSet", (byte)(GetByteValueAt("_nvFeatureSet") & Convert.ToByte(0x7F)));
                }

                // Recomputed on every assignment, even when the bit does not change.
                CurrentSpeedLogic = MemoryMapHelper.GetSpeedLogicByMotorSupportedAdditionalSpeed(value);
            }
        }

        public override short ProductionCopyABytesToReadWrite { get; }

        public override byte ProductionCopyABytesToReadWriteLow { get; }
        public override byte ProductionCopyABytesToReadWriteHigh { get; }

        public override byte ProductionCopyBBytesToReadWriteLow { get; }
        public override byte ProductionCopyBBytesToReadWriteHigh { get; }

        public override byte ProductionCopyAStartingOffsetLow { get; }
        public override byte ProductionCopyAStartingOffsetHigh { get; }

        public override short ProductionCopyBBytesToReadWrite { get; }
        public override byte ProductionCopyBStartingOffsetLow { get; }
        public override byte ProductionCopyBStartingOffsetHigh { get; }

        public override string RptHorsepower { get; }

        public override short UserMemoryPassMarksBytesToReadWrite { get; }
        public override byte UserMemoryPassMarksStartingOffsetHigh { get; }

        public override byte UserMemoryStartingOffsetLow
        {
            // Low byte of BlockVEEBegin, e.g. 0x0123 gives 0x23.
            get => (byte)(Map.MemoryMapDefinitions.MetaData.BlockVEEBegin & 0xFF);
        }

        public override byte UserMemoryStartingOffsetHigh
        {
            // High byte of BlockVEEBegin, e.g. 0x0123 gives 0x01.
            get => (byte)((Map.MemoryMapDefinitions.MetaData.BlockVEEBegin & 0xFF00) >> 8);
        }

        public override ControlVoltageLevel ProgramExpectedInputVoltage { get; set; }

        /// <summary>
        /// 5 speed or 9 speed
        /// </summary>
        public MaxDiscreteSpeeds MaxDiscreteSpeeds
        {
            get
            {
                // Follows the feature bit directly, not CurrentSpeedLogic.
                return SupportingAdditionalSpeeds
                    ? MaxDiscreteSpeeds.Nine
                    : MaxDiscreteSpeeds.Five;
            }
        }

        public override OperatingMode OpMode
        {
            get
            {
                // Checked in this order: PWM, Discrete, 0-10V, Serial, AutoCCW. Undefined is
                // returned when no mode bits match, e.g. an all-zero _nvFlg1 with bit 4 of _nvFlg6
                // clear.
                if (PWMMode)
                    return OperatingMode.PWM;
                else if (DiscreteMode)
                    return OperatingMode.Discrete;
                else if (PWM_0_10V_Mode)
                    return OperatingMode.Input0_10V;
                else if (SerialInputMode)
                    return OperatingMode.SerialInput;
                else if (Autoswitch_Mode)
                    return OperatingMode.AutoCCW;
                return OperatingMode.Undefined;
            }
            set
            {
                // Each mode setter clears the other modes' bits before setting its own, so
                // assigning a mode leaves only that mode set.
                switch (value)
                {
                    case OperatingMode.PWM:
                        PWMMode = true;
                        break;
                    case OperatingMode.Discrete:
                        DiscreteMode = true;
                        break;
                    case OperatingMode.AutoCCW:
                        Autoswitch_Mode = true;
                        break;
                    case OperatingMode.Input0_10V:
                        PWM_0_10V_Mode = true;
                        break;
                    case OperatingMode.SerialInput:
                        SerialInputMode = true;
                        break;
                    // Undefined or any unlisted value clears every mode through the false branches
                    // of the five setters.
                    default:
                        PWMMode = false;
                        DiscreteMode = false;
                        PWM_0_10V_Mode = false;
                        SerialInputMode = false;
                        Autoswitch_Mode = false;
                        break;
                }
            }
        }

        protected override bool DiscreteMode
        {
            get
            {
                // Written as x == (x | mask), which is true exactly when the bit is set: Discrete
                // is bit 1 set with bit 0 clear in _nvFlg1.
                return ((GetByteValueAt("_nvFlg1") == (GetByteValueAt("_nvFlg1") | Convert.ToByte(0x02)))
                        && !(GetByteValueAt("_nvFlg1") == (GetByteValueAt("_nvFlg1") | Convert.ToByte(0x01))));
            }
            set
            {
                if (value)
                {
                    // Clears bits 0-2 of _nvFlg1 and bits 4-5 of _nvFlg6 (mask 0xCF), which wipes
                    // every mode encoding; the same two lines open each mode setter.
                    UpdateByteValueAt("_nvFlg1", (byte) (GetByteValueAt("_nvFlg1") & 0xF8));
                    UpdateByteValueAt("_nvFlg6", (byte) (GetByteValueAt("_nvFlg6") & 0xCF));
                    UpdateByteValueAt("_nvFlg1", (byte) (GetByteValueAt("_nvFlg1") |  0x02));
                }
                else
                {
                    // Turning the mode off clears only bit 1 and leaves the other mode bits as
                    // they are.
                    UpdateByteValueAt("_nvFlg1", (byte) (GetByteValueAt("_nvFlg1") & 0xFD));
                }
            }
        }

        protected override bool PWMMode
        {
            get
            {
                // PWM is bit 0 set and bit 1 clear, so the pattern 0x03 is read as Autoswitch, not
                // PWM.
                return ((GetByteValueAt("_nvFlg1") & Convert.ToByte(0x01)) == 0x01)
                    && ((GetByteValueAt("_nvFlg1") & Convert.ToByte(0x02)) == 0x00);
            }
            set
            {
                if (value)
                {
                    UpdateByteValueAt("_nvFlg1", (byte) (GetByteValueAt("_nvFlg1") & 0xF8));
                    UpdateByteValueAt("_nvFlg6", (byte) (GetByteValueAt("_nvFlg6") & 0xCF));
                    UpdateByteValueAt("_nvFlg1", (byte) (GetByteValueAt("_nvFlg1") |  0x01));
                }
                else
                {
                    // Clears bit 0 only.
                    UpdateByteValueAt("_nvFlg1", (byte) (GetByteValueAt("_nvFlg1") & 0xFE));
                }
            }
        }

        protected override bool Autoswitch_Mode
        {
            get
            {
                // Autoswitch needs both bit 0 and bit 1 of _nvFlg1.
                return ((GetByteValueAt("_nvFlg1") & Convert.ToByte(0x01)) == 0x01)
                    && ((GetByteValueAt("_nvFlg1") & Convert.ToByte(0x02)) == 0x02);
            }
            set
            {
                if (value)
                {
                    UpdateByteValueAt("_nvFlg1", (byte) (GetByteValueAt("_nvFlg1") & 0xF8));
                    UpdateByteValueAt("_nvFlg6", (byte) (GetByteValueAt("_nvFlg6") & 0xCF));
                    // Sets bits 0 and 1 together (0x03).
                    UpdateByteValueAt("_nvFlg1", (byte) (GetByteValueAt("_nvFlg1") |  0x03));
                }
                else
                {
                    // Clears both bits 0 and 1.
                    UpdateByteValueAt("_nvFlg1", (byte) (GetByteValueAt("_nvFlg1") & 0xFC));
                }
            }
        }

        protected override bool PWM_0_10V_Mode
        {
            get
            {
                // Only bit 4 of _nvFlg6 is tested; the _nvFlg1 bits are not checked.
                return (GetByteValueAt("_nvFlg6") & Convert.ToByte(0x10)) == 0x10;
            }
            set
            {
                if (value)
                {
                    UpdateByteValueAt("_nvFlg1", (byte) (GetByteValueAt("_nvFlg1") & 0xF8));
                    UpdateByteValueAt("_nvFlg6", (byte) (GetByteValueAt("_nvFlg6") & 0xCF));
                    // Sets bit 4 of _nvFlg6 after the shared clear.
                    UpdateByteValueAt("_nvFlg6", (byte) (GetByteValueAt("_nvFlg6") |  0x10));
                }
                else
                {
                    // Clears bit 4 of _nvFlg6 and leaves _nvFlg1 alone.
                    UpdateByteValueAt("_nvFlg6", (byte) (GetByteValueAt("_nvFlg6") & 0xEF));
                }
            }
        }

        protected override bool SerialInputMode
        {
            get
            {
                // Serial input is bit 2 set with bit 0 clear in _nvFlg1, using the same x == (x |
                // mask) test.
                return ((GetByteValueAt("_nvFlg1") == (GetByteValueAt("_nvFlg1") | Convert.ToByte(0x04)))
                    && !(GetByteValueAt("_nvFlg1") == (GetByteValueAt("_nvFlg1") | Convert.ToByte(0x01))));
            }
            set
            {
                if (value)
                {
                    UpdateByteValueAt("_nvFlg1", (byte) (GetByteValueAt("_nvFlg1") & 0xF8));
                    UpdateByteValueAt("_nvFlg6", (byte) (GetByteValueAt("_nvFlg6") & 0xCF));
                    UpdateByteValueAt("_nvFlg1", (byte) (GetByteValueAt("_nvFlg1") |  0x04));
                }
                else
                {
                    UpdateByteValueAt("_nvFlg1", (byte) (GetByteValueAt("_nvFlg1") & 0xFB));
                }
            }
        }

        public override bool OnDemandInterpolation
        {
            // Bit 3 of _nvVspFlgs.
            get { return (GetByteValueAt("_nvVspFlgs") & 0x8) > 0; }
            // Sets or clears bit 3 only and keeps the rest of _nvVspFlgs.
            set { UpdateByteValueAt("_nvVspFlgs", value ? (byte)(GetByteValueAt("_nvVspFlgs") | 0x8) : (byte)(GetByteValueAt("_nvVspFlgs") & ~0x8)); }
        }

        public override short GetFullOutput()
        {
            // MCAD reports airflow, PWM reports the fixed 1484 rpm, and every other mode reports
            // torque.
            switch (RegMode)
            {
                case RegulationMode.MCAD:
                    return GetFullOutputAirflow();
                case RegulationMode.PWM:
                    return GetMaxSpeed();
                default:
                    // The cast truncates, e.g. 74.15 becomes 74.
                    return (short)GetFullOutputTorque();
            }
        }

        /// <returns>Returns User memory full output in torque</returns>
        public override double GetFullOutputTorque()
        {
            // Any other Horsepower gives 0, and the percent, byte and scale conversions below
            // divide by this value, so they need one of these four ratings.
            switch (Horsepower)
            {
                case HorsePower.One:
                    return 84.00;
                case HorsePower.ThreeQuarter:
                    return 74.15;
                case HorsePower.OneHalf:
                    return 49.43;
                case HorsePower.OneThird:
                    return 32.95;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// This function returns the motor's full rpm
        /// </summary>
        /// <returns>The Motors full rpm</returns>
        public short GetMaxSpeed()
        {
            // A fixed value for this model; GetFullOutput uses it in PWM regulation.
            return 1484;
        }

        /// <summary>
        /// This function returns the motoor's min rpm
        /// </summary>
        /// <returns>The motors minimum rpm setting</returns>
        public override short GetMinSpeed()
        {
            return 200;
        }

        /// <summary>
        /// Get the speed demand in bits
        /// </summary>
        /// <param name="speedInRPM">Desired RPM</param>
        /// <returns>The number of bits needed to get the desired RPM </returns>
        public override short SpeedInByte(int speedInRPM)
        {
            // Example with exponent 5: 1000 rpm gives 1000*22 / 2^2 = 5500.
            if (RegMode == RegulationMode.PWM)
            {
                return Convert.ToInt16(((speedInRPM * 22) / Math.Pow(2, (DemandSpeedExponent - 3))));
            }
            // Outside PWM regulation the argument is treated as a torque and scaled by
            // TorqueAsByte.
            return TorqueAsByte(speedInRPM);
        }

        public override short SpeedInByte(int speedInRPM, short spdFactor = 22)
        {
            // Example with exponent 5 and factor 22: 1000*22/32 = 687.5, which Math.Round takes to
            // the even value 688.
            return Convert.ToInt16(Math.Round((speedInRPM * spdFactor) / Math.Pow(2, DemandSpeedExponent)));
        }

        public override int SpeedInRpm(int speed)
        {
            // Integer arithmetic: speed*768/88, e.g. 100 gives 76800/88 = 872 after truncation.
            return (speed * 256 * SPD_SCALE) / ((int)Math.Pow(2, SPD_SHIFT) * 22);
        }

        public override int SpeedInRPM(short speed)
        {
            // The inverse of the PWM branch of SpeedInByte: with exponent 5, 5500*4/22 = 1000.
            return Convert.ToInt32(speed * Math.Pow(2, (DemandSpeedExponent - 3)) / 22.0);
        }

        public override int SpeedInRPM(short speed, short speedFactor)
        {
            // With exponent 5 and factor 22, 688*32/22 = 1000.7, which Convert.ToInt32 rounds to
            // 1001.
            return Convert.ToInt32((speed * Math.Pow(2, DemandSpeedExponent)) / speedFactor);
        }

        public override short TorqueAsByte(double torque)
        {
            // Percent maps 0-100 onto 0-255, e.g. 50 gives 127.5 rounded to 128. Other units are
            // scaled against full-output torque, e.g. 42 of 84 also gives 128.
            if (DemandUnits == UnitsType.Percent)
                return (short)(Math.Round(torque / 100 * 255));
            return (short)(Math.Round(torque / GetFullOutputTorque() * 255));
        }

        public short TorqueInByte(double demand, bool truncate = false)
        {
            // 50 percent gives 127.5, which Convert.ToInt16 rounds to 128; any result above 255,
            // e.g. 120 percent giving 306, is capped at 255.
            return Math.Min(Convert.ToInt16((demand * 255) / 100), (short)255);
        }

        public short ProperDemandInByte(short dmnd, bool truncate = false)
        {
            // OnBoardPID treats dmnd as a percent, and any mode other than OnBoardPID or PWM
            // returns it unchanged.
            switch (RegMode)
            {
                case RegulationMode.OnBoardPID:
                    return TorqueInByte(dmnd, truncate);
                case RegulationMode.PWM:
                    return SpeedInByte((int) dmnd, 22);
                default:
                    return dmnd;
            }
        }

        public void PWMFrequencyRange(PWMFrequencyRange range)
        {
            // Bit 6 of _nvMFlg1 is clear for low and set for high frequency; any other enum value
            // leaves the byte untouched.
            switch (range)
            {
                case global::DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory.PWMFrequencyRange.LowFrequency:
                    UpdateByteValueAt("_nvMFlg1", (byte)(GetByteValueAt("_nvMFlg1") & ~0x40));
                    break;
                case global::DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory.PWMFrequencyRange.HighFrequency:
                    UpdateByteValueAt("_nvMFlg1", (byte)(GetByteValueAt("_nvMFlg1") | 0x40));
                    break;
            }
        }

        public string[] HiLimRates
        {
            // The full-output torque is truncated to an int before the helper builds the rate
            // labels.
            get { return MotorMemoryHelper.CalcHiLimRates((int)GetFullOutputTorque()); }
        }

        public short MultHiLimitRate
        {
            // Raw byte with no unit conversion; the setter keeps only the low 8 bits.
            get { return Convert.ToInt16(GetByteValueAt("_nvCutNL")); }
            set { UpdateByteValueAt("_nvCutNL", (byte)(value & 0xFF)); }
        }

        public short MultHiLimitSpeed
        {
            // Stored as a speed byte with factor 22: with exponent 5, a byte of 200 reads as
            // 200*32/22 = 290.9, which rounds to 291, and writing 291 stores 200.
            get { return (short)SpeedInRPM(GetByteValueAt("_nvCutOff"), 22); }
            set { UpdateByteValueAt("_nvCutOff", (byte)(SpeedInByte(value, 22))); }
        }

        public short FeedbackCoeffP
        {
            get { return GetByteValueAt("_nvFbkKp"); }
            // Values above 255 are clamped rather than rejected, unlike FeedbackConstant, which
            // throws.
            set { UpdateByteValueAt("_nvFbkKp", (byte)Math.Min((short)255, value)); }
        }

        public short FeedbackCoeffI
        {
            get { return GetByteValueAt("_nvFbkKi"); }
            set { UpdateByteValueAt("_nvFbkKi", (byte)Math.Min((short)255, value)); }
        }

        public short FeedbackCoeffD
        {
            get { return GetByteValueAt("_nvFbkKd"); }
            set { UpdateByteValueAt("_nvFbkKd", (byte)Math.Min((short)255, value)); }
        }

        public short RescueModeDemand
        {
            // Reads only the demand byte; whether rescue mode is enabled is held in bit 5 of
            // _nvVspFlgs.
            get { return GetByteValueAt("_nvDefDmnd"); }
            set
            {
                // Zero clears bit 5 of _nvVspFlgs; a non-zero value clears bits 2 and 5 and then
                // sets bit 5, so enabling it turns off PWMDCoff. The demand byte is written in
                // both cases.
                if (value == 0)
                {
                    UpdateByteValueAt("_nvVspFlgs", (byte)(GetByteValueAt("_nvVspFlgs") & ~0x20));
                }
                else
                {
                    UpdateByteValueAt("_nvVspFlgs", (byte)(GetByteValueAt("_nvVspFlgs") & ~0x24));
                    UpdateByteValueAt("_nvVspFlgs", (byte)(GetByteValueAt("_nvVspFlgs") | 0x20));
                }

                UpdateByteValueAt("_nvDefDmnd", (byte)value);
            }
        }

        public bool InvertedPWM
        {
            // Inverted means VspMin is above VspMax; equal values count as not inverted.
            get { return VspMin > VspMax; }
            set
            {
                // Swaps only when the current order disagrees with the requested one, so repeated
                // sets are harmless, and equal values are never swapped.
                if ((value && VspMin < VspMax) || (!value && VspMin > VspMax))
                {
                    var x = VspMin;
                    VspMin = VspMax;
                    VspMax = x;
                }
            }
        }

        public bool PWMDCoff
        {
            // Bit 2 of _nvVspFlgs.
            get { return ((GetByteValueAt("_nvVspFlgs") & Convert.ToByte(0x04)) == 0x04); }
            set
            {
                if (value)
                {
                    // Clears bits 2 and 5 before setting bit 2, so turning this on clears the flag
                    // that RescueModeDemand sets.
                    UpdateByteValueAt("_nvVspFlgs", (byte)(GetByteValueAt("_nvVspFlgs") & 0xDB));
                    UpdateByteValueAt("_nvVspFlgs", (byte)(GetByteValueAt("_nvVspFlgs") | 0x04));
                }
                else
                {
                    UpdateByteValueAt("_nvVspFlgs", (byte)(GetByteValueAt("_nvVspFlgs") & 0xFB));
                }
            }
        }

        public short FeedbackConstant(FeedbackConstantLetter constant)
        {
            return Convert.ToInt16(GetByteValueAt(LookupFeedbackConstantTag(constant)));
        }

        public void FeedbackConstant(FeedbackConstantLetter constant, short value)
        {
            // Out-of-range values throw here, whereas the FeedbackCoeff setters clamp them.
            if (value < 0 || value > 255)
                throw new ArgumentException("invalid feedback constant value");

            SetFeedbackConstant(constant, value);
        }

        private void SetFeedbackConstant(FeedbackConstantLetter constant, short value)
        {
            UpdateByteValueAt(LookupFeedbackConstantTag(constant), (byte)value);
        }

        private static string LookupFeedbackConstantTag(FeedbackConstantLetter constant)
        {
            // Maps each letter to its byte tag, so FeedbackConstant and the FeedbackCoeff
            // properties read and write the same three bytes.
            switch (constant)
            {
                case FeedbackConstantLetter.P:
                    return "_nvFbkKp";
                case FeedbackConstantLetter.D:
                    return "_nvFbkKd";
                case FeedbackConstantLetter.I:
                    return "_nvFbkKi";
                default:
                    throw new InvalidDataException("Invalid feedback constant letter value"); //should never reach this
            }
        }

        public bool EnduraTorqueEmulation
        {
            // Bit 2 of _nvFlg6; the mode setters' 0xCF mask leaves this bit intact.
            get { return ((GetByteValueAt("_nvFlg6") & 0x04) == 0x04); }
            set
            {
                byte rc = GetByteValueAt("_nvFlg6");
                if (value)
                    rc |= 0x04;
                else
                {
                    rc &= 0xFB;
                }
                UpdateByteValueAt("_nvFlg6", rc);
            }
        }

        /// <summary>
        /// The lowest set bit among bits 0-3 of _nvFeatureSet2 wins, e.g. 0x0C gives 3; with none
        /// set the limit is 5.
        /// </summary>
        public override short NumTapsAllowed(ControlVoltageLevel appInputVoltage)
        {
            bool limitedTapCount;
            bool TwoTaps;
            bool ThreeTaps;
            bool FourTaps;

            limitedTapCount = (GetByteValueAt("_nvFeatureSet2") & 0x01) > 0;
            TwoTaps = (GetByteValueAt("_nvFeatureSet2") & 0x02) > 0;
            ThreeTaps = (GetByteValueAt("_nvFeatureSet2") & 0x04) > 0;
            FourTaps = (GetByteValueAt("_nvFeatureSet2") & 0x08) > 0;

            if (limitedTapCount)
            {
                return 1;
            }
            else if (TwoTaps)
            {
                return 2;
            }
            else if (ThreeTaps)
            {
                return 3;
            }
            else if (FourTaps)
            {
                return 4;
            }

            return 5;
        }

        public override byte NumOfTaps
        {
            // TapActive falls back to this byte when no tap count is passed.
            get { return GetByteValueAt("_nvNumTaps"); }
            set { UpdateByteValueAt("_nvNumTaps", value); }
        }

        /// <summary>
        /// Scans slots 12, 6, 4, 2 and 1 in that order and answers from the first non-zero speed
        /// byte; LowVoltage gives 5/4/3 and other sources 3/3/2 for the first three slots, and
        /// all-zero slots give 0.
        /// </summary>
        public override short Taps()
        {
            if (GetByteValueAt("_nvSpd12") != 0)
            {
                return ControlPowerSource == ControlVoltage.LowVoltage ? (short) 5 : (short) 3;
            }
            if (GetByteValueAt("_nvSpd6") != 0)
            {
                return ControlPowerSource == ControlVoltage.LowVoltage ? (short) 4 : (short) 3;
            }
            if (GetByteValueAt("_nvSpd4") != 0)
            {
                return ControlPowerSource == ControlVoltage.LowVoltage ? (short) 3 : (short) 2;
            }
            if (GetByteValueAt("_nvSpd2") != 0)
            {
                return 2;
            }
            if (GetByteValueAt("_nvSpd1") != 0)
            {
                return 1;
            }

            return 0;
        }

        public override TapState TapActive(MotorTap tapNo, int numTaps = 0)
        {
            // Zero means "use the stored tap count".
            if (numTaps == 0)
                numTaps = NumOfTaps;

            // Counts outside 1-9 report NotActive; past this check the count plays no further
            // part.
            if (numTaps < 1 || numTaps > 9)
            {
                return TapState.NotActive;
            }

            // Relies on MotorTap ordering: taps up to Tap5 are active in 5-speed logic and up to
            // Tap9 in 9-speed logic; any other logic value reports NotActive.
            if (CurrentSpeedLogic == 5)
            {
                if (tapNo <= MotorTap.Tap5)
                {
                    return TapState.Voltage10Tap;
                }
            }
            else if (CurrentSpeedLogic == 9)
            {
                if (tapNo <= MotorTap.Tap9)
                {
                    return TapState.Voltage10Tap;
                }
            }

            return TapState.NotActive;
        }

        public override OutputMode OutputState
        {
            get
            {
                // Low nibble of _nvFlg3: 2 is Colling, 3 is Heating, anything else is Directional.
                switch (GetByteValueAt("_nvFlg3") & 0x0F)
                {
                    case 0x02:
                        return OutputMode.Colling;
                    case 0x03:
                        return OutputMode.Heating;
                    default:
                        return OutputMode.Directional;
                }
            }
            set
            {
                // Clearing the nibble first means Directional is stored as 0 and the upper nibble
                // is kept.
                UpdateByteValueAt("_nvFlg3", (byte)(GetByteValueAt("_nvFlg3") & 0xF0));
                if (value == OutputMode.Heating)
                {
                    UpdateByteValueAt("_nvFlg3", (byte)(GetByteValueAt("_nvFlg3") | 0x03));

                }
                else if (value == OutputMode.Colling)
                {
                    UpdateByteValueAt("_nvFlg3", (byte)(GetByteValueAt("_nvFlg3") | 0x02));
                }
            }
        }

        public RotationDirection PwmRotation
        {
            get { return GetPwmRotation(); }
            set { SetPwmRotation(value); }
        }

        protected RotationDirection GetPwmRotation()
        {
            var rc = GetByteValueAt("_nvVspFlgs");
            // Bit 0 of _nvVspFlgs set means counter-clockwise.
            return (rc & 0x01) > 0 ? RotationDirection.CCW : RotationDirection.CW;
        }

        protected void SetPwmRotation(RotationDirection direction)
        {
            // Changes only bit 0.
            UpdateByteValueAt("_nvVspFlgs", direction == RotationDirection.CCW ? Convert.ToByte(GetByteValueAt("_nvVspFlgs") | 0x01) : Convert.ToByte(GetByteValueAt("_nvVspFlgs") & 0xFE));
        }

        public override RotationDirection Rotation(MotorTap tapNo)
        {
            // A tap may map to several memory slots; the first slot is taken as representative,
            // and a null result throws.
            var speedMemoryIndexes = SpeedTapDefinition.GetMemorySpeedIndexes(CurrentSpeedLogic, ControlPowerSource, tapNo);
            if (speedMemoryIndexes != null)
            {
                var speedMemoryIndex = speedMemoryIndexes[0];
                return GetRotation(GetByteValueAt("_nvDelFlg" + speedMemoryIndex));
            }

            throw new InvalidEnumArgumentException();
        }

        public override void Rotation(MotorTap tapNo, RotationDirection direction)
        {
            // Writes every slot for the tap so they stay consistent; GetRotation and SetRotation
            // decide which bits of _nvDelFlg hold the direction.
            var speedMemoryIndexes = SpeedTapDefinition.GetMemorySpeedIndexes(CurrentSpeedLogic, ControlPowerSource, tapNo);
            foreach (var speedMemoryIndex in speedMemoryIndexes)
            {
                var rc = GetByteValueAt("_nvDelFlg" + speedMemoryIndex);
                var delValue = SetRotation(rc, direction);
                UpdateByteValueAt("_nvDelFlg" + speedMemoryIndex, delValue);
            }
        }

        /// <summary>
        /// Like Rotation(tapNo, direction) but resolves slots with speed logic 5 or 9 from
        /// maxDiscreteSpeeds instead of CurrentSpeedLogic.
        /// </summary>
        public void Rotation(MotorTap tapNo, RotationDirection direction, MaxDiscreteSpeeds maxDiscreteSpeeds)
        {
            var speedLogic = maxDiscreteSpeeds == MaxDiscreteSpeeds.Five ? 5 :9;
            var speedMemoryIndexes = SpeedTapDefinition.GetMemorySpeedIndexes(speedLogic, ControlPowerSource, tapNo);
            foreach (var speedMemoryIndex in speedMemoryIndexes)
            {
                var rc = GetByteValueAt("_nvDelFlg" + speedMemoryIndex);
                var delValue = SetRotation(rc, direction);
                UpdateByteValueAt("_nvDelFlg" + speedMemoryIndex, delValue);
            }
        }

        public override float Demand(MotorTap tapNo)
        {
            var speedMemoryIndexes = SpeedTapDefinition.GetMemorySpeedIndexes(CurrentSpeedLogic, ControlPowerSource, tapNo);
            if (speedMemoryIndexes != null)
            {
                var speedMemoryIndex = speedMemoryIndexes[0];
                // An 11-bit demand: the upper 8 bits sit in _nvSpd{n} and the low 3 bits in bits
                // 1-3 of _nvDelFlg{n}, e.g. 125 and 0x06 read as 125*8 + 3 = 1003.
                return (float)((((Convert.ToInt16(GetByteValueAt("_nvSpd" + speedMemoryIndex)) << 3)) + (((Convert.ToInt16(GetByteValueAt("_nvDelFlg" + speedMemoryIndex)) >> 1) & 0x07))));
            }

            throw new InvalidEnumArgumentException();
        }

        public override void Demand(MotorTap tapNo, double value)
        {
            // Accepts 0 to 2048 inclusive; UpdateDemandTap later clamps anything that rounds to
            // 2048 down to 2047.
            if (value<0||value> 2048)
                throw new ArgumentOutOfRangeException($"Demand value out of range, for tap: {tapNo}.");
            var speedMemoryIndexes = SpeedTapDefinition.GetMemorySpeedIndexes(CurrentSpeedLogic, ControlPowerSource, tapNo);
            foreach (var speedMemoryIndex in speedMemoryIndexes)
            {
                UpdateDemandTap(speedMemoryIndex.ToString(), value);
            }
        }

        public void Demand(MotorTap tapNo, double value, MaxDiscreteSpeeds maxDiscreteSpeeds)
        {
            if (value<0||value> 2048)
                throw new ArgumentOutOfRangeException($"Demand value out of range, for tap: {tapNo}.");
            // Picks speed logic 5 or 9 from maxDiscreteSpeeds instead of CurrentSpeedLogic.
            var speedLogic = maxDiscreteSpeeds == MaxDiscreteSpeeds.Five ? 5 : 9;
            var speedMemoryIndexes = SpeedTapDefinition.GetMemorySpeedIndexes(speedLogic, ControlPowerSource, tapNo);
            foreach (var speedMemoryIndex in speedMemoryIndexes)
            {
                UpdateDemandTap(speedMemoryIndex.ToString(), value);
            }
        }

        private void UpdateDemandTap(String tapNo, double value)
        {
            // 2048 would need 256 in the upper byte, so the top value is 2047, i.e. 255 and 7.
            // Convert.ToInt16 rounds first, so 2047.6 also clamps.
            if (Convert.ToInt16(value) >= 2048)
            {
                value = 2047;
            }
            // e.g. 1003 >> 3 = 125 goes to the speed byte.
            var upperbits = Convert.ToInt16(value) >> 3;
            UpdateByteValueAt("_nvSpd" + tapNo, (byte)upperbits);
            // The mask 0xF1 keeps bit 0 and the upper nibble (the off delay), so only bits 1-3 are
            // replaced.
            var cNVDel = GetByteValueAt("_nvDelFlg" + tapNo) & 0xF1;
            var lowerBits = Convert.ToInt16(value) & 0x7;
            // e.g. 1003 & 7 = 3, shifted to 0x06.
            UpdateByteValueAt("_nvDelFlg" + tapNo, (byte)((cNVDel | (lowerBits << 1))));
        }

        public double GetTargetDemandAtDutyCycle(double dutyCycle, double maximumDemand, double turnOffDemand, double maxDutyCycle, double turnOffDutyCycle)
        {
            // A straight line through (turnOffDutyCycle, turnOffDemand) and (maxDutyCycle,
            // maximumDemand); the two duty cycles must differ.
            double slope = (maximumDemand - turnOffDemand) / (maxDutyCycle - turnOffDutyCycle);
            double b = turnOffDemand - slope * turnOffDutyCycle;
            // Example: demand 200 at 10 and 1000 at 100 gives slope 8.889 and b 111.1, so a duty
            // of 55 gives 600.
            return (Math.Round(slope * dutyCycle + b,0));
        }

        public override bool LowSpeedLimitFlag()
        {
            // Always false for this model.
            return false;
        }

        /// <summary>
        /// Writes are ignored for this model.
        /// </summary>
        public override void LowSpeedLimitFlag(bool value)
        {
        }

        public override short OffDelay(MotorTap tapNo)
        {
            var memoryIndexes = SpeedTapDefinition.GetMemorySpeedIndexes(CurrentSpeedLogic, ControlPowerSource, tapNo);
            if (memoryIndexes == null || memoryIndexes.Length == 0)
            {
                return 0;
            }
            var memoryIndex = memoryIndexes[0];

            // Off delay is the upper nibble of _nvDelFlg, 0-15; a tap with no slots reads 0.
            return (short)((Convert.ToInt16(GetByteValueAt("_nvDelFlg" + memoryIndex)) >> 4) & 0x0F);
        }

        public void OffDelay(MotorTap tapNo, short value)
        {
            if (value < 0 || value > 0x0F)
                throw new ArgumentOutOfRangeException("Off Delay value out of range.");

            var offDelayValue = (byte) (value << 4);
            var speedMemoryIndexes = SpeedTapDefinition.GetMemorySpeedIndexes(CurrentSpeedLogic, ControlPowerSource, tapNo);
            foreach (var speedMemoryIndex in speedMemoryIndexes)
            {
                // Keeps the low nibble, which holds the demand's low bits and bit 0.
                UpdateByteValueAt("_nvDelFlg" + speedMemoryIndex, (byte)(offDelayValue | (GetByteValueAt("_nvDelFlg" + speedMemoryIndex) & 0x0F)));
            }
        }

        /// <summary>
        /// Speed logic comes from maxDiscreteSpeeds instead of CurrentSpeedLogic.
        /// </summary>
        public void OffDelay(MotorTap tapNo, short value, MaxDiscreteSpeeds maxDiscreteSpeeds)
        {
            if (value < 0 || value > 0x0F)
                throw new ArgumentOutOfRangeException("Off Delay value out of range.");

            var offDelayValue = (byte)(value << 4);
            var speedLogic = maxDiscreteSpeeds == MaxDiscreteSpeeds.Five ? 5 : 9;
            var speedMemoryIndexes = SpeedTapDefinition.GetMemorySpeedIndexes(speedLogic, ControlPowerSource, tapNo);
            foreach (var speedMemoryIndex in speedMemoryIndexes)
            {
                UpdateByteValueAt("_nvDelFlg" + speedMemoryIndex, (byte)(offDelayValue | (GetByteValueAt("_nvDelFlg" + speedMemoryIndex) & 0x0F)));
            }
        }

        public override short OnDelay(MotorTap tapNo)
        {
            var speedMemoryIndexes = SpeedTapDefinition.GetMemorySpeedIndexes(CurrentSpeedLogic, ControlPowerSource, tapNo);
            if (speedMemoryIndexes == null || speedMemoryIndexes.Length == 0)
            {
                return 0;
            }
            var memoryIndex = speedMemoryIndexes[0];

            // Two slots share one _nvOnDel_ byte: an even slot n uses the low nibble of _nvOnDel_n
            // and an odd slot uses the high nibble of _nvOnDel_(n-1), e.g. slots 2 and 3 both live
            // in _nvOnDel_2.
            return memoryIndex % 2 == 0
                ? (short)(Convert.ToInt16(GetByteValueAt("_nvOnDel_" + memoryIndex)) & 0x0F)
                : (short)(Convert.ToInt16(GetByteValueAt("_nvOnDel_" + (memoryIndex - 1))) >> 4);
        }

        public void OnDelay(MotorTap tapNo, short value)
        {
            if (value < 0 || value > 0x0F)
                throw new ArgumentOutOfRangeException("On Delay value out of range.");

            var speedMemoryIndexes = SpeedTapDefinition.GetMemorySpeedIndexes(CurrentSpeedLogic, ControlPowerSource, tapNo);
            foreach (var speedMemoryIndex in speedMemoryIndexes)
            {
                // The same nibble split as the getter; each branch keeps the partner slot's
                // nibble, e.g. 5 on slot 3 stores 0x5 in the high nibble of _nvOnDel_2.
                if (speedMemoryIndex % 2 == 0)
                {
                    UpdateByteValueAt("_nvOnDel_" + speedMemoryIndex, (byte)(((value & 0x0F) | (GetByteValueAt("_nvOnDel_" + speedMemoryIndex) & 0xF0))));
                }
                else
                {
                    UpdateByteValueAt("_nvOnDel_" + (speedMemoryIndex - 1), (byte)(((value << 4) | (GetByteValueAt("_nvOnDel_" + (speedMemoryIndex - 1)) & 0x0F))));
                }
            }
        }

        public void OnDelay(MotorTap tapNo, short value, MaxDiscreteSpeeds maxDiscreteSpeeds)
        {
            if (value < 0 || value > 0x0F)
                throw new ArgumentOutOfRangeException("On Delay value out of range.");

            // Speed logic comes from maxDiscreteSpeeds instead of CurrentSpeedLogic.
            var speedLogic = maxDiscreteSpeeds == MaxDiscreteSpeeds.Five ? 5 : 9;
            var speedMemoryIndexes = SpeedTapDefinition.GetMemorySpeedIndexes(speedLogic, ControlPowerSource, tapNo);
            foreach (var speedMemoryIndex in speedMemoryIndexes)
            {
                if (speedMemoryIndex % 2 == 0)
                {
                    UpdateByteValueAt("_nvOnDel_" + speedMemoryIndex, (byte)(((value & 0x0F) | (GetByteValueAt("_nvOnDel_" + speedMemoryIndex) & 0xF0))));
                }
                else
                {
                    UpdateByteValueAt("_nvOnDel_" + (speedMemoryIndex - 1), (byte)(((value << 4) | (GetByteValueAt("_nvOnDel_" + (speedMemoryIndex - 1)) & 0x0F))));
                }
            }
        }

        public override int DelaySecondsToSetting(short seconds)
        {
            // Scales seconds by MaxOffDelay and then buckets the result into a 4-bit setting, e.g.
            // an inBits of 30 falls above 21 and gives 7; 0 seconds gives 0.
            var inBits = seconds * 4 / (MaxOffDelay * 0.1);

            if (inBits > 204)
                return 15;
            if (inBits > 203)
                return 14;
            if (inBits > 144)
                return 13;
            if (inBits > 107)
                return 12;
            if (inBits > 63)
                return 11;
            if (inBits > 47)
                return 10;
            if (inBits > 41)
                return 9;
            if (inBits > 31)
                return 8;
            if (inBits > 21)
                return 7;
            if (inBits > 15)
                return 6;
            if (inBits > 12)
                return 5;
            if (inBits > 10)
                return 4;
            if (inBits > 8)
                return 3;
            if (inBits > 5)
                return 2;
            if (inBits > 0)
                return 1;
            return 0;
        }

        public override SlewRate SlewOff(MotorTap tapNo)
        {
            var speedMemoryIndexes = SpeedTapDefinition.GetMemorySpeedIndexes(CurrentSpeedLogic, ControlPowerSource, tapNo);
            if (speedMemoryIndexes == null || speedMemoryIndexes.Length == 0)
            {
                return SlewRate.SlewRate0Seconds;
            }
            var memoryIndex = speedMemoryIndexes[0];

            // The off slew rate is the low nibble of _nvSr; a tap with no slots reads as
            // SlewRate0Seconds.
            return (SlewRate)(Convert.ToInt16(GetByteValueAt("_nvSr" + memoryIndex)) & 0x0F);
        }

        public void SlewOff(MotorTap tapNo, int value)
        {
            if ((byte)value < 0 || (byte)value > 0x0F)
                throw new ArgumentOutOfRangeException("Slew Rate value out of range.");

            byte slewRate = Convert.ToByte(value);

            var speedMemoryIndexes = SpeedTapDefinition.GetMemorySpeedIndexes(CurrentSpeedLogic, ControlPowerSource, tapNo);
            foreach (var speedMemoryIndex in speedMemoryIndexes)
            {
                // Keeps the upper nibble, which holds the on slew rate.
                UpdateByteValueAt("_nvSr" + speedMemoryIndex, (byte)((slewRate | (GetByteValueAt("_nvSr" + speedMemoryIndex) & 0xF0))));
            }
        }

        public void SlewOff(MotorTap tapNo, short value, MaxDiscreteSpeeds maxDiscreteSpeeds)
        {
            if (value < 0 || (byte)value > 0x0F)
                throw new ArgumentOutOfRangeException("Slew Rate value out of range.");

            byte slewRate = Convert.ToByte(value);
            // Speed logic comes from maxDiscreteSpeeds instead of CurrentSpeedLogic.
            var speedLogic = maxDiscreteSpeeds == MaxDiscreteSpeeds.Five ? 5 : 9;
            var speedMemoryIndexes = SpeedTapDefinition.GetMemorySpeedIndexes(speedLogic, ControlPowerSource, tapNo);
            foreach (var speedMemoryIndex in speedMemoryIndexes)
            {
                UpdateByteValueAt("_nvSr" + speedMemoryIndex, (byte)((slewRate | (GetByteValueAt("_nvSr" + speedMemoryIndex) & 0xF0))));
            }
        }

        public override SlewRate SlewOn(MotorTap tapNo)
        {
            var speedMemoryIndexes = SpeedTapDefinition.GetMemorySpeedIndexes(CurrentSpeedLogic, ControlPowerSource, tapNo);
            if (speedMemoryIndexes == null || speedMemoryIndexes.Length == 0)
            {
                return SlewRate.SlewRate0Seconds;
            }
            var memoryIndex = speedMemoryIndexes[0];

            // The on slew rate is the upper nibble of the same _nvSr byte.
            return (SlewRate)((Convert.ToInt16(GetByteValueAt("_nvSr" + memoryIndex)) >> 4) & 0x0F);
        }

        public void SlewOn(MotorTap tapNo, int value)
        {
            if ((byte)value < 0 || (byte)value > 0x0F)
                throw new ArgumentOutOfRangeException("Slew Rate value out of range.");

            // Moves the 4-bit setting into the upper nibble; the write keeps the low nibble (the
            // off rate).
            var slewRate = (byte)((Convert.ToByte(value) << 4) &0xFF);

            var speedMemoryIndexes = SpeedTapDefinition.GetMemorySpeedIndexes(CurrentSpeedLogic, ControlPowerSource, tapNo);
            foreach (var speedMemoryIndex in speedMemoryIndexes)
            {
                UpdateByteValueAt("_nvSr" + speedMemoryIndex, (byte)(slewRate | (GetByteValueAt("_nvSr" + speedMemoryIndex) & 0x0F)));
            }
        }

        public void SlewOn(MotorTap tapNo, short value, MaxDiscreteSpeeds maxDiscreteSpeeds)
        {
            if (value < 0 || (byte)value > 0x0F)
                throw new ArgumentOutOfRangeException("Slew Rate value out of range.");

            // Speed logic below comes from maxDiscreteSpeeds.
            var slewRate = (byte)(value << 4);
            var speedLogic = maxDiscreteSpeeds == MaxDiscreteSpeeds.Five ? 5 : 9;
            var speedMemoryIndexes = SpeedTapDefinition.GetMemorySpeedIndexes(speedLogic, ControlPowerSource, tapNo);
            foreach (var speedMemoryIndex in speedMemoryIndexes)
            {
                UpdateByteValueAt("_nvSr" + speedMemoryIndex, (byte)(slewRate | (GetByteValueAt("_nvSr" + speedMemoryIndex) & 0x0F)));
            }
        }

        public int SlewRateSettingToSeconds(int setting)
        {
            // setting must be 0-15; any other index throws IndexOutOfRangeException from the
            // array.
            double rc = _arrSlewRateStep[setting];
            // e.g. setting 2: 7667.595/37/8 = 25.9, rounded to 26 s.
            return (int)Math.Round((7667.595 / rc / 8.0));
        }

        public override int SlewRateSecondsToSetting(short seconds)
        {
            // Roughly inverts SlewRateSettingToSeconds: 26 s gives 36.9, which falls under 37 and
            // over 27, so setting 2. Zero seconds gives infinity and setting 0.
            var inIncrementsOf = Math.Round((7667.595 / seconds / 8.0), 1);

            // Thresholds run downward, so long times (small quotients) give high settings, e.g.
            // 192 s gives 5.0 and setting 15.
            if (inIncrementsOf > 74)
                return 0;
            if (inIncrementsOf > 37)
                return 1;
            if (inIncrementsOf > 27)
                return 2;
            if (inIncrementsOf > 21)
                return 3;
            if (inIncrementsOf > 19)
                return 4;
            if (inIncrementsOf > 16)
                return 5;
            if (inIncrementsOf > 14)
                return 6;
            if (inIncrementsOf > 12)
                return 7;
            if (inIncrementsOf > 11)
                return 8;
            if (inIncrementsOf > 10)
                return 9;
            if (inIncrementsOf > 9)
                return 10;
            if (inIncrementsOf > 8)
                return 11;
            if (inIncrementsOf > 7)
                return 12;
            if (inIncrementsOf > 6)
                return 13;
            if (inIncrementsOf > 5)
                return 14;
            if (inIncrementsOf <= 5)
                return 15;

            return 0;
        }

        public override string RptSlewOn(MotorTap tapNo, UserMemory userMemory)
        {
            // Only Voltage10Tap taps are converted; other states fall through to the default
            // label.
            switch (TapActive(tapNo))
            {
                case TapState.Voltage10Tap:
                    byte index = (byte)SlewOn(tapNo);
                    // The stored setting is turned into seconds and then bucketed into fixed
                    // labels, e.g. setting 1 gives 13 s and the label "13", setting 15 gives 192 s
                    // and "192".
                    int seconds = SlewRateSettingToSeconds(index);

                    if (seconds > 160)
                        return "192";
                    if (seconds > 137)
                        return "160";
                    if (seconds > 120)
                        return "137";
                    if (seconds > 107)
                        return "120";
                    if (seconds > 96)
                        return "107";
                    if (seconds > 88)
                        return "96";
                    if (seconds > 80)
                        return "87";
                    if (seconds > 69)
                        return "80";
                    if (seconds > 60)
                        return "69";
                    if (seconds > 54)
                        return "60";
                    if (seconds > 47)
                        return "53";
                    if (seconds > 36)
                        return "46";
                    if (seconds > 26)
                        return "36";
                    if (seconds > 14)
                        return "26";
                    if (seconds <= 4)
                        return "4";
                    return "13";
                case TapState.Voltage24Tap:
                    switch (tapNo)
                    {
                        case MotorTap.Tap4:
                            return "Output";
                        case MotorTap.Tap5:
                            return "+12v";
                    }
                    break;
            }
            // Default label for taps that are not reported as Voltage10Tap.
            return "4";
        }

        public override string RptSlewOff(MotorTap tapNo, UserMemory userMemory)
        {
            switch (TapActive(tapNo))
            {
                case TapState.Voltage10Tap:
                    var index = (byte)SlewOff(tapNo);
                    // Same conversion and labels as RptSlewOn, applied to the off rate.
                    int seconds = SlewRateSettingToSeconds(index);

                    if (seconds > 160)
                        return "192";
                    if (seconds > 137)
                        return "160";
                    if (seconds > 120)
                        return "137";
                    if (seconds > 107)
                        return "120";
                    if (seconds > 96)
                        return "107";
                    if (seconds > 88)
                        return "96";
                    if (seconds > 80)
                        return "87";
                    if (seconds > 69)
                        return "80";
                    if (seconds > 60)
                        return "69";
                    if (seconds > 54)
                        return "60";
                    if (seconds > 47)
                        return "53";
                    if (seconds > 36)
                        return "46";
                    if (seconds > 26)
                        return "36";
                    if (seconds > 14)
                        return "26";
                    if (seconds <= 4)
                        return "4";
                    return "13";
                case TapState.Voltage24Tap:
                    switch (tapNo)
                    {
                        case MotorTap.Tap4:
                            return "Output";
                        case MotorTap.Tap5:
                            return "+12v";
                    }
                    break;
            }
            // The default label here is "3.4", unlike the "4" of RptSlewOn.
            return "3.4";
        }

        public short TapRotationDirection(MotorTap tapNo)
        {
            var memoryIndexes = SpeedTapDefinition.GetMemorySpeedIndexes(CurrentSpeedLogic, ControlPowerSource, tapNo);
            if (memoryIndexes == null || memoryIndexes.Length == 0)
            {
                return 0;
            }
            var memoryIndex = memoryIndexes[0];
            // Returns bit 0 of the first slot's _nvDelFlg byte, or 0 when the tap has no slots.
            return (short)(Convert.ToInt16(GetByteValueAt("_nvDelFlg" + memoryIndex)) & 0x01);
        }

        public override bool Checksums_OK()
        {
            // Short-circuits, so checks after the first failing checksum are not run.
            return Checksum0_OK() &&
                   Checksum1_OK() &&
                   Checksum2_OK() &&
                   Checksum3_OK() &&
                   MemoryContentsAreValid;
        }

        public override void RecalculateStoredChecksums()
        {
            // Recomputes each checksum from the current contents and stores it, in order 0 to 3.
            StoredChecksum0 = CalculatedChecksum0();
            StoredChecksum1 = CalculatedChecksum1();
            StoredChecksum2 = CalculatedChecksum2();
            StoredChecksum3 = CalculatedChecksum3();
        }

        public override void SetControlVoltage(ControlVoltage value)
        {
            // Bit 7 of _nvFlg1 is set for high and cleared for low voltage; other values leave it
            // unchanged.
            switch (value)
            {
                case ControlVoltage.LowVoltage:
                    UpdateByteValueAt("_nvFlg1", (byte)(GetByteValueAt("_nvFlg1") & ~0x80));
                    break;
                case ControlVoltage.HighVoltage:
                    UpdateByteValueAt("_nvFlg1", (byte)(GetByteValueAt("_nvFlg1") | 0x80));
                    break;
            }
        }

        public double ConvertDemand(double value, UnitsType fromUnits, UnitsType toUnits)
        {
            if (toUnits == fromUnits)
                return value;

            // Converts through a base unit: e.g. with 84 full-output torque, 50 percent gives 42,
            // which RPM then passes through unchanged.
            var demandRpm = ConvertDemandToBaseUnits((float)value, fromUnits);
            return ConvertDemandFromBaseUnits(demandRpm, toUnits);
        }

        private double ConvertDemandFromBaseUnits(double value, UnitsType toUnits)
        {
            switch (toUnits)
            {
                case UnitsType.Percent:
                    // e.g. 42 with 84 full-output torque gives 50.
                    return (value * 100) / GetFullOutputTorque();
                case UnitsType.NumericUnits:
                case UnitsType.FractionalDemand:
                case UnitsType.RPM:
                    return value;
                case UnitsType.CFM:
                    // As a target, CFM is supported in OnBoardPID and MCAD; any other regulation
                    // mode throws.
                    switch (RegMode)
                    {
                        case RegulationMode.OnBoardPID://RPM
                            return value / 11.801f;
                        case RegulationMode.MCAD:
                            return value * 1.699f;
                        default:
                            throw new NotSupportedException("Regulation Mode is not supported");
                    }
                default:
                    throw new NotSupportedException("Cannot convert from the requested unit of measure");
            }
        }

        private float ConvertDemandToBaseUnits(float value, UnitsType fromUnits)
        {
            switch (fromUnits)
            {
                case UnitsType.Percent:
                    return value * (float)GetFullOutputTorque() / 100;
                case UnitsType.NumericUnits:
                case UnitsType.FractionalDemand:
                case UnitsType.RPM:
                    return value;
                case UnitsType.CFM:
                    // As a source, CFM is accepted only under OnBoardPID, e.g. 100 gives 1180.1.
                    if (RegMode == RegulationMode.OnBoardPID)
                        return value * 11.801f;
                    else
                        throw new NotSupportedException("Regulation Mode is not supported");
                default:
                    throw new NotSupportedException("Cannot convert from the requested unit of measure");
            }
        }

        public double MultAuxOutBlink
        {
            get
            {
                // Reading writes 0x01 when the stored byte is zero, so a get can change memory and
                // its checksums.
                if (GetByteValueAt("_nvCfmScl") == 0x00)
                {
                    UpdateByteValueAt("_nvCfmScl", 0x01);
                }
                // e.g. non-MCAD with 84 full-output torque: the factor is 255/84 = 3.036, so a
                // byte of 10 gives 2560/30.36 = 84.3.
                return CalcMultAuxOutBlink(GetByteValueAt("_nvCfmScl"));
            }
            set
            {
                // Zero is stored as a raw 0 byte rather than through the formula.
                if (value == 0)
                    UpdateByteValueAt("_nvCfmScl", 0x00);
                else
                {
                    // k/x is its own inverse, so the same formula converts a multiplier back to a
                    // byte: 84.3 gives 10 again.
                    var calc = CalcMultAuxOutBlink(value);
                    // Results above 0xFF are not written, and the stored byte keeps its previous
                    // value.
                    if (calc <= 0xFF)
                    {
                        try
                        {
                            UpdateByteValueAt("_nvCfmScl", Convert.ToByte(Math.Round(calc)));
                        }
                        catch (Exception e)
                        {
                            // Convert.ToByte failures, e.g. a negative result, are rethrown with
                            // the original message appended.
                            throw new Exception("Problem setting CFM Scale:" + Environment.NewLine + e.Message);
                        }
                    }
                }
            }
        }

        public double CalcMultAuxOutBlink(double value)
        {
            // 0x0A00 (2560) divided by the value times DemandConvFactor.
            return 0x0A00 / (value * DemandConvFactor);
        }

        private double DemandConvFactor
        {
            get
            {
                // MCAD scales against AirflowDemandMax (e.g. 2550 gives 0.1) and other modes
                // against full-output torque.
                if (RegMode == RegulationMode.MCAD)
                    return 0xFF / (double)AirflowDemandMax;
                else
                    return 0xFF / GetFullOutputTorque();
            }
        }

        public short AirflowDemandMax
        {
            // The 16-bit word at _nvMaxCFM, cast to short.
            get { return (short)GetWordValueAt("_nvMaxCFM"); }
            set { UpdateWordValueAt("_nvMaxCFM", value); }
        }
    }
}
