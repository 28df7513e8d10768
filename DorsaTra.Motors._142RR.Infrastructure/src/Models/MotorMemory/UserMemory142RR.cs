/*
 * Reads and writes the settings bytes of one motor model by name through the inherited byte
 * accessors, packing several settings into shared bytes with shifts and masks. Each speed tap maps
 * to a group of numbered slots: setters write every slot in the group, while getters read one
 * representative slot (1, 3 or 4). Flag bytes such as _nvFlg1, _nvMFlg1 and _nvVspFlgs are shared
 * by several properties, so each setter reads the byte, changes only its own bits and writes it
 * back. Conversions between user units (seconds, RPM, percent, ft-lb) and stored settings happen
 * here, and the stored checksums are rebuilt on request.
 */
using System;
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.Infrastructure;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Motors._142RR.Infrastructure.Helpers;
using DorsaTra.Motors.Ensite.Infrastructure.Models;
using DorsaTra.Motors.Ensite.Infrastructure.Models.MotorMemory;
using DorsaTra.Utilities.Miscellaneous;

namespace DorsaTra.Motors._142RR.Infrastructure.Models.MotorMemory
{
    /// <summary>
    /// Models a 142RR product MotorMemory
    /// </summary>
    public class UserMemory142RR : UserMemoryX13
    {
        #region Private Constants

        /// <summary>
        /// Key prefixes: a slot number from 1 to 8 is appended to form the stored name, e.g.
        /// DELAY_PREFFIX with 3 gives "_nvDelFlg3". Each _nvDelFlg byte holds a 4-bit delay in bits
        /// 4–7 and the low three demand bits in bits 1–3. Each _nvSr byte holds on-slew in its
        /// upper nibble and off-slew in its lower nibble.
        /// </summary>
        private const string DELAY_PREFFIX = "_nvDelFlg";
        private const string SPEED_PREFFIX = "_nvSpd";
        private const string SLEW_PREFFIX = "_nvSr";
        /// <summary>
        /// Returned by DemandScaleFactor as the final multiplier in DemandInSpeedUnits; at 1 it
        /// leaves the value unchanged.
        /// </summary>
        private const short BSCALE_FACTOR = 1;

        #endregion

        #region Constructor Methods

        /// <summary>
        /// MotorMemory class constructor
        /// </summary>
        public UserMemory142RR()
            : this(null)
        {
        }

        #endregion

        /// <summary>
        /// Expected Input Voltage according to the released programs
        /// </summary>
        public override ControlVoltageLevel ProgramExpectedInputVoltage { get; set; } = ControlVoltageLevel.SpecificationVoltage;

        /// <summary>
        /// The <see cref="SpeedTapDefinition"/>
        /// Create an object for get and set speed values.
        /// </summary>
        public SpeedTapMemoryMapDefinition SpeedTapDefinition { get; protected set; }

        /// <summary>
        /// MotorMemory class constructor
        /// </summary>
        /// <param name="memoryData">Motor Memory data</param>
        public UserMemory142RR(byte[] memoryData)
        {
            // The map, the tap definition and the secondary memory are all assigned before the
            // data branch below, so they are already in place when InitDefaults runs or the image
            // is copied.
            base.MotorProductType = ProductTypes.UCM142;
            MemoryMapType = Constants.MOTOR_TYPE_MEMORY_MAP_TYPE;
            Map = MemoryMapHelper.GetUserMemoryMap();

            SpeedTapDefinition = MemoryMapHelper.LoadSpeedTapDefinition();

            base.SecondaryUserMemory = new SecondaryUserMemory142RR(MemoryMapHelper.GetSecondaryMemoryMap());

            // A null or empty array takes the default path; the parameterless constructor always
            // passes null. Otherwise the image is zeroed first, so bytes past the end of a shorter
            // array read as 0, while an array longer than M_VEE makes Array.Copy throw
            // ArgumentException.
            if (memoryData == null || memoryData.Length == 0)
            {
                InitDefaults();
            }
            else
            {
                // Clear the array...
                Array.Clear(M_VEE, 0, M_VEE.Length);
                // Copy the CLEAN background Motor Memory
                Array.Copy(memoryData, M_VEE, memoryData.Length);
            }

            ProgramExpectedVoltage = Constants.MOTOR_PROGRAM_EXPECTED_VOLTAGE;
            GuidAutoUpdateAllowed = true;
        }

        /// <summary>
        /// Vacuum (large turbine)/Airflow (high rpm turbine)
        /// </summary>
        public SpeedRange SpeedRange
        {
            get
            {
                // Bit 1 (mask 2) of _nvVspFlgs: set means Low (large turbine), clear means
                // High (high-RPM turbine). DemandSpeedFactor reads the same bit (22 when set, 44 when
                // clear), so changing the range also changes speed-unit conversions.
                return (GetByteValueAt("_nvVspFlgs") & 2) > 0 ? SpeedRange.Low : SpeedRange.High;
            }
            set
            {
                // Only bit 1 is set or cleared; the other bits of _nvVspFlgs, including
                // OnDemandInterpolation's bit 3, are kept.
                if (value == SpeedRange.Low)
                {
                    UpdateByteValueAt("_nvVspFlgs", (byte)(GetByteValueAt("_nvVspFlgs") | System.Convert.ToByte(2)));
                }
                else
                {
                    UpdateByteValueAt("_nvVspFlgs", (byte)(GetByteValueAt("_nvVspFlgs") & ~System.Convert.ToByte(2)));
                }
            }
        }

        /// <summary>
        /// FeedbackCoeffP
        /// </summary>
        public short FeedbackCoeffP
        {
            // Shares the _nvFbkKp byte with FeedbackConstant(P). This setter caps values at 255
            // (e.g. 300 is stored as 255), whereas FeedbackConstant throws for values outside 0 to
            // 255.
            get { return GetByteValueAt("_nvFbkKp"); }
            set { UpdateByteValueAt("_nvFbkKp", (byte)Math.Min((short)255, value)); }
        }

        /// <summary>
        /// FeedbackCoeffI
        /// </summary>
        public short FeedbackCoeffI
        {
            // Same byte as FeedbackConstant(I); values above 255 are stored as 255.
            get { return GetByteValueAt("_nvFbkKi"); }
            set { UpdateByteValueAt("_nvFbkKi", (byte)Math.Min((short)255, value)); }
        }

        /// <summary>
        /// FeedbackCoeffD
        /// </summary>
        public short FeedbackCoeffD
        {
            // Same byte as FeedbackConstant(D); values above 255 are stored as 255.
            get { return GetByteValueAt("_nvFbkKd"); }
            set { UpdateByteValueAt("_nvFbkKd", (byte)Math.Min((short)255, value)); }
        }

        /// <summary>
        /// Rescue Mode Demand
        /// </summary>
        public short RescueModeDemand
        {
            // The getter reads only the demand byte and does not consult the enable flag the
            // setter writes.
            get { return GetByteValueAt("_nvDefDmnd"); }
            set
            {
                // Zero clears bit 0 of _nvMFlg1 and any other value sets it, so the flag follows
                // whether a rescue demand exists. Bits 3 and 6 of the same byte belong to
                // MotorOffAtZeroDC and PWMFrequencyRange and are kept.
                if (value == 0)
                {
                    UpdateByteValueAt("_nvMFlg1", (byte)(GetByteValueAt("_nvMFlg1") & ~System.Convert.ToByte(1)));
                }
                else
                {
                    UpdateByteValueAt("_nvMFlg1", (byte)(GetByteValueAt("_nvMFlg1") | System.Convert.ToByte(1)));
                }
                // The cast keeps the low eight bits of value, so the stored demand spans 0 to 255.
                UpdateByteValueAt("_nvDefDmnd", (byte)value);
            }
        }

        /// <summary>
        /// Inverted PWM
        /// </summary>
        public bool InvertedPWM
        {
            // Inversion is not stored as a flag; it is inferred from the order of the two limits,
            // and equal limits read as not inverted.
            get { return VspMin > VspMax; }
            set
            {
                // Swaps only when the requested state differs from the current order. Example:
                // with VspMin 20 and VspMax 200, setting true makes them 200 and 20, and the
                // getter then returns true. With equal limits neither condition holds and nothing
                // changes.
                if ((value && VspMin < VspMax) || (!value && VspMin > VspMax))
                {
                    var vspMin = VspMin;
                    VspMin = VspMax;
                    VspMax = vspMin;
                }
            }
        }

