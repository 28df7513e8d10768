/*
 * Wraps a motor memory image and exposes per-tap demand, on and off delays and rotation by
 * resolving each tap to memory slot indexes through SpeedTapDefinition, keyed by CurrentSpeedLogic
 * (5 or 9) and ControlPowerSource. Setters write every slot a tap maps to, while getters read only
 * the first. CurrentSpeedLogic lives outside the image: the SupportingAdditionalSpeeds setter sets
 * it, and that setter runs at the end of construction. ConvertToSpeedLogic reads the taps under
 * the old layout and then rewrites them under the new one. Overloads taking MaxDiscreteSpeeds
 * address a given layout directly. Delays are 4-bit codes that DelaySecondsToSetting and the
 * report methods translate to and from seconds.
 */
using System;
using System.Linq;
using System.ComponentModel;
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Motors.Ensite.Infrastructure;
using DorsaTra.Motors.Ensite.Infrastructure.Helpers;
using DorsaTra.Motors.Ensite.Infrastructure.Models.MotorMemory;

namespace DorsaTra.Motors.Ensite.Infrastructure.Models
{
    public class UserMemoryEnsite : UserMemoryX13
    {
        /// <summary>
        /// With no image the chain reaches InitDefaults and passes false, so a default object
        /// starts in the five-speed layout.
        /// </summary>
        public UserMemoryEnsite() : this(null)
        {
        }

        /// <summary>
        /// Loads an image as five-speed: the false passed on clears bit 7 of _nvFeatureSet in the
        /// copied bytes, whatever the image held there.
        /// </summary>
        public UserMemoryEnsite(byte[] memoryData) : this(memoryData, false)
        {
        }

        public UserMemoryEnsite(byte[] memoryData, bool supportingAdditionalSpeeds)
        {
            // The tap map is loaded before any tap accessor can run, since every demand, delay and
            // rotation call resolves slot indexes through SpeedTapDefinition.
            MotorProductType = ProductTypes.EC_135P;
            MemoryMapType = Constants.MOTOR_TYPE_MEMORY_MAP_TYPE;
            SpeedTapDefinition = MemoryMapHelper.LoadSpeedTapDefinition();
            Map = MemoryMapHelper.GetUserMemoryMap();
            SecondaryUserMemory = new SecondaryUserMemoryEnsite(MemoryMapHelper.GetSecondaryMemoryMap(), SecondaryMemoryReadType.Partition1);

            // A null or empty image gets default contents from InitDefaults instead of a copy.
            if (memoryData == null || memoryData.Length == 0)
            {
                InitDefaults();
            }
            else
            {
                // The buffer is zeroed first so bytes past the end of a short image read as 0; the
                // image must be no longer than M_VEE or the copy throws IndexOutOfRangeException.
                Array.Clear(M_VEE, 0, M_VEE.Length);
                for (int index = 0; index < memoryData.Length; index++)
                {
                    M_VEE[index] = memoryData[index];
                }
            }

            // Runs after the bytes are in place, so the argument overrides the loaded feature bit
            // and also sets CurrentSpeedLogic, an auto-property that the image does not hold.
            SupportingAdditionalSpeeds = supportingAdditionalSpeeds;
            ProgramExpectedVoltage = Constants.MOTOR_PROGRAM_EXPECTED_VOLTAGE;
            GuidAutoUpdateAllowed = true;
        }

        /// <summary>
        /// Bit 2 (mask 4) of _nvFlg6; the setter reads the byte back and changes only that bit.
        /// </summary>
        public bool EnduraTorqueEmulation
        {
            get
            {
                return (GetByteValueAt("_nvFlg6") & 4) == 4;
            }
            set
            {
                byte bitValue = GetByteValueAt("_nvFlg6");
                if (value)
                {
                    bitValue |= 4;
                }
                else
                {
                    bitValue = (byte)(bitValue & ~4);
                }

                UpdateByteValueAt("_nvFlg6", bitValue);
            }
        }

        /// <summary>
        /// Typed view of the base property; the as cast yields null if the base holds some other
        /// secondary memory type.
        /// </summary>
        public new SecondaryUserMemoryEnsite SecondaryUserMemory
        {
            get { return base.SecondaryUserMemory as SecondaryUserMemoryEnsite; }
            set { base.SecondaryUserMemory = value; }
        }

