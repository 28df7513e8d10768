/*
 * Reads and writes one motor model's user settings as bytes and bit fields in a memory image,
 * addressing each by a memory-map key through GetByteValueAt and UpdateByteValueAt. The
 * constructor sets up the user and secondary memory maps, then either fills defaults or copies in
 * a supplied image. Most setters read a shared flag byte, change only their own bits and write it
 * back, so settings that share _nvFlg1 or _nvMFlg1 keep each other's bits. The per-tap methods map
 * Tap0–Tap2 to storage slots 0–2 and Tap3–Tap8 to slots 6–11. RecalculateStoredChecksums rewrites
 * the three stored checksums from the current image.
 */
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Motors._142R.Infrastructure.Helpers;
using System;
using FrequencyRange = DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory.PWMFrequencyRange;

namespace DorsaTra.Motors._142R.Infrastructure.Models.MotorMemory
{
    public class UserMemory142R : UserMemory
    {
        /// <summary>
        /// Defaults to the 5 V control level. Taps() counts only the slots behind Tap6–Tap8 when
        /// this is ControlVolt24 and the program voltage does not start with "460".
        /// </summary>
        public override ControlVoltageLevel ProgramExpectedInputVoltage { get; set; } = ControlVoltageLevel.ControlVolt5;


        /// <summary>
        /// Chains with null, which takes the InitDefaults branch of the main constructor.
        /// </summary>
        public UserMemory142R() : this(null)
        {

        }

        public UserMemory142R(byte[] memoryData)
        {
            MotorProductType = ProductTypes.M142;
            MemoryMapType = Constants.MOTOR_TYPE_MEMORY_MAP_TYPE;
            // The user map and the secondary memory are set up before the image is filled, so both
            // are in place whichever branch runs below.
            Map = MemoryMapHelper.GetUserMemoryMap();

            SecondaryUserMemory = new SecondaryUserMemory142R(MemoryMapHelper.GetSecondaryMemoryMap(),
                SecondaryMemoryReadType.Regular);

            // A null image and a zero-length image both mean start from defaults.
            if (memoryData == null || memoryData.Length == 0)
            {
                InitDefaults();
            }
            else
            {
                // Clearing first leaves every byte past the supplied length at zero instead of
                // holding earlier content. memoryData must not be longer than M_VEE, or Array.Copy
                // throws ArgumentException.
                Array.Clear(M_VEE, 0, M_VEE.Length);
                Array.Copy(memoryData, M_VEE, memoryData.Length);
            }
            MotorProductType = ProductTypes.M142;

        }

        /// <summary>
        /// Changes only bit 0x20 of _nvMFlg1: low speeds clear it and high speeds set it, and any
        /// other value leaves memory unchanged. ~0x20 is an int, and the byte cast keeps its low
        /// eight bits, 0xDF.
        /// </summary>
        public void SetSpeedRange(SpeedRange speedRange)
        {
            switch (speedRange)
            {
                case SpeedRange.Low:
                    UpdateByteValueAt("_nvMFlg1", (byte)(GetByteValueAt("_nvMFlg1") & ~0x20));
                    break;
                case SpeedRange.High:
                    UpdateByteValueAt("_nvMFlg1", (byte)(GetByteValueAt("_nvMFlg1") | 0x20));
                    break;
            }
        }

        #region Feedback coeffs