        /// <summary>
        /// Demand at tap N
        /// </summary>
        /// <returns>Demmand value</returns>
        public override float Demand(MotorTap tapNo)
        {
            // Rebuilds the 11-bit demand (0 to 2047) from each tap's representative slot: the
            // speed byte supplies bits 3–10 and bits 1–3 of the matching delay-flag byte supply
            // bits 0–2. Example: _nvSpd1 = 156 and _nvDelFlg1 = 0x0A give 156 × 8 + ((0x0A >> 1) &
            // 7) = 1248 + 5 = 1253.
            switch (tapNo)
            {
                case MotorTap.HighSpeed:
                    return ((((Convert.ToInt16(GetByteValueAt(SPEED_PREFFIX + 1.ToString())) << 3) +
                                    ((Convert.ToInt16(GetByteValueAt(DELAY_PREFFIX + 1.ToString())) >> 1) & 0x07))));
                case MotorTap.MediumSpeed:
                    return ((((Convert.ToInt16(GetByteValueAt(SPEED_PREFFIX + 3.ToString())) << 3) +
                                    ((Convert.ToInt16(GetByteValueAt(DELAY_PREFFIX + 3.ToString())) >> 1) & 0x07))));
                case MotorTap.LowSpeed:
                    return ((((Convert.ToInt16(GetByteValueAt(SPEED_PREFFIX + 4.ToString())) << 3) +
                                    ((Convert.ToInt16(GetByteValueAt(DELAY_PREFFIX + 4.ToString())) >> 1) & 0x07))));
            }

            // Taps other than high, medium and low have no slot here and throw.
            throw new System.ComponentModel.InvalidEnumArgumentException();
        }

        /// <summary>
        /// Set Demand at tap N
        /// </summary>
        /// <param name="tapNo">Tap number</param>
        /// <param name="value">Demand value</param>
        public override void Demand(MotorTap tapNo, double value)
        {
            // Accepts 0 to 0x7FF because the value is split into 8 + 3 stored bits; out-of-range
            // values throw before any byte is written.
            if (value < 0 || value > 0x7FF)
            {
                throw new System.ArgumentOutOfRangeException(string.Format("Demand value out of range, for tap: {0}.", tapNo));
            }

            // Every slot of a tap gets the same value: high uses slots 1 and 2, medium 3 and 6,
            // low 4, 5, 7 and 8. The getter reads only the first slot of each group.
            switch (tapNo)
            {
                case MotorTap.HighSpeed:
                    UpdateDemandTap(1, value);
                    UpdateDemandTap(2, value);
                    break;
                case MotorTap.MediumSpeed:
                    UpdateDemandTap(3, value);
                    UpdateDemandTap(6, value);
                    break;
                case MotorTap.LowSpeed:
                    UpdateDemandTap(4, value);
                    UpdateDemandTap(5, value);
                    UpdateDemandTap(7, value);
                    UpdateDemandTap(8, value);
                    break;
                // Unrecognised taps call Debugger.Break and write nothing.
                default:
                    System.Diagnostics.Debugger.Break();
                    break;
            }
        }

        /// <summary>
        /// Get Demand based on dutyCycle and set targeted demand for 25% and 100%
        /// </summary>
        /// <param name="dutyCycle">dutyCycle</param>
        /// <param name="maximumDemand">targeted demand at 100%</param>
        /// <param name="turnOffDemand">targeted demand at 25%</param>
        /// <param name="maxDutyCycle">maximum </param>
        /// <param name="turnOffDutyCycle">duty cycle for turn off motor</param>
        /// <returns>Demand by duty cycle</returns>
        public double GetTargetDemandAtDutyCycle(double dutyCycle, double maximumDemand, double turnOffDemand, double maxDutyCycle, double turnOffDutyCycle)
        {
            // Evaluates the straight line through (turnOffDutyCycle, turnOffDemand) and
            // (maxDutyCycle, maximumDemand) at dutyCycle and rounds to a whole demand; points
            // outside the range are extrapolated, not clamped. Example: 25 at 200 and 100 at 1000
            // give slope 800 / 75 ≈ 10.667 and intercept ≈ −66.67, so 50 gives ≈ 466.67, returned
            // as 467. Equal duty cycles divide by zero in double arithmetic.
            var slope = (maximumDemand - turnOffDemand) / (maxDutyCycle - turnOffDutyCycle);
            var yIntercept = turnOffDemand - (slope * turnOffDutyCycle);
            return Math.Round((slope * dutyCycle) + yIntercept, 0);
        }

        /// <summary>
        /// Read OffDelay at tap N (as seconds)
        /// </summary>
        public override string RptOffDelay(MotorTap tapNo, UserMemory userMemory)
        {
            // The 4-bit setting indexes _arrOffDelayScale, and the scale entry × MaxOffDelay / 4 ×
            // 0.1 gives seconds, which are then snapped to a display label. The setting must be a
            // valid index into that array.
            var ans = OffDelay(tapNo);
            double offDelayInSecondsValue = Convert.ToDouble(_arrOffDelayScale[ans]) * MaxOffDelay / 4 * .1;
            // Two label tables. With MaxOffDelay of 205 or more, the cut-offs are strict and
            // anything up to 10 s shows "0". Otherwise most cut-offs are inclusive and there is an
            // extra "13" step. Example: a computed 12 s shows "30" in the first table and "0" in
            // the second, while 95 s shows "90" in both.
            if (MaxOffDelay >= 205)
            {
                if (offDelayInSecondsValue > 280)
                {
                    return "300";
                }

                if (offDelayInSecondsValue > 200)
                {
                    return "220";
                }

                if (offDelayInSecondsValue > 160)
                {
                    return "160";
                }

                if (offDelayInSecondsValue > 150)
                {
                    return "200";
                }

                if (offDelayInSecondsValue > 100)
                {
                    return "120";
                }

                if (offDelayInSecondsValue > 75)
                {
                    return "90";
                }

                if (offDelayInSecondsValue > 50)
                {
                    return "55";
                }

                if (offDelayInSecondsValue > 35)
                {
                    return "40";
                }

                if (offDelayInSecondsValue > 10)
                {
                    return "30";
                }

                return "0";
            }
            // Checks run from the largest cut-off down and the first match wins, so the order of
            // these tests matters.
            if (offDelayInSecondsValue > 280)
            {
                return "300";
            }

            if (offDelayInSecondsValue > 200)
            {
                return "220";
            }

            if (offDelayInSecondsValue > 160)
            {
                return "160";
            }

            if (offDelayInSecondsValue >= 120)
            {
                return "120";
            }

            if (offDelayInSecondsValue >= 85)
            {
                return "90";
            }
            if (offDelayInSecondsValue >= 53)
            {
                return "55";
            }

            if (offDelayInSecondsValue >= 39)
            {
                return "40";
            }

            if (offDelayInSecondsValue >= 25)
            {
                return "30";
            }

            if (offDelayInSecondsValue >= 13)
            {
                return "13";
            }

            return "0";
        }

        /// <summary>
        /// Get OffDelay at tap N
        /// </summary>
        /// <returns>OffDelay value</returns>
        public override short OffDelay(MotorTap tapNo)
        {
            // The setting is the upper nibble (bits 4–7) of the representative _nvDelFlg byte,
            // giving 0 to 15; the low nibble holds demand bits.
            switch (tapNo)
            {
                case MotorTap.HighSpeed:
                    return (short)((Convert.ToInt16(GetByteValueAt(DELAY_PREFFIX + 1.ToString())) >> 4) & 0x0F);
                case MotorTap.MediumSpeed:
                    return (short)((Convert.ToInt16(GetByteValueAt(DELAY_PREFFIX + 3.ToString())) >> 4) & 0x0F);
                case MotorTap.LowSpeed:
                    return (short)((Convert.ToInt16(GetByteValueAt(DELAY_PREFFIX + 4.ToString())) >> 4) & 0x0F);
            }

            // Other taps break into the debugger and read as 0 rather than throwing as Demand
            // does.
            System.Diagnostics.Debugger.Break();
            return 0;
        }

