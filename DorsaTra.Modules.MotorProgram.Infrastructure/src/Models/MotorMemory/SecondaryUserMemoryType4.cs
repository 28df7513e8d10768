/*
 * Presents a type-4 secondary memory image as typed diagnostic values: counters, time bins,
 * monthly tables, fault logs and shutdown operating points. Every value is fetched by entry name
 * through inherited helpers such as ByteValueAt, WordValueAt, Time, Count and TotalSeconds, so
 * each name string here must match an entry in the map definitions. Sixteen-bit counters are
 * rebuilt from separate _H and _L bytes, monthly tables hold twelve slots, and the current-year
 * tables are rotated by the shared eeBinPointer byte. Only CustomerLetters and Guid write back,
 * and the event code from GetFaultShutdownOpPoint can be turned into text by DecodeShutdownEvent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory
{
    /// <summary>
    /// All reads go through inherited lookups; this class only picks entry names, applies scaling
    /// and reports BlakBoxType 4.
    /// </summary>
    public class SecondaryUserMemoryType4 : SecondaryUserMemory
    {
        /// <summary>
        /// Labels for shutdown event codes; DecodeShutdownEvent returns them for codes 0 through 7
        /// in the order declared here.
        /// </summary>
        private const string TMO_EV = "STRT_TMO_EVENT";
        private const string STALL_EV = "SET_STALL_EVENT";
        private const string FLT_EV = "UL_FLT_EVENT";
        private const string TSHOCK_EV = "THERM_SHOCK_EVENT";
        private const string TMOUT_EV = "READ_TMOUT_EVENT";
        private const string BUSV_LO_EV = "BUSV_LOW_EVENT";
        private const string UL_MAX_EV = "UL_MAX_EVENT";
        private const string BUSV_HI_EV = "BUSV_HIGH_EVENT";

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SecondaryUserMemoryType4"/> class.
        /// </summary>
        /// <param name="map">The SecondaryMemoryMap from which this memory object should be built.</param>
        public SecondaryUserMemoryType4(SecondaryMemoryMap<SecondaryMemoryMapDefinitionBase<SecondaryMemoryMapDefinitionEntryBase, SecondaryMemoryMapMetaDataBase>, SecondaryMemoryMapDefinitionEntryBase, SecondaryMemoryMapMetaDataBase> map, SecondaryMemoryReadType readMode = SecondaryMemoryReadType.Full)
			: base(map, readMode)
		{
		    // The base constructor has already run with the same map and read mode before this
		    // body, so the chip length is copied from the definitions' metadata and
		    // SetReadModeValues is applied last.
		    EntireChipLength = map.MemoryMapDefinitions.MetaData.ChipLengthInt;
            this.SetReadModeValues(map, readMode);
		}
		#endregion

		/// <summary>
		/// Set once in the constructor from ChipLengthInt; only this class and derived classes can
		/// change it afterwards.
		/// </summary>
		public int EntireChipLength { get; protected set; }

        #region MemoryBase Implementation

        /// <summary>
        /// Gets the horse power.
        /// </summary>
        /// <value>The horse power.</value>
        public override HorsePower HorsePower
        {
            // Enum.ToObject does not check the value against the defined HorsePower members, so an
            // unlisted ControlType still yields a HorsePower holding that number.
            get { return (HorsePower)Enum.ToObject(typeof(HorsePower), this.ControlType); }
        }

        /// <summary>
        /// Gets the total time in cutback temperature.
        /// </summary>
        /// <value>The total time in cutback temperature.</value>
        public override string TotalTimeInCutbackTemperature
        {
            // Formatted by the inherited Time helper from eeTime_tcutb; the seconds property below
            // reads the same entry through TotalSeconds.
            get { return Time("eeTime_tcutb"); }
        }

        public override Nullable<int> TotalTimeInCutbackTemperatureInSeconds
        {
            get { return TotalSeconds("eeTime_tcutb"); }
        }

        /// <summary>
        /// Fixed for this memory type rather than read from the chip.
        /// </summary>
        public override double Timebase
        {
            get { return 25.6; }
        }

        #region MELVAVEL Toolbox 3

        /// <summary>
        /// Gets or sets the user memory bytes to read/write.
        /// </summary>
        /// <value>The user memory bytes to read/write.</value>
        public override short UserMemoryBytesToReadWrite { get; set; }

        /// <summary>
        /// Gets or sets the user memory starting offset low.
        /// </summary>
        /// <value>The user memory starting offset low.</value>
        public override byte UserMemoryStartingOffsetLow { get; set; }

        /// <summary>
        /// Gets or sets the user memory starting offset high.
        /// </summary>
        /// <value>The user memory starting offset high.</value>
        public override byte UserMemoryStartingOffsetHigh { get; set; }

        /// <summary>
        /// Gets the production copy B bytes to read/write.
        /// </summary>
        /// <value>The production copy B bytes to read/write.</value>
        public override short ProductionCopyBBytesToReadWrite { get; }

        /// <summary>
        /// Gets the production copy A bytes to read/write low.
        /// </summary>
        /// <value>The production copy A bytes to read/write low.</value>
        public override byte ProductionCopyABytesToReadWriteLow { get; }

        /// <summary>
        /// Gets the production copy A bytes to read/write high.
        /// </summary>
        /// <value>The production copy A bytes to read/write high.</value>
        public override byte ProductionCopyABytesToReadWriteHigh { get; }

        public override byte ProductionCopyBStartingOffsetLow { get; }

        public override byte ProductionCopyBStartingOffsetHigh { get; }

        public override byte ProductionCopyBBytesToReadWriteLow { get; }

        public override byte ProductionCopyBBytesToReadWriteHigh { get; }

        /// <summary>
        /// Gets the test byte starting offset low.
        /// </summary>
        /// <value>The test byte starting offset low.</value>
        public override byte TestByteStartingOffsetLow { get; }

        /// <summary>
        /// Gets the test byte starting offset high.
        /// </summary>
        /// <value>The test byte starting offset high.</value>
        public override byte TestByteStartingOffsetHigh { get; }

        /// <summary>
        /// Gets the production copy A bytes to read/write.
        /// </summary>
        /// <value>The production copy A bytes to read/write.</value>
        public override short ProductionCopyABytesToReadWrite { get; }

        /// <summary>
        /// Gets the production copy A starting offset low.
        /// </summary>
        /// <value>The production copy A starting offset low.</value>
        public override byte ProductionCopyAStartingOffsetLow { get; }

        /// <summary>
        /// Gets the production copy A starting offset high.
        /// </summary>
        /// <value>The production copy A starting offset high.</value>
        public override byte ProductionCopyAStartingOffsetHigh { get; }

        /// <summary>
        /// Validates the checksums.
        /// </summary>
        public override bool Checksums_OK()
        {
            // Both checksum groups must pass; && stops after a failing Checksum0_OK, so
            // Checksum2_OK is then not evaluated.
            return Checksum0_OK() && Checksum2_OK();
        }
        #endregion

        /// <summary>
        /// Gets or sets the customer letters.
        /// </summary>
        /// <value>The customer letters.</value>
        public string CustomerLetters
        {
            get
            {
                // Entries eeLtr1 to eeLtr5 are read one byte each and decoded as ASCII; Trim drops
                // the space padding the setter writes, so "AB" stored as "AB   " reads back as
                // "AB".
                var tmpCharArray = new byte[5];
                for (int i = 1; i <= 5; i++)
                {
                    tmpCharArray[i-1] = Convert.ToByte(AsciiValueAt(string.Format("eeLtr{0}", i)));
                }
                return Encoding.ASCII.GetString(tmpCharArray).Trim();
            }
            set
            {
                // Every slot is first blanked with a space so a shorter new value leaves none of
                // the old letters behind. The value must not be null, because its Length is read.
                int num = 5;

                for (int i = 1; i <= num; i++)
                {
                    AsciiValueAt("eeLtr" + i, Convert.ToChar(" "));
                }

                // Clamp the count to the input length, so "AB" writes only eeLtr1 and eeLtr2 and
                // "ABCDEFG" stores just "ABCDE".
                if (value.Length < num)
                {
                    num = value.Length;
                }

                // Slot names are 1-based, so character i goes to eeLtr(i + 1).
                for (int i = 0; i < num; i++)
                {
                    AsciiValueAt("eeLtr" + (i + 1), value.ToCharArray()[i]);
                }
            }
        }

        public Guid Guid
        {
            set
            {
                // Guid.ToByteArray yields 16 bytes with its first three fields in little-endian
                // order, and byte i is written to eeGUID_i; the property has no getter.
                var array = value.ToByteArray();
                for (int i = 0; i < array.Length; i++)
                {
                    ByteValueAt("eeGUID_" + i, array[i]);
                }
            }
        }

        /// <summary>
        /// Gets the average bus voltage in volts.
        /// </summary>
        /// <value>The average bus voltage in volts.</value>
        public override int Voltage(int volts)
        {
            // Raw counts are divided by 16 and rounded to one decimal, then Convert.ToInt32 rounds
            // again to a whole number using banker's rounding: 3848 gives 240.5 and then 240,
            // while 3864 gives 241.5 and then 242.
            return Convert.ToInt32(Math.Round(volts/16.0, 1));
        }

        public override string TotalWindowWatchdogShutdownEvents
        {
            get { return Count("eeWwdg_count"); }
        }

        public override string TemperatureMaxRecorded
        {
            get { return ValidateTemperature("eeMax_temp"); }
        }

        public override string TemperatureMaxRecordedTime
        {
            get { return Time("eeTime_mxtmp"); }
        }

        public string OpenPhaseDetectCount
        {
            // Read with WordValueAt as a single entry rather than joined from an _H/_L byte pair
            // like the counters below.
            get { return WordValueAt("eeOpenP_count").ToString(); }
        }

        public string ULRASLockoutCount
        {
            // High byte shifted left by 8 plus the low byte, e.g. H 0x01 and L 0x2C give 300; this
            // reads the same eeStartRasCnt pair as RetriesWithRAS but returns it as text.
            get { return (((ByteValueAt("eeStartRasCnt_H") << 8) + ByteValueAt("eeStartRasCnt_L"))).ToString(); }
        }
        public override string ReverseStartAttemptCount
        {
            get { return WordValueAt("eeRev_count").ToString(); }
        }

        public override string ThermalShockEvents
        {
            get { return Count("eeThm_shock"); }
        }
        public ushort CurrentTripShutdowns
        {
            // Each of these counters joins its _H/_L byte pair the same way; with both bytes at
            // most 255 the sum never exceeds 0xFFFF, so the ushort cast loses nothing.
            get { return (ushort)((ByteValueAt("eeCurrTrip_H") << 8) + ByteValueAt("eeCurrTrip_L")); }
        }
        public ushort UnderVoltageShutdowns
        {
            get { return (ushort)((ByteValueAt("eeUVtrip_H") << 8) + ByteValueAt("eeUVtrip_L")); }
        }
        public ushort OverVoltageShutdowns
        {
            get { return (ushort)((ByteValueAt("eeOVtrip_H") << 8) + ByteValueAt("eeOVtrip_L")); }
        }
        public ushort UserAbortShutdowns
        {
            get { return (ushort)((ByteValueAt("eeUserAbort_H") << 8) + ByteValueAt("eeUserAbort_L")); }
        }
        public ushort CoherenceCheckShutdowns
        {
            get { return (ushort)((ByteValueAt("eeCoherTrip_H") << 8) + ByteValueAt("eeCoherTrip_L")); }
        }
        public ushort LockedRotorTripShutdowns
        {
            get { return (ushort)((ByteValueAt("eeLRTrip_H") << 8) + ByteValueAt("eeLRTrip_L")); }
        }
        public ushort RetriesWithTimeout
        {
            get { return (ushort)((ByteValueAt("eeStartTmoCnt_H") << 8) + ByteValueAt("eeStartTmoCnt_L")); }
        }
        public ushort RetriesWithRAS
        {
            get { return (ushort)((ByteValueAt("eeStartRasCnt_H") << 8) + ByteValueAt("eeStartRasCnt_L")); }
        }
        public ushort RetriesWithUndervoltage
        {
            get { return (ushort)((ByteValueAt("eeStartUVCnt_H") << 8) + ByteValueAt("eeStartUVCnt_L")); }
        }
        public ushort RetriesWithCoherenceFail
        {
            get { return (ushort)((ByteValueAt("eeStartCohCnt_H") << 8) + ByteValueAt("eeStartCohCnt_L")); }
        }

        public override byte BlakBoxType
        {
            // Constant 4 for this class, not a value read from the chip.
            get { return 4; }
        }

        public uint[] NFCReadsByMonth
        {
            get
            {
                // Twelve one-byte entries eeNFCreads_0 to eeNFCreads_11, so each count lies in 0
                // to 255 even though the element type is uint.
                var result = new uint[12];
                for (int i = 0; i < result.Length; i++)
                {
                    result[i] = ByteValueAt("eeNFCreads_" + i);
                }
                return result;
            }
        }

        public uint[] UnderVoltageTimeSeconds
        {
            get
            {
                var result = new uint[12];
                for (int i = 0; i < result.Length; i++)
                {
                    // Slot i joins eeUVtime_H_i and eeUVtime_L_i into a 16-bit count and passes it
                    // through the inherited TimeInSeconds; UnderVoltageTimeRaw returns the same
                    // joined counts without that conversion.
                    result[i] = (uint)TimeInSeconds((ByteValueAt(string.Format("eeUVtime_H_{0}", i)) << 8) + ByteValueAt(string.Format("eeUVtime_L_{0}", i)));
                }
                return result;
            }
        }

        public uint[] UnderVoltageTimeRaw
        {
            get
            {
                var result = new uint[12];
                for (int i = 0; i < result.Length; i++)
                {
                    result[i] = (uint)(((ByteValueAt(string.Format("eeUVtime_H_{0}", i))) << 8) + ByteValueAt(string.Format("eeUVtime_L_{0}", i)));
                }
                return result;
            }
        }

        public uint[] OverVoltageTimeSeconds
        {
            get
            {
                var result = new uint[12];
                for (int i = 0; i < result.Length; i++)
                {
                    // Same layout and conversion as the undervoltage bins, drawn from the eeOVtime
                    // entries.
                    result[i] = (uint)TimeInSeconds((ByteValueAt(string.Format("eeOVtime_H_{0}", i)) << 8) + ByteValueAt(string.Format("eeOVtime_L_{0}", i)));
                }
                return result;
            }
        }

        public uint[] OverVoltageTimeRaw
        {
            get
            {
                var result = new uint[12];
                for (int i = 0; i < result.Length; i++)
                {
                    result[i] = (uint)((ByteValueAt(string.Format("eeOVtime_H_{0}", i)) << 8) + ByteValueAt(string.Format("eeOVtime_L_{0}", i)));
                }
                return result;
            }
        }

        public int UnderVoltageThreshold
        {
            // Multiplication happens before the integer division, so the result is exactly the
            // byte times 4 with no fraction kept, e.g. 60 gives 3840 / 16 = 240.
            get { return ByteValueAt("eeUVthresh") * 64 / 16; }
        }

        public int OverVoltageThreshold
        {
            // Same scaling as UnderVoltageThreshold, from eeOVthresh.
            get { return ByteValueAt("eeOVthresh") * 64 / 16; }
        }

        public Tuple<KeyValuePair<string, uint>, KeyValuePair<string, uint>, KeyValuePair<string, uint>>[] BaselineYearRunProfile
        {
            get
            {
                // Twelve rows in slot order 0 to 11, each pairing the eePavg_0, eeAvgCyT_0 and
                // eeAvgRunT_0 entry names with their byte values, so a caller can label each
                // number with its map entry.
                var result = new Tuple<KeyValuePair<string, uint>, KeyValuePair<string, uint>, KeyValuePair<string, uint>>[12];
                for (int i = 0; i < result.Length; i++)
                {
                    result[i] = new Tuple<KeyValuePair<string, uint>, KeyValuePair<string, uint>, KeyValuePair<string, uint>>
                        (new KeyValuePair<string, uint>("eePavg_0_" + i, ByteValueAt("eePavg_0_" + i)),
                        new KeyValuePair<string, uint>("eeAvgCyT_0_" + i, ByteValueAt("eeAvgCyT_0_" + i)),
                        new KeyValuePair<string, uint>("eeAvgRunT_0_" + i, ByteValueAt("eeAvgRunT_0_" + i)));
                }
                return result;
            }
        }

        public Tuple<KeyValuePair<string, uint>, KeyValuePair<string, uint>, KeyValuePair<string, uint>>[] CurrentYearRunProfile
        {
            get
            {
                // eeBinPointer marks a slot in the twelve-slot ring; 0xFF is treated as slot 0 so
                // an unset pointer still produces a full table.
                var pointer = ByteValueAt("eeBinPointer");
                if (pointer == 0xFF)
                {
                    pointer = 0;
                }
                var result = new Tuple<KeyValuePair<string, uint>, KeyValuePair<string, uint>, KeyValuePair<string, uint>>[12];
                for (int i = 0; i < result.Length; i++)
                {
                    result[i] = new Tuple<KeyValuePair<string, uint>, KeyValuePair<string, uint>, KeyValuePair<string, uint>>
                        (new KeyValuePair<string, uint>("eePavg_" + pointer, ByteValueAt("eePavg_" + pointer)),
                        new KeyValuePair<string, uint>("eeAvgCyT_" + pointer, ByteValueAt("eeAvgCyT_" + pointer)),
                        new KeyValuePair<string, uint>("eeAvgRunT_" + pointer, ByteValueAt("eeAvgRunT_" + pointer)));
                    // The walk goes backward from the pointer and wraps from 0 to 11, so each of
                    // the twelve slots is visited once when the pointer starts in 0 to 11.
                    if (pointer == 0)
                    {
                        pointer = 11;
                    }
                    else
                    {
                        pointer--;
                    }
                }
                // Reversing puts the pointer's slot last: with pointer 3 the read order 3, 2, 1,
                // 0, 11, ..., 4 becomes 4, 5, ..., 11, 0, 1, 2, 3.
                Array.Reverse(result);
                return result;
            }
        }

        public Tuple<KeyValuePair<string, uint>, KeyValuePair<string, uint>>[] BaselineYearULFaults
        {
            get
            {
                // Twelve code and count pairs from the eeFault0Code and eeFault0Count entries, in
                // slot order with no rotation.
                var result = new Tuple<KeyValuePair<string, uint>, KeyValuePair<string, uint>>[12];
                for (int i = 0; i < result.Length; i++)
                {
                    result[i] = new Tuple<KeyValuePair<string, uint>, KeyValuePair<string, uint>>
                        (new KeyValuePair<string, uint>("eeFault0Code_" + i, ByteValueAt("eeFault0Code_" + i)),
                        new KeyValuePair<string, uint>("eeFault0Count_" + i, ByteValueAt("eeFault0Count_" + i)));
                }
                return result;
            }
        }

        public Tuple<KeyValuePair<string, uint>, KeyValuePair<string, uint>>[] CurrentYearULFaults
        {
            get
            {
                // Read in slot order 0 to 11 from eeFaultCode and eeFaultCount; unlike the
                // current-year run profile, eeBinPointer is not applied here.
                var result = new Tuple<KeyValuePair<string, uint>, KeyValuePair<string, uint>>[12];
                for (int i = 0; i < result.Length; i++)
                {
                    result[i] = new Tuple<KeyValuePair<string, uint>, KeyValuePair<string, uint>>
                        (new KeyValuePair<string, uint>("eeFaultCode_" + i, ByteValueAt("eeFaultCode_" + i)),
                        new KeyValuePair<string, uint>("eeFaultCount_" + i, ByteValueAt("eeFaultCount_" + i)));
                }
                return result;
            }
        }

        /// <summary>
        /// Entry names for the chosen slot come from ParameterName; result[0] can be cast to uint
        /// and passed to DecodeShutdownEvent.
        /// </summary>
        public float[] GetFaultShutdownOpPoint(DataPointSlots slot)
        {
            // [0] = stop Event
            // [1] = Last Pow Out
            // [2] = Last BusV
            // [3] = Last Temp
            // [4] = Last Control Torque
            // [5] = Last time
            var result = new float[6];

            // A slot is decoded if any one of these three entries differs from its all-ones value;
            // only when all three are all ones is the array returned as six zeros.
            if (ByteValueAt(ParameterName("eeEventCode_", slot)) != 0xFF
                || WordValueAt(ParameterName("eeLast_pout_", slot)) != 0xFFFF
                || WordValueAt(ParameterName("eeLast_busV_", slot)) != 0xFFFF)
            {
                result[0] = ByteValueAt(ParameterName("eeEventCode_", slot));
                result[1] = WordValueAt(ParameterName("eeLast_pout_", slot));
                // Multiplying by 0.0625 divides by 16, e.g. a raw 3848 gives 240.5, kept to one
                // decimal.
                result[2] = (float)Math.Round(WordValueAt(ParameterName("eeLast_busV_", slot)) * 0.0625, 1);
                // The raw word is offset by 1070 before dividing by TemperatureFactorDenominator,
                // the same conversion GetStDevMean applies to its temperature.
                result[3] = (float)Math.Round(((WordValueAt(ParameterName("eeLast_temp_", slot)) + 1070) / TemperatureFactorDenominator), 1);
                result[4] = DemandAsPercent(WordValueAt(ParameterName("eeLast_torque_", slot)));
                result[5] = TotalSeconds(ParameterName("eeLast_time", slot));
            }
            return result;
        }

        public double[] GetStDevMean()
        {
            var results = new double[4];
            // Bus voltage uses the divide-by-16 scaling of Voltage but keeps one decimal, e.g.
            // 3848 gives 240.5; indexes 2 and 3 are raw words with no scaling.
            results[0] = Math.Round(WordValueAt("eeX_Vbus_L") / 16.0, 1);
            results[1] = Math.Round(((WordValueAt("eeX_Tmod_L") + 1070) / TemperatureFactorDenominator), 1);
            results[2] = WordValueAt("eeX_Tdev_L");
            results[3] = WordValueAt("eeX_ADchk_L");
            return results;
        }

        public double[] GetStDevMeanDeviation()
        {
            var results = new double[4];
            // Each deviation is multiplied by 1.25 after conversion, e.g. a raw bus deviation of
            // 32 gives 32 / 16 * 1.25 = 2.5; index 1 applies the temperature offset and
            // denominator before that factor.
            results[0] = Math.Round(WordValueAt("eeX_VbusDev_L") / 16.0 * 1.25, 1);
            results[1] = Math.Round(((WordValueAt("eeX_TmodDev_L") + 1070) / TemperatureFactorDenominator) * 1.25, 1);
            // Index 2 reads eeX_TdevDev_L, the device temperature deviation, without the temperature
            // conversion.
            results[2] = (WordValueAt("eeX_TdevDev_L") * 1.25);
            results[3] = (WordValueAt("eeX_ADchkDev_L") * 1.25);
            return results;
        }

        public string TimeInLowTemp
        {
            get
            {
                // Any formatted time starting with 13-222 is replaced by the text of MotorTime(0);
                // the other temperature bins use eeTimeAtTemp_1 to eeTimeAtTemp_3 with the same
                // rule.
                var timeString = Time("eeTimeAtTemp_0");
                return timeString.StartsWith("13-222") ? new MotorTime(0).ToString() : timeString;
            }
        }
        public string TimeInMediumLowTemp
        {
            get
            {
                var timeString = Time("eeTimeAtTemp_1");
                return timeString.StartsWith("13-222") ? new MotorTime(0).ToString() : timeString;
            }
        }
        public string TimeInMediumHighTemp
        {
            get
            {
                var timeString = Time("eeTimeAtTemp_2");
                return timeString.StartsWith("13-222") ? new MotorTime(0).ToString() : timeString;
            }
        }
        public string TimeInHighTemp
        {
            get
            {
                var timeString = Time("eeTimeAtTemp_3");
                return timeString.StartsWith("13-222") ? new MotorTime(0).ToString() : timeString;
            }
        }

        public string TimeInLowVoltage
        {
            get
            {
                // Voltage bins read eeTimeAtVolt_0 to eeTimeAtVolt_3 with the same prefix
                // replacement as the temperature bins.
                var timeString = Time("eeTimeAtVolt_0");
                return timeString.StartsWith("13-222") ? new MotorTime(0).ToString() : timeString;
            }
        }
        public string TimeInMediumLowVoltage
        {
            get
            {
                var timeString = Time("eeTimeAtVolt_1");
                return timeString.StartsWith("13-222") ? new MotorTime(0).ToString() : timeString;
            }
        }
        public string TimeInMediumHighVoltage
        {
            get
            {
                var timeString = Time("eeTimeAtVolt_2");
                return timeString.StartsWith("13-222") ? new MotorTime(0).ToString() : timeString;
            }
        }
        public string TimeInHighVoltage
        {
            get
            {
                var timeString = Time("eeTimeAtVolt_3");
                return timeString.StartsWith("13-222") ? new MotorTime(0).ToString() : timeString;
            }
        }

        /// <summary>
        /// Static, so it works on codes from any source; any value outside 0 to 7, e.g. an event
        /// code of 255, returns UNKNOWN_EVENT.
        /// </summary>
        public static string DecodeShutdownEvent(uint ev)
        {
            switch (ev)
            {
                case 0: return TMO_EV;
                case 1: return STALL_EV;
                case 2: return FLT_EV;
                case 3: return TSHOCK_EV;
                case 4: return TMOUT_EV;
                case 5: return BUSV_LO_EV;
                case 6: return UL_MAX_EV;
                case 7: return BUSV_HI_EV;
                default: return "UNKNOWN_EVENT";
            }
        }

        public Tuple<KeyValuePair<string, uint>, KeyValuePair<string, uint>, KeyValuePair<string, uint>>[] BaselineYearSystemTrend
        {
            get
            {
                // Same twelve-slot, unrotated layout as BaselineYearRunProfile, drawn from
                // eePmax_0, eeSpeed_0 and eeDemand_0.
                var result = new Tuple<KeyValuePair<string, uint>, KeyValuePair<string, uint>, KeyValuePair<string, uint>>[12];
                for (int i = 0; i < result.Length; i++)
                {
                    result[i] = new Tuple<KeyValuePair<string, uint>, KeyValuePair<string, uint>, KeyValuePair<string, uint>>
                        (new KeyValuePair<string, uint>("eePmax_0_" + i, ByteValueAt("eePmax_0_" + i)),
                        new KeyValuePair<string, uint>("eeSpeed_0_" + i, ByteValueAt("eeSpeed_0_" + i)),
                        new KeyValuePair<string, uint>("eeDemand_0_" + i, ByteValueAt("eeDemand_0_" + i)));
                }
                return result;
            }
        }

        public Tuple<KeyValuePair<string, uint>, KeyValuePair<string, uint>, KeyValuePair<string, uint>>[] CurrentYearSystemTrend
        {
            get
            {
                // Uses the same eeBinPointer rotation as CurrentYearRunProfile, so row k of both
                // current-year tables comes from the same slot.
                var pointer = ByteValueAt("eeBinPointer");
                if (pointer == 0xFF)
                {
                    pointer = 0;
                }
                var result = new Tuple<KeyValuePair<string, uint>, KeyValuePair<string, uint>, KeyValuePair<string, uint>>[12];
                for (int i = 0; i < result.Length; i++)
                {
                    result[i] = new Tuple<KeyValuePair<string, uint>, KeyValuePair<string, uint>, KeyValuePair<string, uint>>
                        (new KeyValuePair<string, uint>("eePmax_" + pointer, ByteValueAt("eePmax_" + pointer)),
                        new KeyValuePair<string, uint>("eeSpeed_" + pointer, ByteValueAt("eeSpeed_" + pointer)),
                        new KeyValuePair<string, uint>("eeDemand_" + pointer, ByteValueAt("eeDemand_" + pointer)));
                    if (pointer == 0)
                    {
                        pointer = 11;
                    }
                    else
                    {
                        pointer--;
                    }
                }
                Array.Reverse(result);
                return result;
            }
        }

        public uint[,] OOPAndBadPackets
        {
            get
            {
                // Rows follow the start, LoPwr, MedPwr, HiPwr, HiTemp and Burst entries; column 0
                // holds the eeOOP count and column 1 the eeBadPkt count, each joined from its _H
                // and _L bytes.
                var result = new uint[6, 2]
                {
                    {(uint)((ByteValueAt("eeOOPstart_H") << 8) + ByteValueAt("eeOOPstart_L")), (uint)((ByteValueAt("eeBadPkt_strt_H") << 8) + ByteValueAt("eeBadPkt_strt_L"))},
                    {(uint)((ByteValueAt("eeOOP_LoPwr_H") << 8) + ByteValueAt("eeOOP_LoPwr_L")), (uint)((ByteValueAt("eeBadPkt_LoPwr_H") << 8) + ByteValueAt("eeBadPkt_LoPwr_L"))},
                    {(uint)((ByteValueAt("eeOOP_MedPwr_H") << 8) + ByteValueAt("eeOOP_MedPwr_L")), (uint)((ByteValueAt("eeBadPkt_MedPwr_H") << 8) + ByteValueAt("eeBadPkt_MedPwr_L"))},
                    {(uint)((ByteValueAt("eeOOP_HiPwr_H") << 8) + ByteValueAt("eeOOP_HiPwr_L")), (uint)((ByteValueAt("eeBadPkt_HiPwr_H") << 8) + ByteValueAt("eeBadPkt_HiPwr_L"))},
                    {(uint)((ByteValueAt("eeOOP_HiTemp_H") << 8) + ByteValueAt("eeOOP_HiTemp_L")), (uint)((ByteValueAt("eeBadPkt_HiTemp_H") << 8) + ByteValueAt("eeBadPkt_HiTemp_L"))},
                    {(uint)((ByteValueAt("eeOOP_Burst_H") << 8) + ByteValueAt("eeOOP_Burst_L")), (uint)((ByteValueAt("eeBadPkt_Burst_H") << 8) + ByteValueAt("eeBadPkt_Burst_L"))}
                };
                return result;
            }
        }
        public byte SystemTrendPowerThreshold
        {
            // Returned as the raw byte with no scaling.
            get { return ByteValueAt("eePwrThresh"); }
        }
        #endregion
    }
}
