/*
 * Holds an EonC motor's stored settings image and exposes it as typed properties, tap operations
 * and unit conversions. The constructor picks the user and secondary memory maps, then either
 * builds a default image or copies a supplied one into M_VEE. After that, every member reads or
 * writes named locations through GetByteValueAt/UpdateByteValueAt or their word forms. Many of
 * these are read-modify-write operations on shared flag bytes such as _nvFlg1 and _nvVspFlgs, so
 * setters that touch the same byte affect each other. Demand conversions pass through a base unit
 * chosen by RegMode, scaled by full-output values looked up from Horsepower.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.IO;
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Motors.EonC.Infrastructure.Helpers;
using System.Linq;

namespace DorsaTra.Motors.EonC.Infrastructure.Models.MotorMemory
{
    /// <summary>
    /// EonC specialization of UserMemory. Base-class members this motor does not support throw
    /// NotSupportedException, and those calls are grouped at the end of the class.
    /// </summary>
    public class UserMemoryEonC : UserMemory
    {
        private const string DELAY_PREFFIX = "_nvDelFlg";
        private const string SPEED_PREFFIX = "_nvSpd";

        /// <summary>
        /// Returned by DemandScaleFactor. At 1 it leaves DemandInSpeedUnits results unscaled.
        /// </summary>
        private const short BSCALE_FACTOR = 1;

        /// <summary>
        /// Passing null sends construction down the InitDefaults branch, so a parameterless
        /// instance starts from a default image rather than an empty one.
        /// </summary>
        public UserMemoryEonC() : this(null)
        {
        }

        /// <summary>
        /// Sixteen slopes in steps of 4, so entry n holds 4 * n, from 0 up to 60.
        /// </summary>
        public readonly Int16[] HiLimRateSlopes = new Int16[16] { 0, 4, 8, 12, 16, 20, 24, 28, 32, 36, 40, 44, 48, 52, 56, 60 };

        /// <summary>
        /// New instances expect the 3.3 V control input level unless a caller assigns another
        /// level.
        /// </summary>
        public override ControlVoltageLevel ProgramExpectedInputVoltage { get; set; } = ControlVoltageLevel.V_3_3;

        /// <summary>
        /// A null or empty array builds a default image. Any other array is taken as a previously
        /// saved image.
        /// </summary>
        public UserMemoryEonC(Byte[] memoryData)
        {
            MotorProductType = ProductTypes.EonC;
            MemoryMapType = Constants.MOTOR_TYPE_MEMORY_MAP_TYPE;

            // Both maps are assigned before the image is filled or copied below.
            Map = MemoryMapHelper.GetUserMemoryMap();
            SecondaryUserMemory = new SecondaryUserMemoryEonC(MemoryMapHelper.GetSecondaryMemoryMap(), SecondaryMemoryReadType.Production);

            // Array.Copy starts at index 0 of both arrays and throws ArgumentException if M_VEE is
            // shorter than memoryData. A shorter memoryData overwrites only the leading bytes.
            if (memoryData == null || memoryData.Length == 0) //creating a new motor
                InitDefaults();
            else //loading from a file
                Array.Copy(memoryData, M_VEE, memoryData.Length);

            // Set only after the image is in place, whichever branch ran.
            GuidAutoUpdateAllowed = true;
        }

        /// <summary>
        /// Hides the base property with a typed view. The `as` cast yields null if the base holds
        /// some other secondary memory type.
        /// </summary>
        public new SecondaryUserMemoryEonC SecondaryUserMemory { get { return base.SecondaryUserMemory as SecondaryUserMemoryEonC; } set { base.SecondaryUserMemory = value; } }

        /// <summary>
        /// Bit 1 of _nvFlg5 selects the range, and the setter preserves the other bits.
        /// DemandSpeedFactor reads the same bit: High gives 22, Low gives 44.
        /// </summary>
        public SpeedRange SpeedRange
        {
            get { return (GetByteValueAt("_nvFlg5") & 0x2) > 0 ? SpeedRange.High : SpeedRange.Low; }
            set
            {
                if (value == SpeedRange.High)
                    UpdateByteValueAt("_nvFlg5", (Byte)(GetByteValueAt("_nvFlg5") | (byte)0x2));
                else
                    UpdateByteValueAt("_nvFlg5", (Byte)(GetByteValueAt("_nvFlg5") & ~((byte)0x2)));
            }
        }

        /// <summary>
        /// Only the upper bound is clamped to 255 before the byte cast, so 300 is stored as 255.
        /// GetFeedbackConstant/SetFeedbackConstant use this same tag but throw instead of clamping.
        /// </summary>
        public Int16 FeedbackCoeffP
        {
            get { return GetByteValueAt("_nvFbkKp"); }
            set { UpdateByteValueAt("_nvFbkKp", (Byte)Math.Min((Int16)0xFF, value)); }
        }

        /// <summary>
        /// Same clamp-to-255 byte storage as FeedbackCoeffP, on the integral tag.
        /// </summary>
        public Int16 FeedbackCoeffI
        {
            get { return GetByteValueAt("_nvFbkKi"); }
            set { UpdateByteValueAt("_nvFbkKi", (Byte)Math.Min((Int16)0xFF, value)); }
        }

        /// <summary>
        /// Same clamp-to-255 byte storage as FeedbackCoeffP, on the derivative tag.
        /// </summary>
        public Int16 FeedbackCoeffD
        {
            get { return GetByteValueAt("_nvFbkKd"); }
            set { UpdateByteValueAt("_nvFbkKd", (Byte)Math.Min((Int16)0xFF, value)); }
        }

        /// <summary>
        /// The getter reads only the demand byte. The setter also keeps bit 0 of _nvMFlg1 in step
        /// with whether the demand is nonzero.
        /// </summary>
        public Int16 RescueModeDemand
        {
            get { return GetByteValueAt("_nvDefDmnd"); }
            set
            {
                // The flag is decided from the full Int16 before the byte cast. A value of 256
                // therefore sets the flag but stores a demand byte of 0.
                if (value == 0)
                    UpdateByteValueAt("_nvMFlg1", (Byte)(GetByteValueAt("_nvMFlg1") & (~0x01)));
                else
                    UpdateByteValueAt("_nvMFlg1", (Byte)(GetByteValueAt("_nvMFlg1") | 0x01));

                UpdateByteValueAt("_nvDefDmnd", (Byte)value);
            }
        }

        /// <summary>
        /// Inversion is derived, not stored: it is true whenever VspMin exceeds VspMax. Equal
        /// values read as not inverted.
        /// </summary>
        public bool InvertedPWM
        {
            get { return VspMin > VspMax; }
            set
            {
                // Swaps only when the current order disagrees with the requested one, so repeating
                // the same assignment changes nothing.
                if (((value == true) && (VspMin < VspMax)) || ((value == false) && (VspMin > VspMax)))
                {
                    Byte tempPWM = VspMin;
                    VspMin = VspMax;
                    VspMax = tempPWM;
                }
            }
        }

        /// <summary>
        /// Bit 2 of _nvVspFlgs holds this option.
        /// </summary>
        public bool MotorOffAtZeroDC
        {
            get { return (GetByteValueAt("_nvVspFlgs") & Convert.ToByte(4)) == 4; }
            set
            {
                if (value)
                {
                    // Enabling first clears bit 5 along with bit 2, so the two options are never
                    // left set together by this setter. Disabling touches only bit 2.
                    UpdateByteValueAt("_nvVspFlgs", (Byte)(GetByteValueAt("_nvVspFlgs") & ~((0x01 << 5) | (0x01 << 2))));//Clear all 
                    UpdateByteValueAt("_nvVspFlgs", (Byte)(GetByteValueAt("_nvVspFlgs") | (0x01 << 2)));//Set the MotorOffAtZeroDC Bit
                }
                else
                {
                    UpdateByteValueAt("_nvVspFlgs", (Byte)(GetByteValueAt("_nvVspFlgs") & ~((0x01) << 2)));//Clear MotorOffAtZeroDC Bit
                }
            }
        }

        /// <summary>
        /// Builds a straight line through (turnOffDutyCycle, turnOffDemand) and (maxDutyCycle,
        /// maximumDemand) and evaluates it at dutyCycle. Example: points (10, 20) and (90, 100)
        /// give slope 1 and intercept 10, so a duty cycle of 50 returns 60. Equal duty cycles
        /// divide by zero, which in double arithmetic gives an infinite or NaN result rather than
        /// an exception.
        /// </summary>
        public double GetTargetDemandAtDutyCycle(double dutyCycle, double maximumDemand, double turnOffDemand, double maxDutyCycle, double turnOffDutyCycle)
        {
            double Slope = (maximumDemand - turnOffDemand) / (maxDutyCycle - turnOffDutyCycle);
            double YIntercept = turnOffDemand - Slope * turnOffDutyCycle;
            return Math.Round(Slope * dutyCycle + YIntercept, 0);
        }

        #region Abstracts

        /// <summary>
        /// These get-only auto-properties have no initializer and the constructors never assign
        /// them, so they always return 0, or null for RptHorsepower.
        /// </summary>
        public override Int16 ProductionCopyABytesToReadWrite { get; }

        public override Byte ProductionCopyABytesToReadWriteLow { get; }

        public override Byte ProductionCopyABytesToReadWriteHigh { get; }
        public override Byte ProductionCopyBBytesToReadWriteLow { get; }
        public override Byte ProductionCopyBBytesToReadWriteHigh { get; }
        public override Byte ProductionCopyAStartingOffsetLow { get; }
        public override Byte ProductionCopyAStartingOffsetHigh { get; }
        public override Int16 ProductionCopyBBytesToReadWrite { get; }
        public override Byte ProductionCopyBStartingOffsetLow { get; }
        public override Byte ProductionCopyBStartingOffsetHigh { get; }
        public override String RptHorsepower { get; }

        /// <summary>
        /// In Speed mode this computes rpm * 22 / 2^(DemandSpeedExponent - 3). With exponent 3,
        /// 1000 rpm gives 22000; with exponent 6 it gives 2750. Convert.ToInt16 rounds half to even
        /// and throws OverflowException above 32767. In any other mode the argument is treated as a
        /// torque and passed to TorqueAsByte.
        /// </summary>
        public override short SpeedInByte(int speedInRPM)
        {
            return RegMode == RegulationMode.Speed ? Convert.ToInt16((speedInRPM * 22) / Math.Pow(2, DemandSpeedExponent - 3)) : TorqueAsByte(speedInRPM);
        }

        /// <summary>
        /// Computes round(rpm * spdFactor / 2^DemandSpeedExponent). Example: exponent 7, factor 22
        /// and 1000 rpm give 22000 / 128 = 171.875, which rounds to 172.
        /// </summary>
        public override short SpeedInByte(int speedInRPM, short spdFactor)
        {
            return Convert.ToInt16(Math.Round((speedInRPM * spdFactor) / (Math.Pow(2, DemandSpeedExponent))));
        }

        /// <summary>
        /// Inverse of the single-argument SpeedInByte, using the fixed factor 22 and the exponent
        /// reduced by 3.
        /// </summary>
        public override int SpeedInRPM(short speed)
        {
            return Convert.ToInt32((speed * Math.Pow(2, DemandSpeedExponent - 3)) / 22);
        }

        /// <summary>
        /// Inverse of the two-argument SpeedInByte. Continuing its example, 172 * 128 / 22 =
        /// 1000.7, which rounds to 1001 rpm. A speedFactor of 0 makes the quotient infinite or NaN,
        /// and Convert.ToInt32 then throws OverflowException.
        /// </summary>
        public override int SpeedInRPM(short speed, short speedFactor)
        {
            return Convert.ToInt32((speed * Math.Pow(2, DemandSpeedExponent)) / speedFactor);
        }

        /// <summary>
        /// Percent units map 0–100 onto 0–255, so 50 gives 127.5, which rounds to 128. Other units
        /// scale against GetFullOutputTorque: with a full torque of 80, a torque of 40 also gives
        /// 128.
        /// </summary>
        public override short TorqueAsByte(double torque)
        {
            return DemandUnits == UnitsType.Percent ? (short)(Math.Round((torque / 100.0) * 255.0)) : (short)(Math.Round((torque / GetFullOutputTorque()) * 255.0));
        }

        public override short UserMemoryPassMarksBytesToReadWrite { get; }
        public override Byte UserMemoryPassMarksStartingOffsetHigh { get; }

        /// <summary>
        /// The getter checks the mode flags in a fixed order (PWM, Discrete, SerialInput) and
        /// returns the first one set. The PWMMode and DiscreteMode getters test opposite states of
        /// bits 0 and 1 of _nvFlg1, so those two cannot both read true.
        /// </summary>
        public override OperatingMode OpMode
        {
            get
            {
                if (PWMMode)
                    return OperatingMode.PWM;
                else if (DiscreteMode)
                    return OperatingMode.Discrete;
                else if (SerialInputMode)
                    return OperatingMode.SerialInput;
                else
                    return OperatingMode.Undefined;
            }
            // Each named mode sets only its own flag. The PWM and Discrete setters first clear
            // bits 0–2 of _nvFlg1 and bit 0 of _nvFlg2, which is how selecting one displaces the
            // other. Any other value clears all five mode flags.
            set
            {
                switch (value)
                {
                    case OperatingMode.PWM:
                        PWMMode = true;
                        break;
                    case OperatingMode.Discrete:
                        DiscreteMode = true;
                        break;
                    case OperatingMode.SerialInput:
                        SerialInputMode = true;
                        break;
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
            // The test `x == (x | 0x02)` holds exactly when bit 1 is already set. Discrete
            // therefore means bit 1 set and bit 0 clear in _nvFlg1.
            get { return (GetByteValueAt("_nvFlg1") == (GetByteValueAt("_nvFlg1") | Convert.ToByte(0x02))) && (GetByteValueAt("_nvFlg1") != (GetByteValueAt("_nvFlg1") | Convert.ToByte(0x01))); }
            set
            {
                // Clears the shared mode bits before setting bit 1, so a previously selected PWM
                // mode is dropped. Assigning false clears only bit 1 and leaves the other bits as
                // they were.
                if (value)//DiscreteMode
                {
                    UpdateByteValueAt("_nvFlg1", (Byte)(GetByteValueAt("_nvFlg1") & ~(0x07)));
                    UpdateByteValueAt("_nvFlg2", (Byte)(GetByteValueAt("_nvFlg2") & ~(0x01)));

                    UpdateByteValueAt("_nvFlg1", (Byte)(GetByteValueAt("_nvFlg1") | 0x02));//Selects Discrete as the default mode
                }
                else//PWM_Active
                {
                    UpdateByteValueAt("_nvFlg1", (Byte)(GetByteValueAt("_nvFlg1") & ~(0x02)));
                }
            }
        }

        protected override Boolean PWMMode
        {
            // PWM means bit 0 set and bit 1 clear in _nvFlg1, the mirror of the DiscreteMode test.
            get { return ((GetByteValueAt("_nvFlg1") & Convert.ToByte(0x01)) == 0x01) && ((GetByteValueAt("_nvFlg1") & Convert.ToByte(0x02)) == 0); }
            set
            {
                // Same clear-then-set sequence as DiscreteMode, ending with bit 0. Assigning false
                // clears only bit 0.
                if (value)//PWMMode
                {
                    UpdateByteValueAt("_nvFlg1", (Byte)(GetByteValueAt("_nvFlg1") & ~(0x07)));
                    UpdateByteValueAt("_nvFlg2", (Byte)(GetByteValueAt("_nvFlg2") & ~(0x01)));

                    UpdateByteValueAt("_nvFlg1", (Byte)(GetByteValueAt("_nvFlg1") | 0x01));//Selects PWM as the default mode
                }
                else//Discrete_Active
                {
                    UpdateByteValueAt("_nvFlg1", (Byte)(GetByteValueAt("_nvFlg1") & ~(0x01)));
                }
            }

        }

        #region Tap Configuration

        /// <summary>
        /// The off rate lives in the low nibble of the tap's _nvSr byte, and the high nibble is
        /// kept. The rate's numeric value is masked to 4 bits, so a rate of 0x13 stores 3. Taps 4–9
        /// map to _nvSr6–_nvSr11. Tap values outside 1–9 write nothing.
        /// </summary>
        public override void SlewOff(MotorTap tapNo, SlewRate value)
        {
            var count = (Byte)(Convert.ToByte(value) & 0x0F);
            var mask = 0xF0;

            switch (tapNo)
            {
                case MotorTap.Tap1:
                    UpdateByteValueAt("_nvSr0", (Byte)((GetByteValueAt("_nvSr0") & mask) | count));
                    break;
                case MotorTap.Tap2:
                    UpdateByteValueAt("_nvSr1", (Byte)((GetByteValueAt("_nvSr1") & mask) | count));
                    break;
                case MotorTap.Tap3:
                    UpdateByteValueAt("_nvSr2", (Byte)((GetByteValueAt("_nvSr2") & mask) | count));
                    break;
                case MotorTap.Tap4:
                    UpdateByteValueAt("_nvSr6", (Byte)((GetByteValueAt("_nvSr6") & mask) | count));
                    break;
                case MotorTap.Tap5:
                    UpdateByteValueAt("_nvSr7", (Byte)((GetByteValueAt("_nvSr7") & mask) | count));
                    break;
                case MotorTap.Tap6:
                    UpdateByteValueAt("_nvSr8", (Byte)((GetByteValueAt("_nvSr8") & mask) | count));
                    break;
                case MotorTap.Tap7:
                    UpdateByteValueAt("_nvSr9", (Byte)((GetByteValueAt("_nvSr9") & mask) | count));
                    break;
                case MotorTap.Tap8:
                    UpdateByteValueAt("_nvSr10", (Byte)((GetByteValueAt("_nvSr10") & mask) | count));
                    break;
                case MotorTap.Tap9:
                    UpdateByteValueAt("_nvSr11", (Byte)((GetByteValueAt("_nvSr11") & mask) | count));
                    break;
            }
        }

        /// <summary>
        /// The on rate lives in the high nibble of the same _nvSr bytes used by SlewOff, and the
        /// low nibble is kept. A rate of 3 becomes 0x30; bits shifted past bit 7 are dropped by the
        /// byte cast.
        /// </summary>
        public override void SlewOn(MotorTap tapNo, SlewRate value)
        {
            Byte count = (Byte)(Convert.ToByte(value) << 4); //Starting at bit 4 of 8
            var mask = 0x0F;

            switch (tapNo)
            {
                case MotorTap.Tap1:
                    UpdateByteValueAt("_nvSr0", (Byte)((GetByteValueAt("_nvSr0") & mask) | count));
                    break;
                case MotorTap.Tap2:
                    UpdateByteValueAt("_nvSr1", (Byte)((GetByteValueAt("_nvSr1") & mask) | count));
                    break;
                case MotorTap.Tap3:
                    UpdateByteValueAt("_nvSr2", (Byte)((GetByteValueAt("_nvSr2") & mask) | count));
                    break;
                case MotorTap.Tap4:
                    UpdateByteValueAt("_nvSr6", (Byte)((GetByteValueAt("_nvSr6") & mask) | count));
                    break;
                case MotorTap.Tap5:
                    UpdateByteValueAt("_nvSr7", (Byte)((GetByteValueAt("_nvSr7") & mask) | count));
                    break;
                case MotorTap.Tap6:
                    UpdateByteValueAt("_nvSr8", (Byte)((GetByteValueAt("_nvSr8") & mask) | count));
                    break;
                case MotorTap.Tap7:
                    UpdateByteValueAt("_nvSr9", (Byte)((GetByteValueAt("_nvSr9") & mask) | count));
                    break;
                case MotorTap.Tap8:
                    UpdateByteValueAt("_nvSr10", (Byte)((GetByteValueAt("_nvSr10") & mask) | count));
                    break;
                case MotorTap.Tap9:
                    UpdateByteValueAt("_nvSr11", (Byte)((GetByteValueAt("_nvSr11") & mask) | count));
                    break;
            }
        }

        /// <summary>
        /// Always reports Off, whatever tap or count is passed.
        /// </summary>
        public override TapState TapActive(MotorTap tapNo, int numTaps = 0)
        {
            return TapState.Off;
        }

        #endregion

        #endregion

        /// <summary>
        /// Only checksums 0, 1 and 2 take part, and &amp;&amp; stops computing at the first
        /// failure.
        /// </summary>
        public override Boolean Checksums_OK()
        {
            return (Checksum0_OK() && Checksum1_OK() && Checksum2_OK());
        }

        /// <summary>
        /// Recomputes all four stored checksums, including checksum 3, from the current image. Call
        /// it after edits so that Checksums_OK passes.
        /// </summary>
        public override void RecalculateStoredChecksums()
        {
            StoredChecksum0 = CalculatedChecksum0();
            StoredChecksum1 = CalculatedChecksum1();
            StoredChecksum2 = CalculatedChecksum2();
            StoredChecksum3 = CalculatedChecksum3();
        }

        /// <summary>
        /// Integer arithmetic that truncates: 2047 maps to 1400, and 1023 gives 1432200 / 2047 =
        /// 699.
        /// </summary>
        public override int SpeedInRpm(int speed)
        {
            return (int)(speed * 1400 / 2047);
        }

        /// <summary>
        /// Returns a code rather than a tap count. The highest populated speed slot wins, so a
        /// nonzero _nvSpd8 yields 3 even if _nvSpd1 and _nvSpd3 are zero.
        /// </summary>
        public override Int16 Taps()
        {
            //Start at the top
            if (GetByteValueAt("_nvSpd8") != 0) // 9 taps
                return 3;
            else if (GetByteValueAt("_nvSpd3") != 0) // 4 taps
                return 2;
            else if (GetByteValueAt("_nvSpd1") != 0) // 2 Taps
                return 1;
            else
                return 0;
        }

        /// <summary>
        /// Fixed at 3 regardless of the input voltage, which is the same code Taps returns for the
        /// nine-tap case.
        /// </summary>
        public override Int16 NumTapsAllowed(ControlVoltageLevel appInputVoltage)
        {
            return 3;
        }

        /// <summary>
        /// Low byte of BlockVEEBegin; for 0x1234 this gives 0x34.
        /// </summary>
        public override Byte UserMemoryStartingOffsetLow { get { return (Byte)(Map.MemoryMapDefinitions.MetaData.BlockVEEBegin & 0x00FF); } }

        /// <summary>
        /// High byte of BlockVEEBegin; for 0x1234 this gives 0x12.
        /// </summary>
        public override Byte UserMemoryStartingOffsetHigh { get { return (Byte)((Map.MemoryMapDefinitions.MetaData.BlockVEEBegin & 0xFF00) >> 8); } }

        public override OutputMode OutputState
        {
            get
            {
                // Only the low nibble of _nvFlg3 is considered: 2 means Enabled, 3 means Disabled,
                // and every other pattern reads as Undefined.
                switch (GetByteValueAt("_nvFlg3") & 0x0F)
                {
                    case 0x02: return OutputMode.Enabled;
                    case 0x03: return OutputMode.Disabled;
                }

                return OutputMode.Undefined;
            }
            set
            {
                // Clearing the low nibble first keeps the high nibble and lets the switch set a
                // clean code. Assigning Undefined leaves the nibble at 0, which reads back as
                // Undefined.
                UpdateByteValueAt("_nvFlg3", (Byte)(GetByteValueAt("_nvFlg3") & 0xF0));

                switch (value)
                {
                    case OutputMode.Disabled:
                        UpdateByteValueAt("_nvFlg3", (Byte)(GetByteValueAt("_nvFlg3") | 0x03));
                        break;
                    case OutputMode.Enabled:
                        UpdateByteValueAt("_nvFlg3", (Byte)(GetByteValueAt("_nvFlg3") | 0x02));
                        break;
                }
            }
        }

        /// <summary>
        /// Exposes the _nvCfmScl byte in user units through CalcMultAuxOutBlink. Reading has a side
        /// effect: a stored 0 is rewritten as 1 before conversion.
        /// </summary>
        public double MultAuxOutBlink
        {
            get
            {
                if (GetByteValueAt("_nvCfmScl") == 0)
                    UpdateByteValueAt("_nvCfmScl", 1);

                return CalcMultAuxOutBlink(GetByteValueAt("_nvCfmScl"));
            }
            // Assigning 0 stores 0 directly. Any other value is converted back to a byte and
            // rounded, and results above 255 are silently ignored. Example in Airflow mode with
            // AirflowDemandMax 2560: assigning 2570.04 gives 2560 / (2570.04 * 255 / 2560) = 10.0,
            // so 10 is stored.
            set
            {
                if (value == 0)
                    UpdateByteValueAt("_nvCfmScl", 0);
                else
                {
                    Double val = CalcMultAuxOutBlink(value);

                    if (val <= 0xFF)
                        try
                        {
                            UpdateByteValueAt("_nvCfmScl", Convert.ToByte(Math.Round(val)));
                        }
                        catch (Exception ex)
                        {
                            throw new Exception("Problem setting CFM Scale:" + Environment.NewLine + ex.Message);
                        }
                }
            }
        }


        /// <summary>
        /// Computes 2560 / (value * DemandConvFactor). Applying it twice returns the original
        /// value, which is why the same function both encodes and decodes the scale byte. A value
        /// of 0 gives infinity.
        /// </summary>
        public double CalcMultAuxOutBlink(double value)
        {
            return 2560 / (value * DemandConvFactor);
        }

        private double DemandConvFactor
        {
            // In Airflow mode the factor is 255 per unit of AirflowDemandMax; otherwise it is 255
            // per unit of full torque. Reading AirflowDemandMax here can write a default maximum.
            get { return RegMode == RegulationMode.Cfm ? 255d / AirflowDemandMax : 255 / GetFullOutputTorque(); }
        }

        public Int16 AirflowDemandMax
        {
            // A stored maximum of 0 is replaced by the Horsepower default and written back, which
            // also rewrites _nvCfmScl through SetAirflowDemandMax. If the Horsepower value has no
            // default, 0 is returned and nothing is written.
            get
            {
                var value = GetAirflowDemandMax();

                if (value == 0)
                {
                    value = GetDefaultMaxAirflow();

                    if (value != 0)
                        SetAirflowDemandMax(value);
                }

                return value;
            }
            set
            {
                SetAirflowDemandMax(value);
            }
        }

        /// <summary>
        /// The multiplier is read in user units against the stored maximum before the new maximum
        /// is written, and the scale byte is then recomputed against the new maximum.
        /// </summary>
        private void SetAirflowDemandMax(Int16 value)
        {
            // A stored maximum of 0 is replaced first, so reading the multiplier does not fall
            // back to the default maximum.
            if (GetAirflowDemandMax() == 0)
                UpdateWordValueAt("_nvMaxCFM", value);

            var multiplier = GetMultAuxOutBlink();

            UpdateWordValueAt("_nvMaxCFM", value);

            try
            {
                // The multiplier is rounded by adding .5 and truncating, then converted back
                // against the new maximum. Any exception in this chain sets the byte to 0xFF instead.
                UpdateByteValueAt("_nvCfmScl", Convert.ToByte(Math.Round(CalcMultAuxOutBlink((Int16)(multiplier + .5)))));
            }
            catch (Exception)
            {
                UpdateByteValueAt("_nvCfmScl", 0xFF);
            }
        }

        protected override Int16 GetAirflowDemandMax()
        {
            return (Int16)GetWordValueAt("_nvMaxCFM");
        }

        /// <summary>
        /// Same read as the MultAuxOutBlink getter, including the rewrite of a zero byte to 1,
        /// which keeps CalcMultAuxOutBlink from dividing by zero.
        /// </summary>
        private double GetMultAuxOutBlink()
        {
            if (GetByteValueAt("_nvCfmScl") == 0)
                UpdateByteValueAt("_nvCfmScl", 1);

            return CalcMultAuxOutBlink(GetByteValueAt("_nvCfmScl"));
        }

        /// <summary>
        /// Always decodes with the CCFM1 encoding; neither UseCCFM2 nor emulate2P3 changes the
        /// result.
        /// </summary>
        public double DemandConstantAirflow(ConstantLetter constant, Boolean emulate2P3 = false)
        {
            return GetDemandConstant_CCFM1(Ccfm1Letter(constant));
        }

        /// <summary>
        /// Always encodes with CCFM1. emulate2P3 only selects single-precision arithmetic inside
        /// the encoder.
        /// </summary>
        public void DemandConstantAirflow(ConstantLetter constant, double value, Boolean emulate2P3 = false)
        {
            SetDemandConstant_CCFM1(Ccfm1Letter(constant), value, emulate2P3);
        }

        /// <summary>
        /// The configuration screen names the four CCFM1 constants A1 to A4; they are C, G, M and
        /// Gamma (the same ranges: 1-2, 0-1, up to 0.001, 0-2). Other letters pass unchanged.
        /// </summary>
        private static ConstantLetter Ccfm1Letter(ConstantLetter constant)
        {
            switch (constant)
            {
                case ConstantLetter.A1: return ConstantLetter.C;
                case ConstantLetter.A2: return ConstantLetter.G;
                case ConstantLetter.A3: return ConstantLetter.M;
                case ConstantLetter.A4: return ConstantLetter.Gamma;
                default: return constant;
            }
        }

        /// <summary>
        /// The digit of a CCFM2 constant A0 to A6 (its "_nvK" tag number).
        /// </summary>
        private static int Ccfm2Index(ConstantLetter constant)
        {
            switch (constant)
            {
                case ConstantLetter.A0: return 0;
                case ConstantLetter.A1: return 1;
                case ConstantLetter.A2: return 2;
                case ConstantLetter.A3: return 3;
                case ConstantLetter.A4: return 4;
                case ConstantLetter.A5: return 5;
                case ConstantLetter.A6: return 6;
                default: return (int)constant;
            }
        }


        /// <summary>
        /// Decodes each stored constant into the same range the setter clamps to: C is 1–2, G is
        /// 0–1, and Gamma is 0–2, each from a 0–255 byte. An unknown letter throws
        /// InvalidEnumArgumentException.
        /// </summary>
        private double GetDemandConstant_CCFM1(ConstantLetter constant)
        {
            Byte rawValue;

            switch (constant)
            {
                case ConstantLetter.C:
                    {
                        rawValue = GetByteValueAt(LookupDemandConstantTag(constant));
                        return (rawValue / 255d) + 1.0;
                    }

                case ConstantLetter.G:
                    {
                        rawValue = GetByteValueAt(LookupDemandConstantTag(constant));
                        return rawValue / 255.0d;
                    }

                case ConstantLetter.M:
                    {
                        // M is stored as a 16-bit word. The high byte / 16 plus the low byte /
                        // 4096 equals word / 4096, and exp(x * 2 ln 2) is 4^x, so the result is 1
                        // / 4^(word / 4096). Example: word 0x4FBA (20410) gives 4^4.98291 ≈ 1000,
                        // so M ≈ 0.001. A word of 0 gives 1.
                        int asInt = GetWordValueAt(LookupDemandConstantTag(constant));

                        rawValue = (Byte)(asInt & 0x00FF);


                        Double asExponent = Math.Exp(((((Int16)((asInt & 0xFF00) >> 8)) / 16.0d) + rawValue / 4096.0d) * 2 * Math.Log(2));

                        return asExponent == 0 ? 1 : (1d / asExponent);
                    }

                case ConstantLetter.Gamma:
                    {
                        rawValue = GetByteValueAt(LookupDemandConstantTag(constant));
                        return (rawValue * 2d) / 255.0d;
                    }

                default:
                    throw new InvalidEnumArgumentException();
            }
        }

        /// <summary>
        /// Each letter is clamped to its decoder's range and then scaled to a byte. Unknown letters
        /// write nothing, whereas the getter throws for them. The emulate2P3 branch does the same
        /// arithmetic in single precision.
        /// </summary>
        private void SetDemandConstant_CCFM1(ConstantLetter constant, double value, Boolean emulate2P3 = false)
        {
            Double rawValue;
            if (emulate2P3)
            {
                Single val = Convert.ToSingle(value);
                switch (constant)
                {
                    case ConstantLetter.C:
                        {
                            if (val > Convert.ToSingle(2.0))
                                val = Convert.ToSingle(2.0);
                            else if (val < Convert.ToSingle(1.0))
                                val = Convert.ToSingle(1.0);

                            // Example: C = 1.5 gives 0.5 * 255 = 127.5, which rounds half to even
                            // to 128 and reads back as 1 + 128 / 255 ≈ 1.502.
                            rawValue = Math.Round(((Convert.ToSingle(val) - 1) * Convert.ToSingle(255)));
                            UpdateByteValueAt(LookupDemandConstantTag(constant), (Byte)(((Int32)rawValue) & 0xFF));
                            break;
                        }
                    case ConstantLetter.G:
                        {
                            if (val > Convert.ToSingle(1.0))
                                val = Convert.ToSingle(1.0);
                            else if (val < Convert.ToSingle(0.0))
                                val = Convert.ToSingle(0.0);

                            rawValue = Math.Round((Convert.ToSingle(val) * Convert.ToSingle(255.0)));
                            UpdateByteValueAt(LookupDemandConstantTag(constant), (Byte)(((Int32)rawValue) & 0xFF));
                            break;
                        }
                    case ConstantLetter.M:
                        {
                            if (val > Convert.ToSingle(0.001))
                                val = Convert.ToSingle(0.001);
                            else if (val < Convert.ToSingle(2.34e-10))     //2^-32
                                val = Convert.ToSingle(2.34e-10);

                            Int32 M = Convert.ToInt32((Math.Log(Convert.ToSingle(1.0) / val) / Math.Log(Convert.ToSingle(2.0)) / Convert.ToSingle(2.0)) * Convert.ToSingle(4096.0));
                            UpdateWordValueAt(LookupDemandConstantTag(constant), (Int16)(M & 0xFFFF));
                            break;
                        }
                    case ConstantLetter.Gamma:
                        {
                            if (val > Convert.ToSingle(2.0))
                                val = Convert.ToSingle(2.0);
                            else if (val < Convert.ToSingle(0.0))
                                val = Convert.ToSingle(0.0);

                            rawValue = Math.Round(((Convert.ToSingle(val) * Convert.ToSingle(255.0)) / Convert.ToSingle(2.0)));
                            UpdateByteValueAt(LookupDemandConstantTag(ConstantLetter.Gamma), (Byte)(((Int32)rawValue) & 0xFF));
                            break;
                        }
                    default:
                        break;
                }
            }
            else
            {
                switch (constant)
                {
                    case ConstantLetter.C:
                        {
                            if (value > 2.0)
                                value = 2.0;
                            else if (value < 1.0)
                                value = 1.0;

                            rawValue = Math.Round((value - 1.0) * 255);
                            UpdateWordValueAt(LookupDemandConstantTag(constant), (Byte)(((Int16)rawValue) & 0xFF));
                            break;
                        }
                    case ConstantLetter.G:
                        {
                            if (value > 1.0)
                                value = 1.0;
                            else if (value < 0.0)
                                value = 0.0;

                            rawValue = ((Int16)Math.Round((value) * 255.0));
                            UpdateWordValueAt(LookupDemandConstantTag(constant), (Byte)(((Int16)rawValue) & 0xFF));
                            break;
                        }
                    case ConstantLetter.M:
                        {
                            if (value > 0.001)
                                value = 0.001;
                            else if (value < 2.34e-10)     //2^-32
                                value = 2.34e-10;

                            // Encodes M as 4096 * log2(1 / M) / 2, the inverse of the getter.
                            // Example: 0.001 gives 4.98289 * 4096 ≈ 20410. Larger M values give
                            // smaller words.
                            Int32 M = Convert.ToInt32((Math.Log(1.0 / value) / Math.Log(2.0) / 2.0) * 4096.0);
                            UpdateWordValueAt(LookupDemandConstantTag(constant), (Int16)(M & 0xFFFF));
                            break;
                        }
                    case ConstantLetter.Gamma:
                        {
                            if (value > 2.0)
                                value = 2.0;
                            else if (value < 0.0)
                                value = 0.0;

                            // Gamma spans 0–2, so the byte holds half of value * 255. Example: 1.0
                            // gives 127.5, which rounds to 128.
                            rawValue = Math.Round((value * 255.0) / 2.0);
                            UpdateWordValueAt(LookupDemandConstantTag(ConstantLetter.Gamma), (Byte)(((Int16)rawValue) & 0xFF));
                            break;
                        }
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Default airflow maximum per Horsepower value. Unlisted values return 0, which
        /// AirflowDemandMax returns without storing it.
        /// </summary>
        public Int16 GetDefaultMaxAirflow()
        {
            switch (Horsepower)
            {
                case DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory.HorsePower.One:
                    return 2400;

                case DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory.HorsePower.OneSpecial:
                    return 2400;

                case DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory.HorsePower.OneExtraSpecial:
                    return 2400;
                    
                case DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory.HorsePower.ThreeQuarter:
                    return 2200;

                case DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory.HorsePower.ThreeQuarterSpecial:
                    return 2200;

                case DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory.HorsePower.OneHalf:
                    return 1400;

                case DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory.HorsePower.OneThird:
                    return 1200;

                case DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory.HorsePower.OneThirdSpecial:
                    return 1200;

                default:
                    return 0;
            }
        }

        /// <summary>
        /// Bit 4 of _nvVspFlgs selects the frequency range, set for High and cleared for Low. Any
        /// other range leaves the byte untouched. Shift binds tighter than |, so the set branch ORs
        /// in 0x10.
        /// </summary>
        public void PWMFrequencyRange(PWMFrequencyRange range)
        {
            switch (range)
            {
                case Modules.MotorProgram.Infrastructure.Models.MotorMemory.PWMFrequencyRange.Low_100_300_Hz:
                    UpdateByteValueAt("_nvVspFlgs", (Byte)(GetByteValueAt("_nvVspFlgs") & ~((0x01) << 4)));
                    break;
                case Modules.MotorProgram.Infrastructure.Models.MotorMemory.PWMFrequencyRange.High_1_3_kHz:
                    UpdateByteValueAt("_nvVspFlgs", (Byte)(GetByteValueAt("_nvVspFlgs") | (0x01) << 4));
                    break;
            }
        }

        /// <summary>
        /// Tap1 and Tap2 update both their own _nvDelFlg byte and the shared _nvVspFlgs. Whichever
        /// of those two taps is set last therefore decides the _nvVspFlgs direction. Tap3 updates
        /// only _nvDelFlg2, and other taps write nothing.
        /// </summary>
        public override void Rotation(MotorTap tapNo, RotationDirection direction)
        {
            switch (tapNo)
            {
                case MotorTap.Tap1:
                    UpdateByteValueAt("_nvDelFlg0", SetRotation(GetByteValueAt("_nvDelFlg0"), direction));
                    UpdateByteValueAt("_nvVspFlgs", SetRotation(GetByteValueAt("_nvVspFlgs"), direction));
                    break;
                case MotorTap.Tap2:
                    UpdateByteValueAt("_nvDelFlg1", SetRotation(GetByteValueAt("_nvDelFlg1"), direction));
                    UpdateByteValueAt("_nvVspFlgs", SetRotation(GetByteValueAt("_nvVspFlgs"), direction));
                    break;
                case MotorTap.Tap3:
                    UpdateByteValueAt("_nvDelFlg2", SetRotation(GetByteValueAt("_nvDelFlg2"), direction));
                    break;
            }
        }
        #region Feedback Constants

        public Int16 GetFeedbackConstant(FeedbackConstantLetter constant)
        {
            return Convert.ToInt16(GetByteValueAt(LookupFeedbackConstantTag(constant)));
        }

        /// <summary>
        /// Unlike the FeedbackCoeff properties, which clamp, this setter rejects anything outside
        /// 0–255 with ArgumentException.
        /// </summary>
        public void SetFeedbackConstant(FeedbackConstantLetter constant, Int16 value)
        {
            if (value < 0 || value > 255)
                throw new ArgumentException("invalid feedback constant value");

            UpdateByteValueAt(LookupFeedbackConstantTag(constant), (Byte)value);
        }

        #endregion
        #region Demand Constants

        /// <summary>
        /// Bit 1 of _nvFlg6 holds this flag; the setter preserves the other bits.
        /// </summary>
        public Boolean UseCCFM2
        {
            get
            {
                return ((GetByteValueAt("_nvFlg6") & 0x02) == 0x02);
            }
            set
            {
                if (value)
                    UpdateByteValueAt("_nvFlg6", (byte)(GetByteValueAt("_nvFlg6") | 0x02));
                else
                    UpdateByteValueAt("_nvFlg6", (Byte)(GetByteValueAt("_nvFlg6") & ~((Byte)0x02)));
            }
        }

        /// <summary>
        /// Converts by going to the base unit (airflow, or whatever GetFullOutput returns for the
        /// mode) and then to the target unit. Equal units return the value unchanged, without float
        /// narrowing. Example in Airflow mode with a maximum of 2400: 50 percent gives a base of
        /// 1200, which converts to 1200 * 1.699 ≈ 2038.8 in Rpm units.
        /// </summary>
        public double ConvertDemand(double value, UnitsType fromUnits, UnitsType toUnits)
        {
            if (toUnits == fromUnits)
                return value;

            var valueInBaseUnits = ConvertDemandToBaseUnits((float)value, fromUnits);
            return ConvertDemandFromBaseUnits(valueInBaseUnits, toUnits);
        }

        #endregion

        #region Voltage Violations

        /// <summary>
        /// Raw byte at _nvCutNL with no conversion. The setter keeps only the low 8 bits, so 260 is
        /// stored as 4.
        /// </summary>
        public Int16 MultHiLimitRate
        {
            get
            {
                return Convert.ToInt16(GetByteValueAt("_nvCutNL"));
            }
            set
            {
                UpdateByteValueAt("_nvCutNL", (Byte)(value & 0xFF));
            }
        }

        /// <summary>
        /// Converts through SpeedInByte/SpeedInRPM with the fixed factor 22. The setter's byte cast
        /// keeps only the low 8 bits of a result above 255. Example: with exponent 7, 1000 rpm is
        /// stored as 172 and reads back as 1001.
        /// </summary>
        public Int16 MultHiLimitSpeed
        {
            get
            {
                return (Int16)SpeedInRPM(((Byte)GetByteValueAt("_nvCutOff")), 22);
            }
            set
            {
                UpdateByteValueAt("_nvCutOff", (Byte)SpeedInByte(value, 22));
            }
        }

        #endregion

        #region Demand

        public Int16 DemandScaleFactor { get { return BSCALE_FACTOR; } }

        /// <summary>
        /// The exponent negated, so dividing by 2^DemandShiftFactor in DemandInSpeedUnits
        /// multiplies by 2^DemandSpeedExponent.
        /// </summary>
        public Int16 DemandShiftFactor { get { return (Int16)(-DemandSpeedExponent); } }

        public Int16 DemandSpeedExponent { get { return Convert.ToInt16(GetByteValueAt("_nvSpdExp")); } }

        public Int16 DemandInSpeedUnits(Int16 demandInByte)
        {
            Int16 retval = 0;
            // demandInByte / DemandSpeedFactor is integer division, so it truncates before the
            // power of two is applied. Example: 100 with factor 44 and exponent 4 gives 2 * 16 =
            // 32.
            retval = Convert.ToInt16(Math.Round((demandInByte / DemandSpeedFactor) / Math.Pow(2, DemandShiftFactor)) * DemandScaleFactor);

            return retval;
        }

        /// <summary>
        /// Torque and Speed modes convert to the byte form. Every other mode, Airflow included,
        /// returns the demand unchanged.
        /// </summary>
        public Int16 ProperDemandInByte(Int16 dmnd, Boolean truncate = false)
        {
            switch (RegMode)
            {
                case RegulationMode.Torque:
                    return TorqueInByte(dmnd, truncate);
                case RegulationMode.Speed:
                    return SpeedInByte(dmnd, DemandSpeedFactor);
                default:
                    return dmnd;
            }
        }

        /// <summary>
        /// Percent to a 0–255 byte, capped at 255. Convert.ToInt16 rounds half to even, so 50 gives
        /// 128 and 120 gives 306, capped to 255. The truncate argument has no effect.
        /// </summary>
        public Int16 TorqueInByte(double demand, Boolean truncate = false)
        {
            return (Int16)Math.Min((Convert.ToInt16(demand * 255.0 / 100.0)), (Int16)0xFF);
        }

        /// <summary>
        /// SpeedRange writes the same bit, so changing the range also changes this factor.
        /// </summary>
        public Int16 DemandSpeedFactor
        {
            get
            {
                //_nvFlg5 - Bit 1 is used for High Speed Models 0-Low Speed Range 1-High Speed Range
                return (GetByteValueAt("_nvFlg5") & 0x2) == 0x2 ? (Int16)22 : (Int16)44;
            }
        }

        public String[] HiLimRates
        {
            get
            {
                // The full torque is truncated to an integer before the rates are built, so 46.7
                // becomes 46.
                return DorsaTra.Modules.MotorProgram.Infrastructure.Helpers.MotorMemoryHelper.CalcHiLimRates((int)GetFullOutputTorque());
            }
        }

        /// <summary>
        /// Bit 3 (0x08) of _nvVspFlgs holds this option; the setter preserves the other bits.
        /// </summary>
        public override bool OnDemandInterpolation
        {
            get
            {
                return (GetByteValueAt("_nvVspFlgs") & (0x01 << 3)) > 0;
            }

            set
            {
                if (value) //On Demand Interpolation
                    UpdateByteValueAt("_nvVspFlgs", (Byte)(GetByteValueAt("_nvVspFlgs") | 0x08));
                else //At 0% PWM
                    UpdateByteValueAt("_nvVspFlgs", (Byte)(GetByteValueAt("_nvVspFlgs") & ~0x08));
            }

        }

        #endregion

        /// <summary>
        /// Cfm passes through unchanged in every mode. Percent is scaled by GetFullOutput, so in
        /// Speed mode 742 gives 50. Rpm is defined only for Torque (divide by 11.801) and Airflow
        /// (multiply by 1.699); Speed mode throws NotSupportedException.
        /// </summary>
        private double ConvertDemandFromBaseUnits(double value, UnitsType toUnits)
        {
            switch (toUnits)
            {
                case UnitsType.Percent:
                case UnitsType.SCALE:
                    return (value * 100.0d) / GetFullOutput();
                case UnitsType.Cfm:
                case UnitsType.CCFM:
                case UnitsType.ENGLISH_UNITS:
                    return value;
                case UnitsType.Rpm:
                case UnitsType.METRIC_UNITS:
                    switch (RegMode)
                    {
                        case RegulationMode.Torque:
                            return value / 11.801f;
                        case RegulationMode.Cfm:
                            return value * 1.699f;
                    }

                    throw new NotSupportedException("Regulation Mode is not supported");
                default:
                    throw new NotSupportedException("Cannot convert from the requested unit of measure");
            }
        }

        /// <summary>
        /// The exact inverse of ConvertDemandFromBaseUnits in single precision. Example: 50 percent
        /// in Speed mode gives 50 * 1484 / 100 = 742.
        /// </summary>
        private float ConvertDemandToBaseUnits(float value, UnitsType fromUnits)
        {
            switch (fromUnits)
            {
                case UnitsType.Percent:
                case UnitsType.SCALE:
                    return (value * GetFullOutput()) / 100.0f;
                case UnitsType.Cfm:
                case UnitsType.CCFM:
                case UnitsType.ENGLISH_UNITS:
                    return value;
                case UnitsType.Rpm:
                case UnitsType.METRIC_UNITS:
                    switch (RegMode)
                    {
                        case RegulationMode.Torque:
                            return value * 11.801f;
                        case RegulationMode.Cfm:
                            return value / 1.699f;
                    }

                    throw new NotSupportedException("Regulation Mode is not supported");
                default:
                    throw new NotSupportedException("Cannot convert from the requested unit of measure");
            }
        }

        #region Lookup Tags
        /// <summary>
        /// Fixed tag per CCFM1 constant. An unknown letter throws InvalidDataException.
        /// </summary>
        private static String LookupDemandConstantTag(ConstantLetter constant)
        {
            switch (constant)
            {
                case ConstantLetter.C:
                    return "_nvK0";
                case ConstantLetter.G:
                    return "_nvK1";
                case ConstantLetter.M:
                    return "_nvK2";
                case ConstantLetter.Gamma:
                    return "_nvK3";
                default:
                    throw new InvalidDataException("Invalid demand constant letter value");
            }
        }

        /// <summary>
        /// These are the same tags the FeedbackCoeffP/I/D properties use, so both APIs edit the
        /// same bytes.
        /// </summary>
        private static String LookupFeedbackConstantTag(FeedbackConstantLetter constant)
        {
            switch (constant)
            {
                case FeedbackConstantLetter.Kp:
                    return "_nvFbkKp";
                case FeedbackConstantLetter.Kd:
                    return "_nvFbkKd";
                case FeedbackConstantLetter.Ki:
                    return "_nvFbkKi";
                default:
                    throw new InvalidDataException("Invalid feedback constant letter value");
            }
        }

        #endregion

        /// <summary>
        /// Reads the raw word with no CCFM1 scaling. The tag is "_nvK" followed by the constant's
        /// digit (A0 -> _nvK0). Any exception becomes a bare ArgumentException, and the original message
        /// is dropped.
        /// </summary>
        public double GetAirflowConstant_CCFM2(ConstantLetter constantLetter)
        {
            try
            {
                return GetWordValueAt("_nvK" + Ccfm2Index(constantLetter));
            }
            catch
            {
                throw new ArgumentException();
            }
        }
        /// <summary>
        /// The value is cast to Int32, which truncates toward zero, and written as a raw word. Any
        /// exception becomes a bare ArgumentException.
        /// </summary>
        public void SetAirflowConstant_CCFM2(double value, ConstantLetter constantLetter)
        {
            try
            {
                UpdateWordValueAt("_nvK" + Ccfm2Index(constantLetter), (Int32)value);
            }
            catch
            {
                throw new ArgumentException();
            }
        }

        #region Outputs

        /// <summary>
        /// Airflow mode returns AirflowDemandMax, whose getter may write a default. Speed mode
        /// returns the fixed maximum speed. Every other mode returns full torque truncated to
        /// Int16, so 46.7 becomes 46.
        /// </summary>
        public override short GetFullOutput()
        {
            switch (RegMode)
            {
                case RegulationMode.Cfm:
                    return AirflowDemandMax;
                case RegulationMode.Speed:
                    return GetMaxSpeed();
                default:
                    return (Int16)GetFullOutputTorque();
            }
        }

        /// <summary>
        /// Full torque per Horsepower value. Unlisted values return 0, which makes torque-relative
        /// conversions divide by zero.
        /// </summary>
        public override double GetFullOutputTorque()
        {
            switch (Horsepower)
            {
                case DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory.HorsePower.One:
                    return 80.0d;
                case DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory.HorsePower.OneSpecial:
                    return 46.7d;

                case DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory.HorsePower.ThreeQuarter:
                    return 66.0d;

                case DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory.HorsePower.ThreeQuarterSpecial:
                    return 35.0d;
                case DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory.HorsePower.ThreeQuarterExtraSpecial:
                    return 35.0d;

                case DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory.HorsePower.OneHalf:
                    return 42.0d;

                case DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory.HorsePower.OneHalfSpecial:
                    return 23.3d;
                case DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory.HorsePower.OneThird:
                    return 28.0d;

                case DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory.HorsePower.OneThirdSpecial:
                    return 15.6d;

                case DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory.HorsePower.OneThirdExtraSpecial:
                    return 16.0d;

                default:
                    return 0.0d;
            }
        }

        /// <summary>
        /// Full airflow per Horsepower value. Several values share a figure, and unlisted values
        /// return 0.
        /// </summary>
        public override short GetFullOutputAirflow()
        {
            switch (Horsepower)
            {
                case DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory.HorsePower.One:
                case DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory.HorsePower.OneSpecial:
                case DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory.HorsePower.OneExtraSpecial:
                    return 3500;

                case DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory.HorsePower.ThreeQuarter:
                case DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory.HorsePower.ThreeQuarterSpecial:
                    return 3000;

                case DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory.HorsePower.OneHalf:
                    return 2500;

                case DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory.HorsePower.OneThird:
                case DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory.HorsePower.OneThirdSpecial:
                    return 2200;

                default:
                    return 0;
            }
        }

        /// <summary>
        /// Minimum airflow per Horsepower value. Unlisted values return 0.
        /// </summary>
        public Int16 GetMinimumOutputAirflow()
        {
            switch (Horsepower)
            {
                case DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory.HorsePower.OneFifth:
                case DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory.HorsePower.OneThird:
                case DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory.HorsePower.OneThirdSpecial:
                    return 400;
                case DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory.HorsePower.OneHalf:
                case DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory.HorsePower.ThreeQuarter:
                case DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory.HorsePower.ThreeQuarterSpecial:
                    return 500;                
                case DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory.HorsePower.One:
                case DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory.HorsePower.OneSpecial:
                case DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory.HorsePower.OneExtraSpecial:
                    return 600;

                default:
                    return 0;
            }
        }
        public Int16 GetMaxSpeed()
        {
            //It is a constant at the moment
            return 1484;
        }

        /// <summary>
        /// Fixed minimum speed, regardless of Horsepower or range.
        /// </summary>
        public override Int16 GetMinSpeed()
        {
            return 200;
        }


        #endregion

        #region Empty Methods

        /// <summary>
        /// Every member in this region throws NotSupportedException for this motor, so callers must
        /// not invoke them.
        /// </summary>
        public override void Demand(MotorTap tapNo, double value)
        {
            throw new NotSupportedException();
        }

        public override void LowSpeedLimitFlag(Boolean value)
        {
            throw new NotSupportedException();
        }

        public override Boolean LowSpeedLimitFlag()
        {
            throw new NotSupportedException();
        }

        public override SlewRate SlewOff(MotorTap tapNo)
        {
            throw new NotSupportedException();
        }

        public override SlewRate SlewOn(MotorTap tapNo)
        {
            throw new NotSupportedException();
        }

        public Int16 AirflowInByte(Int16 demand, Boolean truncate = false)
        {
            throw new NotSupportedException();
        }

        public override void SetControlVoltage(ControlVoltage value)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