        /// <summary>
        /// Set OffDelay tat N
        /// </summary>
        /// <param name="value">OffDelay value</param>
        public override void OffDelay(MotorTap tapNo, short value)
        {
            // Only 0 to 15 fits in the four bits this setting owns.
            if (value < 0 || value > 0x0F)
            {
                throw new System.ArgumentOutOfRangeException("OffDelay value out of range.");
            }

            // Because & binds tighter than |, each write is val | (old & 0x0F): the new nibble
            // replaces bits 4–7 and the low nibble is kept. Example: old 0x2A with value 5 gives
            // 0x50 | 0x0A = 0x5A. Every slot of the tap is written, using the same groups as
            // Demand.
            var val = (byte)(value << 4);
            switch (tapNo)
            {
                case MotorTap.HighSpeed:
                    UpdateByteValueAt(DELAY_PREFFIX + 1.ToString(), (byte)(val | GetByteValueAt(DELAY_PREFFIX + 1.ToString()) & 0x0F));
                    UpdateByteValueAt(DELAY_PREFFIX + 2.ToString(), (byte)(val | GetByteValueAt(DELAY_PREFFIX + 2.ToString()) & 0x0F));
                    break;
                case MotorTap.MediumSpeed:
                    UpdateByteValueAt(DELAY_PREFFIX + 3.ToString(), (byte)(val | GetByteValueAt(DELAY_PREFFIX + 3.ToString()) & 0x0F));
                    UpdateByteValueAt(DELAY_PREFFIX + 6.ToString(), (byte)(val | GetByteValueAt(DELAY_PREFFIX + 6.ToString()) & 0x0F));
                    break;
                case MotorTap.LowSpeed:
                    UpdateByteValueAt(DELAY_PREFFIX + 4.ToString(), (byte)(val | GetByteValueAt(DELAY_PREFFIX + 4.ToString()) & 0x0F));
                    UpdateByteValueAt(DELAY_PREFFIX + 5.ToString(), (byte)(val | GetByteValueAt(DELAY_PREFFIX + 5.ToString()) & 0x0F));
                    UpdateByteValueAt(DELAY_PREFFIX + 7.ToString(), (byte)(val | GetByteValueAt(DELAY_PREFFIX + 7.ToString()) & 0x0F));
                    UpdateByteValueAt(DELAY_PREFFIX + 8.ToString(), (byte)(val | GetByteValueAt(DELAY_PREFFIX + 8.ToString()) & 0x0F));
                    break;
                default:
                    System.Diagnostics.Debugger.Break();
                    break;
            }
        }

        /// <summary>
        /// Get Slew Off at Tap 'N' (on->off)
        /// </summary>
        /// <returns>Slew Off</returns>
        public override SlewRate SlewOff(MotorTap tapNo)
        {
            // Off-slew is the low nibble of the representative _nvSr byte; unknown taps fall
            // through and return 0.
            switch (tapNo)
            {
                case MotorTap.HighSpeed:
                    return (SlewRate)(Convert.ToInt16(GetByteValueAt(SLEW_PREFFIX + 1.ToString())) & 0x0F);
                case MotorTap.MediumSpeed:
                    return (SlewRate)(Convert.ToInt16(GetByteValueAt(SLEW_PREFFIX + 3.ToString())) & 0x0F);
                case MotorTap.LowSpeed:
                    return (SlewRate)(Convert.ToInt16(GetByteValueAt(SLEW_PREFFIX + 4.ToString())) & 0x0F);
            }

            return 0;
        }

        /// <summary>
        /// Set Slew Off at Tap 'N' (on->off)
        /// </summary>
        /// <param name="tapNo">Motor Tap Number</param>
        /// <param name="value">Slew Off value</param>
        public void SlewOff(MotorTap tapNo, int value)
        {
            // Limits the value to 0 to 15 for the low nibble, so Convert.ToByte below cannot fail.
            if (value < 0 || value > 0x0F)
            {
                throw new System.ArgumentOutOfRangeException("Off slew value out of range.");
            }

            // Each write is val | (old & 0xF0), so the on-slew in the upper nibble is kept; e.g.
            // old 0x73 with value 9 gives 0x79. Every slot of the tap group is written.
            var val = Convert.ToByte(value);
            switch (tapNo)
            {
                case MotorTap.HighSpeed:
                    UpdateByteValueAt(SLEW_PREFFIX + 1.ToString(), (byte)(val | GetByteValueAt(SLEW_PREFFIX + 1.ToString()) & 0xF0));
                    UpdateByteValueAt(SLEW_PREFFIX + 2.ToString(), (byte)(val | GetByteValueAt(SLEW_PREFFIX + 2.ToString()) & 0xF0));
                    break;
                case MotorTap.MediumSpeed:
                    UpdateByteValueAt(SLEW_PREFFIX + 3.ToString(), (byte)(val | GetByteValueAt(SLEW_PREFFIX + 3.ToString()) & 0xF0));
                    UpdateByteValueAt(SLEW_PREFFIX + 6.ToString(), (byte)(val | GetByteValueAt(SLEW_PREFFIX + 6.ToString()) & 0xF0));
                    break;
                case MotorTap.LowSpeed:
                    UpdateByteValueAt(SLEW_PREFFIX + 4.ToString(), (byte)(val | GetByteValueAt(SLEW_PREFFIX + 4.ToString()) & 0xF0));
                    UpdateByteValueAt(SLEW_PREFFIX + 5.ToString(), (byte)(val | GetByteValueAt(SLEW_PREFFIX + 5.ToString()) & 0xF0));
                    UpdateByteValueAt(SLEW_PREFFIX + 7.ToString(), (byte)(val | GetByteValueAt(SLEW_PREFFIX + 7.ToString()) & 0xF0));
                    UpdateByteValueAt(SLEW_PREFFIX + 8.ToString(), (byte)(val | GetByteValueAt(SLEW_PREFFIX + 8.ToString()) & 0xF0));
                    break;
                default:
                    System.Diagnostics.Debugger.Break();
                    break;
            }
        }

        /// <summary>
        /// Set Slew off
        /// </summary>
        /// <param name="tapNo">Tap number</param>
        /// <param name="value">Slew off value</param>
        public override void SlewOff(MotorTap tapNo, SlewRate value)
        {
            // Masks the enum value to four bits instead of range-checking it. Writes only the
            // representative slot (_nvSr1, _nvSr3 or _nvSr4), not the companion slots that the int
            // overload also writes. Other taps are ignored without a debugger break.
            var val = (byte)(Convert.ToByte(value) & 0x0F);
            var mask = 0xF0;
            switch (tapNo)
            {
                case MotorTap.HighSpeed:
                    UpdateByteValueAt("_nvSr1", (byte)((GetByteValueAt("_nvSr1") & mask) | val));
                    break;
                case MotorTap.MediumSpeed:
                    UpdateByteValueAt("_nvSr3", (byte)((GetByteValueAt("_nvSr3") & mask) | val));
                    break;
                case MotorTap.LowSpeed:
                    UpdateByteValueAt("_nvSr4", (byte)((GetByteValueAt("_nvSr4") & mask) | val));
                    break;
            }
        }

        /// <summary>
        /// Get Slew On at Tap 'N' (off->on)
        /// </summary>
        /// <returns>Slew On</returns>
        public override SlewRate SlewOn(MotorTap tapNo)
        {
            switch (tapNo)
            {
                case MotorTap.HighSpeed:
                    // On-slew is the upper nibble of the same _nvSr byte that holds off-slew.
                    return (SlewRate)((Convert.ToInt16(GetByteValueAt(SLEW_PREFFIX + 1.ToString())) >> 4) & 0x0F);
                case MotorTap.MediumSpeed:
                    return (SlewRate)((Convert.ToInt16(GetByteValueAt(SLEW_PREFFIX + 3.ToString())) >> 4) & 0x0F);
                case MotorTap.LowSpeed:
                    return (SlewRate)((Convert.ToInt16(GetByteValueAt(SLEW_PREFFIX + 4.ToString())) >> 4) & 0x0F);
            }

            return 0;
        }

        /// <summary>
        /// Set Slew on
        /// </summary>
        /// <param name="tapNo">Motor Tap Number</param>
        /// <param name="value">Slew On value</param>
        public void SlewOn(MotorTap tapNo, int value)
        {
            // Limits the value to 0 to 15, which is then shifted into bits 4–7.
            if (value < 0 || value > 0x0F)
            {
                throw new System.ArgumentOutOfRangeException("On slew value out of range.");
            }

            // Each write is val | (old & 0x0F), keeping off-slew; e.g. old 0x73 with value 2 gives
            // 0x23. Every slot of the tap group is written.
            var val = (byte)(value << 4);
            switch (tapNo)
            {
                case MotorTap.HighSpeed:
                    UpdateByteValueAt(SLEW_PREFFIX + 1.ToString(), (byte)(val | GetByteValueAt(SLEW_PREFFIX + 1.ToString()) & 0x0F));
                    UpdateByteValueAt(SLEW_PREFFIX + 2.ToString(), (byte)(val | GetByteValueAt(SLEW_PREFFIX + 2.ToString()) & 0x0F));
                    break;
                case MotorTap.MediumSpeed:
                    UpdateByteValueAt(SLEW_PREFFIX + 3.ToString(), (byte)(val | GetByteValueAt(SLEW_PREFFIX + 3.ToString()) & 0x0F));
                    UpdateByteValueAt(SLEW_PREFFIX + 6.ToString(), (byte)(val | GetByteValueAt(SLEW_PREFFIX + 6.ToString()) & 0x0F));
                    break;
                case MotorTap.LowSpeed:
                    UpdateByteValueAt(SLEW_PREFFIX + 4.ToString(), (byte)(val | GetByteValueAt(SLEW_PREFFIX + 4.ToString()) & 0x0F));
                    UpdateByteValueAt(SLEW_PREFFIX + 5.ToString(), (byte)(val | GetByteValueAt(SLEW_PREFFIX + 5.ToString()) & 0x0F));
                    UpdateByteValueAt(SLEW_PREFFIX + 7.ToString(), (byte)(val | GetByteValueAt(SLEW_PREFFIX + 7.ToString()) & 0x0F));
                    UpdateByteValueAt(SLEW_PREFFIX + 8.ToString(), (byte)(val | GetByteValueAt(SLEW_PREFFIX + 8.ToString()) & 0x0F));
                    break;
                default:
                    System.Diagnostics.Debugger.Break();
                    break;
            }
        }

