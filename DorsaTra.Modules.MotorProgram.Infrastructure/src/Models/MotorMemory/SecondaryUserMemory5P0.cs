/*
 * Presents one module generation's diagnostic memory image by overriding the shared secondary user
 * memory type. Each property hands a fixed symbol name to a base helper such as Time, Count,
 * TotalSeconds, WordValueAt or ThreeByteValueAt and returns the result, so every value comes from
 * whatever memory is loaded at the moment the property is read. The constructors either wrap a map
 * the caller already prepared or build and initialize one from a definition file, and all of them
 * set the voltage factor. The three diagnostic definition methods take the base lists and add
 * entries at fixed positions. Each entry carries a delegate back to one of these properties, so
 * the list records where a value belongs and the value itself is fetched later.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DorsaTra.Modules.MotorProgram.Infrastructure.Enums;
using System.Globalization;

namespace DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory
{
    /// <summary>
    /// Working memory map representation built from a blakbox definition file and live data received from a blakbox module.
    /// Depending on the type of read completed by the User, the contents of this class can be incomplete in comparison to
    /// the actual memory available on the module.
    /// </summary>
    public class SecondaryUserMemory5P0 : SecondaryUserMemory
    {
        /// <summary>
        /// Control type codes that HorsePower converts to its enum; any other code reports Unknown.
        /// </summary>
        readonly short[] _validControlTypes = { 3, 4, 5, 6 };

        #region Constructors
        /// <summary>
        /// Default Constructor only works in conjunction with the Initialize method.  While functionality is required for
        /// this class to be used with serialization, addressing performance issues inherit in building map data from 
        /// scratch, maps should be recycled as necessary to eliminate GC churn.
        /// </summary>
        public SecondaryUserMemory5P0()
        {
            // Map is created empty here, and the symbol lookups made by the properties below
            // depend on it being initialized afterwards, as the file-based constructor does.
            Map = new SecondaryMemoryMap<SecondaryMemoryMapDefinitionBase<SecondaryMemoryMapDefinitionEntryBase, SecondaryMemoryMapMetaDataBase>, SecondaryMemoryMapDefinitionEntryBase, SecondaryMemoryMapMetaDataBase>();
            // Allocates the SEE buffer with SzEe bytes, all zero until filled.
            SEE = new Byte[SzEe];
            // Every constructor assigns this same factor.
            VOLTAGE_FACTOR = 0.0625D;
        }
        /// <summary>
        /// Constructor that takes a map representation.  This assumes that the map has already been initialized.  This
        /// constructor will not initialize slot defaults either, so timing, revisit and marking mode defaults will not be
        /// set.  While functionality is required for this class to be used with serialization, addressing performance 
        /// issues inherit in building map data from scratch, maps should be recycled as necessary to eliminate GC churn.
        /// </summary>
        /// <param name="map">Symbol/location and symbol/offset pair data.</param>
        /// <param name="readMode">Determines the size of the block read.</param>
        public SecondaryUserMemory5P0(SecondaryMemoryMap<SecondaryMemoryMapDefinitionBase<SecondaryMemoryMapDefinitionEntryBase, SecondaryMemoryMapMetaDataBase>, SecondaryMemoryMapDefinitionEntryBase, SecondaryMemoryMapMetaDataBase> map, SecondaryMemoryReadType readMode)
            : base (map, readMode)
        {
            // Needed here because this constructor calls the base constructor rather than the
            // parameterless one, so neither the assignment nor the SEE allocation in that
            // constructor runs on this path.
            VOLTAGE_FACTOR = 0.0625D;
        }
        /// <summary>
        /// Constructor that created a working memory image object from a definition file.  Forcing the constructor to
        /// pass the blak box type value in instead of relying on the definition file to specify the block box type; this
        /// is to eliminate discrepancies hot most easily in a single location.  While functionality is required for
        /// this class to be used with serialization, addressing performance issues inherit in building map data from 
        /// scratch, maps should be recycled as necessary to eliminate GC churn.
        /// </summary>
        /// <param name="secondaryMemoryDefinitionFileName">Path to the secondary memory definition.</param>
        /// <param name="blakBoxType">The blak box type that will be specified regardless of the value indicated in the
        /// file itself.</param>
        /// <param name="readMode">Determines the size of the block read.</param>
        public SecondaryUserMemory5P0(String secondaryMemoryDefinitionFileName, BlakBoxType blakBoxType, SecondaryMemoryReadType readMode = SecondaryMemoryReadType.Full)
            : this()
        {
            // Populates the empty map from the definition file before the read mode and the slot
            // defaults are applied.
            Map.Initialize(secondaryMemoryDefinitionFileName);
            SetReadModeValues(readMode);
            InitDefaults();
            // Assigned after initialization so that the caller's type is the value left in place,
            // whatever the definition file holds; the enum is stored as its byte value.
            BlakBoxType = (Byte)blakBoxType;
            VOLTAGE_FACTOR = 0.0625D;
        }
        #endregion

        /// <summary>
        /// Validates the checksums: both checksum sections must match, as on the other BlaKBox types.
        /// </summary>
        public override bool Checksums_OK()
        {
            return Checksum0_OK() && Checksum2_OK();
        }

        /// <summary>
        /// 13 bit value = 8.192msec, 3-bit prescale = 8,
        /// 2^16 = 0.52429sec, /20480 = 25.6uS
        /// </summary>
        public override Double Timebase
        {
            get { return 25.6D; }
        }

        /// <summary>
        /// A 16-bit value that specifies the number of bytes to read when doing a full
        /// machine read.
        /// </summary>
        public override Int16 UserMemoryBytesToReadWrite { get; set; }

        /// <summary>
        /// A 8-bit value that specifies the low byte of the starting address
        /// </summary>
        public override Byte UserMemoryStartingOffsetLow { get; set; }

        /// <summary>
        /// A 8-bit value that specifies the high byte of the starting address
        /// </summary>
        public override Byte UserMemoryStartingOffsetHigh { get; set; }

        /// <summary>
        /// A 8-bit value that specifies the low byte of the starting address for setting military configuration=620.
        /// </summary>
        public override Byte TestByteStartingOffsetLow
        {
            get { return 0xFF; }
        }

        /// <summary>
        /// A 8-bit value that specifies the high byte of the starting address for setting military configuration = 620.
        /// </summary>
        public override Byte TestByteStartingOffsetHigh
        {
            get { return 0x07; }
        }

        /// <summary>
        /// This parameter is not used in firmware, but messy UI code requires it.
        /// </summary>
        public override Int16 ProductionCopyABytesToReadWrite
        {
            get { return 0; }
        }

        /// <summary>
        /// This parameter is not used in firmware, but messy UI code requires it.
        /// </summary>
        public override Byte ProductionCopyABytesToReadWriteLow
        {
            get { return 0; }
        }

        /// <summary>
        /// This parameter is not used in firmware, but messy UI code requires it.
        /// </summary>
        public override Byte ProductionCopyABytesToReadWriteHigh
        {
            get { return 0; }
        }

        /// <summary>
        /// This parameter is not used in firmware, but messy UI code requires it.
        /// </summary>
        public override Byte ProductionCopyBBytesToReadWriteLow
        {
            get { return 0; }
        }

        /// <summary>
        /// This parameter is not used in firmware, but messy UI code requires it.
        /// </summary>
        public override Byte ProductionCopyBBytesToReadWriteHigh
        {
            get { return 0; }
        }

        /// <summary>
        /// This parameter is not used in firmware, but messy UI code requires it.
        /// </summary>
        public override Byte ProductionCopyAStartingOffsetLow
        {
            get { return 0; }
        }

        /// <summary>
        /// This parameter is not used in firmware, but messy UI code requires it.
        /// </summary>
        public override Byte ProductionCopyAStartingOffsetHigh
        {
            get { return 0; }
        }

        /// <summary>
        /// This parameter is not used in firmware, but messy UI code requires it.
        /// </summary>
        public override Int16 ProductionCopyBBytesToReadWrite
        {
            get { return 0; }
        }

        /// <summary>
        /// This parameter is not used in firmware, but messy UI code requires it.
        /// </summary>
        public override Byte ProductionCopyBStartingOffsetLow
        {
            get { return 0; }
        }

        /// <summary>
        /// This parameter is not used in firmware, but messy UI code requires it.
        /// </summary>
        public override Byte ProductionCopyBStartingOffsetHigh
        {
            get { return 0; }
        }

        public override String TotalTimeInCutbackTemperature
        {
            get
            {
                // The same stored time symbol is read two ways: here as formatted text through
                // Time, and below as a number of seconds through TotalSeconds.
                return Time("eeTime_tcutb");
            }
        }

        public override Int32? TotalTimeInCutbackTemperatureInSeconds
        {
            get
            {
                // The result is Int32?, so callers must allow for no value.
                return TotalSeconds("eeTime_tcutb");
            }
        }

        public override String TotalWindowWatchdogShutdownEvents
        {
            get 
            {
                // Reads through Count, while the out-of-position and open phase totals below read
                // three-byte and word values directly.
                return Count("eeWwdg_count");
            }
        }

        /// <summary>
        /// Value of the total out-of-position events since reset or manufacture.
        /// </summary>
        public override String TotalOutOfPositionEvents
        {
            // Passes the symbol with the _L suffix to ThreeByteValueAt, unlike the plain symbol
            // names given to Time and Count elsewhere.
            get { return ThreeByteValueAt("eeOOP_count_L").ToString(); }
        }

        /// <summary>
        /// Maximum temperature value seen since initial or last serialization.
        /// </summary>
        public override String TemperatureMaxRecorded
        {
            get
            {
                // Both recorded extremes go through ValidateTemperature, as the slot readings in
                // TemperatureLastDataPoint do, so all temperatures share one text path.
                return ValidateTemperature("eeMax_temp");
            }
        }

        /// <summary>
        /// Minimum temperature value seen since initial or last serialization.
        /// </summary>
        public override String TemperatureMinRecorded
        {
            get
            {
                return ValidateTemperature("eeMin_temp");
            }
        }

        public override String TemperatureMaxRecordedTime
        {
            get
            {
                return Time("eeTime_mxtmp");
            }
        }

        public override String TemperatureMinRecordedTime
        {
            get
            {
                return Time("eeTime_mntmp");
            }
        }

        public override String OpenPhaseDetectEvents
        {
            get
            {
                // Reads the same word as OpenPhaseDetectCount, and the two differ only in ToString
                // versus Convert.ToString, so a change to the symbol should be made in both.
                return WordValueAt("eeOpenP_count").ToString();
            }
        }

        public override String ThermalShockEvents
        {
            get
            {
                // Same Count call as ThermalShockCount, so both report the same value.
                return Count("eeThm_shock");
            }
        }

        public override String ReverseStartAttempEvents
        {
            // Always returns the text 0 regardless of memory, while ReverseStartAttemptCount reads
            // eeRev_count.
            get { return 0.ToString(); }
        }

        /// <summary>
        /// Gets the last temperature recording from EEPROM.
        /// </summary>
        /// <returns>Temperature in Celsius</returns>
        public override String TemperatureLastDataPoint()
        {
            // Delegates to the slot overload with LastDataPointSlot, so this returns whichever
            // slot that property names.
            return TemperatureLastDataPoint(LastDataPointSlot);
        }

        /// <summary>
        /// Gets the temperaure recording from the specifies slot in EEPROM.
        /// </summary>
        /// <param name="slot">Slot 0 - 3; less recent to more recent history.</param>
        /// <returns>Temperature in Celsius</returns>
        public override String TemperatureLastDataPoint(DataPointSlots slot)
        {
            // ParameterName combines the eeLast_temp_ prefix with the slot to pick the symbol, so
            // one method covers all four slots.
            return ValidateTemperature(ParameterName("eeLast_temp_", slot));
        }

        /// <summary>
        /// Horse power rating based on Control Type field.
        /// </summary>
        public override HorsePower HorsePower
        {
            get
            {
                // Only the four listed codes are converted. Enum.ToObject does not check that a
                // number names a defined member, so this test is what turns any other code, such
                // as 7, into Unknown.
                if (!_validControlTypes.Contains(ControlType))
                    return HorsePower.Unknown;

                // Converts the code directly to the enum, so control type 4, for example, becomes
                // the HorsePower value 4.
                return (HorsePower)Enum.ToObject(typeof(HorsePower), ControlType);
            }
        }

        public override byte PassMarksOld
        {
            get
            {
                // Fixed value, not read from memory.
                return 0xFF;
            }
        }

        public String Slot0DataPointTimestamp
        {
            get
            {
                // Each slot timestamp reads its own numbered symbol, eeLast_time0 through
                // eeLast_time3, in the same slot order as the temperature readings.
                return Time("eeLast_time0");
            }
        }

        public String Slot1DataPointTimestamp
        {
            get
            {
                return Time("eeLast_time1");
            }
        }

        public String Slot2DataPointTimestamp
        {
            get
            {
                return Time("eeLast_time2");
            }
        }

        public String Slot3DataPointTimestamp
        {
            get
            {
                return Time("eeLast_time3");
            }
        }

        public String ThermalShockCount
        {
            get
            {
                return Count("eeThm_shock");
            }
        }

        public String OpenPhaseDetectCount
        {
            get
            {
                return Convert.ToString(WordValueAt("eeOpenP_count"));
            }
        }

        public override String ReverseStartAttemptCount
        {
            get
            {
                //  EEPROM value for rev_count is in seconds; data presentation need the count of the seconds value.
                //  i.e. Reverse Start Attempt Count = One (1) Second
                //  This parameter acts a flag; 0 = No RSA Event, 1 = RSA Event Occured
                return Convert.ToString(WordValueAt("eeRev_count"));
            }
        }

        #region Diagnostic Wizard Definitions
        /// <summary>
        /// Provides the list of paramters used with this blakbox module to allow for a general purpose management of how the
        /// ActiveMonitoring Diagnostic Parameters are displayed in the Wizard.
        /// </summary>
        /// <returns>The additional totals parameter definitions.</returns>
        public override List<DiagnosticInfoParamter> GetAdditionalTotalsDiagnosticDefinition<TULFaultDecoder>()
        {
            // Starts from the base list and prepends two entries.
            List<DiagnosticInfoParamter> paramDefinition = base.GetAdditionalTotalsDiagnosticDefinition<ULFaultDecoderBlakBox1>();

            #region Additional Bit Positions
            // Inserted at 0 first, so the next insert at 0 pushes it to index 1. The list ends up
            // as max temperature, then its time, then the base entries. The header appends
            // TIME_ENTITY_FORMAT using current-culture formatting.
            paramDefinition.Insert(0, new DiagnosticInfoParamter
            {
                ParamterNames = new String[] { "eeTime_mxtmp_L"},
                Header = String.Format(CultureInfo.CurrentCulture, "Time Max Module Temperature Recorded  {0}", TIME_ENTITY_FORMAT),
                Value = () =>
                {
                    // Value is a delegate, so the time is read when the wizard evaluates it, not
                    // when the list is built.
                    return TemperatureMaxRecordedTime;
                }
            });
            paramDefinition.Insert(0, new DiagnosticInfoParamter
            {
                ParamterNames = new String[] { "eeMax_temp" },
                Header = "Max Module Temperature Seen (ºC)",
                Value = () =>
                {
                    return TemperatureMaxRecorded;
                }
            });
            #endregion

            return paramDefinition;
        }

        public override List<DiagnosticInfoParamter> GetTotalsDiagnosticDefinition()
        {
            // Each Insert index counts the entries already added by earlier Inserts.
            List<DiagnosticInfoParamter> paramDefinition = base.GetTotalsDiagnosticDefinition();

            // With base entries a0, a1, a2 and so on, this entry goes between a1 and a2 at index
            // 2.
            paramDefinition.Insert(2, new DiagnosticInfoParamter
            {
                ParamterNames = new String[] { "eeTiminband1_L" },
                Header = "Run Time over 100% power (Yrs-Dys hrs:min:sec)",
                Value = () =>
                {
                    return TotalTimeOver100PctPower;
                }
            });

            // After the previous insert the list is a0, a1, new, a2, a3 and so on, so index 4
            // lands between a2 and a3.
            paramDefinition.Insert(4, new DiagnosticInfoParamter
            {
                ParamterNames = new String[] { "eeTiminband2_L" },
                Header = "Run Time over 60% power (Yrs-Dys hrs:min:sec)",
                Value = () =>
                {
                    return TotalTimeOver60PctPower;
                }
            });

            // Two entries are now ahead of it, so index 8 falls between base entries a5 and a6.
            // List.Insert throws ArgumentOutOfRangeException if the base list has fewer than six
            // entries.
            paramDefinition.Insert(8, new DiagnosticInfoParamter
            {
                ParamterNames = new String[] { "eeOOP_count_L" },
                Header = "Out-Of-Position Events",
                Value = () =>
                {
                    return TotalOutOfPositionEvents;
                }
            });

            // The remaining four entries are appended after every base entry, in the order
            // written.
            paramDefinition.Add(new DiagnosticInfoParamter
            {
                ParamterNames = new String[] { "eeWwdg_count_L" },
                Header = "Window Watchdog Shutdown Count",
                Value = () =>
                {
                    return TotalWindowWatchdogShutdownEvents;
                }
            });

            paramDefinition.Add(new DiagnosticInfoParamter
            {
                ParamterNames = new String[] { "eeThm_shock_L" },
                Header = "Thermal Shock Count",
                Value = () =>
                {
                    return ThermalShockCount;
                }
            });

            paramDefinition.Add(new DiagnosticInfoParamter
            {
                ParamterNames = new String[] { "eeOpenP_count" },
                Header = "Open Phase Detect Count",
                Value = () =>
                {
                    return OpenPhaseDetectCount;
                }
            });

            paramDefinition.Add(new DiagnosticInfoParamter
            {
                ParamterNames = new String[] { "eeRev_count" },
                Header = "Reverse Start Attempt Count",
                Value = () =>
                {
                    return ReverseStartAttemptCount;
                }
            });

            return paramDefinition;
        }

        public override List<DiagnosticInfoParamter> GetLastDataPointDiagnosticDefinition()
        {
            // The base list gains one timestamp per slot. The indexes step by six because each
            // earlier insert shifts the later positions by one.
            List<DiagnosticInfoParamter> paramDefinition = base.GetLastDataPointDiagnosticDefinition();

            // Index 5 puts the last recorded timestamp after base entries 0 to 4.
            paramDefinition.Insert(5, new DiagnosticInfoParamter
            {
                ParamterNames = new String[] { "eeLast_time0_L" },
                Header = "Data Point Timestamp (Yrs-Dys hrs:min:sec) (Last Recorded)",
                Value = () =>
                {
                    return Slot0DataPointTimestamp;
                }
            });

            // Positions 6 to 10 now hold base entries 5 to 9, so index 11 follows base entry 9.
            // Each timestamp therefore sits after a run of five base entries.
            paramDefinition.Insert(11, new DiagnosticInfoParamter
            {
                ParamterNames = new String[] { "eeLast_time1_L" },
                Header = "Data Point Timestamp (Yrs-Dys hrs:min:sec) (History 1)",
                Value = () =>
                {
                    return Slot1DataPointTimestamp;
                }
            });

            // Index 17 follows base entry 14.
            paramDefinition.Insert(17, new DiagnosticInfoParamter
            {
                ParamterNames = new String[] { "eeLast_time2_L" },
                Header = "Data Point Timestamp (Yrs-Dys hrs:min:sec) (History 2)",
                Value = () =>
                {
                    return Slot2DataPointTimestamp;
                }
            });

            // Index 23 follows base entry 19. The base list needs at least 20 entries, or
            // List.Insert throws ArgumentOutOfRangeException.
            paramDefinition.Insert(23, new DiagnosticInfoParamter
            {
                ParamterNames = new String[] { "eeLast_time3_L" },
                Header = "Data Point Timestamp (Yrs-Dys hrs:min:sec) (History 3)",
                Value = () => 
                {
                    return Slot3DataPointTimestamp;
                }
            });

            // The returned list holds the base entries and the four timestamps, and each Value
            // delegate reads its slot symbol only when called.
            return paramDefinition;
        }
        #endregion
    }
}