        /// <summary>
        /// Follows bit 7 of _nvFeatureSet, not CurrentSpeedLogic, so the two can disagree after
        /// ConvertToSpeedLogic.
        /// </summary>
        public MaxDiscreteSpeeds MaxDiscreteSpeeds
        {
            get { return SupportingAdditionalSpeeds ? MaxDiscreteSpeeds.NineSpeeds : MaxDiscreteSpeeds.FiveSpeeds; }
        }

        /// <summary>
        /// Layout key passed to GetMemorySpeedIndexes and compared with 5 and 9 in TapActive; it
        /// hides the base member and is kept only in this object.
        /// </summary>
        public new int CurrentSpeedLogic { get; set; }

        public SpeedTapMemoryMapDefinition SpeedTapDefinition { get; protected set; }

        /// <summary>
        /// Bit 7 (0x80) of _nvFeatureSet; the read-modify-write keeps the other seven bits.
        /// </summary>
        public bool SupportingAdditionalSpeeds
        {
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

                // Every set, even of an unchanged value, overwrites CurrentSpeedLogic from the
                // helper, replacing any layout chosen through ConvertToSpeedLogic.
                CurrentSpeedLogic = MemoryMapHelper.GetSpeedLogicByMotorSupportedAdditionalSpeed(value);
            }
        }

        public override byte UserMemoryStartingOffsetHigh
        {
            get { return 0; }
        }

        public override string ControlManufacturedDate
        {
            get
            {
                // If all three of the first date bytes are 0xFF the result is N/A. Otherwise bytes
                // 1, 2 and 0 form the date part and bytes 3, 4 and 5 the time, each written as two
                // decimal digits.
                return GetByteValueAt("_nvMfrDate0") == 0xFF && GetByteValueAt("_nvMfrDate1") == 0xFF && GetByteValueAt("_nvMfrDate2") == 0xFF ? 
                    "N/A" : 
                    $"{GetByteValueAt("_nvMfrDate1").ToString("00")}-{GetByteValueAt("_nvMfrDate2").ToString("00")}-{GetByteValueAt("_nvMfrDate0").ToString("00")} {GetByteValueAt("_nvMfrDate3").ToString("00")}:{GetByteValueAt("_nvMfrDate4").ToString("00")}:{GetByteValueAt("_nvMfrDate5").ToString("00")}";
            }
        }

        /// <summary>
        /// Raw byte with no range check on set; TapActive treats a count outside 1 to 9 as having
        /// no active taps.
        /// </summary>
        public override byte NumOfTaps
        {
            get { return GetByteValueAt("_nvNumTaps"); }
            set { UpdateByteValueAt("_nvNumTaps", value); }
        }

        public override bool Checksums_OK()
        {
            // Stops at the first failing checksum; MemoryContentsAreValid is checked only when all
            // four pass.
            return Checksum0_OK() &&
                Checksum1_OK() &&
                Checksum2_OK() &&
                Checksum3_OK() &&
                MemoryContentsAreValid;
        }

        public override float Demand(MotorTap tapNo)
        {
            // Reads only the first slot mapped for the tap; an empty mapping makes the [0] access
            // throw IndexOutOfRangeException.
            int? speedIndex = SpeedTapDefinition.GetMemorySpeedIndexes(CurrentSpeedLogic, ControlPowerSource, tapNo)?[0];
            if (speedIndex != null)
            {
                // The 11-bit demand takes _nvSpd as the high eight bits and bits 1 to 3 of
                // _nvDelFlg as the low three: _nvSpd 100 and _nvDelFlg 0x0A give 800 + 5 = 805.
                return ((Convert.ToInt16(GetByteValueAt("_nvSpd" + speedIndex.Value)) << 3) + ((Convert.ToInt16(GetByteValueAt("_nvDelFlg" + speedIndex.Value)) >> 1) & 7));
            }
            else
            {
                throw new InvalidEnumArgumentException();
            }
        }

        public override void Demand(MotorTap tapNo, double value)
        {
            // 2048 passes this check and UpdateDemandTap then clamps it to 2047.
            if (value < 0d || value > 2048d)
            {
                throw new ArgumentOutOfRangeException(string.Format("Demand value out of range, for tap: {0}.", tapNo));
            }

            // A tap can map to several slots, and all of them get the same value so that any one
            // reads back alike.
            foreach (int speedIndex in SpeedTapDefinition.GetMemorySpeedIndexes(CurrentSpeedLogic, ControlPowerSource, tapNo))
            {
                UpdateDemandTap(speedIndex.ToString(), value);
            }
        }