        /// <summary>
        /// Set Slew on 
        /// </summary>
        /// <param name="tapNo">Tap Number</param>
        /// <param name="value">Slew on value</param>
        public override void SlewOn(MotorTap tapNo, SlewRate value)
        {
            // Shifts the enum value into the upper nibble and keeps the low nibble with the 0x0F
            // mask; the byte cast drops anything above four bits. Like the SlewRate overload of
            // SlewOff, it writes only slot 1, 3 or 4 and ignores other taps.
            var val = (byte)(Convert.ToByte(value) << 4);
            var mask = 0x0F;
            switch (tapNo)
            {
                case MotorTap.HighSpeed:
                    UpdateByteValueAt("_nvSr1", (byte)((GetByteValueAt("_nvSr1") & mask) | val));
                    break;
                case MotorTap.MediumSpeed:
                    UpdateByteValueAt("_nvSr3", (byte)((GetByteValueAt("_nvSr3") & mask) | val));
                    break;
                case MotorTap.LowSpeed:
                    UpdateByteValueAt("_nvSr4", (byte)((GetByteValueAt("_nvSr4") & mask) | val));
                    break;
            }
        }

        /// <summary>
        /// Set Slew in seconds
        /// </summary>
        /// <param name="seconds">Slew Time in seconds</param>
        /// <returns>int</returns>
        public override int SlewRateSecondsToSetting(short seconds)
        {
            // Converts a ramp time to a 0–15 setting. 7667.595 / seconds / 8, rounded to one
            // decimal, gives a step size, and larger steps (faster ramps) map to smaller settings.
            // Example: 30 s gives 31.9, which is above 27, so 2; 120 s gives 8.0, which is above
            // 7, so 12.
            var sed = Math.Round(7667.595 / seconds / 8, 1);
            // Zero seconds divides to positive infinity, which exceeds 74 and maps to 0; a
            // negative time gives a negative step and maps to 15.
            if (sed > 74)
            {
                return 0;
            }
            if (sed > 37)
            {
                return 1;
            }
            if (sed > 27)
            {
                return 2;
            }
            if (sed > 21)
            {
                return 3;
            }
            if (sed > 19)
            {
                return 4;
            }
            if (sed > 16)
            {
                return 5;
            }
            if (sed > 14)
            {
                return 6;
            }
            if (sed > 12)
            {
                return 7;
            }
            if (sed > 11)
            {
                return 8;
            }
            if (sed > 10)
            {
                return 9;
            }
            if (sed > 9)
            {
                return 10;
            }
            if (sed > 8)
            {
                return 11;
            }
            if (sed > 7)
            {
                return 12;
            }
            if (sed > 6)
            {
                return 13;
            }
            if (sed > 5)
            {
                return 14;
            }
            if (sed <= 5)
            {
                return 15;
            }

            return 0;
        }

        /// <summary>
        /// Set Slew in Seconds
        /// </summary>
        /// <param name="setting">Setting</param>
        /// <returns>int</returns>
        public int SlewRateSettingToSeconds(int setting)
        {
            // Inverse of SlewRateSecondsToSetting using the per-setting step table
            // _arrSlewRateStep; setting must be a valid index or the array access throws. Example:
            // a step of 8 gives 7667.595 / 8 / 8 ≈ 119.8, returned as 120.
            var sed = _arrSlewRateStep[setting];

            return (int)Math.Round(7667.595 / sed / 8);
        }

        /// <summary>
        /// Set On Delay in Seconds
        /// </summary>
        /// <param name="seconds">OnDelay Time in seconds</param>
        /// <returns>int</returns>
        public override int OnDelaySecondsToSetting(short seconds)
        {
            // Scales seconds by 4 / (MaxOffDelay × 0.1), then returns the setting of the highest
            // cut-off the result exceeds. Example: with MaxOffDelay 205, 60 s gives 240 / 20.5 ≈
            // 11.7, which is above 10, so 4. With a positive MaxOffDelay, zero or negative seconds
            // give 0.
            var delay = (seconds * 4) / (MaxOffDelay * .1);

            if (delay > 204)
            {
                return 15;
            }

            if (delay > 203)
            {
                return 14;
            }

            if (delay > 144)
            {
                return 13;
            }

            if (delay > 107)
            {
                return 12;
            }

            if (delay > 63)
            {
                return 11;
            }

            if (delay > 47)
            {
                return 10;
            }

            if (delay > 41)
            {
                return 9;
            }

            if (delay > 31)
            {
                return 8;
            }

            if (delay > 21)
            {
                return 7;
            }

            if (delay > 15)
            {
                return 6;
            }

            if (delay > 12)
            {
                return 5;
            }

            if (delay > 10)
            {
                return 4;
            }

            if (delay > 8)
            {
                return 3;
            }

            if (delay > 5)
            {
                return 2;
            }

            if (delay > 0)
            {
                return 1;
            }

            return 0;
        }

        /// <summary>
        /// Get On Delay at tap N
        /// </summary>
        /// <returns>OnDelay value</returns>
        public override short OnDelay(MotorTap tapNo)
        {
            // Reads the upper nibble (bits 4–7) of the representative _nvDelFlg byte; other taps
            // break into the debugger and read as 0.
            switch (tapNo)
            {
                case MotorTap.HighSpeed:
                    return (short)((Convert.ToInt16(GetByteValueAt(DELAY_PREFFIX + 1.ToString())) >> 4) & 0x0F);
                case MotorTap.MediumSpeed:
                    return (short)((Convert.ToInt16(GetByteValueAt(DELAY_PREFFIX + 3.ToString())) >> 4) & 0x0F);
                case MotorTap.LowSpeed:
                    return (short)((Convert.ToInt16(GetByteValueAt(DELAY_PREFFIX + 4.ToString())) >> 4) & 0x0F);
            }

            System.Diagnostics.Debugger.Break();
            return 0;
        }

        /// <summary>
        /// Set On Delay at tap N
        /// </summary>
        /// <param name="value">OnDelay value</param>
        public override void OnDelay(MotorTap tapNo, short value)
        {
            // Same 0 to 15 range and nibble layout as the OffDelay setter.
            if (value < 0 || value > 0x0F)
            {
                throw new System.ArgumentOutOfRangeException("OnDelay value out of range.");
            }

            // Each write is val | (old & 0x0F), keeping the demand bits in the low nibble, and
            // every slot of the tap group is written.
            var val = (byte)(value << 4);
            switch (tapNo)
            {
                case MotorTap.HighSpeed:
                    UpdateByteValueAt(DELAY_PREFFIX + 1.ToString(), (byte)(val | GetByteValueAt(DELAY_PREFFIX + 1.ToString()) & 0x0F));
                    UpdateByteValueAt(DELAY_PREFFIX + 2.ToString(), (byte)(val | GetByteValueAt(DELAY_PREFFIX + 2.ToString()) & 0x0F));
                    break;
                case MotorTap.MediumSpeed:
                    UpdateByteValueAt(DELAY_PREFFIX + 3.ToString(), (byte)(val | GetByteValueAt(DELAY_PREFFIX + 3.ToString()) & 0x0F));
                    UpdateByteValueAt(DELAY_PREFFIX + 6.ToString(), (byte)(val | GetByteValueAt(DELAY_PREFFIX + 6.ToString()) & 0x0F));
                    break;
                case MotorTap.LowSpeed:
                    UpdateByteValueAt(DELAY_PREFFIX + 4.ToString(), (byte)(val | GetByteValueAt(DELAY_PREFFIX + 4.ToString()) & 0x0F));
                    UpdateByteValueAt(DELAY_PREFFIX + 5.ToString(), (byte)(val | GetByteValueAt(DELAY_PREFFIX + 5.ToString()) & 0x0F));
                    UpdateByteValueAt(DELAY_PREFFIX + 7.ToString(), (byte)(val | GetByteValueAt(DELAY_PREFFIX + 7.ToString()) & 0x0F));
                    UpdateByteValueAt(DELAY_PREFFIX + 8.ToString(), (byte)(val | GetByteValueAt(DELAY_PREFFIX + 8.ToString()) & 0x0F));
                    break;
                default:
                    System.Diagnostics.Debugger.Break();
                    break;
            }
        }