        /// <summary>
        /// Each of the three gains occupies one byte. The setter clamps values above 255 to 255, so
        /// 400 stores 255; negative values are not clamped, and the byte cast keeps only their low
        /// eight bits.
        /// </summary>
        public short FeedbackCoeffP
        {
            get { return GetByteValueAt("_nvFbkKp"); }
            set { UpdateByteValueAt("_nvFbkKp", (byte)Math.Min((short)255, value));  }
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

        public bool RescueMode
        {
            get
            {
                // Rescue mode is bit 0x02 of _nvMFlg1, and the setter changes only that bit.
                return ((GetByteValueAt("_nvMFlg1") & 0x02) == 0x02);
            }
            set
            {
                if (value)
                    UpdateByteValueAt("_nvMFlg1", (byte)(GetByteValueAt("_nvMFlg1") | 0x02));
                else
                    UpdateByteValueAt("_nvMFlg1", (byte)(GetByteValueAt("_nvMFlg1") & ~0x02));
            }
        }

        public short RescueModeSpeed
        {
            get { return GetByteValueAt("_nvDefDmnd"); }
            // No clamping here: the byte cast keeps the low eight bits, so 300 stores 44.
            set { UpdateByteValueAt("_nvDefDmnd", (byte) value); }
        }

        #endregion
        
        /// <summary>
        /// The getter reads RegMode, but the setter acts only on true, clearing bit 0x10 of _nvFlg1
        /// (0x15 becomes 0x05); assigning false writes nothing.
        /// </summary>
        public bool ConstantTorqueMode
        {
            get { return RegMode == RegulationMode.ConstantTorque; }
            set
            {
                if (value)
                    UpdateByteValueAt("_nvFlg1",
                        (byte) (GetByteValueAt("_nvFlg1") & 0xEF));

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

        /// <summary>
        /// The getter tests modes in a fixed order, so if flag bits overlap, the earlier mode wins;
        /// none is returned when no mode matches. The setter only turns a mode on; the serial,
        /// discrete and PWM setters clear bits 0x07 of _nvFlg1 before setting their own. none or
        /// any unlisted value changes nothing.
        /// </summary>
        public override OperatingMode OpMode
        {
            get
            {
                if (Autoswitch_Mode)
                    return OperatingMode.Auto_Switch;

                if (PWM_0_10V_Mode)
                    return OperatingMode.Pwm0_10V;

                if (PWMMode)
                    return OperatingMode.Pwm;

                if (DiscreteMode)
                    return OperatingMode.Discrete;

                if (SerialInputMode)
                    return OperatingMode.Serial;

                return OperatingMode.none;
            }
            set
            {
                switch (value)
                {
                    case OperatingMode.Pwm0_10V:
                        PWM_0_10V_Mode = true;
                        break;

                    case OperatingMode.Pwm:
                        PWMMode = true;
                        break;

                    case OperatingMode.Discrete:
                        DiscreteMode = true;
                        break;

                    case OperatingMode.Auto_Switch:
                        Autoswitch_Mode = true;
                        break;

                    case OperatingMode.Serial:
                        SerialInputMode = true;
                        break;
                }
            }
        }

        protected override bool SerialInputMode
        {
            // Serial mode is bit 0x04 of _nvFlg1, tested on its own without looking at bits 0x01
            // and 0x02.
            get { return ((GetByteValueAt("_nvFlg1") & Convert.ToByte(0x04)) == 0x04); }
            set
            {
                if (value)
                {
                    // Clearing the low three mode bits first leaves only one of serial, discrete
                    // and PWM selected, while higher bits such as 0x80 are kept. Example: 0x83
                    // becomes 0x80, then 0x84.
                    UpdateByteValueAt("_nvFlg1", (byte)(GetByteValueAt("_nvFlg1") & 0xF8));
                    UpdateByteValueAt("_nvFlg1", (byte)(GetByteValueAt("_nvFlg1") | 0x04));
                }
                else
                    UpdateByteValueAt("_nvFlg1", (byte)(GetByteValueAt("_nvFlg1") & 0xFB));
            }
        }

        protected override bool DiscreteMode
        {
            get 
            {
                // x == (x | 0x02) holds when bit 0x02 is set, and x != (x | 0x01) holds when bit
                // 0x01 is clear. Discrete therefore means low bits 10: 0x02 reads as discrete,
                // 0x03 does not.
                return GetByteValueAt("_nvFlg1") == (GetByteValueAt("_nvFlg1") | Convert.ToByte(0x02)) &&
                    GetByteValueAt("_nvFlg1") != (GetByteValueAt("_nvFlg1") | Convert.ToByte(0x01));
            }
            set 
            {
                if (value)
                {
                    UpdateByteValueAt("_nvFlg1", (byte)(GetByteValueAt("_nvFlg1") & 0xF8));
                    // Entering discrete mode also clears bit 0x01 of _nvFlg2. Assigning false
                    // removes only bit 0x02 of _nvFlg1.
                    UpdateByteValueAt("_nvFlg2", (byte)(GetByteValueAt("_nvFlg2") & 0xFE));
                    UpdateByteValueAt("_nvFlg1", (byte)(GetByteValueAt("_nvFlg1") | 0x02));
                }
                else
                    UpdateByteValueAt("_nvFlg1", (byte)(GetByteValueAt("_nvFlg1") & 0xFD));
            }
        }

        protected override bool PWMMode
        {
            // PWM means bit 0x01 set and bit 0x02 clear, the mirror of DiscreteMode, so 0x01 reads
            // as PWM and 0x03 as neither.
            get { return ((GetByteValueAt("_nvFlg1") & Convert.ToByte(0x01)) == 0x01) &&
                    ((GetByteValueAt("_nvFlg1") & Convert.ToByte(0x02)) == 0); }
            set
            {
                if (value)
                {
                    // Same order as the discrete setter: clear bits 0x07 of _nvFlg1 and bit 0x01
                    // of _nvFlg2, then set 0x01. Assigning false clears only bit 0x01.
                    UpdateByteValueAt("_nvFlg1", (byte)(GetByteValueAt("_nvFlg1") & 0xF8));
                    UpdateByteValueAt("_nvFlg2", (byte)(GetByteValueAt("_nvFlg2") & 0xFE));
                    UpdateByteValueAt("_nvFlg1", (byte)(GetByteValueAt("_nvFlg1") | 0x01));
                }
                else
                    UpdateByteValueAt("_nvFlg1", (byte)(GetByteValueAt("_nvFlg1") & 0xFE));
            }
        }

        /// <summary>
        /// The off slew rate lives in the low nibble of each tap's slew byte and is masked to four
        /// bits, while the high nibble, written by SlewOn, is kept. Example: _nvSr0 = 0x3A with
        /// rate 5 gives (0x3A &amp; 0xF0) | 0x05 = 0x35.
        /// </summary>
        public override void SlewOff(MotorTap tapNo, SlewRate value)
        {
            var newValue = (byte) ((Convert.ToByte(value)) & 0x0F);
            var mask = (byte)0xF0;

            // Tap3 to Tap8 map to slots 6 to 11, skipping 3 to 5; Demand and Rotation use the same
            // mapping. An unlisted tap writes nothing.
            switch (tapNo)
            {
                case MotorTap.Tap0:
                    UpdateByteValueAt("_nvSr0", (byte)((GetByteValueAt("_nvSr0") & mask) | newValue)  );
                    break;

                case MotorTap.Tap1:
                    UpdateByteValueAt("_nvSr1", (byte) (GetByteValueAt("_nvSr1") & mask | newValue));
                    break;

                case MotorTap.Tap2:
                    UpdateByteValueAt("_nvSr2", (byte) (GetByteValueAt("_nvSr2") & mask | newValue));
                    break;

                case MotorTap.Tap3:
                    UpdateByteValueAt("_nvSr6", (byte) (GetByteValueAt("_nvSr6") & mask | newValue));
                    break;

                case MotorTap.Tap4:
                    UpdateByteValueAt("_nvSr7", (byte) (GetByteValueAt("_nvSr7") & mask | newValue));
                    break;

                case MotorTap.Tap5:
                    UpdateByteValueAt("_nvSr8", (byte) (GetByteValueAt("_nvSr8") & mask | newValue));
                    break;

                case MotorTap.Tap6:
                    UpdateByteValueAt("_nvSr9", (byte) (GetByteValueAt("_nvSr9") & mask | newValue));
                    break;

                case MotorTap.Tap7:
                    UpdateByteValueAt("_nvSr10", (byte) (GetByteValueAt("_nvSr10") & mask | newValue));
                    break;

                case MotorTap.Tap8:
                    UpdateByteValueAt("_nvSr11", (byte) (GetByteValueAt("_nvSr11") & mask | newValue));
                    break;

            }
        }

        public override void SlewOn(MotorTap tapNo, SlewRate value)
        {
            // The on rate goes in the high nibble. The shift is not masked, so only rates 0–15
            // fit, and the byte cast drops higher bits. Example: 0x3A with rate 5 gives (0x3A &
            // 0x0F) | 0x50 = 0x5A.
            var newValue = (byte)((Convert.ToByte(value)) << 4);
            var mask = (byte)0x0F;

            switch (tapNo)
            {
                case MotorTap.Tap0:
                    UpdateByteValueAt("_nvSr0", (byte)((GetByteValueAt("_nvSr0") & mask) | newValue));
                    break;

                case MotorTap.Tap1:
                    UpdateByteValueAt("_nvSr1", (byte) (GetByteValueAt("_nvSr1") & mask | newValue));
                    break;

                case MotorTap.Tap2:
                    UpdateByteValueAt("_nvSr2", (byte) (GetByteValueAt("_nvSr2") & mask | newValue));
                    break;

                case MotorTap.Tap3:
                    UpdateByteValueAt("_nvSr6", (byte) (GetByteValueAt("_nvSr6") & mask | newValue));
                    break;

                case MotorTap.Tap4:
                    UpdateByteValueAt("_nvSr7", (byte) (GetByteValueAt("_nvSr7") & mask | newValue));
                    break;

                case MotorTap.Tap5:
                    UpdateByteValueAt("_nvSr8", (byte) (GetByteValueAt("_nvSr8") & mask | newValue));
                    break;

                case MotorTap.Tap6:
                    UpdateByteValueAt("_nvSr9", (byte) (GetByteValueAt("_nvSr9") & mask | newValue));
                    break;

                case MotorTap.Tap7:
                    UpdateByteValueAt("_nvSr10", (byte) (GetByteValueAt("_nvSr10") & mask | newValue));
                    break;

                case MotorTap.Tap8:
                    UpdateByteValueAt("_nvSr11", (byte) (GetByteValueAt("_nvSr11") & mask | newValue));
                    break;

            }
        }

        public override bool Checksums_OK()
        {
            // The && short-circuits, so later checksums are not calculated once an earlier one
            // fails.
            return Checksum0_OK() && Checksum1_OK() && Checksum2_OK();
        }

        /// <summary>
        /// Overwrites each stored checksum with the one calculated from the current image. Call it
        /// after the last settings change.
        /// </summary>
        public override void RecalculateStoredChecksums()
        {
            StoredChecksum0 = CalculatedChecksum0();
            StoredChecksum1 = CalculatedChecksum1();
            StoredChecksum2 = CalculatedChecksum2();
        }

        /// <summary>
        /// Counts taps by finding the highest speed slot that holds a non-zero demand, not by
        /// counting non-zero slots: with _nvSpd6 set and _nvSpd7 and _nvSpd8 zero, the result is 3
        /// even if _nvSpd2 is zero. Slots 0 and 1 are never read, so the five-tap branches never
        /// return less than 1.
        /// </summary>
        public override short Taps()
        {
            // The 460 check comes first, so a 460 program uses the five-tap count even when the
            // control level is 24 V.
            if (ProgramExpectedVoltage.StartsWith("460"))
            {
                if (GetByteValueAt("_nvSpd8") != 0)
                    return 5;

                if (GetByteValueAt("_nvSpd7") != 0)
                    return 4;

                if (GetByteValueAt("_nvSpd6") != 0)
                    return 3;

                if (GetByteValueAt("_nvSpd2") != 0)
                    return 2;

                return 1;
            }

            // At 24 V only the slots behind Tap6–Tap8 count, so the result can be 0.
            if (ProgramExpectedInputVoltage == ControlVoltageLevel.ControlVolt24)
            {
                if (GetByteValueAt("_nvSpd11") != 0)
                    return 3;

                if (GetByteValueAt("_nvSpd10") != 0)
                    return 2;

                if (GetByteValueAt("_nvSpd9") != 0)
                    return 1;

                return 0;
            }

            // Every other case repeats the five-tap count of the 460 branch.
            if (GetByteValueAt("_nvSpd8") != 0)
                return 5;

            if (GetByteValueAt("_nvSpd7") != 0)
                return 4;

            if (GetByteValueAt("_nvSpd6") != 0)
                return 3;

            if (GetByteValueAt("_nvSpd2") != 0)
                return 2;

            return 1;

        }

        public override short NumTapsAllowed(ControlVoltageLevel appInputVoltage)
        {
            // Return what is in the V5 and hide option for V24 motors
            if (appInputVoltage == ControlVoltageLevel.ControlVolt24)
            {
                // Both feature bits of _nvFeatureSet2 are read, and 0x04 is tested first, so with
                // both set the limit is 0. With neither set, 3 taps are allowed.
                var _24Vin = (GetByteValueAt("_nvFeatureSet2") & 0x04) == 0x04;
                var _5Vin = (GetByteValueAt("_nvFeatureSet2") & 0x08) == 0x08;

                if (_24Vin)
                    return 0;

                if (_5Vin)
                    return 1;

                return 3;
            }

            // Max 5 taps for all 142Rs
            return 5;
        }

        /// <summary>
        /// Each tap's demand is stored as one byte. The cast drops any fraction, so 127.9 stores
        /// 127, and the value is expected to lie within 0–255.
        /// </summary>
        public override void Demand(MotorTap tapNo, double value)
        {
            switch (tapNo)
            {
                case MotorTap.Tap0:
                    UpdateByteValueAt("_nvSpd0", (byte) value);
                    break;

                case MotorTap.Tap1:
                    UpdateByteValueAt("_nvSpd1", (byte) value);
                    break;

                case MotorTap.Tap2:
                    UpdateByteValueAt("_nvSpd2", (byte) value);
                    break;

                case MotorTap.Tap3:
                    UpdateByteValueAt("_nvSpd6", (byte) value);
                    break;

                case MotorTap.Tap4:
                    UpdateByteValueAt("_nvSpd7", (byte) value);
                    break;

                case MotorTap.Tap5:
                    UpdateByteValueAt("_nvSpd8", (byte) value);
                    break;

                case MotorTap.Tap6:
                    UpdateByteValueAt("_nvSpd9", (byte) value);
                    break;

                case MotorTap.Tap7:
                    UpdateByteValueAt("_nvSpd10", (byte) value);
                    break;

                case MotorTap.Tap8:
                    UpdateByteValueAt("_nvSpd11", (byte) value);
                    break;
                
            }
        }

        /// <summary>
        /// Low and high bytes of the map's BlockVEEBegin address: 0x0123 yields 0x23 here and 0x01
        /// from UserMemoryStartingOffsetHigh.
        /// </summary>
        public override byte UserMemoryStartingOffsetLow
        {
            get
            {
                var meta = Map.MemoryMapDefinitions.MetaData;

                return (byte)(meta.BlockVEEBegin & 0x00FF);
            }
        }

        public override byte UserMemoryStartingOffsetHigh
        {
            get
            {
                var meta = Map.MemoryMapDefinitions.MetaData;

               return (byte)((meta.BlockVEEBegin & 0xFF00) >> 8);
            }
        }

        public override OutputMode OutputState
        {
            get
            {
                // Reports 24 V only when both bits 0x03 of _nvFlg3 are set; a single bit, 0x01 or
                // 0x02, reads as 5 V. The setter clears or sets both bits together.
                return (GetByteValueAt("_nvFlg3") & 0x03) != 0x03 ? 
                    OutputMode.Output_5V : OutputMode.Output_24V;
            }
            set
            {
                switch (value)
                {
                    case OutputMode.Output_5V:
                        UpdateByteValueAt("_nvFlg3", (byte)(GetByteValueAt("_nvFlg3") & 0xFC));
                        break;

                    case OutputMode.Output_24V:
                        UpdateByteValueAt("_nvFlg3", (byte)(GetByteValueAt("_nvFlg3") | 0x03));
                        break;
                }
            }
        }

        /// <summary>
        /// Bit 0x40 of _nvMFlg1 selects the range: clear for 100–1000 and set for 640–2500. Any
        /// other value writes nothing.
        /// </summary>
        public void PWMFrequencyRange(FrequencyRange range)
        {
            switch (range)
            {
                case FrequencyRange.PWM_RANGE_100_1000:
                    UpdateByteValueAt("_nvMFlg1", (byte)(GetByteValueAt("_nvMFlg1") & ~0x40));
                    break;
                case FrequencyRange.PWM_RANGE_640_2500:
                    UpdateByteValueAt("_nvMFlg1", (byte)(GetByteValueAt("_nvMFlg1") | 0x40));
                    break;
            }
        }

        /// <summary>
        /// Control voltage is bit 0x80 of _nvFlg1, cleared for P24 and set for P5. The serial,
        /// discrete and PWM setters clear only bits 0x07 of that byte, so this bit is kept through
        /// those mode changes.
        /// </summary>
        public override void SetControlVoltage(ControlVoltage value)
        {
            switch (value)
            {
                case ControlVoltage.P24:
                    UpdateByteValueAt("_nvFlg1", (byte)(GetByteValueAt("_nvFlg1") & ~0x80));
                    break;
                case ControlVoltage.P5:
                    UpdateByteValueAt("_nvFlg1", (byte)(GetByteValueAt("_nvFlg1") | 0x80));
                    break;
            }
        }

        public bool MotorOffAtZeroDC
        {
            // Bit 0x08 of _nvMFlg1; like the other _nvMFlg1 setters, it touches only its own bit.
            get { return (byte)(GetByteValueAt("_nvMFlg1") & 0x08) == 0x08; }

            set
            {
                if (value)
                    UpdateByteValueAt("_nvMFlg1", (byte)(GetByteValueAt("_nvMFlg1") | 0x08));
                else
                    UpdateByteValueAt("_nvMFlg1", (byte)(GetByteValueAt("_nvMFlg1") & ~0x08));
            }
        }

        /// <summary>
        /// Each tap's direction flag byte is passed through SetRotation and written back. Tap0 and
        /// Tap1 also update the shared _nvVspFlgs byte, so whichever of those two is set last
        /// decides its value.
        /// </summary>
        public override void Rotation(MotorTap tapNo, RotationDirection direction)
        {
            switch (tapNo)
            {
                case MotorTap.Tap0:
                    UpdateByteValueAt("_nvDelFlg0", SetRotation(GetByteValueAt("_nvDelFlg0"), direction));
                    UpdateByteValueAt("_nvVspFlgs", SetRotation(GetByteValueAt("_nvVspFlgs"), direction));
                    break;

                case MotorTap.Tap1:
                    UpdateByteValueAt("_nvDelFlg1", SetRotation(GetByteValueAt("_nvDelFlg1"), direction));
                    UpdateByteValueAt("_nvVspFlgs", SetRotation(GetByteValueAt("_nvVspFlgs"), direction));
                    break;

                case MotorTap.Tap2:
                    UpdateByteValueAt("_nvDelFlg2", SetRotation(GetByteValueAt("_nvDelFlg2"), direction));
                    break;

                case MotorTap.Tap3:
                    UpdateByteValueAt("_nvDelFlg6", SetRotation(GetByteValueAt("_nvDelFlg6"), direction));
                    break;

                case MotorTap.Tap4:
                    UpdateByteValueAt("_nvDelFlg7", SetRotation(GetByteValueAt("_nvDelFlg7"), direction));
                    break;

                case MotorTap.Tap5:
                    UpdateByteValueAt("_nvDelFlg8", SetRotation(GetByteValueAt("_nvDelFlg8"), direction));
                    break;

                case MotorTap.Tap6:
                    UpdateByteValueAt("_nvDelFlg9", SetRotation(GetByteValueAt("_nvDelFlg9"), direction));
                    break;

                case MotorTap.Tap7:
                    UpdateByteValueAt("_nvDelFlg10", SetRotation(GetByteValueAt("_nvDelFlg10"), direction));
                    break;

                case MotorTap.Tap8:
                    UpdateByteValueAt("_nvDelFlg11", SetRotation(GetByteValueAt("_nvDelFlg11"), direction));
                    break;
            }
        }
    }
}