        public void Demand(MotorTap tapNo, double value, MaxDiscreteSpeeds maxDiscreteSpeeds)
        {
            if (value < 0d || value > 2048d)
            {
                throw new ArgumentOutOfRangeException(string.Format("Demand value out of range, for tap: {0}.", tapNo));
            }

            // Any value other than FiveSpeeds selects nine. The count doubles as the speed logic
            // key, so this writes that layout without changing CurrentSpeedLogic.
            int numSpeeds = maxDiscreteSpeeds == MaxDiscreteSpeeds.FiveSpeeds ? 5 : 9;
            foreach (int speedIndex in SpeedTapDefinition.GetMemorySpeedIndexes(numSpeeds, ControlPowerSource, tapNo))
            {
                UpdateDemandTap(speedIndex.ToString(), value);
            }
        }

        public override int DelaySecondsToSetting(short seconds)
        {
            // Inverts the report scaling (scale entry × MaxOffDelay / 4 × 0.1), turning seconds
            // into scale units. With MaxOffDelay 205, 60 s gives 240 / 20.5 ≈ 11.7, which lands on
            // setting 4.
            double delayValue = (double)seconds * 4D / ((double)MaxOffDelay * 0.1D);
            // The first threshold exceeded wins. Zero or negative seconds give 0. With MaxOffDelay
            // 0, a positive time divides to infinity and returns 15, while zero seconds gives NaN
            // and returns 0.
            if (delayValue > 204)
                return 15;
            if (delayValue > 203)
                return 14;
            if (delayValue > 144)
                return 13;
            if (delayValue > 107)
                return 12;
            if (delayValue > 63)
                return 11;
            if (delayValue > 47)
                return 10;
            if (delayValue > 41)
                return 9;
            if (delayValue > 31)
                return 8;
            if (delayValue > 21)
                return 7;
            if (delayValue > 15)
                return 6;
            if (delayValue > 12)
                return 5;
            if (delayValue > 10)
                return 4;
            if (delayValue > 8)
                return 3;
            if (delayValue > 5)
                return 2;
            if (delayValue > 0)
                return 1;
            return 0;
        }

        public override void OffDelay(MotorTap tapNo, short value)
        {
            if (value < 0 || value > 15)
            {
                throw new ArgumentOutOfRangeException("OffDelay value out of range.");
            }

            // The off-delay code goes in the high nibble of each slot's _nvDelFlg, so value 3
            // becomes 0x30; the & 15 keeps the low nibble, which holds the demand's low bits and
            // bit 0.
            byte bitValue = (byte)(value << 4);
            foreach (int speedIndex in SpeedTapDefinition.GetMemorySpeedIndexes(CurrentSpeedLogic, ControlPowerSource, tapNo))
            {
                UpdateByteValueAt("_nvDelFlg" + speedIndex, (byte)(bitValue | GetByteValueAt("_nvDelFlg" + speedIndex) & 15));
            }
        }

        public override void OnDelay(MotorTap tapNo, short value)
        {
            if (value < 0 || value > 15)
            {
                throw new ArgumentOutOfRangeException("OnDelay value out of range.");
            }

            foreach (int speedIndex in SpeedTapDefinition.GetMemorySpeedIndexes(CurrentSpeedLogic, ControlPowerSource, tapNo))
            {
                // On-delays pack two slots per byte. An even slot index uses the low nibble of
                // _nvOnDel_{index}, and an odd one uses the high nibble of the byte named for
                // index − 1, so slots 4 and 5 share _nvOnDel_4.
                if (speedIndex % 2 == 0)
                {
                    UpdateByteValueAt($"_nvOnDel_{speedIndex}", (byte)((value & 15) | GetByteValueAt($"_nvOnDel_{speedIndex}") & 240));
                }
                else
                {
                    UpdateByteValueAt($"_nvOnDel_{speedIndex - 1}", (byte)((value << 4) | GetByteValueAt($"_nvOnDel_{speedIndex - 1}") & 15));
                }
            }
        }

        public void OffDelay(MotorTap tapNo, short value, MaxDiscreteSpeeds maxDiscreteSpeeds)
        {
            if (value < 0 || value > 15)
            {
                throw new ArgumentOutOfRangeException("OffDelay value out of range.");
            }

            byte bitValue = (byte)(value << 4);
            // Same nibble write as the other OffDelay setter, but against the five- or nine-speed
            // layout given rather than CurrentSpeedLogic.
            int numSpeeds = maxDiscreteSpeeds == MaxDiscreteSpeeds.FiveSpeeds ? 5 : 9;

            foreach (int speedIndex in SpeedTapDefinition.GetMemorySpeedIndexes(numSpeeds, ControlPowerSource, tapNo))
            {
                UpdateByteValueAt($"_nvDelFlg{speedIndex}", (byte)(bitValue | (GetByteValueAt($"_nvDelFlg{speedIndex}") & 15)));
            }
        }