        /// <summary>
        /// Read Off Slew Rate
        /// </summary>
        public override string RptSlewOff(MotorTap tapNo, UserMemory userMemory)
        {
            // This class's TapActive reports every tap as Active, so the stored setting is
            // converted to seconds and snapped to a display label. The DC labels apply only where
            // TapActive reports DC.
            switch (TapActive(tapNo))
            {
                case TapState.Active:
                    {
                        var off = (byte)SlewOff(tapNo);
                        var sec = SlewRateSettingToSeconds(off);

                        // Cut-offs are checked from the top down. Example: 100 s is above 96, so
                        // "107". A value from 5 to 14 s falls through to the last line and shows
                        // "13", while 4 s or less shows "4".
                        if (sec > 160)
                        {
                            return "192";
                        }

                        if (sec > 137)
                        {
                            return "160";
                        }

                        if (sec > 120)
                        {
                            return "137";
                        }

                        if (sec > 107)
                        {
                            return "120";
                        }

                        if (sec > 96)
                        {
                            return "107";
                        }

                        if (sec > 88)
                        {
                            return "96";
                        }

                        if (sec > 80)
                        {
                            return "87";
                        }

                        if (sec > 69)
                        {
                            return "80";
                        }

                        if (sec > 60)
                        {
                            return "69";
                        }

                        if (sec > 54)
                        {
                            return "60";
                        }

                        if (sec > 47)
                        {
                            return "53";
                        }

                        if (sec > 36)
                        {
                            return "46";
                        }

                        if (sec > 26)
                        {
                            return "36";
                        }

                        if (sec > 14)
                        {
                            return "26";
                        }

                        return sec <= 4 ? "4" : "13";
                    }

                case TapState.DC:
                    {
                        switch (tapNo)
                        {
                            case MotorTap.ExtraLowSpeed:
                                return "Output";
                            case MotorTap.LargeTurbineSpeed:
                                return "+12v";
                            default:
                                return "3.4";
                        }
                    }

                default:
                    return "3.4";
            }
        }

        /// <summary>
        /// Read On Slew Rate
        /// </summary>
        public override string RptSlewOn(MotorTap tapNo, UserMemory userMemory)
        {
            // Same conversion and labels as RptSlewOff, but reads the upper-nibble on-slew; only
            // the fallback label differs ("4" instead of "3.4").
            switch (TapActive(tapNo))
            {
                case TapState.Active:
                    {
                        var on = (byte)SlewOn(tapNo);
                        var sec = SlewRateSettingToSeconds(on);

                        if (sec > 160)
                        {
                            return "192";
                        }

                        if (sec > 137)
                        {
                            return "160";
                        }

                        if (sec > 120)
                        {
                            return "137";
                        }

                        if (sec > 107)
                        {
                            return "120";
                        }

                        if (sec > 96)
                        {
                            return "107";
                        }

                        if (sec > 88)
                        {
                            return "96";
                        }

                        if (sec > 80)
                        {
                            return "87";
                        }

                        if (sec > 69)
                        {
                            return "80";
                        }

                        if (sec > 60)
                        {
                            return "69";
                        }

                        if (sec > 54)
                        {
                            return "60";
                        }

                        if (sec > 47)
                        {
                            return "53";
                        }

                        if (sec > 36)
                        {
                            return "46";
                        }

                        if (sec > 26)
                        {
                            return "36";
                        }

                        if (sec > 14)
                        {
                            return "26";
                        }

                        return sec <= 4 ? "4" : "13";
                    }

                case TapState.DC:
                    {
                        switch (tapNo)
                        {
                            case MotorTap.ExtraLowSpeed:
                                return "Output";
                            case MotorTap.LargeTurbineSpeed:
                                return "+12v";
                            default:
                                return "4";
                        }
                    }

                default:
                    return "4";
            }
        }

        /// <summary>
        /// Update Demand Tap
        /// </summary>
        /// <param name="tapNo">Tap number</param>
        /// <param name="value">Demand value</param>
        private void UpdateDemandTap(int tapNo, double value)
        {
            // Demand already rejects values above 0x7FF before calling here; the clamp keeps the
            // 11-bit split valid on its own.
            if (value > 0x7FF)
            {
                value = 0x7FF;
            }

            // Convert.ToInt16 rounds a fractional value to the nearest integer (halves to even)
            // before the split. Bits 3–10 go to the speed byte; e.g. 1253 >> 3 = 156.
            UpdateByteValueAt(SPEED_PREFFIX + tapNo.ToString(), (byte)((Convert.ToInt16(value) >> 3) & 0xFF));
            // Bits 0–2 of the demand move into bits 1–3 of the delay-flag byte, and the 0xF1 mask
            // keeps bit 0 and the delay nibble. Example: 1253 & 7 = 5, which shifted left becomes
            // 0x0A.
            UpdateByteValueAt(DELAY_PREFFIX + tapNo.ToString(), (byte)((GetByteValueAt(DELAY_PREFFIX + tapNo.ToString()) & 0xF1) | ((Convert.ToInt16(value) & 0x07) << 1)));
        }

        /// <summary>
        /// Get Motor direction
        /// </summary>
        /// <param name="tapNo">Tap number</param>
        /// <returns>Motor direction</returns>
        public override RotationDirection Rotation(MotorTap tapNo)
        {
            // The read always uses the speed logic for no additional speeds and only the first
            // slot index of the tap. The setters write every index, chosen by CurrentSpeedLogic or
            // by an explicit speed count.
            var maxSpeed = MemoryMapHelper.GetSpeedLogicByMotorSupportedAdditionalSpeed(false);
            var memoryIndex = SpeedTapDefinition.GetMemorySpeedIndexes(maxSpeed, ControlPowerSource, tapNo)?[0];
            // A null index list passes through ?[0] as null and ends in the exception below.
            if (memoryIndex != null)
            {
                return GetRotation(GetByteValueAt(DELAY_PREFFIX + memoryIndex));
            }

            throw new System.ComponentModel.InvalidEnumArgumentException();
        }

        /// <summary>
        /// Set Motor direction
        /// </summary>
        /// <param name="tapNo">Tap number</param>
        /// <param name="direction">Rotation direction</param>
        public override void Rotation(MotorTap tapNo, RotationDirection direction)
        {
            // CurrentSpeedLogic chooses the slot indexes; each byte is read, passed through
            // SetRotation with the direction and written back. The constructor does not set
            // CurrentSpeedLogic, so it holds 0 until assigned.
            var memoryIndexes = SpeedTapDefinition.GetMemorySpeedIndexes(CurrentSpeedLogic, ControlPowerSource, tapNo);
            foreach (var memoryIndex in memoryIndexes)
            {
                UpdateByteValueAt(DELAY_PREFFIX + memoryIndex, SetRotation(GetByteValueAt(DELAY_PREFFIX + memoryIndex), direction));
            }
        }

        /// <summary>
        /// Set Motor direction by discrete max speed
        /// </summary>
        /// <param name="tapNo">Tap number</param>
        /// <param name="direction">Rotation direction</param>
        /// <param name="maxDiscreteSpeeds">Max number of Discrete Speeds</param>
        public void Rotation(MotorTap tapNo, RotationDirection direction, MaxDiscreteSpeeds maxDiscreteSpeeds)
        {
            // Any value other than FiveSpeedes counts as three speeds, so this overload chooses
            // indexes without depending on CurrentSpeedLogic.
            var maxSpeed = maxDiscreteSpeeds == MaxDiscreteSpeeds.FiveSpeedes ? 5 : 3;
            var memoryIndexes = SpeedTapDefinition.GetMemorySpeedIndexes(maxSpeed, ControlPowerSource, tapNo);
            foreach (var memoryIndex in memoryIndexes)
            {
                UpdateByteValueAt(DELAY_PREFFIX + memoryIndex, SetRotation(GetByteValueAt(DELAY_PREFFIX + memoryIndex), direction));
            }
        }

        #region Supporting Additional Speeds

