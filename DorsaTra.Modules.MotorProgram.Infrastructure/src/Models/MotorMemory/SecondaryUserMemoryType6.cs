/*
 * Turns one secondary-memory image into typed diagnostic values. Every value is fetched by
 * memory-map parameter name through the base class accessors (ByteValueAt, WordValueAt,
 * AsciiValueAt, Time, Count), and nothing is cached, so each property get reads the current memory
 * again. Most 16-bit counters are stored as separate high and low bytes and are rebuilt as high <<
 * 8 plus low. The monthly tables are twelve slots. The current-year tables share the circular
 * eeBinPointer, which decides their order, while the baseline-year tables are read in fixed slot
 * order. The writable members (CustomerLetters, Guid) go through the same named accessors.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using DorsaTra.Utilities.Miscellaneous;

namespace DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory
{
    /// <summary>
    /// Memory layout type 6, which BlakBoxType reports. It needs a map whose parameter names match
    /// the string keys used throughout.
    /// </summary>
    public class SecondaryUserMemoryType6 : SecondaryUserMemory
    {
        /// <summary>
        /// The eight event names below are returned by DecodeShutdownEvent for codes 0 to 7, in
        /// declaration order.
        /// </summary>
        private const string TMO_EV = "STRT_TMO_EVENT";
        private const string STALL_EV = "SET_STALL_EVENT";
        private const string FLT_EV = "UL_FLT_EVENT";
        private const string TSHOCK_EV = "THERM_SHOCK_EVENT";
        private const string TMOUT_EV = "READ_TMOUT_EVENT";
        private const string BUSV_LO_EV = "BUSV_LOW_EVENT";
        private const string UL_MAX_EV = "UL_MAX_EVENT";
        private const string BUSV_HI_EV = "BUSV_HIGH_EVENT";

        public SecondaryUserMemoryType6(SecondaryMemoryMap<SecondaryMemoryMapDefinitionBase<SecondaryMemoryMapDefinitionEntryBase, SecondaryMemoryMapMetaDataBase>, SecondaryMemoryMapDefinitionEntryBase, SecondaryMemoryMapMetaDataBase> map, SecondaryMemoryReadType readMode = SecondaryMemoryReadType.Full)
            : base(map, readMode)
        {
            // The chip length is copied from the map metadata so callers can get it without going
            // back to the map.
            EntireChipLength = map.MemoryMapDefinitions.MetaData.ChipLengthInt;
            SetReadModeValues(map, readMode);
        }

        public int EntireChipLength { get; protected set; }

        #region Overridden Properties

        public override HorsePower HorsePower
        {
            get
            {
                // Enum.ToObject accepts any numeric ControlType, so a value with no named
                // HorsePower member still comes back as an enum holding that number.
                return (HorsePower)Enum.ToObject(typeof(HorsePower), ControlType);
            }
        }

        public override string TotalTimeInCutbackTemperature
        {
            get
            {
                return Time("eeTime_tcutb");
            }
        }

        public override int? TotalTimeInCutbackTemperatureInSeconds
        {
            get
            {
                return TotalSeconds("eeTime_tcutb");
            }
        }

        public override double Timebase
        {
            get { return 25.6; }
        }


        /// <summary>
        /// Low byte of length to read/write for User Memory
        /// </summary>
        public override short UserMemoryBytesToReadWrite { get; set; }

        /// <summary>
        /// Low byte of offset low byte for User Memory
        /// </summary>
        public override byte UserMemoryStartingOffsetLow { get; set; }

        /// <summary>
        /// Low byte of offset high byte for User Memory
        /// </summary>
        public override byte UserMemoryStartingOffsetHigh { get; set; }

        public override short ProductionCopyBBytesToReadWrite { get; }

        public override byte ProductionCopyABytesToReadWriteLow { get; }

        public override byte ProductionCopyABytesToReadWriteHigh { get; }

        public override byte ProductionCopyBStartingOffsetLow { get; }

        public override byte ProductionCopyBStartingOffsetHigh { get; }

        public override byte ProductionCopyBBytesToReadWriteLow { get; }

        public override byte ProductionCopyBBytesToReadWriteHigh { get; }

        public override byte TestByteStartingOffsetLow { get; }

        public override byte TestByteStartingOffsetHigh { get; }

        public override short ProductionCopyABytesToReadWrite { get; }

        public override byte ProductionCopyAStartingOffsetLow { get; }

        public override byte ProductionCopyAStartingOffsetHigh { get; }

        #endregion

        #region User Memory Methods

        /// <summary>
        /// Both checksums must pass. Because of &amp;&amp; short-circuiting, Checksum2_OK is not
        /// evaluated when Checksum0_OK fails.
        /// </summary>
        public override bool Checksums_OK()
        {
            return Checksum0_OK() && Checksum2_OK();
        }

        public string CustomerLetters
        {
            get
            {
                // The five letters are stored one per parameter, eeLtr1 to eeLtr5. They are
                // assembled into a byte array, decoded as ASCII, and trimmed, so blank padding is
                // dropped from the returned text.
                var asciiBytes = new byte[5];

                for (var i = 1; i <= 5; ++i)
                {
                    asciiBytes[i - 1] = Convert.ToByte(AsciiValueAt(string.Format("eeLtr{0}", i)));
                }

                return Encoding.ASCII.GetString(asciiBytes).Trim();
            }
            set
            {
                // Writing first fills all five slots with spaces, so a shorter new value does not
                // leave old letters behind. Only the first five characters are copied, so
                // "ABCDEFG" stores "ABCDE". A null value throws at value.Length after the slots
                // were already blanked.
                var maxLength = 5;
                for (var i = 1; i <= maxLength; ++i)
                {
                    AsciiValueAt("eeLtr" + i, Convert.ToChar(" "));
                }

                if (value.Length < maxLength) maxLength = value.Length;

                for (var i = 0; i < maxLength; ++i)
                {
                    AsciiValueAt("eeLtr" + (i + 1), value.ToCharArray()[i]);
                }
            }
        }

        public Guid Guid
        {
            set
            {
                // Guid.ToByteArray always yields 16 bytes, written to eeGUID_0 through eeGUID_15.
                // The bytes are in ToByteArray order, where the first three groups are
                // little-endian, not in the order of the printed string.
                var guids = value.ToByteArray();
                for (var i = 0; i < guids.Length; ++i)
                    ByteValueAt("eeGUID_" + i, guids[i]);
            }
        }

        /// <summary>
        /// Returns VAC/RMS = 1 LSB = 1/16 actual VAC/RMS (0.0625)
        /// </summary>
        public override int Voltage(int volts)
        {
            // The raw value is in 1/16 volt steps. Convert.ToInt32 rounds halves to even, so a raw
            // 3688 gives 230.5 and then 230, while a raw 3704 gives 231.5 and then 232.
            return Convert.ToInt32(Math.Round(volts / 16d, 1));
        }

        /// <summary>
        /// Total number of times the watchdog has reset the microcontroller
        /// </summary>
        public override string TotalWindowWatchdogShutdownEvents
        {
            get
            {
                return Count("eeWwdg_count");
            }
        }

        public override string TemperatureMaxRecorded
        {
            get
            {
                return ValidateTemperature("eeMax_temp");
            }
        }

        public override string TemperatureMaxRecordedTime
        {
            get
            {
                return Time("eeTime_mxtmp");
            }
        }

        /// <summary>
        /// Total number of open loads detected by the charge pump during start-ups
        /// </summary>
        public string OpenPhaseDetectCount
        {
            // This reads the stored value as a single word, unlike the counters below, which are
            // rebuilt from separate high and low bytes.
            get { return WordValueAt("eeOpenP_count").ToString(); }
        }

        public override string ReverseStartAttemptCount
        {
            get
            {
                return WordValueAt("eeRev_count").ToString();
            }
        }

        /// <summary>
        /// Total number of times motor has shutdown because tamper protection entered locked state
        /// </summary>
        public string ULRASLockoutCount
        {
            get 
            {
                // This reads the same eeStartRasCnt bytes as RetriesWithRAS and returns the same
                // number as text. For example, high 0x01 and low 0x2C give 256 + 44 = 300.
                return ((ByteValueAt("eeStartRasCnt_H") << 8) + ByteValueAt("eeStartRasCnt_L")).ToString();
            }
        }


        public override string ThermalShockEvents
        {
            get
            {
                return Count("eeThm_shock");
            }
        }

        /// <summary>
        /// Meaning: Total number of shutdowns because pulse by pulse current reading exceeded current trip level
        /// </summary>
        public ushort CurrentTripShutdowns
        {
            get
            {
                // ByteValueAt returns a byte, so the shift happens in int and the sum is at most
                // 65535, which always fits the ushort cast. The same high/low assembly is used by
                // every counter down to RetriesWithCoherenceFail.
                return (ushort)((ByteValueAt("eeCurrTrip_H") << 8) + ByteValueAt("eeCurrTrip_L"));
            }
        }
        
        /// <summary>
        /// Meaning: Total number of shutdowns because magntiude of the reading of the bus exceeded under voltage trip threshold
        /// </summary>
        public ushort UnderVoltageShutdowns
        {
            get
            {
                return (ushort)((ByteValueAt("eeUVtrip_H") << 8) + ByteValueAt("eeUVtrip_L"));
            }
        }
        
        /// <summary>
        /// Meaning: Total number of shutdowns because magntiude of the reading of the bus exceeded over voltage trip threshold
        /// </summary>
        public ushort OverVoltageShutdowns
        {
            get
            {
                return (ushort)((ByteValueAt("eeOVtrip_H") << 8) + ByteValueAt("eeOVtrip_L"));
            }
        }
        
        /// <summary>
        /// Meaning: Total number of shutdowns because user pressed the stop button
        /// </summary>
        public ushort UserAbortShutdowns
        {
            get
            {
                return (ushort)((ByteValueAt("eeUserAbort_H") << 8) + ByteValueAt("eeUserAbort_L"));
            }
        }
        
        /// <summary>
        /// Meaning: Total number of shutdowns because the comparison of data from both circuits showed a discrepancy that exceeded the defined threshold
        /// </summary>
        public ushort CoherenceCheckShutdowns
        {
            get
            {
                return (ushort)((ByteValueAt("eeCoherTrip_H") << 8) + ByteValueAt("eeCoherTrip_L"));
            }
        }
        
        /// <summary>
        /// Meaning: Total number of shutdowns because motor current exceeded the threshold during start-up
        /// </summary>
        public ushort LockedRotorTripShutdowns
        {
            get
            {
                return (ushort)((ByteValueAt("eeLRTrip_H") << 8) + ByteValueAt("eeLRTrip_L"));
            }
        }
        
        /// <summary>
        /// Meaning: Total number of re-starts because motor did not start (reached running speed) in time
        /// </summary>
        public ushort RetriesWithTimeout
        {
            get
            {
                return (ushort)((ByteValueAt("eeStartTmoCnt_H") << 8) + ByteValueAt("eeStartTmoCnt_L"));
            }
        }
        
        /// <summary>
        /// Meaning: Total number of re-starts because motor was in locked state (shuttle mode) when commanded to start
        /// </summary>
        public ushort RetriesWithRAS
        {
            get
            {
                return (ushort)((ByteValueAt("eeStartRasCnt_H") << 8) + ByteValueAt("eeStartRasCnt_L"));
            }
        }
        
        /// <summary>
        /// Meaning: Total number of re-starts because under voltage was detected after commanded to start
        /// </summary>
        public ushort RetriesWithUndervoltage
        {
            get
            {
                return (ushort)((ByteValueAt("eeStartUVCnt_H") << 8) + ByteValueAt("eeStartUVCnt_L"));
            }
        }
        
        /// <summary>
        /// Meaning: Total number of re-starts because the comparison of data from both circuits showed a discrepancy that exceeded the defined threshold
        /// </summary>
        public ushort RetriesWithCoherenceFail
        {
            get
            {
                return (ushort)((ByteValueAt("eeStartCohCnt_H") << 8) + ByteValueAt("eeStartCohCnt_L"));
            }
        }

        public override byte BlakBoxType { get { return (byte)6; } }

        public uint[] NFCReadsByMonth
        {
            get
            {
                const int count = 12;
                var retVal = new uint[count];

                for (var i = 0; i < count; ++i)
                {
                    // Each month is a single stored byte, so each entry is in the range 0 to 255.
                    // Index i holds slot i as stored, with no rotation by eeBinPointer.
                    retVal[i] = ByteValueAt("eeNFCreads_" + i);
                }

                return retVal;
            }
        }

        public uint[] UnderVoltageTimeSeconds
        {
            get
            {
                const int count = 12;
                var retVal = new UInt32[count];

                for (var i = 0; i < count; ++i)
                {
                    // The 16-bit raw count for slot i is rebuilt from its high and low bytes, then
                    // converted by TimeInSeconds. UnderVoltageTimeRaw returns the same count
                    // before that conversion.
                    retVal[i] = (uint)TimeInSeconds((ByteValueAt(string.Format("eeUVtime_H_{0}", i)) << 8) + ByteValueAt(string.Format("eeUVtime_L_{0}", i)));
                }

                return retVal;
            }
        }

        public uint[] UnderVoltageTimeRaw
        {
            get
            {
                const int count = 12;
                var retVal = new UInt32[count];

                for (var i = 0; i < count; ++i)
                {
                    // The high byte is cast to uint before shifting, so the result stays unsigned.
                    // The maximum is 255 × 256 + 255 = 65535.
                    retVal[i] = (((uint)ByteValueAt(string.Format("eeUVtime_H_{0}", i))) << 8) + ByteValueAt(string.Format("eeUVtime_L_{0}", i));
                }

                return retVal;
            }
        }

        public uint[] OverVoltageTimeSeconds
        {
            get
            {
                const int count = 12;
                var retVal = new UInt32[count];

                for (var i = 0; i < count; ++i)
                {
                    // This mirrors UnderVoltageTimeSeconds, but reads the eeOVtime slots.
                    retVal[i] = (uint)TimeInSeconds((ByteValueAt(string.Format("eeOVtime_H_{0}", i)) << 8) + ByteValueAt(string.Format("eeOVtime_L_{0}", i)));
                }

                return retVal;
            }
        }

        public uint[] OverVoltageTimeRaw
        {
            get
            {
                const int count = 12;
                var retVal = new UInt32[count];

                for (var i = 0; i < count; ++i)
                {
                    retVal[i] = (((uint)ByteValueAt(string.Format("eeOVtime_H_{0}", i))) << 8) + ByteValueAt(string.Format("eeOVtime_L_{0}", i));
                }

                return retVal;
            }
        }

        public int UnderVoltageThreshold
        {
            // Integer arithmetic runs left to right, as (byte × 64) / 16, and 64 is divisible by
            // 16, so the result is exactly four times the byte. A stored 30 gives 1920 / 16 = 120.
            get { return ByteValueAt("eeUVthresh") * 64/16; }
        }

        public int OverVoltageThreshold
        {
            get { return ByteValueAt("eeOVthresh") * 64/16; }
        }

        public Tuple<KeyValuePair<string, uint>, KeyValuePair<string, uint>, KeyValuePair<string, uint>>[] BaselineYearRunProfile
        {
            get
            {
                const int count = 12;
                var retVal = new Tuple<KeyValuePair<string, uint>, KeyValuePair<string, uint>, KeyValuePair<string, uint>>[count];

                for (var i = 0; i < count; ++i)
                {
                    // Each month holds three byte values. The memory-map parameter name is kept as
                    // each pair's key, so callers can tell which stored slot a number came from.
                    retVal[i] = new Tuple<KeyValuePair<string, uint>, KeyValuePair<string, uint>, KeyValuePair<string, uint>>(
                        new KeyValuePair<string, uint>("eePavg_0_" + i, (uint)ByteValueAt("eePavg_0_" + i)),
                        new KeyValuePair<string, uint>("eeAvgCyT_0_" + i, (uint)ByteValueAt("eeAvgCyT_0_" + i)),
                        new KeyValuePair<string, uint>("eeAvgRunT_0_" + i, (uint)ByteValueAt("eeAvgRunT_0_" + i)));
                }

                return retVal;
            }
        }

        public Tuple<KeyValuePair<string, uint>, KeyValuePair<string, uint>, KeyValuePair<string, uint>>[] CurrentYearRunProfile
        {
            get
            {
                // eeBinPointer names the slot the current-year walk starts from, and a value of
                // 255 is treated as slot 0. The loop only wraps when it reaches 0, so it expects a
                // pointer from 0 to 11.
                var j = ByteValueAt("eeBinPointer");

                if (j == 255) j = 0;

                const int count = 12;
                var retVal = new Tuple<KeyValuePair<string, uint>, KeyValuePair<string, uint>, KeyValuePair<string, uint>>[count];

                for (var i = 0; i < count; ++i)
                {
                    retVal[i] = new Tuple<KeyValuePair<string, uint>, KeyValuePair<string, uint>, KeyValuePair<string, uint>>(
                        new KeyValuePair<string, uint>("eePavg_" + j, (uint)ByteValueAt("eePavg_" + j)),
                        new KeyValuePair<string, uint>("eeAvgCyT_" + j, (uint)ByteValueAt("eeAvgCyT_" + j)),
                        new KeyValuePair<string, uint>("eeAvgRunT_" + j, (uint)ByteValueAt("eeAvgRunT_" + j)));

                    // This steps backward through the twelve slots with a wrap from 0 to 11. With
                    // a pointer of 3, the reads run 3, 2, 1, 0, 11, 10 and on down to 4.
                    if (j == 0)
                    {
                        j = count - 1;

                    }
                    else
                    {
                        --j;
                    }
                }

                // After the reversal, the same example gives 4, 5 through 11, then 0, 1, 2, 3. The
                // array runs in the reverse of read order and ends with the pointer's slot.
                Array.Reverse(retVal);
                return retVal;
            }
        }

        public Tuple<KeyValuePair<string, uint>, KeyValuePair<string, uint>>[] BaselineYearULFaults
        {
            get
            {
                const int count = 12;
                var retVal = new Tuple<KeyValuePair<string, uint>, KeyValuePair<string, uint>>[count];

                for (var i = 0; i < count; ++i)
                {
                    // Baseline fault slots pair a code byte with a count byte, in fixed slot order
                    // 0 to 11.
                    retVal[i] = new Tuple<KeyValuePair<string, uint>, KeyValuePair<string, uint>>(
                        new KeyValuePair<string, uint>("eeFault0Code_" + i, (uint)ByteValueAt("eeFault0Code_" + i)),
                        new KeyValuePair<string, uint>("eeFault0Count_" + i, (uint)ByteValueAt("eeFault0Count_" + i)));
                }

                return retVal;
            }
        }

        public Tuple<KeyValuePair<string, uint>, KeyValuePair<string, uint>>[] CurrentYearULFaults
        {
            get
            {
                const int count = 12;
                var retVal = new Tuple<KeyValuePair<string, uint>, KeyValuePair<string, uint>>[count];

                for (var i = 0; i < count; ++i)
                {
                    // Unlike the current-year run profile, these current fault slots are not
                    // rotated by eeBinPointer and come back in stored slot order.
                    retVal[i] = new Tuple<KeyValuePair<string, uint>, KeyValuePair<string, uint>>(
                        new KeyValuePair<string, uint>("eeFaultCode_" + i, (uint)ByteValueAt("eeFaultCode_" + i)),
                        new KeyValuePair<string, uint>("eeFaultCount_" + i, (uint)ByteValueAt("eeFaultCount_" + i)));
                }

                return retVal;
            }
        }

        public float[] GetFaultShutdownOpPoint(DataPointSlots slot)
        {
            var retVal = new float[6];

            // A slot whose event code reads 255 and whose output and bus voltage words both read
            // 65535 returns six zeros. All three must match. If any one differs, the slot is
            // decoded in full.
            if (ByteValueAt(ParameterName("eeEventCode_", slot)) == 255 &&
                WordValueAt(ParameterName("eeLast_pout_", slot)) == 65535 &&
                WordValueAt(ParameterName("eeLast_busV_", slot)) == 65535)
            {
                return retVal;
            }

            // Result layout: [0] event code, [1] last output word, [2] bus voltage, [3]
            // temperature, [4] demand as a percentage, [5] time in seconds.
            retVal[0] = this.ByteValueAt(ParameterName("eeEventCode_", slot));
            retVal[1] = this.WordValueAt(ParameterName("eeLast_pout_", slot));
            // The bus word is in 1/16 volt steps, so multiplying by 0.0625 divides by 16. A word
            // of 3680 gives 230.0.
            retVal[2] = (float)Math.Round(WordValueAt(ParameterName("eeLast_busV_", slot)) * 0.0625F, 1);
            // The temperature word gets an offset of 1070 added before dividing by
            // TemperatureFactorDenominator. The result is rounded to one decimal, the same
            // conversion GetStDevMean uses.
            retVal[3] = (float)Math.Round((WordValueAt(ParameterName("eeLast_temp_", slot)) + 1070) / TemperatureFactorDenominator, 1);
            retVal[4] = DemandAsPercent(WordValueAt(ParameterName("eeLast_torque_", slot)));
            retVal[5] = TotalSeconds(ParameterName("eeLast_time", slot));

            return retVal;
        }

        public double[] GetStDevMean()
        {
            // Means in order: bus voltage (raw / 16, one decimal), module temperature (same offset
            // and scaling as the fault operating point), then the eeX_Tdev_L and eeX_ADchk_L words
            // unscaled. A bus word of 3688 gives 230.5.
            return new[]
            {
                Math.Round(this.WordValueAt("eeX_Vbus_L") / 16D, 1), 
                Math.Round((this.WordValueAt("eeX_Tmod_L") + 1070) / TemperatureFactorDenominator, 1),
                this.WordValueAt("eeX_Tdev_L"),
                this.WordValueAt("eeX_ADchk_L")
            };
        }

        public double[] GetStDevMeanDeviation()
        {
            // Each deviation gets the same scaling as the matching mean, then is multiplied by
            // 1.25. For the bus, 3688 / 16F = 230.5, times 1.25 gives 288.1 after rounding to one
            // decimal.
            return new[]
            {
                Math.Round(this.WordValueAt("eeX_VbusDev_L") / 16F * 1.25, 1), 
                Math.Round((this.WordValueAt("eeX_TmodDev_L") + 1070) / TemperatureFactorDenominator * 1.25, 1),               
                this.WordValueAt("eeX_TdevDev_L") * 1.25,
                this.WordValueAt("eeX_ADchkDev_L") * 1.25
            };
        }


        public string TimeInLowTemp
        {
            get
            {
                // When the formatted time begins with the prefix "13-222", the getter returns a
                // zero MotorTime in its string form instead. Every other value is returned as
                // formatted. The seven properties below apply the same check to their own band.
                var value = Time("eeTimeAtTemp_0");
                if (value.StartsWith("13-222"))
                {
                    return new MotorTime(0).ToString();
                }

                return value;
            }
        }

        public string TimeInMediumLowTemp
        {
            get
            {
                var value = Time("eeTimeAtTemp_1");
                if (value.StartsWith("13-222"))
                {
                    return new MotorTime(0).ToString();
                }

                return value;
            }
        }

        public string TimeInMediumHighTemp
        {
            get
            {
                var value = Time("eeTimeAtTemp_2");
                if (value.StartsWith("13-222"))
                {
                    return new MotorTime(0).ToString();
                }

                return value;
            }
        }

        public string TimeInHighTemp
        {
            get
            {
                var value = Time("eeTimeAtTemp_3");
                if (value.StartsWith("13-222"))
                {
                    return new MotorTime(0).ToString();
                }

                return value;
            }
        }

        public string TimeInLowVoltage
        {
            get
            {
                var value = Time("eeTimeAtVolt_0");
                if (value.StartsWith("13-222"))
                {
                    return new MotorTime(0).ToString();
                }

                return value;
            }
        }

        public string TimeInMediumLowVoltage
        {
            get
            {
                var value = Time("eeTimeAtVolt_1");
                if (value.StartsWith("13-222"))
                {
                    return new MotorTime(0).ToString();
                }

                return value;
            }
        }

        public string TimeInMediumHighVoltage
        {
            get
            {
                var value = Time("eeTimeAtVolt_2");
                if (value.StartsWith("13-222"))
                {
                    return new MotorTime(0).ToString();
                }

                return value;
            }
        }

        public string TimeInHighVoltage
        {
            get
            {
                var value = Time("eeTimeAtVolt_3");
                if (value.StartsWith("13-222"))
                {
                    return new MotorTime(0).ToString();
                }

                return value;
            }
        }

        /// <summary>
        /// Codes 0 to 7 map to the event names in the order of the constants at the top. Any other
        /// value, including 255, gives "UNKNOWN_EVENT". The method is static, so it needs no memory
        /// instance.
        /// </summary>
        public static string DecodeShutdownEvent(uint ev)
        {
            switch (ev)
            {
                case 0:
                    return TMO_EV;

                case 1:
                    return STALL_EV;

                case 2:
                    return FLT_EV;

                case 3:
                    return TSHOCK_EV;

                case 4:
                    return TMOUT_EV;

                case 5:
                    return BUSV_LO_EV;

                case 6:
                    return UL_MAX_EV;

                case 7:
                    return BUSV_HI_EV;

                default:
                    return "UNKNOWN_EVENT";
            }
        }

        public Tuple<KeyValuePair<string, uint>, KeyValuePair<string, uint>, KeyValuePair<string, uint>>[] BaselineYearSystemTrend
        {
            get
            {
                const int count = 12;
                var retVal = new Tuple<KeyValuePair<string, uint>, KeyValuePair<string, uint>, KeyValuePair<string, uint>>[count];

                for (var i = 0; i < count; ++i)
                {
                    // Baseline system-trend slots hold maximum power, speed and demand bytes, read
                    // in fixed slot order 0 to 11 under the keys eePmax_0_, eeSpeed_0_ and
                    // eeDemand_0_.
                    retVal[i] = new Tuple<KeyValuePair<string, uint>, KeyValuePair<string, uint>, KeyValuePair<string, uint>>(
                        new KeyValuePair<string, uint>("eePmax_0_" + i, (uint)ByteValueAt("eePmax_0_" + i)),
                        new KeyValuePair<string, uint>("eeSpeed_0_" + i, (uint)ByteValueAt("eeSpeed_0_" + i)),
                        new KeyValuePair<string, uint>("eeDemand_0_" + i, (uint)ByteValueAt("eeDemand_0_" + i)));
                }

                return retVal;
            }
        }

        public Tuple<KeyValuePair<string, uint>, KeyValuePair<string, uint>, KeyValuePair<string, uint>>[] CurrentYearSystemTrend
        {
            get
            {
                // This uses the same pointer rule, backward walk and final reversal as
                // CurrentYearRunProfile. Both tables therefore put each month at the same index
                // for the same pointer.
                var j = ByteValueAt("eeBinPointer");

                if (j == 255) j = 0;

                const int count = 12;
                var retVal = new Tuple<KeyValuePair<string, uint>, KeyValuePair<string, uint>, KeyValuePair<string, uint>>[count];

                for (var i = 0; i < count; ++i)
                {
                    retVal[i] = new Tuple<KeyValuePair<string, uint>, KeyValuePair<string, uint>, KeyValuePair<string, uint>>(
                        new KeyValuePair<string, uint>("eePmax_" + j, (uint)ByteValueAt("eePmax_" + j)),
                        new KeyValuePair<string, uint>("eeSpeed_" + j, (uint)ByteValueAt("eeSpeed_" + j)),
                        new KeyValuePair<string, uint>("eeDemand_" + j, (uint)ByteValueAt("eeDemand_" + j)));

                    if (j == 0)
                    {
                        j = count - 1;

                    }
                    else
                    {
                        --j;
                    }
                }

                Array.Reverse(retVal);
                return retVal;
            }
        }

        public uint[,] OOPAndBadPackets
        {
            get
            {
                // Six rows: start, low power, medium power, high power, high temperature and
                // burst. Column 0 is the eeOOP counter and column 1 is the eeBadPkt counter. Each
                // is rebuilt from its high and low bytes into a value from 0 to 65535.
                return new[,]
                {
                    {
                        (((uint)ByteValueAt("eeOOPstart_H")) << 8) + ByteValueAt("eeOOPstart_L"),
                        (((uint)ByteValueAt("eeBadPkt_strt_H")) << 8) + ByteValueAt("eeBadPkt_strt_L")
                    },
                    {
                        (((uint)ByteValueAt("eeOOP_LoPwr_H")) << 8) + ByteValueAt("eeOOP_LoPwr_L"),
                        (((uint)ByteValueAt("eeBadPkt_LoPwr_H")) << 8) + ByteValueAt("eeBadPkt_LoPwr_L")
                    },
                    {
                        (((uint)ByteValueAt("eeOOP_MedPwr_H")) << 8) + ByteValueAt("eeOOP_MedPwr_L"),
                        (((uint)ByteValueAt("eeBadPkt_MedPwr_H")) << 8) + ByteValueAt("eeBadPkt_MedPwr_L")
                    },
                    {
                        (((uint)ByteValueAt("eeOOP_HiPwr_H")) << 8) + ByteValueAt("eeOOP_HiPwr_L"),
                        (((uint)ByteValueAt("eeBadPkt_HiPwr_H")) << 8) + ByteValueAt("eeBadPkt_HiPwr_L")
                    },
                    {
                        (((uint)ByteValueAt("eeOOP_HiTemp_H")) << 8) + ByteValueAt("eeOOP_HiTemp_L"),
                        (((uint)ByteValueAt("eeBadPkt_HiTemp_H")) << 8) + ByteValueAt("eeBadPkt_HiTemp_L")
                    },
                    {
                        (((uint)ByteValueAt("eeOOP_Burst_H")) << 8) + ByteValueAt("eeOOP_Burst_L"),
                        (((uint)ByteValueAt("eeBadPkt_Burst_H")) << 8) + ByteValueAt("eeBadPkt_Burst_L")
                    }
                };
            }
        }

        public byte SystemTrendPowerThreshold
        {
            // The single stored byte is returned unconverted.
            get { return ByteValueAt("eePwrThresh"); }
        }
        #endregion
    }
}