        public override short OffDelay(MotorTap tapNo)
        {
            int[] memoryOffsets = SpeedTapDefinition.GetMemorySpeedIndexes(CurrentSpeedLogic, ControlPowerSource, tapNo);
            // Unlike Demand and Rotation, an unmapped tap reads as 0 here rather than throwing.
            if (memoryOffsets == null || memoryOffsets.Length == 0)
            {
                return 0;
            }
            else
            {
                return (short)((Convert.ToInt16(GetByteValueAt("_nvDelFlg" + memoryOffsets[0])) >> 4) & 0xF);
            }
        }

        public void OnDelay(MotorTap tapNo, short value, MaxDiscreteSpeeds maxDiscreteSpeeds)
        {
            if (value < 0 || value > 15)
            {
                throw new ArgumentOutOfRangeException("OnDelay value out of range.");
            }

            int numSpeeds = maxDiscreteSpeeds == MaxDiscreteSpeeds.FiveSpeeds ? 5 : 9;
            // Layout-explicit twin of OnDelay(tap, value), using the same even/odd nibble packing.
            foreach (int speedIndex in SpeedTapDefinition.GetMemorySpeedIndexes(numSpeeds, ControlPowerSource, tapNo))
            {
                if (speedIndex % 2 == 0)
                {
                    UpdateByteValueAt($"_nvOnDel_{speedIndex}", (byte)((value & 15) | (GetByteValueAt($"_nvOnDel_{speedIndex}") & 240)));
                }
                else
                {
                    UpdateByteValueAt($"_nvOnDel_{speedIndex - 1}", (byte)((value << 4) | (GetByteValueAt($"_nvOnDel_{speedIndex - 1}") & 15)));
                }
            }
        }

        public override short OnDelay(MotorTap tapNo)
        {
            int[] memoryOffsets = SpeedTapDefinition.GetMemorySpeedIndexes(CurrentSpeedLogic, ControlPowerSource, tapNo);
            if (memoryOffsets == null || memoryOffsets.Length == 0)
            {
                return 0;
            }

            // Mirrors the setter's packing; the odd case needs no mask because a byte shifted
            // right four bits is already 0 to 15.
            return memoryOffsets[0] % 2 == 0
                ? (short)((Convert.ToInt16(GetByteValueAt($"_nvOnDel_{memoryOffsets[0]}"))) & 0xF)
                : (short)((Convert.ToInt16(GetByteValueAt($"_nvOnDel_{memoryOffsets[0] - 1}"))) >> 4);
        }

        public override void RecalculateStoredChecksums()
        {
            // Overwrites each stored checksum with the value calculated from the current bytes.
            StoredChecksum0 = CalculatedChecksum0();
            StoredChecksum1 = CalculatedChecksum1();
            StoredChecksum2 = CalculatedChecksum2();
            StoredChecksum3 = CalculatedChecksum3();
        }

        public override TapState TapActive(MotorTap tapNo, int numTaps = 0)
        {
            // Passing 0 means the tap count stored in _nvNumTaps is used.
            if (numTaps == 0)
            {
                numTaps = NumOfTaps;
            }

            // The count only gates the 1 to 9 range. Beyond that, activity depends on
            // CurrentSpeedLogic alone, so with 3 taps under logic 5, Tap4 still reports Active.
            if (numTaps < 1 || numTaps > 9)
            {
                return TapState.Unused;
            }

            if (CurrentSpeedLogic == 5 && tapNo <= MotorTap.Tap5)
            {
                return TapState.Active;
            }

            if (CurrentSpeedLogic == 9 && tapNo <= MotorTap.Tap9)
            {
                return TapState.Active;
            }

            // Under any logic other than 5 or 9, and for taps beyond the layout, the tap is
            // Unused; this method never returns Empty.
            return TapState.Unused;
        }