        /// <summary>
        /// The Supporting Additional Speeds.
        /// </summary>
        /// <returns>The <see cref="bool"/></returns>
        public bool SupportingAdditionalSpeeds
        {
            get
            {
                // Bit 7 of _nvFeatureSet. Reading it does not refresh CurrentSpeedLogic; that
                // field follows the stored bit only after the setter runs.
                return (GetByteValueAt("_nvFeatureSet") & 0x80) > 0;
            }

            set
            {
                if (value)
                {
                    // Clearing and then setting bit 7 leaves it set; bits 0–6 are kept either way.
                    UpdateByteValueAt("_nvFeatureSet", (byte)(GetByteValueAt("_nvFeatureSet") & Convert.ToByte(0x7F)));
                    UpdateByteValueAt("_nvFeatureSet", (byte)(GetByteValueAt("_nvFeatureSet") | Convert.ToByte(0x80)));
                }
                else
                {
                    UpdateByteValueAt("_nvFeatureSet", (byte)(GetByteValueAt("_nvFeatureSet") & Convert.ToByte(0x7F)));
                }

                // Keeps CurrentSpeedLogic, which the two-argument Rotation setter uses to choose
                // slot indexes, in step with the flag just written.
                CurrentSpeedLogic = MemoryMapHelper.GetSpeedLogicByMotorSupportedAdditionalSpeed(value);
            }
        }

        #endregion

        /// <summary>
        /// ProductionCopyABytesToReadWrite
        /// </summary>
        public override short ProductionCopyABytesToReadWrite { get; }

        /// <summary>
        /// ProductionCopyABytesToReadWriteLow
        /// </summary>
        public override byte ProductionCopyABytesToReadWriteLow { get; }

        /// <summary>
        /// ProductionCopyABytesToReadWriteHigh
        /// </summary>
        public override byte ProductionCopyABytesToReadWriteHigh { get; }

        /// <summary>
        /// ProductionCopyBBytesToReadWriteLow
        /// </summary>
        public override byte ProductionCopyBBytesToReadWriteLow { get; }

        /// <summary>
        /// ProductionCopyBBytesToReadWriteHigh
        /// </summary>
        public override byte ProductionCopyBBytesToReadWriteHigh { get; }

        /// <summary>
        /// ProductionCopyAStartingOffsetLow
        /// </summary>
        public override byte ProductionCopyAStartingOffsetLow { get; }

        /// <summary>
        /// ProductionCopyAStartingOffsetHigh
        /// </summary>
        public override byte ProductionCopyAStartingOffsetHigh { get; }

        /// <summary>
        /// ProductionCopyBBytesToReadWrite
        /// </summary>
        public override short ProductionCopyBBytesToReadWrite { get; }

        /// <summary>
        /// ProductionCopyBStartingOffsetLow
        /// </summary>
        public override byte ProductionCopyBStartingOffsetLow { get; }

        /// <summary>
        /// ProductionCopyBStartingOffsetHigh
        /// </summary>
        public override byte ProductionCopyBStartingOffsetHigh { get; }

        /// <summary>
        /// RptHorsepower
        /// </summary>
        public override string RptHorsepower { get; }

        /// <summary>
        /// Convert SpeedInRPM using dymamic MELVAVEL Speed Factor
        /// </summary>
        /// <param name="speedInRPM">Speed in RPM</param>
        /// <returns>Speed in Byte</returns>
        public override short SpeedInByte(int speedInRPM)
        {
            // In Airflow mode the demand count is RPM × 22 / 2^(DemandSpeedExponent − 3), capped
            // at the RPM that gives 2047. Example: exponent 7 divides by 16, so the cap is 2047 ×
            // 16 / 22 ≈ 1488.7 RPM, and 1200 RPM gives 1200 × 22 / 16 = 1650. Other modes treat
            // the input as torque and use TorqueAsByte.
            if (RegMode == RegulationMode.Airflow)
            {
                var melvavelMaxSpeed = 2047 * Math.Pow(2, (DemandSpeedExponent - 3)) / 22;
                if (speedInRPM > melvavelMaxSpeed)
                {
                    speedInRPM = (int)Math.Round(melvavelMaxSpeed);
                }

                // Convert.ToInt16 rounds to nearest (halves to even) and throws OverflowException
                // if the result is outside the short range.
                return Convert.ToInt16(speedInRPM * 22 / (Math.Pow(2, DemandSpeedExponent - 3)));
            }

            return TorqueAsByte(speedInRPM);
        }

        /// <summary>
        /// Convert SpeedInRPM using MELVAVEL Speed Factor less than 2048
        /// </summary>
        /// <param name="speedInRPM">Speed in RPM</param>
        /// <param name="spdFactor">MELVAVEL Speed Factor</param>
        /// <returns>Speed in Byte</returns>
        public override short SpeedInByte(int speedInRPM, short spdFactor)
        {
            if (RegMode == RegulationMode.Airflow)
            {
                // Uses the caller's factor in place of 22 and the full exponent: RPM × factor /
                // 2^exponent, rounded. Example: 1200 RPM with factor 44 and exponent 5 gives 52800
                // / 32 = 1650.
                return Convert.ToInt16(Math.Round(((speedInRPM * spdFactor) / (Math.Pow(2, DemandSpeedExponent)))));
            }

            return TorqueAsByte(speedInRPM);
        }

        /// <summary>
        /// Convert Speed in byte to RPM using MELVAVEL Speed factor for values less than 2048
        /// </summary>
        /// <param name="speed">OutputSpeed</param>
        /// <returns>Int</returns>
        public override int SpeedInRPM(short speed)
        {
            // Inverse of the Airflow branch of SpeedInByte(int). Example: 1650 at exponent 7 gives
            // 1650 × 16 / 22 = 1200; Convert.ToInt32 rounds the result.
            return Convert.ToInt32((speed * Math.Pow(2, (DemandSpeedExponent - 3))) / 22);
        }

        /// <summary>
        /// Convert Speed in byte to RPM using MELVAVEL Speed factor for values less than 2048
        /// </summary>
        public override int SpeedInRPM(short speed, short speedFactor)
        {
            // Inverse of the two-argument SpeedInByte. A zero speedFactor makes the double result
            // infinite, and Convert.ToInt32 then throws OverflowException.
            return Convert.ToInt32(speed * Math.Pow(2, DemandSpeedExponent) / speedFactor);
        }

        public override short TorqueAsByte(double torque)
        {
            // Maps torque to the 0–255 byte scale, either from percent or from ft-lb relative to
            // GetFullOutputTorque. Example: for Q13, 16.475 ft-lb is half of 32.95, giving 127.5,
            // which Math.Round takes to 128.
            return DemandUnits == UnitsType.Percent
                ? (short)Math.Round(torque / 100 * 255)
                : (short)Math.Round(torque / GetFullOutputTorque() * 255);
        }

        /// <summary>
        /// User Memory Pass Marks Bytes To Read Write
        /// </summary>
        public override short UserMemoryPassMarksBytesToReadWrite { get; }

        /// <summary>
        /// User Memory Pass Marks Starting Offset High
        /// </summary>
        public override byte UserMemoryPassMarksStartingOffsetHigh { get; }