        public void ConvertToSpeedLogic(int targetSpeedLogic)
        {
            if (targetSpeedLogic == CurrentSpeedLogic)
            {
                return;
            }

            // Read under the old CurrentSpeedLogic, because every getter resolves slots through
            // it; the number of taps read is the stored NumOfTaps.
            var existingTapConfigs = new System.Collections.Generic.List<Tuple<MotorTap, double?, short, RotationDirection, short>>();
            for (int iii = 1; iii <= NumOfTaps; iii++)
            {
                existingTapConfigs.Add(new Tuple<MotorTap, double?, short, RotationDirection, short>((MotorTap)iii, Demand((MotorTap)iii), OffDelay((MotorTap)iii), Rotation((MotorTap)iii), OnDelay((MotorTap)iii)));
            }

            // Switched before the writes so that they land in the new layout's slots;
            // _nvFeatureSet is left untouched.
            CurrentSpeedLogic = targetSpeedLogic;
            foreach (Tuple<MotorTap, double?, short, RotationDirection, short> currentConfig in existingTapConfigs)
            {
                Rotation(currentConfig.Item1, currentConfig.Item4);

                // Taps that TapActive reports Unused under the new logic are written with demand
                // 0, in whatever slots the new layout maps them to.
                if (TapActive(currentConfig.Item1, existingTapConfigs.Count) == TapState.Active)
                {
                    Demand(currentConfig.Item1, currentConfig.Item2.GetValueOrDefault());
                }
                else
                {
                    Demand(currentConfig.Item1, 0d);
                }

                OffDelay(currentConfig.Item1, currentConfig.Item3);
                OnDelay(currentConfig.Item1, currentConfig.Item5);
            }

            // Shrinking caps the stored count at the target, so 7 taps become 5 when converting to
            // logic 5.
            if (NumOfTaps > targetSpeedLogic)
            {
                NumOfTaps = (byte)(targetSpeedLogic);
            }

            // Growing clears the taps past the old count: converting 5 taps to logic 9 sets demand
            // and both delays to 0 for taps 6 to 9.
            for (int iii = NumOfTaps + 1; iii <= targetSpeedLogic; iii++)
            {
                Demand((MotorTap)iii, 0d);
                OffDelay((MotorTap)iii, (short)0);
                OnDelay((MotorTap)iii, (short)0);
            }
        }

        public override void Rotation(MotorTap tapNo, RotationDirection direction)
        {
            // Rotation is kept in _nvDelFlg, and SetRotation applies the direction to each mapped
            // slot in turn.
            foreach (int speedIndex in SpeedTapDefinition.GetMemorySpeedIndexes(CurrentSpeedLogic, ControlPowerSource, tapNo))
            {
                UpdateByteValueAt("_nvDelFlg" + speedIndex, SetRotation(GetByteValueAt("_nvDelFlg" + speedIndex), direction));
            }
        }

        public void Rotation(MotorTap tapNo, RotationDirection direction, MaxDiscreteSpeeds maxDiscreteSpeeds)
        {
            int numSpeeds = maxDiscreteSpeeds == MaxDiscreteSpeeds.FiveSpeeds ? 5 : 9;
            foreach (int speedIndex in SpeedTapDefinition.GetMemorySpeedIndexes(numSpeeds, ControlPowerSource, tapNo))
            {
                UpdateByteValueAt("_nvDelFlg" + speedIndex, SetRotation(GetByteValueAt("_nvDelFlg" + speedIndex), direction));
            }
        }

        public override RotationDirection Rotation(MotorTap tapNo)
        {
            // Like Demand, reads only the first mapped slot and needs at least one.
            int? speedIndex = SpeedTapDefinition.GetMemorySpeedIndexes(CurrentSpeedLogic, ControlPowerSource, tapNo)?[0];
            if (speedIndex != null)
            {
                return GetRotation(GetByteValueAt("_nvDelFlg" + speedIndex.Value));
            }
            else
            {
                throw new InvalidEnumArgumentException();
            }
        }

        public override string RptOffDelay(MotorTap tapNo, UserMemory userMemory)
        {
            // Only Active taps report a time.
            switch (TapActive(tapNo))
            {
                case TapState.Active:
                    {
                        short offDelaySetting = OffDelay(tapNo);
                        // Converts the 4-bit code to seconds through _arrOffDelayScale times
                        // MaxOffDelay / 4 × 0.1, all in double arithmetic, then picks a display
                        // label.
                        double tapOffDelay = Convert.ToDouble(_arrOffDelayScale[offDelaySetting]) * MaxOffDelay / 4 * 0.1;

                        // Two label tables apply. MaxOffDelay of 205 or more uses strict
                        // thresholds; lower values use inclusive ones with an extra 13 label. A
                        // delay of exactly 100 gives "90" under either table.
                        if (MaxOffDelay >= 205)
                        {
                            if (tapOffDelay > 280)
                                return "300";
                            if (tapOffDelay > 200)
                                return "220";
                            if (tapOffDelay > 160)
                                return "160";
                            if (tapOffDelay > 150)
                                return "200";
                            if (tapOffDelay > 100)
                                return "120";
                            if (tapOffDelay > 75)
                                return "90";
                            if (tapOffDelay > 50)
                                return "60";
                            if (tapOffDelay > 35)
                                return "45";
                            if (tapOffDelay > 10)
                                return "30";
                            return "0";
                        }
                        else
                        {
                            if (tapOffDelay > 280)
                                return "300";
                            if (tapOffDelay > 200)
                                return "220";
                            if (tapOffDelay > 160)
                                return "160";
                            if (tapOffDelay >= 120)
                                return "120";
                            if (tapOffDelay >= 85)
                                return "90";
                            if (tapOffDelay >= 53)
                                return "60";
                            if (tapOffDelay >= 39)
                                return "45";
                            if (tapOffDelay >= 25)
                                return "30";
                            if (tapOffDelay >= 13)
                                return "13";
                            return "0";
                        }
                    }
                // Empty taps show fixed texts for Tap4 and Tap5 instead of a time.
                case TapState.Empty:
                    switch (tapNo)
                    {
                        case MotorTap.Tap4:
                            return "Output";
                        case MotorTap.Tap5:
                            return "+12v";
                        default:
                            return "0";
                    }
                default:
                    return "0";
            }
        }

        public override string RptOnDelay(MotorTap tapNo, UserMemory userMemory)
        {
            switch (TapActive(tapNo))
            {
                case TapState.Active:
                    {
                        short onDelaySetting = OnDelay(tapNo);
                        // On-delay codes are decoded with the same off-delay scale and label
                        // tables as RptOffDelay.
                        double tapOnDelay = Convert.ToDouble(_arrOffDelayScale[onDelaySetting]) * MaxOffDelay / 4 * 0.1;

                        if (MaxOffDelay >= 205)
                        {
                            if (tapOnDelay > 280)
                                return "300";
                            if (tapOnDelay > 200)
                                return "220";
                            if (tapOnDelay > 160)
                                return "160";
                            if (tapOnDelay > 150)
                                return "200";
                            if (tapOnDelay > 100)
                                return "120";
                            if (tapOnDelay > 75)
                                return "90";
                            if (tapOnDelay > 50)
                                return "60";
                            if (tapOnDelay > 35)
                                return "45";
                            if (tapOnDelay > 10)
                                return "30";
                            return "0";
                        }
                        else
                        {
                            if (tapOnDelay > 280)
                                return "300";
                            if (tapOnDelay > 200)
                                return "220";
                            if (tapOnDelay > 160)
                                return "160";
                            if (tapOnDelay >= 120)
                                return "120";
                            if (tapOnDelay >= 85)
                                return "90";
                            if (tapOnDelay >= 53)
                                return "60";
                            if (tapOnDelay >= 39)
                                return "45";
                            if (tapOnDelay >= 25)
                                return "30";
                            if (tapOnDelay >= 13)
                                return "13";
                            return "0";
                        }
                    }
                case TapState.Empty:
                    switch (tapNo)
                    {
                        case MotorTap.Tap4:
                            return "Output";
                        case MotorTap.Tap5:
                            return "+12v";
                        default:
                            return "0";
                    }
                default:
                    return "0";
            }
        }

        /// <summary>
        /// tapNo here is a slot index suffix, not a tap number; callers pass each mapped slot in
        /// turn.
        /// </summary>
        private void UpdateDemandTap(string tapNo, double value)
        {
            // Convert.ToInt16 rounds to nearest with ties to even before the clamp, so 2047.6
            // rounds to 2048 and is stored as 2047.
            if (Convert.ToInt16(value) >= 2048)
            {
                value = 2047;
            }

            // Splits the 11-bit value the way Demand reads it back: 805 stores 100 in _nvSpd and 5
            // << 1 = 10 in bits 1 to 3 of _nvDelFlg. Mask 241 keeps the off-delay nibble and bit
            // 0.
            UpdateByteValueAt("_nvSpd" + tapNo, (byte)(Convert.ToInt16(value) >> 3));
            UpdateByteValueAt("_nvDelFlg" + tapNo, (byte)((GetByteValueAt("_nvDelFlg" + tapNo) & 241) | ((Convert.ToInt16(value) & 7) << 1)));
        }
    }
}