        public override OperatingMode OpMode
        {
            get
            {
                // Checked in this order, so if the flags report more than one mode the first match
                // wins; with none set, the mode reads as SerialInput.
                if (PWMMode)
                {
                    return OperatingMode.PWM;
                }

                if (DiscreteMode)
                {
                    return OperatingMode.Discrete;
                }

                if (Autoswitch_Mode)
                {
                    return OperatingMode.Autoswitch;
                }

                return OperatingMode.SerialInput;
            }

            set
            {
                // The PWM and Discrete setters clear bits 0–2 of _nvFlg1 and bit 0 of _nvFlg2
                // before setting their own bit. Any value not listed here turns every mode flag
                // off through the five setters.
                switch (value)
                {
                    case (OperatingMode.PWM):
                        PWMMode = true;
                        break;
                    case (OperatingMode.Discrete):
                        DiscreteMode = true;
                        break;
                    case (OperatingMode.Autoswitch):
                        Autoswitch_Mode = true;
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

        /// <summary>
        /// Discrete Mode
        /// </summary>
        /// <returns>The <see cref="bool"/></returns>
        protected override bool DiscreteMode
        {
            get
            {
                // Discrete means bit 1 of _nvFlg1 is set and bit 0 is clear: OR-ing a bit into the
                // byte leaves it unchanged only when that bit is already set. Example: 0x02 is
                // Discrete, 0x01 is PWM and 0x03 is neither.
                return GetByteValueAt("_nvFlg1") == (byte)(GetByteValueAt("_nvFlg1") | Convert.ToByte(0x02))
                       && GetByteValueAt("_nvFlg1") != (byte)(GetByteValueAt("_nvFlg1") | Convert.ToByte(0x01));
            }

            set
            {
                if (value)
                {
                    // Clearing bits 0–2 of _nvFlg1 and bit 0 of _nvFlg2 first means a previously
                    // set PWM bit cannot remain; then bit 1 is set. Setting false clears only bit
                    // 1.
                    UpdateByteValueAt("_nvFlg1", (byte)(GetByteValueAt("_nvFlg1") & 0xF8));
                    UpdateByteValueAt("_nvFlg2", (byte)(GetByteValueAt("_nvFlg2") & 0xFE));

                    UpdateByteValueAt("_nvFlg1", (byte)(GetByteValueAt("_nvFlg1") | 0x02));
                }
                else
                {
                    UpdateByteValueAt("_nvFlg1", (byte)(GetByteValueAt("_nvFlg1") & 0xFD));
                }
            }
        }

        /// <summary>
        /// PWM Mode
        /// </summary>
        /// <returns>The <see cref="bool"/></returns>
        protected override bool PWMMode
        {
            get
            {
                // PWM means bit 0 of _nvFlg1 is set and bit 1 is clear, the mirror of
                // DiscreteMode.
                return ((GetByteValueAt("_nvFlg1") & Convert.ToByte(0x01)) == 1) && ((GetByteValueAt("_nvFlg1") & Convert.ToByte(0x02)) == 0);
            }

            set
            {
                if (value)
                {
                    // Same clearing as DiscreteMode, then bit 0 is set; setting false clears only
                    // bit 0.
                    UpdateByteValueAt("_nvFlg1", (byte)(GetByteValueAt("_nvFlg1") & 0xF8));
                    UpdateByteValueAt("_nvFlg2", (byte)(GetByteValueAt("_nvFlg2") & 0xFE));

                    UpdateByteValueAt("_nvFlg1", (byte)(GetByteValueAt("_nvFlg1") | 0x01));
                }
                else
                {
                    UpdateByteValueAt("_nvFlg1", (byte)(GetByteValueAt("_nvFlg1") & 0xFE));
                }
            }
        }

        public override short GetFullOutput()
        {
            // Airflow reports the fixed maximum speed of 1484. Other modes report full torque
            // truncated to a whole number, e.g. Q20's 49.43 becomes 49.
            if (RegMode == RegulationMode.Airflow)
            {
                return GetMaxSpeed();
            }

            return (short)GetFullOutputTorque();
        }

        public override double GetFullOutputTorque()
        {
            // Full output torque in ft-lb, the base unit of ConvertDemand, for each horsepower
            // rating; any other rating returns 0.
            switch (Horsepower)
            {
                case HorsePower.OneHalf:
                    return 49.43d;
                case HorsePower.OneThird:
                    return 32.95d;
                case HorsePower.OneFifth:
                    return 19.77d;
                default:
                    return 0d;
            }
        }

        public short GetMaxSpeed()
        {
            return 1484;
        }

        public override TapState TapActive(MotorTap tapNo, int numTaps = 0)
        {
            // Reports every tap as Active regardless of tapNo or numTaps, which sends RptSlewOn
            // and RptSlewOff down their Active branch.
            return TapState.Active;
        }

        /// <summary>
        /// Check MELVAVEL Memory Checksums OK
        /// </summary>
        /// <returns>Bool</returns>
        public override bool Checksums_OK()
        {
            // Stops at the first failing check. StoredChecksum3 is rebuilt by
            // RecalculateStoredChecksums but is not part of this test.
            return Checksum0_OK() && Checksum1_OK() && Checksum2_OK();
        }

        /// <summary>
        /// Calculate/Recreate Checksums in memory exactly how the MELVAVEL does it.
        /// </summary>
        public override void RecalculateStoredChecksums()
        {
            // Replaces all four stored checksums, in order 0 to 3, with the values the Calculated
            // methods return at that moment.
            StoredChecksum0 = CalculatedChecksum0();
            StoredChecksum1 = CalculatedChecksum1();
            StoredChecksum2 = CalculatedChecksum2();
            StoredChecksum3 = CalculatedChecksum3();
        }

        /// <summary>
        /// Convert Speed in byte to RPM using MELVAVEL Speed factor for values less than 2048
        /// </summary>
        /// <param name="speed">OutputSpeed</param>
        /// <returns>Int</returns>
        public override int SpeedInRpm(int speed)
        {
            // Linear scale on which 2047 maps to 1400 RPM, using integer arithmetic that
            // truncates: 1000 gives 1400000 / 2047 = 683.
            return speed * 1400 / 2047;
        }

        public override short Taps()
        {
            // Derives a tap count from the speed bytes, checking the highest first. A non-zero
            // slot 8 (low group) means 3, slot 3 (medium) means 2 and slot 1 (high) means 1;
            // otherwise 0. The result does not depend on the stored NumOfTaps byte.
            if (GetByteValueAt("_nvSpd8") != 0)
            {
                return 3;
            }

            if (GetByteValueAt("_nvSpd3") != 0)
            {
                return 2;
            }

            if (GetByteValueAt("_nvSpd1") != 0)
            {
                return 1;
            }

            return 0;
        }

        /// <summary>
        /// Number of taps for the 142RR memory.
        /// </summary>
        public override byte NumOfTaps
        {
            // Raw tap-count byte, read and written as is; Taps() derives its count from the speed
            // bytes instead.
            get { return GetByteValueAt("_nvNumTaps"); }
            set { UpdateByteValueAt("_nvNumTaps", value); }
        }

        public override short NumTapsAllowed(ControlVoltageLevel appInputVoltage)
        {
            // Always 3 for this model, whatever the input voltage.
            return 3;
        }

        /// <summary>
        /// User Memory Starting Offset Low
        /// </summary>
        public override byte UserMemoryStartingOffsetLow => (byte) (Map.MemoryMapDefinitions.MetaData.BlockVEEBegin & 0xFF);

        /// <summary>
        /// User Memory Starting Offset High
        /// </summary>
        public override byte UserMemoryStartingOffsetHigh => (byte) ((Map.MemoryMapDefinitions.MetaData.BlockVEEBegin & 0xFF00) >> 8);

        /// <summary>
        /// Outputs when
        /// </summary>
        public override OutputMode OutputState
        {
            get
            {
                // Post only when bits 0 and 1 of _nvFlg3 are both set; a single set bit reads as
                // During. Setting During clears both bits and Post sets both; other values change
                // nothing.
                return (byte) (GetByteValueAt("_nvFlg3") & (Convert.ToByte(0x03))) == 0x03
                    ? OutputMode.Post
                    : OutputMode.During;
            }

            set
            {
                switch (value)
                {
                    case OutputMode.During:
                        UpdateByteValueAt("_nvFlg3", (byte)(GetByteValueAt("_nvFlg3") & 0xFC));
                        break;
                    case OutputMode.Post:
                        UpdateByteValueAt("_nvFlg3", (byte)(GetByteValueAt("_nvFlg3") | 0x03));
                        break;
                }
            }
        }

        public void PWMFrequencyRange(PWMFrequencyRange range)
        {
            // Bit 6 of _nvMFlg1: Low clears it, High sets it and other values leave it alone. Bits
            // 0 and 3, used by the rescue and zero-duty-cycle flags, are kept.
            switch (range)
            {
                case Modules.MotorProgram.Infrastructure.Models.MotorMemory.PWMFrequencyRange.Low:
                    UpdateByteValueAt("_nvMFlg1", (byte)((GetByteValueAt("_nvMFlg1") & 0xBF)));
                    break;
                case Modules.MotorProgram.Infrastructure.Models.MotorMemory.PWMFrequencyRange.High:
                    UpdateByteValueAt("_nvMFlg1", (byte)(GetByteValueAt("_nvMFlg1") | 0x40));
                    break;
            }
        }

        public bool MotorOffAtZeroDC
        {
            get
            {
                // Bit 3 of _nvMFlg1. MotorOffAtZeroDc works on the same byte through SetBit and
                // ClearBit with index 3.
                return ((byte)(GetByteValueAt("_nvMFlg1") & 0x08)) == 0x08;
            }

            set
            {
                if (value)
                {
                    UpdateByteValueAt("_nvMFlg1", (byte)(GetByteValueAt("_nvMFlg1") | 0x08));
                }
                else
                {
                    UpdateByteValueAt("_nvMFlg1", (byte)(GetByteValueAt("_nvMFlg1") & ~0x08));
                }
            }
        }

        public short FeedbackConstant(FeedbackConstantLetter constant)
        {
            return GetFeedbackConstant(constant);
        }

        public void FeedbackConstant(FeedbackConstantLetter constant, short value)
        {
            // Out-of-range values throw rather than being capped, unlike the FeedbackCoeff
            // properties, which write the same bytes.
            if (value < 0 || value > 255)
            {
                throw new System.ArgumentException("invalid feedback constant value");
            }

            SetFeedbackConstant(constant, value);
        }

        public void MultHiLimitSpeed(short value, Boolean truncate = false)
        {
            SetMultHiLimitSpeed(value, truncate);
        }

        public short MultHiLimitRate
        {
            get
            {
                // Raw _nvCutNL byte, 0 to 255. The setter keeps only the low eight bits, so 300 is
                // stored as 44.
                return Convert.ToInt16(GetByteValueAt("_nvCutNL"));
            }

            set
            {
                UpdateByteValueAt("_nvCutNL", (byte)(value & 0xFF));
            }
        }

        public double ConvertDemand(double value, UnitsType fromUnits, UnitsType toUnits)
        {
            // Equal units return the input unchanged and skip the float conversion below.
            if (toUnits == fromUnits)
            {
                return value;
            }

            // Converts through ft-lb: first into ft-lb, then out to the target unit. The cast to
            // float limits precision to about seven digits. Example: for Q13, 50 percent gives
            // 16.475 ft-lb, and InComp in Vacuum mode then gives 16.475 / 11.801 ≈ 1.396.
            float baseDemand = ConvertDemandToBaseUnits((float)value, fromUnits);
            return ConvertDemandFromBaseUnits(baseDemand, toUnits);
        }

        public short MultHiLimitSpeed(Boolean truncate = false)
        {
            // Reads the stored cut-off byte and converts it to speed units through
            // DemandInSpeedUnits.
            return DemandInSpeedUnits(GetByteValueAt("_nvCutOff"));
        }

        public short DemandScaleFactor
        {
            get
            {
                return BSCALE_FACTOR;
            }
        }

        public short DemandShiftFactor
        {
            get
            {
                // The negated exponent, so dividing by 2^DemandShiftFactor in DemandInSpeedUnits
                // multiplies by 2^DemandSpeedExponent.
                return (short)(-DemandSpeedExponent);
            }
        }

        public short DemandSpeedExponent
        {
            get
            {
                // The stored exponent byte, shared by all the Airflow speed conversions in this
                // class.
                return Convert.ToInt16(GetByteValueAt("_nvSpdExp"));
            }
        }

        public short DemandInSpeedUnits(short demandInByte)
        {
            // demandInByte / DemandSpeedFactor is integer division between shorts, so the
            // remainder is dropped before the power-of-two scaling. Example: byte 200, factor 22
            // and exponent 4 give 200 / 22 = 9, then 9 × 16 = 144, times a scale of 1 = 144.
            return (Convert.ToInt16(Math.Round(demandInByte / DemandSpeedFactor / Math.Pow(2, DemandShiftFactor)) * DemandScaleFactor));
        }

        public short ProperDemandInByte(short dmnd, Boolean truncate = false)
        {
            // Vacuum treats dmnd as percent torque and Airflow as RPM; any other mode returns dmnd
            // unchanged.
            switch (RegMode)
            {
                case RegulationMode.Vacuum:
                    return TorqueInByte(dmnd, truncate);
                case RegulationMode.Airflow:
                    return SpeedInByte(dmnd, DemandSpeedFactor);
                default:
                    return dmnd;
            }
        }

        public short TorqueInByte(double demand, Boolean truncate = false)
        {
            // Percent to 0–255: 50 gives 127.5, which Convert.ToInt16 rounds to even, giving 128.
            // Results above 255 are capped.
            return (Math.Min(Convert.ToInt16(demand * 255.0 / 100.0), (short)255));
        }

        /// <summary>
        /// Reads the same bit 1 of _nvVspFlgs as SpeedRange: 22 for LargeTurbine, 44 for
        /// HighRpmTurbine.
        /// </summary>
        public short DemandSpeedFactor => (GetByteValueAt("_nvVspFlgs") & 2) == 2 ? (short) 22 : (short) 44;

        public string[] HiLimRates
        {
            get
            {
                // Full output torque is truncated to an int before the helper builds the rate
                // labels.
                return DorsaTra.Modules.MotorProgram.Infrastructure.Helpers.MotorMemoryHelper.CalcHiLimRates((int)(GetFullOutputTorque()));
            }
        }

        public override bool OnDemandInterpolation
        {
            get
            {
                // Bit 3 of _nvVspFlgs; the setter leaves bit 1, the speed-range bit, untouched.
                return (GetByteValueAt("_nvVspFlgs") & 0x08) > 0;
            }

            set
            {
                UpdateByteValueAt("_nvVspFlgs", value
                    ? (byte)(GetByteValueAt("_nvVspFlgs") | 0x08)
                    : (byte)(GetByteValueAt("_nvVspFlgs") & ~0x08));
            }
        }

        public bool MotorOffAtZeroDc
        {
            get { return GetMotorOffAtZeroDc(); }
            set { SetMotorOffAtZeroDc(value); }
        }

        /// <summary>
        /// Assigned by the SupportingAdditionalSpeeds setter or by callers; 0 after construction.
        /// </summary>
        public int CurrentSpeedLogic { get; set; }

        #region PrivateMethods

        private bool GetMotorOffAtZeroDc()
        {
            // True when clearing bit index 3 would change the byte, that is, when the bit is
            // currently set.
            return !(GetByteValueAt("_nvMFlg1") == UserMemory.ClearBit(GetByteValueAt("_nvMFlg1"), 3));
        }

        private void SetMotorOffAtZeroDc(bool isMotorOffAtZeroPercent)
        {
            UpdateByteValueAt("_nvMFlg1", isMotorOffAtZeroPercent
                ? UserMemory.SetBit(GetByteValueAt("_nvMFlg1"), 3)
                : UserMemory.ClearBit(GetByteValueAt("_nvMFlg1"), 3));
        }

        private double ConvertDemandFromBaseUnits(double value, UnitsType toUnits)
        {
            switch (toUnits)
            {
                case UnitsType.Percent:
                case UnitsType.PercentOfFullTorque:
                    // Example: for Q8, with full torque of 19.77 ft-lb, 9.885 ft-lb gives 50
                    // percent.
                    return value * 100.0 / GetFullOutputTorque();
                case UnitsType.FtLbs:
                    return value;
                case UnitsType.InComp:
                    // Each regulation mode uses its own factor. Flow is accepted here but not in
                    // ConvertDemandToBaseUnits, so converting from InComp in Flow mode throws.
                    switch (RegMode)
                    {
                        case RegulationMode.Vacuum:
                            return value / 11.801f;
                        case RegulationMode.Flow:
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
                case UnitsType.PercentOfFullTorque:
                    // Example: for Q20, 10 percent gives 4.943 ft-lb.
                    return value * (float)GetFullOutputTorque() / 100.0f;
                case UnitsType.FtLbs:
                    return value;
                case UnitsType.InComp:
                    if (RegMode == RegulationMode.Vacuum)
                    {
                        return value * 11.801f;
                    }
                    else
                    {
                        throw new NotSupportedException("Regulation Mode is not supported");
                    }

                default:
                    throw new NotSupportedException("Cannot convert from the requested unit of measure");
            }
        }

        private void SetMultHiLimitSpeed(short value, bool truncate = false)
        {
            // Any conversion failure, such as OverflowException from Convert.ToInt16, is rethrown
            // as ArgumentException without the original as inner exception. The byte cast keeps
            // only the low eight bits of the converted speed.
            try
            {
                SpeedInByte(value, DemandSpeedFactor);
                UpdateByteValueAt("_nvCutOff", (byte)SpeedInByte(value, DemandSpeedFactor));
            }
            catch (Exception)
            {
                throw new ArgumentException("SetMultHiLimitSpeed: error converting to byte");
            }
        }

        private void SetFeedbackConstant(FeedbackConstantLetter constant, short value)
        {
            // The byte cast relies on the 0–255 check done by FeedbackConstant.
            UpdateByteValueAt(LookupFeedbackConstantTag(constant), (byte)value);
        }

        private static string LookupDemandConstantTag(ConstantLetter constant)
        {
            // Maps A–D to _nvA1 to _nvA4; any other letter throws InvalidDataException.
            switch (constant)
            {
                case ConstantLetter.A:
                    return "_nvA1";
                case ConstantLetter.B:
                    return "_nvA2";
                case ConstantLetter.C:
                    return "_nvA3";
                case ConstantLetter.D:
                    return "_nvA4";
                default:
                    throw new System.IO.InvalidDataException("Invalid demand constant letter value");
            }
        }

        private static string LookupFeedbackConstantTag(FeedbackConstantLetter constant)
        {
            // These tag names are shared with the FeedbackCoeffP, FeedbackCoeffI and
            // FeedbackCoeffD properties.
            switch (constant)
            {
                case FeedbackConstantLetter.P:
                    return "_nvFbkKp";
                case FeedbackConstantLetter.I:
                    return "_nvFbkKi";
                case FeedbackConstantLetter.D:
                    return "_nvFbkKd";
                default:
                    throw new System.IO.InvalidDataException("Invalid feedback constant letter value");
            }
        }

        private short GetFeedbackConstant(FeedbackConstantLetter constant)
        {
            // Widens the stored byte, so the result is always 0 to 255.
            return Convert.ToInt16(GetByteValueAt(LookupFeedbackConstantTag(constant)));
        }
        #endregion
    }
}
