/*
 * Wraps a 5.x motor's user-memory byte image and exposes its settings as typed properties and
 * methods. Each one reads or writes a bit, nibble, byte or word under a named tag through
 * GetByteValueAt, UpdateByteValueAt and their word variants. Intialize loads the tag map from the
 * primary definition file and builds the secondary memory. IntializeWithMemory or the byte-array
 * constructor then fills the image, or falls back to InitDefaults on null. Demand is stored as
 * bytes and converted to CFM, RPM or torque through DemandConvFactor and the speed scale, shift
 * and factor, which depend on RegMode, Horsepower and the stored maximum airflow. Many flag bytes
 * are shared by several properties, so each setter clears only its own bits before setting them.
 */
using DorsaTra.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using DorsaTra.Modules.MotorProgram.Infrastructure.Enums;
using DorsaTra.Modules.MotorProgram.Infrastructure.Exceptions;
using DorsaTra.Modules.MotorProgram.Infrastructure.Helpers;

namespace DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory
{
    /// <summary>
    /// Represents the common User Memory fields and layout for MCM and ICM.
    /// </summary>
    public class UserMemory5P0<TMemoryMapDefinitionEntry, TMemoryMapMetaData> : UserMemory
        where TMemoryMapDefinitionEntry : MemoryMapDefinitionEntryBase
        where TMemoryMapMetaData : MemoryMapMetaDataBase
    {
        /// <summary>
        /// Every address is split into a high and a low byte. With no memory map metadata, the user
        /// block offsets fall back to these zero values.
        /// </summary>
        private const byte ADDRESS_OFF_SET_HIGH = 0;
        private const byte ADDRESS_OFF_SET_HIGH_PRODUCTION_COPY_A = 1;
        private const byte ADDRESS_OFF_SET_HIGH_PRODUCTION_COPY_B = 1;
        private const byte ADDRESS_OFF_SET_LOW = 0;
        /// <summary>
        /// Copy A starts at 1 × 256 + 118 = 374 and spans 36 bytes, so it ends at 410. That is
        /// exactly where copy B starts (1 × 256 + 154). Copy B then spans 6 bytes, up to 416.
        /// </summary>
        private const byte ADDRESS_OFF_SET_LOW_PRODUCTION_COPY_A = 118;
        private const byte ADDRESS_OFF_SET_LOW_PRODUCTION_COPY_B = 154;

        /// <summary>
        /// Pass marks begin at high byte 1 and are always read and written as two bytes.
        /// </summary>
        private const byte PASS_MARKS_ADDRESS_OFF_SET_HIGH = 1;
        private const short PASS_MARKS_BYTES_TO_READ_WRITE = 2;

        /// <summary>
        /// These high/low pairs repeat the 36 and 6 counts below, split as count &gt;&gt; 8 and
        /// count &amp; 0xFF, for callers that send the length as two bytes.
        /// </summary>
        private const byte BYTES_TO_READ_WRITE_PRODUCTION_COPY_A_HIGH = 0;
        private const byte BYTES_TO_READ_WRITE_PRODUCTION_COPY_A_LOW = 36;
        private const byte BYTES_TO_READ_WRITE_PRODUCTION_COPY_B_HIGH = 0;
        private const byte BYTES_TO_READ_WRITE_PRODUCTION_COPY_B_LOW = 6;


        /// <summary>
        /// Returned by DemandScaleFactor. Every speed conversion multiplies or divides by it, so at
        /// 1 it leaves values unchanged.
        /// </summary>
        private const short BSCALE_FACTOR = 1;
        private const float DEMAND_FLOOR_FACTOR = 0.03125f;

        /// <summary>
        /// ConvertConstants multiplies each A constant by its factor and ResetConstants divides by
        /// it. With every factor at 1, both only decode each constant and write it back through the
        /// setter's encoding.
        /// </summary>
        private const double EMULATE_A1_FACTOR = 1;
        private const double EMULATE_A2_FACTOR = 1;
        private const double EMULATE_A3_FACTOR = 1;
        private const double EMULATE_A4_FACTOR = 1;

        /// <summary>
        /// Returned by DemandSpeedFactor. RPM is multiplied by 22 on the way to a byte and divided
        /// by 22 on the way back.
        /// </summary>
        private const short SP_FACTOR = 22;

        private const short BYTES_TO_READ_WRITE_PRODUCTION_COPY_A = 36;

        private const short BYTES_TO_READ_WRITE_PRODUCTION_COPY_B = 6;

        /// <summary>
        /// Chooses between the two conversion paths in SpeedInRpm, SpeedInRPM and
        /// DemandInSpeedUnits. It changes only through the ImportedFrom2P3 property.
        /// </summary>
        private bool _importedFrom2P3;

        /// <summary>
        /// Null until Profiles is assigned. CopyEEToProfiles and CopyProfilesToEe index into it, so
        /// it must be set before either is called.
        /// </summary>
        private ProfileCollection _profiles;

        private const string COOL = "Cool";
        private const string DELAY = "Delay";
        private const string EMPTY = "";
        private const string HEAT = "Heat";

        /// <summary>
        /// Sixteen public slope values, 0 to 0x3C in steps of 4, one per 4-bit setting.
        /// </summary>
        public readonly short[] HiLimRateSlopes = {0x0, 0x4, 0x8, 0xC, 0x10, 0x14, 0x18, 0x1C, 0x20, 0x24, 0x28, 0x2C, 0x30, 0x34, 0x38, 0x3C};
        private readonly string[] _halfHpHiLimRates = { "None", "0.08", "0.17", "0.25", "0.34", "0.42", "0.50", "0.59", "0.67", "0.76", "0.84", "0.92", "1.01", "1.09", "1.18", "42" };
        /// <summary>
        /// Sixteen K fan multipliers indexed by the upper nibble of _nvKfan. GetMultK reads the
        /// entry at the stored index, and SetMultK stores the first index whose entry is not below
        /// the requested value.
        /// </summary>
        private readonly float[] _kFanValues = { 0.06f, 0.13f, 0.19f, 0.25f, 0.31f, 0.38f, 0.44f, 0.50f, 0.56f, 0.63f, 0.69f, 0.75f, 0.81f, 0.88f, 0.94f, 1.00f };
        private readonly string[] _oneHpHiLimRates = { "None", "0.16", "0.32", "0.48", "0.64", "0.80", "0.96", "1.12", "1.28", "1.44", "1.60", "1.76", "1.92", "2.08", "2.24", "80" };
        /// <summary>
        /// One slot per A constant, indexed by the constant's underlying value minus one. All four
        /// stay 0 until OriginalAirflowConstant stores values into them.
        /// </summary>
        private readonly double[] _origAfConstants = new[] { 0d, 0d, 0d, 0d };
        private readonly string[] _thirdHpHiLimRates = { "None", "0.06", "0.11", "0.17", "0.22", "0.28", "0.34", "0.39", "0.45", "0.50", "0.56", "0.62", "0.67", "0.73", "0.78", "28" };
        private readonly string[] _threeQuarterHpHiLimRates = { "None", "0.13", "0.26", "0.40", "0.53", "0.66", "0.79", "0.92", "1.06", "1.19", "1.32", "1.45", "1.58", "1.72", "1.85", "66" };
        /// <summary>
        /// Sixteen display strings returned by ZoneControl for indexes 0 to 15.
        /// </summary>
        private readonly string[] _zoneControls = { "0.13", "0.25", "0.38", "0.50", "0.63", "0.75", "0.88", "1.00", "1.13", "1.25", "1.38", "1.50", "1.63", "1.75", "1.88", "2.00" };

        /// <summary>
        /// Default constructor.
        /// </summary>
        public UserMemory5P0()
        {
        }

        /// <summary>
        /// Constructor with memory data.
        /// </summary>
        /// <param name="memoryData">The memory content.</param>
        public UserMemory5P0(byte[] memoryData)
        {
            // A null array makes the instance start from defaults instead of copying motor
            // content.
            IntializeWithMemory(memoryData);
        }        

        /// <summary>
        /// Initializes the class with user memory data.
        /// </summary>
        /// <param name="memoryData">The memory content.</param>
        protected void IntializeWithMemory(byte[] memoryData)
        {
            if (memoryData == null)
            {
                InitDefaults();
                return;
            }

            // CopyMemory copies the passed array into M_VEE. Later edits made through this object
            // therefore do not touch the caller's array.
            CopyMemory(memoryData);
        }

        /// <summary>
        /// Initializes the memory map. Includes the default definition, secondard md and service md.
        /// </summary>
        /// <param name="primaryMemoryDefinitionFile">The motor's local version of the primary memory map file.</param>
        /// <param name="secondaryMemoryDefinitionFile">The motor's local version of the secondary memory map file.</param>
        protected void Intialize(string primaryMemoryDefinitionFile, string secondaryMemoryDefinitionFile, Enums.BlakBoxType blakBoxType,  SecondaryMemoryReadType readMode = SecondaryMemoryReadType.Full)
        {
            //Read in the payload definition file that holds the following information:
            // 1) User Memory payload definitions.
            // 2) MD (Primary) data.
            // 3) SMD (Secondary) data.
            Map = new UserMemoryMap<MemoryMapDefinitionBase<MemoryMapDefinitionEntryBase, MemoryMapMetaDataBase>, MemoryMapDefinitionEntryBase, MemoryMapMetaDataBase>
            {
                MemoryMapDefinitions = new MemoryMapDefinitionBase<MemoryMapDefinitionEntryBase, MemoryMapMetaDataBase>
                {
                    Entries = new List<MemoryMapDefinitionEntryBase>()
                }
            };

            // The file is deserialized into a map typed on the concrete entry and metadata types.
            // Its entries are then moved into Map, whose list is typed on the base classes.
            var memoryMap = new UserMemoryMap<SerializableMemoryMapDefinitionBase<TMemoryMapDefinitionEntry, TMemoryMapMetaData>, TMemoryMapDefinitionEntry, TMemoryMapMetaData>();

            //Deserialize the file.
            memoryMap.Initialize(primaryMemoryDefinitionFile);

            // Each TMemoryMapDefinitionEntry is added one at a time, which upcasts it into the
            // base-typed list. Map starts with an empty list, so only the primary file's entries
            // end up in it.
            foreach (var mapDefinition in memoryMap.MemoryMapDefinitions.Entries)
            {
                Map.MemoryMapDefinitions.Entries.Add(mapDefinition);
            }

            // UserMemoryStartingOffsetHigh and Low derive the block start from BlockVEEBegin in
            // this metadata. Until it is copied here they return the zero fallback offsets.
            Map.MemoryMapDefinitions.MetaData = memoryMap.MemoryMapDefinitions.MetaData;

            // Built last. The blakBoxType and readMode arguments are passed straight through, and
            // readMode defaults to a full secondary read.
            SecondaryUserMemory = new SecondaryUserMemory5P0(secondaryMemoryDefinitionFile, blakBoxType, readMode);
        }

        /// <summary>
        /// Copies the external memory (e.g. from motor) into the internal byte array.
        /// </summary>
        /// <param name="memoryData">The memory content.</param>
        protected void CopyMemory(byte[] memoryData)
        {
            //Clear the existing payload memory.
            Array.Clear(M_VEE, 0, M_VEE.Length);

            //Copy the value into the payload.
            for (int i = 0; i < memoryData.Length; i++)
            {
                // memoryData must not be longer than M_VEE, or this indexing throws
                // IndexOutOfRangeException partway through the copy.
                M_VEE[i] = memoryData[i];
            }
        }

        /// <summary>
        /// Gets or sets the number of taps allowed.  Zero when using 5.x board
        /// </summary>
        public override byte NumOfTaps
        {
            // Always 0 on a 5.x board. Values written through the setter are discarded, and Taps
            // returns this same 0.
            get
            {
                return 0;
            }
            set
            {

            }
        }

        /// <summary>
        /// Gets or sets the Operating Mode. Includes the following:
        /// NoRun_Mode
        /// Autoswitch_Mode
        /// PWMMode
        /// DiscreteMode
        /// SerialInputMode
        /// </summary>
        public override OperatingMode OpMode
        {
            get
            {
                // The first matching check wins. Autoswitch_Mode needs _nvFlg1 bit 1 set and
                // _nvFlg3_23 bits 2–3 clear. PWMMode needs bit 0 set and bit 1 clear. DiscreteMode
                // needs bit 1 set, bit 0 clear and _nvFlg3_23 bit 3 set. SerialInputMode looks
                // only at bit 2. When none match, the getter reports TStat.
                if (NoRun_Mode)
                    return OperatingMode.Norun;

                if (Autoswitch_Mode)
                    return OperatingMode.Autoswitch;

                if (PWMMode)
                    return OperatingMode.PWM;

                if (DiscreteMode)
                    return OperatingMode.TStat;

                if (SerialInputMode)
                    return OperatingMode.Serial;

                return OperatingMode.TStat; //Default.
            }
            set
            {
                // Setting a mode only turns its own flags on. The PWM, TStat, Autoswitch and
                // Serial setters each clear _nvFlg1 bits 0–2 before setting theirs, which switches
                // off the modes held in those bits. Any enum value without a case throws
                // InvalidEnumArgumentException before memory changes.
                switch (value)
                {
                    case OperatingMode.Norun:
                        NoRun_Mode = true;
                        break;
                    case OperatingMode.PWM:
                        PWMMode = true;
                        break;
                    case OperatingMode.Autoswitch:
                        Autoswitch_Mode = true;
                        break;
                    case OperatingMode.PWM_5P0:
                        PWM5P0Mode = true;
                        break;
                    case OperatingMode.TStat:
                        DiscreteMode = true;
                        break;
                    case OperatingMode.Serial:
                        SerialInputMode = true;
                        break;
                    default:
                        throw new InvalidEnumArgumentException(value.ToString());
                }
            }
        }

        /// <summary>
        /// Gets or sets the output state.
        /// </summary>
        public override OutputMode OutputState
        {
            // Both directions work on the low three bits of _nvFlg3 plus bit 1 of _nvFlg2;
            // GetOutputMode and SetOutputMode hold the encoding.
            get { return GetOutputMode(); }
            set { SetOutputMode(value); }
        }

        /// <summary>
        /// Convert RPM to byte value.
        /// </summary>
        /// <param name="speed">The speed value to convert.</param>
        /// <returns></returns>
        public override int SpeedInRpm(int speed)
        {
            // Imported memory truncates the scaled quotient with an int cast before multiplying.
            // Otherwise Math.Round is applied first. Convert.ToInt16 throws OverflowException for
            // results outside the short range, even though the method returns int.
            if (ImportedFrom2P3)
            {
                return System.Convert.ToInt16((int)(((double)speed / DemandSpeedFactor) / System.Math.Pow(2, DemandShiftFactor)) * DemandScaleFactor);
            }
            
            return System.Convert.ToInt16(System.Math.Round((double)speed / DemandSpeedFactor / System.Math.Pow(2, DemandShiftFactor)) * DemandScaleFactor);
        }

        /// <summary>
        /// Gets the number of bytes used by Production Copy A block.
        /// </summary>
        public override short ProductionCopyABytesToReadWrite
        {
            get
            {
                return BYTES_TO_READ_WRITE_PRODUCTION_COPY_A;
            }
        }

        /// <summary>
        /// Gets the number of bytes used by Production Copy A block.
        /// </summary>
        public override byte ProductionCopyABytesToReadWriteHigh
        {
            get
            {
                return BYTES_TO_READ_WRITE_PRODUCTION_COPY_A_HIGH;
            }            
        }

        /// <summary>
        /// Gets the number of bytes used by Production Copy A block.
        /// </summary>
        public override byte ProductionCopyABytesToReadWriteLow
        {
            get
            {
                return BYTES_TO_READ_WRITE_PRODUCTION_COPY_A_LOW;
            }            
        }

        /// <summary>
        /// Gets the starting high address the Production Copy A block.
        /// </summary>
        public override byte ProductionCopyAStartingOffsetHigh
        {
            get
            {
                return ADDRESS_OFF_SET_HIGH_PRODUCTION_COPY_A;
            }
        }

        /// <summary>
        /// Gets the starting low address the Production Copy A block.
        /// </summary>
        public override byte ProductionCopyAStartingOffsetLow
        {
            get
            {
                return ADDRESS_OFF_SET_LOW_PRODUCTION_COPY_A;
            }
        }

        /// <summary>
        /// Gets the number of bytes used by Production Copy B block.
        /// </summary>
        public override short ProductionCopyBBytesToReadWrite
        {
            get
            {
                return BYTES_TO_READ_WRITE_PRODUCTION_COPY_B;
            }
        }

        /// <summary>
        /// Gets the number of bytes used by Production Copy B block.
        /// </summary>
        public override byte ProductionCopyBBytesToReadWriteHigh
        {
            get
            {
                return BYTES_TO_READ_WRITE_PRODUCTION_COPY_B_HIGH;
            }            
        }

        /// <summary>
        /// Gets the number of bytes used by Production Copy B block.
        /// </summary>
        public override byte ProductionCopyBBytesToReadWriteLow
        {
            get
            {
                return BYTES_TO_READ_WRITE_PRODUCTION_COPY_B_LOW;
            }            
        }

        /// <summary>
        /// Gets the starting high address the Production Copy B block.
        /// </summary>
        public override byte ProductionCopyBStartingOffsetHigh
        {
            get
            {
                return ADDRESS_OFF_SET_HIGH_PRODUCTION_COPY_B;
            }
        }

        /// <summary>
        /// Gets the starting low address the Production Copy B block.
        /// </summary>
        public override byte ProductionCopyBStartingOffsetLow
        {
            get
            {
                return ADDRESS_OFF_SET_LOW_PRODUCTION_COPY_B;
            }
        }

        /// <summary>
        /// Gets the horsepower.
        /// </summary>
        public override string RptHorsepower
        {
            get
            {
                // Any horsepower without a case, such as OneQuarter, OneQuarterSpecial or
                // OneFifth, is shown as "???".
                switch (Horsepower)
                {
                    case HorsePower.OneThird:
                        return "1/3";
                    case HorsePower.OneThirdSpecial:
                        return "1/3 Up to 2700 RPM (15 Oz-Ft)";
                    case HorsePower.OneHalf:
                        return "1/2";
                    case HorsePower.ThreeQuarter:
                        return "3/4";
                    case HorsePower.ThreeQuarterSpecial:
                        return "3/4 Up to 1050 RPM (64 Oz-Ft)";
                    case HorsePower.One:
                        return "1";
                    case HorsePower.OneSpecial:
                        return "1 Up to 1200 RPM (75 Oz-Ft)";
                    case HorsePower.OneExtraSpecial:
                        return "1 Up to 2000 RPM (41 Oz-Ft)";
                    default:
                        return "???";
                }
            }
        }

        /// <summary>
        /// Gets the number of bytes to read from "Pass Marks";
        /// </summary>
        public override short UserMemoryPassMarksBytesToReadWrite
        {
            get
            {
                return PASS_MARKS_BYTES_TO_READ_WRITE;
            }
        }

        /// <summary>
        /// Gets the starting offset for the "Pass Marks"
        /// </summary>
        public override byte UserMemoryPassMarksStartingOffsetHigh
        {
            get
            {
                return PASS_MARKS_ADDRESS_OFF_SET_HIGH;
            }
        }

        /// <summary>
        /// Gets the starting high address the user memory block.
        /// </summary>
        public override byte UserMemoryStartingOffsetHigh
        {
            get
            {
                if (Map?.MemoryMapDefinitions?.MetaData != null)
                {
                    // BlockVEEBegin is split into its two bytes: 0x0230 gives 0x02 here and 0x30
                    // in UserMemoryStartingOffsetLow. The null-conditional chain falls back to
                    // ADDRESS_OFF_SET_HIGH when the map, its definitions or the metadata are
                    // missing.
                    return (byte)((Map.MemoryMapDefinitions.MetaData.BlockVEEBegin >> 8) & (0xFF));
                }

                // Reached before Intialize has loaded the metadata, for example when the default
                // constructor is used.
                return ADDRESS_OFF_SET_HIGH;                
            }
        }

        /// <summary>
        /// Gets the starting low address the user memory block.
        /// </summary>
        public override byte UserMemoryStartingOffsetLow
        {
            get
            {
                if (Map?.MemoryMapDefinitions?.MetaData != null)
                {
                    return (byte)(Map.MemoryMapDefinitions.MetaData.BlockVEEBegin & (0xFF));
                }

                return ADDRESS_OFF_SET_LOW;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether 5.x motor is set up for Discrete mode.
        /// </summary>
        protected override bool DiscreteMode
        {
            get
            {
                // x == (x | 2) tests that _nvFlg1 bit 1 is set, and x != (x | 1) tests that bit 0
                // is clear. The last test requires _nvFlg3_23 bit 3 to be set, which is what
                // separates this mode from Autoswitch_Mode.
                if (GetByteValueAt("_nvFlg1") == (GetByteValueAt("_nvFlg1") | Convert.ToByte(2)) && (GetByteValueAt("_nvFlg1") != (GetByteValueAt("_nvFlg1") | Convert.ToByte(1))) && (GetByteValueAt("_nvFlg3_23") == (GetByteValueAt("_nvFlg3_23") | Convert.ToByte(8))))
                    return true;
                return false;
            }
            set
            {
                if (value)
                {
                    // The clears run before the sets, so bits left by another mode cannot survive.
                    // For example, _nvFlg1 0x05 becomes 0x00 and then 0x02, and _nvFlg3_23 ends
                    // with bit 3 set and bit 2 clear.
                    UpdateByteValueAt("_nvFlg1", Convert.ToByte(GetByteValueAt("_nvFlg1") & Convert.ToByte(0xF8))); //Clear bits 2 thru 0 in _nvFlg1
                    UpdateByteValueAt("_nvFlg3_23", Convert.ToByte(GetByteValueAt("_nvFlg3_23") & Convert.ToByte(0xF3))); //Clear bits 3 and 2 in _nvFlg3_23
                    UpdateByteValueAt("_nvFlg1", Convert.ToByte(GetByteValueAt("_nvFlg1") | Convert.ToByte(0x02))); //Set Bit 1
                    UpdateByteValueAt("_nvFlg3_23", Convert.ToByte(GetByteValueAt("_nvFlg3_23") | Convert.ToByte(0x08))); //Set Bit 3
                }
                else
                {
                    // Turning the mode off clears only bit 1 of _nvFlg1 and bit 3 of _nvFlg3_23.
                    // Bits 0 and 2 of _nvFlg1 keep whatever they held.
                    UpdateByteValueAt("_nvFlg1", Convert.ToByte(GetByteValueAt("_nvFlg1") & Convert.ToByte(0xFD))); //Clear bit 1 in _nvFlg1
                    UpdateByteValueAt("_nvFlg3_23", Convert.ToByte(GetByteValueAt("_nvFlg3_23") & Convert.ToByte(0xF7))); //ClearBit 3
                }
            }
        }

        /// <summary>
        /// Gets or sets the value indicating whether the 5.x motor is PWM5P0 mode or not. 
        /// Equivalent to the flag
        /// _nvFlg1	bit 1 mon mot mode 1 = Limited(fan) mode
        /// _nvFlg3_23	bit 2 Tstat/LonkMAker Enable
        /// _nvFlg2	bit 2 PWM enable
        /// </summary>
        protected virtual bool PWM5P0Mode
        {
            get
            {
                if (((GetByteValueAt("_nvFlg1") & 0x02) == 0x02) && ((GetByteValueAt("_nvFlg2") & 0x04) == 0) && ((GetByteValueAt("_nvFlg3_23") & 0x04) == 0x04))
                    return true;
                return false;
            }
            set
            {
                if (value)
                {
                    // Clears the _nvFlg1 mode bits, _nvFlg2 bit 2 and _nvFlg3_23 bits 2–3. It then
                    // leaves _nvFlg1 with only bit 1 set among its low three bits, and _nvFlg3_23
                    // with bit 2 set and bit 3 clear. _nvFlg2 bit 2 stays clear, whereas the
                    // PWMMode setter sets it.
                    UpdateByteValueAt("_nvFlg1", (byte)(GetByteValueAt("_nvFlg1") & 0xF8));//Clear bits 2 thru 0 in _nvFlg1
                    UpdateByteValueAt("_nvFlg2", (byte)(GetByteValueAt("_nvFlg2") & 0xFB));//Clear bit 2 in _nvFlg2
                    UpdateByteValueAt("_nvFlg3_23", (byte)(GetByteValueAt("_nvFlg3_23") & 0xF3));//Clear bits 3 and 2 in _nvFlg3_23
                    UpdateByteValueAt("_nvFlg1", (byte)(GetByteValueAt("_nvFlg1") | 0x02));//Set Bit 1
                    UpdateByteValueAt("_nvFlg3_23", (byte)(GetByteValueAt("_nvFlg3_23") | 0x04));//Set Bits 3,2 =1,0
                }
                else
                {
                    // Disabling reverses only the two bits set when enabling. The _nvFlg2 bit 2
                    // cleared on enable is not restored.
                    UpdateByteValueAt("_nvFlg1", (byte)(GetByteValueAt("_nvFlg1") & 0xFD)); //Clear bit 1 in _nvFlg1
                    UpdateByteValueAt("_nvFlg3_23", (byte)(GetByteValueAt("_nvFlg3_23") & 0xFB)); //Clear bit 2 in _nvFlg3_23
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether 5.x motor is set up for Serial mode.
        /// </summary>
        protected override bool SerialInputMode
        {
            get
            {
                // Only bit 2 of _nvFlg1 is tested; bits 0 and 1 are ignored. If bit 1 is also set
                // and _nvFlg3_23 bits 2–3 are clear, OpMode returns Autoswitch before it reaches
                // Serial.
                if (GetByteValueAt("_nvFlg1") == (GetByteValueAt("_nvFlg1") | Convert.ToByte(4)))
                    return true;
                return false;
            }
            set
            {
                if (value)
                {
                    // Clearing bits 0–2 and then setting bit 2 leaves the low three bits of
                    // _nvFlg1 at binary 100. That turns off PWM, TStat and Autoswitch, which all
                    // depend on bit 0 or bit 1.
                    UpdateByteValueAt("_nvFlg1", Convert.ToByte(GetByteValueAt("_nvFlg1") & Convert.ToByte(0xF8))); //Clear bits 0, 1 and 2 in _nvFlg1.
                    UpdateByteValueAt("_nvFlg1", Convert.ToByte(GetByteValueAt("_nvFlg1") | Convert.ToByte(0x04))); //Set bit 2 in _nvFlg1.
                }
                else
                {
                    UpdateByteValueAt("_nvFlg1", Convert.ToByte(GetByteValueAt("_nvFlg1") & Convert.ToByte(0xFB))); //Clear bit 2 in _nvFlg1
                }
            }
        }

        /// <summary>
        /// Gets the corresponding demand at a given tap.
        /// </summary>
        /// <param name="tapNo">The tap number.</param>
        /// <returns>The demand.</returns>
        public override float Demand(MotorTap tapNo)
        {
            // A 5.x board has no tap demand table, so every tap reports 0 here.
            return 0;
        }

        /// <summary>
        /// Gets the number of taps allowed.
        /// </summary>
        /// <param name="appInputVoltage">The application input voltage instance.</param>
        /// <returns></returns>
        public override short NumTapsAllowed(ControlVoltageLevel appInputVoltage)
        {
            // No tap count is allowed for any control voltage on a 5.x board.
            return 0;
        }

        /// <summary>
        /// Validates data stored in memory against calculated checksum.
        /// </summary>
        /// <returns>True if the checksums are equal. False otherwise.</returns>
        public override bool Checksums_OK()
        {
            // && short-circuits, so checksums are evaluated from 0 to 3. MemoryContentsAreValid is
            // read only when all four match.
            return (Checksum0_OK() && Checksum1_OK() && Checksum2_OK() && Checksum3_OK() && MemoryContentsAreValid);
        }

        /// <summary>
        /// Recalculates all 4 check sums and writes them to their respective
        /// storage locations.
        /// </summary>
        public override void RecalculateStoredChecksums()
        {
            // Each stored checksum is overwritten with its freshly calculated value, in order 0 to
            // 3.
            StoredChecksum0 = CalculatedChecksum0();
            StoredChecksum1 = CalculatedChecksum1();
            StoredChecksum2 = CalculatedChecksum2();
            StoredChecksum3 = CalculatedChecksum3();
        }

        /// <summary>
        /// A 5.x board has no tap table: tap slew rates read as S0, tap demands are not stored and
        /// there is no low speed limit flag.
        /// </summary>
        public override SlewRate SlewOff(MotorTap tapNo)
        {
            return SlewRate.S0;
        }

        public override SlewRate SlewOn(MotorTap tapNo)
        {
            return SlewRate.S0;
        }

        public override void Demand(MotorTap tapNo, double value)
        {
        }

        public override bool LowSpeedLimitFlag()
        {
            return false;
        }

        public override void LowSpeedLimitFlag(bool value)
        {
        }

        /// <summary>
        /// Gets the slew rate for OFF for the particular tap number.
        /// </summary>
        /// <param name="tapNo">The tap number.</param>
        /// <param name="value">The off slew rate.</param>
        public override void SlewOff(MotorTap tapNo, SlewRate value)
        {
        }

        /// <summary>
        /// Sets the slew rate for ON for the particular tap number.
        /// </summary>
        /// <param name="tapNo">The tap number.</param>
        /// <param name="value">The value indicating the slew rate for a particular tap.</param>
        public override void SlewOn(MotorTap tapNo, SlewRate value)
        {
        }

        /// <summary>
        /// Gets the value of speed in RPM.
        /// </summary>
        /// <param name="speedInRpm">The speed in RPM.</param>
        /// <returns></returns>
        public override short SpeedInByte(int speedInRpm)
        {
            // Goes through SpeedInByte_Truncate with its default rounding.
            return SpeedInByte_Truncate(speedInRpm);
        }

        /// <summary>
        /// Gets the value of speed in RPM.
        /// </summary>
        /// <param name="speedInRpm">The speed in RPM.</param>
        /// <param name="spdFactor"></param>
        /// <returns></returns>
        public override short SpeedInByte(int speedInRpm, short spdFactor)
        {
            return SpeedInByte_Truncate(speedInRpm);
        }

        /// <summary>
        /// Converts RPM to the stored byte scale as RPM ÷ DemandScaleFactor × DemandSpeedFactor ×
        /// 2^DemandShiftFactor. With _nvSpdExp 9 the shift is −9, so 1200 RPM gives 1200 × 22 / 512
        /// = 51.56, which rounds to 52. Convert.ToInt16 throws OverflowException above 32767; for
        /// example, 1500 RPM with exponent 0 gives 33000.
        /// </summary>
        public short SpeedInByte_Truncate(int speedInRpm, bool truncate = false)
        {
            if (truncate)
            {
                return System.Convert.ToInt16(System.Math.Truncate((speedInRpm / (double)DemandScaleFactor) * DemandSpeedFactor * System.Math.Pow(2, DemandShiftFactor)));
            }

            return System.Convert.ToInt16(System.Math.Round((speedInRpm / (double)DemandScaleFactor) * DemandSpeedFactor * System.Math.Pow(2, DemandShiftFactor)));
        }

        /// <summary>
        /// Gets the value of speed in RPM.
        /// </summary>
        /// <param name="speed">The speed in byte.</param>
        /// <returns></returns>
        public override int SpeedInRPM(short speed)
        {
            // The imported branch passes the unrounded value to Convert.ToInt16, which rounds to
            // nearest with ties to even. The other branch rounds with Math.Round before
            // multiplying by DemandScaleFactor.
            if (ImportedFrom2P3)
            {
                return System.Convert.ToInt16((((double)speed / DemandSpeedFactor) / System.Math.Pow(2, DemandShiftFactor)) * DemandScaleFactor);
            }
            return System.Convert.ToInt16(System.Math.Round((double)speed / DemandSpeedFactor / System.Math.Pow(2, DemandShiftFactor)) * DemandScaleFactor);
        }

        /// <summary>
        /// Gets the value of speed in RPM.
        /// </summary>
        /// <param name="speed">The speed value</param>
        /// <param name="spdFactor"></param>
        /// <returns></returns>
        public override int SpeedInRPM(short speed, short spdFactor)
        {
            return SpeedInRPM(speed);
        }

        /// <summary>
        /// Gets the number of taps.
        /// </summary>
        /// <returns></returns>
        public override short Taps()
        {
            // Always 0 on this board, because NumOfTaps is fixed at 0.
            return NumOfTaps;
        }


        /// <summary>
        /// Gets the TapActive for the particular motor tap number for 5.x motor. Currently there are always one tap for 5.x motor.
        /// </summary>
        /// <param name="tapNo">The motor tap number to get. When 5.x motor, there would be just one tap - Ta.</param>
        /// <param name="numTaps">The number of Taps.</param>
        /// <returns>The actual TapActive state.</returns>
        public override TapState TapActive(MotorTap tapNo, int numTaps = 0)
        {
            // numTaps sets how many taps count as active. 1 makes only T0 active, 2 adds T1, and 3
            // adds T2. Zero (the default), negatives and anything above 3 report every tap
            // inactive.
            if (numTaps < 0)
            {
                return TapState.Inactive;
            }

            if (numTaps < 1 || numTaps > 3)
            {
                return TapState.Inactive;
            }

            if (numTaps == 1)
            {
                if (tapNo == MotorTap.T0)
                {
                    return TapState.Active;
                }

                return TapState.Inactive;
            }

            if (numTaps == 2)
            {
                switch (tapNo)
                {
                    case MotorTap.T0:
                        return TapState.Active;
                    case MotorTap.T1:
                        return TapState.Active;
                    default:
                        return TapState.Inactive;
                }
            }

            if (numTaps == 3)
            {
                switch (tapNo)
                {
                    case MotorTap.T0:
                        return TapState.Active;
                    case MotorTap.T1:
                        return TapState.Active;

                    case MotorTap.T2:
                        return TapState.Active;
                    default:
                        return TapState.Inactive;
                }
            }

            return TapState.Inactive;
        }

        /// <summary>
        /// Indicates whether ondemand store is allowed.
        /// </summary>
        public override bool AllowStoreOnDemand
        {
            get
            {
                // Reads bit 6 (0x40) of _nvFeatureSet2. There is no setter, so the flag can only
                // come from memory content.
                return (GetByteValueAt("_nvFeatureSet2") & 0x40) > 0;
            }
        }

        /// <summary>
        /// Gets the DisplayExpectedVoltage.
        /// </summary>
        public override string DisplayExpectedVoltage
        {
            get
            {
                // "115v" and "277v" are widened to the voltage lists shown. Any other value,
                // including null, is returned unchanged.
                switch (ProgramExpectedVoltage)
                {
                    case "115v":
                        return "120v/240v";
                    case "277v":
                        return "120v/240v/277v";
                    default:
                        return ProgramExpectedVoltage;
                }
            }
        }

        /// <summary>
        /// Gets or sets whether on demand is interpolated.
        /// If it is interpolated it will be from Off to Max.
        /// If it is not it will be from Off to On..
        /// </summary>
        public override bool OnDemandInterpolation
        {
            get
            {
                // Stored in bit 6 of the byte under tag _nvflg3_23. When the bit is set, OnDemand
                // returns MinDemand directly instead of computing an intersection.
                return (GetByteValueAt("_nvflg3_23") & (1 << 6)) > 0;
            }
            set
            {
                if (value)
                {
                    UpdateByteValueAt("_nvflg3_23", (byte)(GetByteValueAt("_nvflg3_23") | (1 << 6)));
                }
                else
                {
                    UpdateByteValueAt("_nvflg3_23", (byte)(GetByteValueAt("_nvflg3_23") & ~(1 << 6)));
                }
            }
        }

        #region PublicMethods

        /// <summary>
        /// Gets the default Airflow value in CFM.
        /// </summary>
        /// <returns></returns>
        public short GetDefaultMaxAirflow()
        {
            // AirflowDemandMax uses this whenever _nvMaxCFM holds 0. Horsepower values without a
            // case give 0, which makes DemandConvFactor infinite in Cfm mode.
            switch (Horsepower)
            {
                case HorsePower.One:
                    return 2400;
                case HorsePower.OneSpecial:
                    return 2400;
                case HorsePower.OneExtraSpecial:
                    return 2400;
                case HorsePower.ThreeQuarter:
                    return 2200;
                case HorsePower.ThreeQuarterSpecial:
                    return 2200;
                case HorsePower.OneHalf:
                    return 1400;
                case HorsePower.OneThird:
                    return 1200;
                case HorsePower.OneThirdSpecial:
                    return 1200;
                case HorsePower.OneQuarter:
                    return 1200;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Gets the value of full Output Airflow (FOA).
        /// </summary>
        /// <returns>The FOA of blower in CFM.</returns>
        public override short GetFullOutput()
        {
            // Unlike DemandMax, which falls back to torque, a RegMode other than Cfm, Speed or
            // Torque throws here. Speed and torque values are truncated to short, so 8000f becomes
            // 8000 and 41.00 becomes 41.
            switch (RegMode)
            {
                case RegulationMode.Cfm:
                    {
                        return GetFullOutputAirflow();
                    }
                case RegulationMode.Speed:
                    {
                        return (short)GetFullOutputSpd();
                    }
                case RegulationMode.Torque:
                    {
                        return (short)GetFullOutputTorque();
                    }
                default:
                    {
                        throw new InvalidEnumArgumentException();
                    }
                
            }
        }

        /// <summary>
        /// Gets the full output airflow for the motor's horsepower.
        /// </summary>
        /// <returns>The full output airflow in CFM.</returns>
        public override short GetFullOutputAirflow()
        {          
            // Fixed full-scale CFM per horsepower, used by GetFullOutput and by DemandMax in Cfm
            // mode. Any unlisted horsepower gives 0.
            switch (Horsepower)
            {
                case HorsePower.One:
                    return 3500;
                case HorsePower.OneSpecial:
                    return 3500;
                case HorsePower.OneExtraSpecial:
                    return 3500;
                case HorsePower.ThreeQuarter:
                    return 3000;
                case HorsePower.ThreeQuarterSpecial:
                    return 3000;
                case HorsePower.OneHalf:
                    return 2500;
                case HorsePower.OneThird:
                    return 2200;
                case HorsePower.OneThirdSpecial:
                    return 2200;
                case HorsePower.OneQuarter:
                    return 2000;
                case HorsePower.OneQuarterSpecial:
                    return 2000;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Gets the full output torque for the motor's horsepower.
        /// </summary>
        /// <returns>The full output torque.</returns>
        public override double GetFullOutputTorque()
        {
            // Fixed full-scale torque per horsepower. DemandMax, and through it DemandConvFactor,
            // use it in torque mode, so for OneHalf a stored byte of 255 stands for 42. Any
            // unlisted horsepower gives 0.
            switch (Horsepower)
            {
                case HorsePower.One:
                    return 80.0;
                case HorsePower.OneSpecial:
                    return 41.00;
                case HorsePower.OneExtraSpecial:
                    return 75;
                case HorsePower.ThreeQuarter:
                    return 66;
                case HorsePower.ThreeQuarterSpecial:
                    return 64;
                case HorsePower.OneHalf:
                    return 42;
                case HorsePower.OneThird:
                    return 28;
                case HorsePower.OneThirdSpecial:
                    return 15;
                case HorsePower.OneQuarter:
                    return 14;
                default:
                    return 0d;
            }
        }
        /// <summary>
        /// Gets minimum Output Airflow for applicaiton in CFM.
        /// </summary>
        /// <returns></returns>
        public short GetMinimumOutputAirflow()
        {
            // OneFifth and OneThird share 400, and OneHalf and ThreeQuarter share 500. OneQuarter
            // and any other unlisted horsepower return 0.
            switch (Horsepower)
            {
                case HorsePower.OneFifth:
                case HorsePower.OneThird:                                    
                        return 400;
                case HorsePower.OneThirdSpecial:
                    return 400;
                case HorsePower.OneHalf:
                case HorsePower.ThreeQuarter:
                    {
                        return 500;
                    }
                case HorsePower.ThreeQuarterSpecial:
                    {
                        return 500;
                    }

                case HorsePower.One:
                    {
                        return 600;
                    }
                case HorsePower.OneSpecial:
                    {
                        return 600;
                    }
                case HorsePower.OneExtraSpecial:
                    {
                        return 600;
                    }
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Gets or sets the AirFlow_Demand_Max for the motor.
        /// </summary>
        public short AirflowDemandMax
        {
            get
            {
                // A stored 0 in _nvMaxCFM counts as unset and is replaced by the horsepower
                // default; for OneHalf this reads 1400. The default is not written back to memory.
                short airflowDemandMax = GetAirflowDemandMax();
                if (airflowDemandMax == 0)
                {
                    airflowDemandMax = GetDefaultMaxAirflow();
                }

                return airflowDemandMax;
            }
            // Setting also recalculates _nvCfmScl; see SetAirflowDemandMax.
            set { SetAirflowDemandMax(value); }
        }

        /// <summary>
        /// Gets or sets the demand floor; default = 0.
        /// </summary>
        public int DemandFloor
        {
            // The floor is the low nibble of _nvKfan, a count from 0 to 15. MinAirFlowValue treats
            // it as 32nds of AirflowDemandMax.
            get { return GetDemandFloor(); }
            set { SetDemandFloor(value); }
        }

        /// <summary>
        /// Gets or sets the UserMemory's version of DemandFloor where the value returned or set is in Byte's (not CFM, or other) units.
        /// Stay in unit's of the actual memory when using this function.
        /// </summary>
        public short DemandFloorInByte
        {
            // Reads the same nibble as DemandFloor. This setter masks the value to its low 4 bits
            // before storing it.
            get { return GetDemandFloorInByte(); }
            set { SetDemandFloorInByte(value); }
        }

        /// <summary>
        /// Gets the maximum demand value based on the regulation mode.
        /// </summary>
        public short DemandMax
        {
            get
            {
                // Torque and every other mode take the default branch, so this never throws. The
                // float and double results are truncated to short.
                switch (RegMode)
                {
                    case RegulationMode.Cfm:
                    {
                        return GetFullOutputAirflow();
                    }
                    case RegulationMode.Speed:
                    {
                        return (short)GetFullOutputSpd();
                    }
                    default:
                    {
                        return (short)GetFullOutputTorque();
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the field select taps.
        /// </summary>
        public FieldSelectTap FieldSelectTaps
        {
            // Bit 5 (0x20) of _nvFlg2_23 holds the choice. The setter sets the bit for the first
            // named case and clears it for every other FieldSelectTap value.
            get { return ((GetByteValueAt("_nvFlg2_23") & 0x20) == 0) ? FieldSelectTap.ICM2 : FieldSelectTap.ICM1; }
            set
            {
                switch (value)
                {
                    case FieldSelectTap.ICM1:
                    {
                        UpdateByteValueAt("_nvFlg2_23", (byte)(GetByteValueAt("_nvFlg2_23") | 0x20));
                        break;
                    }
                    default:
                    {
                        UpdateByteValueAt("_nvFlg2_23", (byte)(GetByteValueAt("_nvFlg2_23") & ~(0x20)));
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets whether to emulate the 2.3 motor airflow;
        /// Emulation changes the airflow when writing to the motor.
        /// </summary>
        public bool Emulate2P3Airflow { get { return GetEmulate2P3Airflow(); } set { SetEmulate2P3Airflow(value); } }

        /// <summary>
        /// Gets the hi limit rate settings based on the cut_nu_low_speed.
        /// </summary>
        public string[] HiLimRates
        {
            // The strings come from MotorMemoryHelper.CalcHiLimRates for the current full output
            // torque, so they change whenever Horsepower does.
            get { return DorsaTra.Modules.MotorProgram.Infrastructure.Helpers.MotorMemoryHelper.CalcHiLimRates(GetFullOutputTorque()); }
        }

        /// <summary>
        /// Indicate if the current memory was imported from a 2P3 file.
        /// </summary>
        public bool ImportedFrom2P3
        {
            get { return _importedFrom2P3; }
            set { _importedFrom2P3 = value; }
        }

        /// <summary>
        /// Gets or sets the setting for whether the unit shuts off at 0% demand.
        /// </summary>
        public bool MotorOffAtZeroDc
        {
            get
            {
                return GetMotorOffAtZeroDc();
            }
            set
            {
                SetMotorOffAtZeroDc(value);
            }
        }

        /// <summary>
        /// Gets or sets the multiple auxiliary output low speed value.
        /// </summary>
        public short MultAuxOutLoSpeed { get { return GetMultAuxOutLoSpeed(); } set { SetMultAuxOutLoSpeed(value); } }

        /// <summary>
        /// Gets or sets whether hi limit oscillation is on.
        /// </summary>
        public bool MultHiLimitOsc { get { return GetMultHiLimitOsc(); } set { SetMultHiLimitOsc(value); } }

        /// <summary>
        /// Gets or sets the motor's hi limit rate.
        /// </summary>
        public short MultHiLimitRate { get { return GetMultHiLimitRate(); } set { SetMultHiLimitRate(value); } }

        /// <summary>
        /// Gets or sets the NumPoles property.
        /// </summary>
        public virtual short NumPoles
        {
            get { return Convert.ToInt16(GetByteValueAt("_nvPoles")); }
            set
            {
                // The value must fit in one byte. 0 to 255 is stored; anything else throws
                // MotorCommunicationException before memory is touched.
                if (value < 0 || value > 0xFF)
                {
                    throw new MotorCommunicationException("Number of Poles value out of range.");
                }

                UpdateByteValueAt("_nvPoles", (byte)value);
            }
        }

        /// <summary>
        /// Gets or sets the NumPulses Property.
        /// </summary>
        public virtual short NumPulses
        {
            get { return Convert.ToInt16(GetByteValueAt("_nvN_Pulses")); }
            set
            {
                // Same one-byte range check as NumPoles, applied to _nvN_Pulses.
                if (value < 0 || value > 0xFF)
                {
                    throw new MotorCommunicationException("Number of Pulses value out of range.");
                }

                UpdateByteValueAt("_nvN_Pulses", (byte)value);
            }
        }

        /// <summary>
        /// Gets the profiles.
        /// </summary>
        public ProfileCollection Profiles
        {
            get { return _profiles; }
            set
            {
                // Assigning a new collection regenerates GUID_EE when GuidAutoUpdateAllowed is
                // set, before the collection is stored. Changes made inside the existing
                // collection do not pass through this setter.
                if (GuidAutoUpdateAllowed)
                {
                    GUID_EE = Guid.NewGuid();
                }

                _profiles = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether AutoSwitchMode is set.
        /// </summary>
        protected override bool Autoswitch_Mode
        {
            get
            {
                // Autoswitch means _nvFlg1 bit 1 set with _nvFlg3_23 bits 2 and 3 both clear. Bit
                // 0 of _nvFlg1 is not tested.
                if (GetByteValueAt("_nvFlg1") == (GetByteValueAt("_nvFlg1") | Convert.ToByte(2)) &&
                    (GetByteValueAt("_nvFlg3_23") == (GetByteValueAt("_nvFlg3_23") & Convert.ToByte(0xF3))))
                    return true;
                return false;
            }
            set
            {
                if (value)
                {
                    // The other modes' bits are cleared first, leaving only bit 1 among _nvFlg1
                    // bits 0–2. For example, _nvFlg1 0x07 becomes 0x02, and _nvFlg3_23 0x0C
                    // becomes 0x00.
                    UpdateByteValueAt("_nvFlg1", Convert.ToByte(GetByteValueAt("_nvFlg1") & Convert.ToByte(0xF8))); //Clear bits 2 thru 0 in _nvFlg1
                    UpdateByteValueAt("_nvFlg3_23", Convert.ToByte(GetByteValueAt("_nvFlg3_23") & Convert.ToByte(0xF3))); //Clear bits 2 and 3 in _nvFlg3_23
                    UpdateByteValueAt("_nvFlg1", Convert.ToByte(GetByteValueAt("_nvFlg1") | Convert.ToByte(0x02))); //Bit 1
                }
                else
                {
                    // Turning off clears only bit 1 of _nvFlg1; _nvFlg3_23 is left as it is.
                    UpdateByteValueAt("_nvFlg1", Convert.ToByte(GetByteValueAt("_nvFlg1") & Convert.ToByte(0xFD))); //Clear bit 1                    
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether 5.x motor is set up for PWM mode.
        /// </summary>
        protected override bool PWMMode
        {
            get
            {
                // PWM means _nvFlg1 bit 0 set and bit 1 clear, with _nvFlg3_23 bits 2 and 3 clear.
                // _nvFlg2 bit 2 is not tested.
                if (GetByteValueAt("_nvFlg1") == (GetByteValueAt("_nvFlg1") | Convert.ToByte(1)) && (GetByteValueAt("_nvFlg1") != (GetByteValueAt("_nvFlg1") | Convert.ToByte(2))) && (GetByteValueAt("_nvFlg3_23") == (GetByteValueAt("_nvFlg3_23") & Convert.ToByte(0xF3))))
                    return true;
                return false;
            }
            set
            {
                if (value)
                {
                    // Leaves _nvFlg1 bits 0–2 at binary 001 and _nvFlg3_23 bits 2–3 clear. It also
                    // sets bit 2 of _nvFlg2.
                    UpdateByteValueAt("_nvFlg1", Convert.ToByte(GetByteValueAt("_nvFlg1") & Convert.ToByte(0xF8))); //Clear bits 2 thru 0 in _nvFlg1
                    UpdateByteValueAt("_nvFlg3_23", Convert.ToByte(GetByteValueAt("_nvFlg3_23") & Convert.ToByte(0xF3))); //Clear bits 2 and 3 in _nvFlg3_23
                    UpdateByteValueAt("_nvFlg1", Convert.ToByte(GetByteValueAt("_nvFlg1") | Convert.ToByte(0x01))); //Set bit 0 in _nvFlg1
                    UpdateByteValueAt("_nvFlg2", Convert.ToByte(GetByteValueAt("_nvFlg2") | Convert.ToByte(0x04))); //Set bit 2 in _nvFlg2
                }
                else
                {
                    // Disabling clears only _nvFlg1 bit 0; _nvFlg2 bit 2 stays set.
                    UpdateByteValueAt("_nvFlg1", Convert.ToByte(GetByteValueAt("_nvFlg1") & Convert.ToByte(0xFE))); //Clear bit 0 in _nvFlg1
                }
            }
        }
        #endregion Public Methods

        #region PrivateMethods
        /// <summary>
        /// Bytes per demand unit: 255 divided by the full-scale value for RegMode. In Cfm mode with
        /// AirflowDemandMax 2000 the factor is 0.1275, so 1000 CFM maps to byte 128. Speed uses
        /// GetFullOutputSpd (8000 gives 0.031875), and every other mode uses DemandMax. A full
        /// scale of 0 makes the factor infinite, and conversions from units into bytes then throw
        /// OverflowException.
        /// </summary>
        private double DemandConvFactor
        {
            get
            {                
                switch (RegMode)
                {
                    case RegulationMode.Cfm:
                    {
                        return 255.0 / AirflowDemandMax;
                    }
                    case RegulationMode.Speed:
                    {
                        return 255.0 / GetFullOutputSpd();
                    }
                    default:
                    {
                        return 255.0 / DemandMax;
                    }
                }
            }
        }
        /// <summary>
        /// Gets the demand adjust factor.
        /// </summary>
        /// <param name="factor">The demand adjust factor.</param>
        /// <param name="adjLevel">The demand adjust factor level.</param>
        /// <returns></returns>
        public byte AdjFactor(DemandAdjustFactor factor, DemandLevel adjLevel)
        {
            // Returns a 2-bit field value from 0 to 3; GetAdjFactor shows where each factor's bits
            // sit.
            return GetAdjFactor(factor, adjLevel);
        }

        /// <summary>
        /// Sets the demand adjust factor.
        /// </summary>
        /// <param name="factor">The demand adjust factor.</param>
        /// <param name="adjLevel">The demand adjust factor level.</param>
        /// <param name="value">The value.</param>
        public void AdjFactor(DemandAdjustFactor factor, DemandLevel adjLevel, byte value)
        {
            SetAdjFactor(factor, adjLevel, value);
        }

        /// <summary>
        /// Calculates the conversion factor used to convert CFM values to Byte values by
        /// dividing the max demand value by 256. If the max demand is 2000, airflow conversion
        /// factor is 7.8125. The airflow is then divided by 8 to get the byte value equivalent.
        /// </summary>        
        /// <returns>The demand converted from CFM to byte.</returns>
        public short AirflowInByte(short demand, bool truncate = false)
        {
            // Adds 0.5 before Convert.ToInt16 and caps the result at 255. With factor 0.1275, 1000
            // CFM gives 127.5 + 0.5 = 128, and 2100 CFM gives 268.25, which is capped to 255.
            // Negative demand is not raised to 0.
            return System.Math.Min(truncate ? System.Convert.ToInt16(demand * DemandConvFactor) : System.Convert.ToInt16((demand * DemandConvFactor+ 0.5)), (short)255); 
        }

        /// <summary>
        /// Converts from value to the desired units.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <param name="fromUnits">The units *from* which to convert.</param>
        /// <param name="toUnits">The units *to* which to convert.</param>
        /// <returns>The converted value.</returns>
        public double ConvertDemand(double value, UnitsType fromUnits, UnitsType toUnits)
        {
            // Equal units return the input untouched. Otherwise the value passes through English
            // base units, so Percent to Metric runs Percent → English → Metric.
            if (toUnits == fromUnits)
            {
                return value;
            }

            // The float cast keeps only about seven significant digits before the second
            // conversion step.
            float valueInBaseUnits = ConvertDemandToBaseUnits((float)value, fromUnits);
            return ConvertDemandFromBaseUnits(valueInBaseUnits, toUnits);            
        }

        /// <summary>
        /// Copies the programming for each profiles from ee to the specified profile.
        /// </summary>
        /// <param name="profileName">The profile name.</param>
        public void CopyEEToProfiles(string profileName)
        {
            Profile.ProfileType profileType = Profile.ProfileType.A;

            // The name is matched case-sensitively against the Profile.ProfileType names. An
            // unknown name returns without changing anything.
            if (!Enum.IsDefined(typeof(Profile.ProfileType), profileName))
            {
                return;
            }

            //keep our typing a little looser, but actually use the enumerations
            profileType = (Profile.ProfileType)Enum.Parse(typeof(Profile.ProfileType), profileName);

            // Each profile's memory byte holds time in the low nibble and demand in the high
            // nibble, so each run reads two values from one byte. Demands of 0 to 15 always fit
            // the byte cast.
            var profile = Profiles[(int)profileType];
            profile.Run(Profile.ProfileRun.PreRun).Time = ProfileTime(profileType, Profile.ProfileRun.PreRun);
            profile.Run(Profile.ProfileRun.PreRun).Demand = (byte)ProfileDemand(profileType, Profile.ProfileRun.PreRun);

            profile.Run(Profile.ProfileRun.ShortRun).Time = ProfileTime(profileType, Profile.ProfileRun.ShortRun);
            profile.Run(Profile.ProfileRun.ShortRun).Demand = (byte)ProfileDemand(profileType, Profile.ProfileRun.ShortRun);

            profile.Run(Profile.ProfileRun.OffDelay).Time = ProfileTime(profileType, Profile.ProfileRun.OffDelay);
            profile.Run(Profile.ProfileRun.OffDelay).Demand = (byte)ProfileDemand(profileType, Profile.ProfileRun.OffDelay);

        }

        /// <summary>
        /// Copies all the profiles to ee.
        /// </summary>
        public void CopyProfilesToEe()
        {
            // Profiles A to F are written first, and each call touches only that profile's three
            // run bytes.
            CopyProfilesToEe(Profile.ProfileType.A);
            CopyProfilesToEe(Profile.ProfileType.B);
            CopyProfilesToEe(Profile.ProfileType.C);
            CopyProfilesToEe(Profile.ProfileType.D);
            CopyProfilesToEe(Profile.ProfileType.E);
            CopyProfilesToEe(Profile.ProfileType.F);

            //stored with profile settings set, useful to run as a batch
            SetProfileHeatPumpRunMode(Profile.ProfileRun.PreRun, Profiles.HeatPumpRunMode(Profile.ProfileRun.PreRun));
            SetProfileHeatPumpRunMode(Profile.ProfileRun.ShortRun, Profiles.HeatPumpRunMode(Profile.ProfileRun.ShortRun));
            SetProfileHeatPumpRunMode(Profile.ProfileRun.OffDelay, Profiles.HeatPumpRunMode(Profile.ProfileRun.OffDelay));

            SetProfileSelectFieldMode(Profiles.ProfileSelectFieldMode);
            SetSlewRate(Profile.ProfileSlewRateMode.Cool, Profiles.SlewRates(Profile.ProfileSlewRateMode.Cool));
            SetSlewRate(Profile.ProfileSlewRateMode.Emergency, Profiles.SlewRates(Profile.ProfileSlewRateMode.Emergency));
            SetSlewRate(Profile.ProfileSlewRateMode.Heat, Profiles.SlewRates(Profile.ProfileSlewRateMode.Heat));
            SetSlewRate(Profile.ProfileSlewRateMode.HeatPump, Profiles.SlewRates(Profile.ProfileSlewRateMode.HeatPump));
            SetSlewRate(Profile.ProfileSlewRateMode.Off, Profiles.SlewRates(Profile.ProfileSlewRateMode.Off));
        }

        /// <summary>
        /// Heat clears bit 1 of _nvFlg4_23 and Cool sets it. Any other FunctionMode value leaves
        /// the byte unchanged.
        /// </summary>
        private void SetProfileSelectFieldMode(FunctionMode value)
        {
            switch (value)
            {
                case FunctionMode.Heat:
                    {
                        UpdateByteValueAt("_nvFlg4_23", (byte)(GetByteValueAt("_nvFlg4_23") & ~(0x02)));
                        break;
                    }
                case FunctionMode.Cool:
                    {
                        UpdateByteValueAt("_nvFlg4_23", (byte)(GetByteValueAt("_nvFlg4_23") | 0x02));
                        break;
                    }
            }
        }

        /// <summary>
        /// Writes one packed field. Off uses one bit, bit 7 of _nvFlg2_23. Cool, HeatPump, Heat and
        /// Emergency use two bits each of _nvRates, at bits 7–6, 5–4, 3–2 and 1–0. Each case clears
        /// its field and then ORs in the value; &lt;&lt; binds tighter than |, so the shift happens
        /// first. Example: Heat rate 2 on _nvRates 0xFF gives 0xF3 and then 0xFB. Enum bits beyond
        /// the field width are dropped.
        /// </summary>
        private void SetSlewRate(Profile.ProfileSlewRateMode mode, SlewRate slewRate)
        {
            var slew = (byte)slewRate;
            var tag = LookupSlewRateTag(mode);
            switch (mode)
            {
                case Profile.ProfileSlewRateMode.Off:
                    {
                        UpdateByteValueAt(tag, (byte)(GetByteValueAt(tag) & 0x7F));
                        UpdateByteValueAt(tag, (byte)(GetByteValueAt(tag) | (slew & 0x01) << 7));
                        break;
                    }
                case Profile.ProfileSlewRateMode.Cool:
                    {
                        UpdateByteValueAt(tag, (byte)(GetByteValueAt(tag) & 0x3F));
                        UpdateByteValueAt(tag, (byte)(GetByteValueAt(tag) | (slew & 0x03) << 6));
                        break;
                    }
                case Profile.ProfileSlewRateMode.HeatPump:
                    {
                        UpdateByteValueAt(tag, (byte)(GetByteValueAt(tag) & 0xCF));
                        UpdateByteValueAt(tag, (byte)(GetByteValueAt(tag) | (slew & 0x03) << 4));
                        break;
                    }
                case Profile.ProfileSlewRateMode.Heat:
                    {
                        UpdateByteValueAt(tag, (byte)(GetByteValueAt(tag) & 0xF3));
                        UpdateByteValueAt(tag, (byte)(GetByteValueAt(tag) | (slew & 0x03) << 2));
                        break;
                    }
                case Profile.ProfileSlewRateMode.Emergency:
                    {
                        UpdateByteValueAt(tag, (byte)(GetByteValueAt(tag) & 0xFC));
                        UpdateByteValueAt(tag, (byte)(GetByteValueAt(tag) | (slew & 0x03) << 0));
                        break;
                    }
                default:
                    // LookupSlewRateTag has already thrown for unknown modes, so this branch only
                    // fires if the two switches fall out of step.
                    throw new InvalidDataException("Unexpected Slew Rate Mode value in EE");
            }
        }

        /// <summary>
        /// Four modes share _nvRates, and Off sits in _nvFlg2_23 next to the profile flags. Any
        /// other mode throws InvalidDataException before memory is touched.
        /// </summary>
        private static string LookupSlewRateTag(Profile.ProfileSlewRateMode mode)
        {
            switch (mode)
            {
                case Profile.ProfileSlewRateMode.Cool:
                case Profile.ProfileSlewRateMode.HeatPump:
                case Profile.ProfileSlewRateMode.Heat:
                case Profile.ProfileSlewRateMode.Emergency:
                    return "_nvRates";
                case Profile.ProfileSlewRateMode.Off:
                    return "_nvFlg2_23";
            }

            throw new InvalidDataException("Invalid Slew Rate Mode");
        }

        private Profile.ProfileHeatPumpRunMode GetProfileHeatPumpRunMode(Profile.ProfileRun run)
        {
            byte runMask = GetByteValueAt("_nvFlg2_23");
            switch (run)
            {
                case Profile.ProfileRun.PreRun:
                    runMask &= 0x08; break;
                case Profile.ProfileRun.ShortRun:
                    runMask &= 0x04; break;
                case Profile.ProfileRun.OffDelay:
                    runMask &= 0x02; break;
            }

            return (runMask == 0) ? Profile.ProfileHeatPumpRunMode.SameAsCool : Profile.ProfileHeatPumpRunMode.Skip;
        }

        /// <summary>
        /// Each run owns one bit of _nvFlg2_23: PreRun 0x08, ShortRun 0x04 and OffDelay 0x02. Skip
        /// sets the bit and SameAsCool clears it. Any other run or mode value leaves the byte
        /// unchanged.
        /// </summary>
        private void SetProfileHeatPumpRunMode(Profile.ProfileRun run, Profile.ProfileHeatPumpRunMode value)
        {
            switch (run)
            {
                case Profile.ProfileRun.PreRun:
                    {
                        switch (value)
                        {
                            case Profile.ProfileHeatPumpRunMode.SameAsCool:
                                {
                                    UpdateByteValueAt("_nvFlg2_23", (byte)(GetByteValueAt("_nvFlg2_23") & ~(0x08)));
                                    break;
                                }
                            case Profile.ProfileHeatPumpRunMode.Skip:
                                {
                                    UpdateByteValueAt("_nvFlg2_23", (byte)(GetByteValueAt("_nvFlg2_23") | 0x08));
                                    break;
                                }
                        }
                        break;
                    }
                case Profile.ProfileRun.ShortRun:
                    {
                        switch (value)
                        {
                            case Profile.ProfileHeatPumpRunMode.SameAsCool:
                                {
                                    UpdateByteValueAt("_nvFlg2_23", (byte)(GetByteValueAt("_nvFlg2_23") & ~(0x04)));
                                    break;
                                }
                            case Profile.ProfileHeatPumpRunMode.Skip:
                                {
                                    UpdateByteValueAt("_nvFlg2_23", (byte)(GetByteValueAt("_nvFlg2_23") | 0x04));
                                    break;
                                }
                        }
                        break;
                    }
                case Profile.ProfileRun.OffDelay:
                    {
                        switch (value)
                        {
                            case Profile.ProfileHeatPumpRunMode.SameAsCool:
                                {
                                    UpdateByteValueAt("_nvFlg2_23", (byte)(GetByteValueAt("_nvFlg2_23") & ~(0x02)));
                                    break;
                                }
                            case Profile.ProfileHeatPumpRunMode.Skip:
                                {
                                    UpdateByteValueAt("_nvFlg2_23", (byte)(GetByteValueAt("_nvFlg2_23") | 0x02));
                                    break;
                                }
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Copies one profile to the EE block.
        /// </summary>
        /// <param name="profileType">The profile type.</param>
        public void CopyProfilesToEe(Profile.ProfileType profileType)
        {
            // Demand and time go into the same byte. SetProfileDemand and SetProfileTime each mask
            // to their own nibble, so the order of the two calls does not matter. Values above 15
            // lose their upper bits.
            var profile = Profiles[(int)profileType];

            ProfileTime(profileType, Profile.ProfileRun.PreRun, (short)profile.Run(Profile.ProfileRun.PreRun).Time);
            ProfileDemand(profileType, Profile.ProfileRun.PreRun, (short)profile.Run(Profile.ProfileRun.PreRun).Demand);

            ProfileTime(profileType, Profile.ProfileRun.ShortRun, (short)profile.Run(Profile.ProfileRun.ShortRun).Time);
            ProfileDemand(profileType, Profile.ProfileRun.ShortRun, (short)profile.Run(Profile.ProfileRun.ShortRun).Demand);

            ProfileTime(profileType, Profile.ProfileRun.OffDelay, (short)profile.Run(Profile.ProfileRun.OffDelay).Time);
            ProfileDemand(profileType, Profile.ProfileRun.OffDelay, (short)profile.Run(Profile.ProfileRun.OffDelay).Demand);
        }

        /// <summary>
        /// Gets the demand value based on the supplies parameters.
        /// </summary>
        /// <param name="tapNo">The tap number.</param>
        /// <param name="mode">The demand mode.</param>
        /// <returns>The demand value.</returns>
        public float Demand(MotorTap tapNo, DemandMode mode)
        {
            return GetDemand(tapNo, mode);
        }

        /// <summary>
        /// Sets the demand value based on the supplied parameters.
        /// </summary>
        /// <param name="tapNo">The tap number.</param>
        /// <param name="mode">The demand mode.</param>
        /// <param name="value">The demand value to set to.</param>
        public void Demand(MotorTap tapNo, DemandMode mode, float value)
        {
            // Accepts 0 to 255. The float is then cast to byte, which drops any fraction, so 127.9
            // is stored as 127.
            if (value < 0 || value > 0xFF)
            {
                throw new MotorCommunicationException("Demand value out of range.");
            }

            SetDemand(tapNo, mode, (byte)value);
        }

        /// <summary>
        /// Gets the demand constant.
        /// </summary>
        /// <param name="constant">Demand constant letter(s).</param>
        public double DemandConstantAirflow(ConstantLetter constant, bool emulate2P3 = false)
        {
            // Decodes the stored byte or word for the letter; GetDemandConstant gives each
            // formula.
            return GetDemandConstant(constant);
        }

        /// <summary>
        /// Sets the demand constant.
        /// </summary>
        /// <param name="constant">The demand constant letter(s).</param>
        /// <param name="value">The demand constant.</param>
        public void DemandConstantAirflow(ConstantLetter constant, double value, bool emulate2P3 = false)
        {
            // With emulate2P3 the value is clamped and encoded using float arithmetic; otherwise
            // double is used. Both paths clamp to the same ranges.
            SetDemandConstant(constant, value, emulate2P3);
        }

        /// <summary>
        /// Converts the demand from a demand in byte to a demand in airflow (cfm).
        /// </summary>
        /// <param name="demandInByte">The demand in byte unit.</param>
        /// <returns>The converted demand in airflow unit.</returns>
        public short DemandInAirflowUnits(short demandInByte)
        {
            // Zero and negative bytes are returned as they are. Otherwise the result is byte ÷
            // DemandConvFactor, rounded by Convert.ToInt16; for example, 128 / 0.1275 = 1003.9
            // gives 1004 CFM.
            if (demandInByte <= 0)
            {
                return demandInByte;
            }

            return Convert.ToInt16(demandInByte / DemandConvFactor);
        }

        /// <summary>
        /// Converts the demand from a demand in byte to a demand in speed (rpm)
        /// </summary>
        /// <param name="demandInByte">The demand in byte unit.</param>
        /// <returns>The converted demand in speed unit.</returns>
        public short DemandInSpeedUnits(short demandInByte)
        {
            // Uses the same scaling and the same two imported/non-imported paths as SpeedInRPM.
            if (ImportedFrom2P3)
            {
                return Convert.ToInt16((((double)demandInByte / DemandSpeedFactor) / System.Math.Pow(2, DemandShiftFactor)) * DemandScaleFactor);
            }

            return Convert.ToInt16(System.Math.Round((double)demandInByte / DemandSpeedFactor / System.Math.Pow(2, DemandShiftFactor)) * DemandScaleFactor);
        }

        /// <summary>
        /// Converts the demand from demand in byte to demand in torque (Oz-Ft).
        /// </summary>
        /// <param name="demandInByte">The demandInByte to convert.</param>
        /// <returns>Returns the demand in torque (OZ-FT).</returns>
        public double DemandInTorqueUnits(short demandInByte)
        {
            // Positive bytes are divided by DemandConvFactor. With OneHalf torque (42) the factor
            // is 255/42 ≈ 6.07, so byte 128 gives about 21.08. Zero and negative values pass
            // through unscaled.
            if (demandInByte > 0)
            {
                return demandInByte / DemandConvFactor;
            }
            return demandInByte;
        }

        /// <summary>
        /// Gets the feedback constant.
        /// </summary>
        /// <param name="constant">The feedback constant letter.</param>
        /// <returns></returns>
        public short FeedbackConstant(FeedbackConstantLetter constant)
        {
            return GetFeedbackConstant(constant);
        }

        /// <summary>
        /// Sets the feedback constant.
        /// </summary>
        /// <param name="constant">The feedback constant letter.</param>
        /// <param name="value">The value of feedback constant.</param>
        public void FeedbackConstant(FeedbackConstantLetter constant, short value)
        {
            // Feedback constants are single bytes, so values outside 0 to 255 throw before memory
            // changes.
            if (value < 0 || value > 0xFF)
            {
                throw new MotorCommunicationException("Demand value out of range.");
            }

            SetFeedbackConstant(constant, value);
        }

        /// <summary>
        /// Gets the Full Output Speed - 8000 or 2967 (only 2.3).
        /// </summary>
        /// <returns></returns>
        public virtual float GetFullOutputSpd()
        {
            // Model2P3 uses 2967 RPM as full scale and every other product uses 8000.
            // DemandConvFactor relies on this value in Speed mode.
            if (MotorProductType == ProductTypes.Model2P3)
            {
                return 2967f;
            }
            
            return 8000f;
        }

        /// <summary>
        /// Gets the minimum air value.
        /// </summary>
        /// <param name="units">The units to return.</param>
        /// <returns>The minimum air value.</returns>
        public short MinAirFlowValue(UnitsType units)
        {
            // Scales AirflowDemandMax by DemandFloor/32, then converts from English units to the
            // given units. For example, max 2000 and floor 4 give 2000 × 4/32 = 250 before
            // conversion. The result is truncated to short.
            return (short)ConvertDemand((double)(AirflowDemandMax * (double)((double)DemandFloor / 32.0)), UnitsType.English, units);
        }

        /// <summary>
        /// Gets multiple auxiliary output blink. May need to be able to truncate this value.        
        /// </summary>
        /// <returns>The speed flag value in CFM</returns>
        public double MultAuxOutBlink(bool truncate = false)
        {
            // Reading can write memory: GetMultAuxOutBlink replaces a stored 0 with 1.
            return GetMultAuxOutBlink();
        }

        /// <summary>
        /// Sets multiple auxiliary output blink. May need to be able to truncate this value.
        /// </summary>
        /// <param name="value">The value, in CFM, to set.</param>
        public void MultAuxOutBlink(double value, bool truncate = false)
        {
            SetMultAuxOutBlink(value, truncate);
        }

        /// <summary>
        /// Gets multiple hi limit speed. Includes the hi limit oscillation.
        /// </summary>
        /// <returns></returns>
        public short MultHiLimitSpeed(bool truncate = false)
        {
            return GetMultHiLimitSpeed();
        }

        /// <summary>
        /// Sets the multiple hi limit speed.
        /// </summary>
        /// <param name="value"></param>
        public void MultHiLimitSpeed(short value ,bool truncate = false)
        {
            SetMultHiLimitSpeed( value, truncate );
        }

        /// <summary>
        /// Gets the multiple K factor.
        /// </summary>
        /// <param name="factor">The multiple K factor.</param>
        /// <returns></returns>
        public float MultK(MultiplierKFactor factor, bool truncate = false)
        {
            return GetMultK(factor);
        }

        /// <summary>
        /// Sets the multiple K factor.
        /// </summary>
        /// <param name="factor">The multiple K factor.</param>
        /// <param name="value">The value to set.</param>
        public void MultK(MultiplierKFactor factor, float value, bool truncate = false)
        {
            SetMultK(factor, value,truncate);
        }


        /// <summary>
        /// Gets the multiple K factor zone.
        /// </summary>
        /// <param name="zone">The multiple K zone.</param>
        /// <returns>The multiple K factor.</returns>
        public int MultKZone(MultiplierKZone zone)
        {
            return GetMultKZone(zone);
        }
        
        /// <summary>
        /// Sets the multiple K factor zone.
        /// </summary>
        /// <param name="zone">The multiple K zone.</param>
        /// <param name="value">The value to set.</param>
        public void MultKZone(MultiplierKZone zone, int value)
        {
            SetMultKZone(zone, (short)value);
        }

        /// <summary>
        /// Gets the original airflow value read at the time the memory was read from the motor.
        /// </summary>
        /// <param name="constant">The airflow constant.</param>
        /// <returns></returns>
        public double OriginalAirflowConstant(ConstantLetter constant)
        {
            // Indexes by the enum's underlying value minus one, so only values 1 to 4 land in the
            // array. Anything else throws IndexOutOfRangeException.
            return _origAfConstants[(int)constant - 1];
        }

        /// <summary>
        /// Sets the original airflow value.
        /// </summary>
        /// <param name="constant">The airflow constant.</param>
        /// <param name="value">The value.</param>
        public void OriginalAirflowConstant(ConstantLetter constant, double value)
        {
            _origAfConstants[(int)constant - 1] = value;

        }

        /// <summary>
        /// Gets the profile demand of a specified run.
        /// </summary>
        /// <param name="profileType">The type of profile.</param>
        /// <param name="run">The enum of the profile run.</param>
        /// <returns>The demand value of a profile.</returns>
        public short ProfileDemand(Profile.ProfileType profileType, Profile.ProfileRun run)
        {
            return (GetProfileDemand(profileType, run));
        }

        /// <summary>
        /// Sets the demand of a specified run of a profile.
        /// </summary>
        /// <param name="profileType">The type of profile.</param>
        /// <param name="run">The run of a profile.</param>
        /// <param name="value">The demand value.</param>
        public void ProfileDemand(Profile.ProfileType profileType, Profile.ProfileRun run, short value)
        {
            SetProfileDemand(profileType, run, value);
        }

        /// <summary>
        /// Gets the time for the profile.
        /// </summary>
        /// <param name="profileType">The type of profile.</param>
        /// <param name="run">The enum of the profile run.</param>
        /// <returns>The time for the profile.</returns>
        public short ProfileTime(Profile.ProfileType profileType, Profile.ProfileRun run)
        {
            return (GetProfileTime(profileType, run));
        }

        /// <summary>
        /// Sets the profile time for a profile.
        /// </summary>
        /// <param name="profileType">The type of profile.</param>
        /// <param name="run">The enum of the profile run.</param>
        /// <param name="value">The time value to set for the profile.</param>
        public void ProfileTime(Profile.ProfileType profileType, Profile.ProfileRun run, short value)
        {
            SetProfileTime(profileType, run, value);
        }

        /// <summary>
        /// Gets the proper demand based on the regulation mode.
        /// </summary>
        /// <param name="demand"></param>
        /// <returns></returns>
        public double ProperDemand(short demand)
        {
            // Converts a stored byte into the units of RegMode. An unlisted mode returns the byte
            // unchanged.
            switch (RegMode)
            {
                case RegulationMode.Cfm:
                {
                    return DemandInAirflowUnits(demand);
                }
                case RegulationMode.Torque:
                {
                    return DemandInTorqueUnits(demand);
                }
                case RegulationMode.Speed:
                {
                    return DemandInSpeedUnits(demand);
                }
                default:
                {
                    return demand;
                }
            }
        }

        /// <summary>
        /// Gets the proper demand in a byte given different situations. Optionally rounds.
        /// </summary>
        /// <param name="dmnd">The demand in CFM</param>
        /// <returns>The proper demand converted to a byte.</returns>
        public short ProperDemandInByte(short dmnd, bool truncate = false)
        {
            // Reverse direction of ProperDemand: CFM, torque or RPM to a byte. Unlisted modes pass
            // the value through unchanged.
            switch (RegMode)
            {
                case RegulationMode.Cfm:
                {
                    return AirflowInByte(dmnd, truncate);
                }
                case RegulationMode.Torque:
                {
                    return TorqueInByte(dmnd, truncate);
                }
                case RegulationMode.Speed:
                {
                    return SpeedInByte(dmnd, Convert.ToInt16(truncate));
                }
                default:
                {
                    return dmnd;
                }
            }
        }

        /// <summary>
        /// Calculates the torque in byte based on the supplied demand.
        /// </summary>
        /// <param name="demand">The demand to convert.</param>
        /// <param name="truncate">Whether to truncate when converting.</param>
        /// <returns>The torque in byte based on the supplied demand.</returns>
        public short TorqueInByte(double demand, bool truncate = false)
        {
            // Multiplies by DemandConvFactor, rounds with Convert.ToInt16 (ties to even) and caps
            // at 255. For example, 21 oz-ft with factor 255/42 gives 127.5, stored as 128.
            return System.Math.Min(Convert.ToInt16(demand * DemandConvFactor), (short)255);
        }

        /// <summary>
        /// Gets the zone control based on the index supplied.
        /// </summary>
        /// <param name="index">The zero based index to access.</param>
        /// <returns></returns>
        public string ZoneControl(int index)
        {
            // index must be 0 to 15; other values throw IndexOutOfRangeException.
            return _zoneControls[index];
        }
        #endregion Public Methods

        #region HelperMethods

        /// <summary>
        /// Converts value to relevant units from byte.
        /// </summary>
        /// <param name="value">The value in byte units.</param>
        /// <param name="toUnits">The UnitsType object to convert.</param>
        /// <returns>System.Double.</returns>
        private double ConvertDemandFromBaseUnits(double value, UnitsType toUnits)
        {
            // English is the base unit and passes through. Percent divides by DemandMax, so 1500
            // with DemandMax 3000 gives 50. Metric depends on RegMode and throws
            // NotSupportedException in Speed mode. Any other target unit also throws.
            switch (toUnits)
            {
                case UnitsType.Percent:
                {
                    return value / DemandMax * 100;
                }
                case UnitsType.English:
                {
                    return value;
                }
                case UnitsType.Metric:
                {
                    switch (RegMode)
                    {
                        case RegulationMode.Torque:
                        {
                            return value / 11.801f;
                        }
                        case RegulationMode.Cfm:
                        {
                            return value * 1.699f;
                        }
                        default:
                        {
                            // Speed and any mode other than torque or CFM have no metric form
                            // here.
                            throw new NotSupportedException("Regulation Mode is not supported");
                        }
                    }
                }
                default:
                    {
                        throw new NotSupportedException("Cannot convert from the requested unit of measure");
                    }
            }
        }

        /// <summary>
        /// Converts a supplied value into the equivalent value in byte units based on the
        /// FromUnits enumeration.
        /// </summary>
        /// <param name="value">The value in relevant units.</param>
        /// <param name="fromUnits">The from UnitsType.</param>
        /// <returns>System.Int16.</returns>
        private float ConvertDemandToBaseUnits(float value, UnitsType fromUnits)
        {
            // Mirrors ConvertDemandFromBaseUnits. Percent multiplies by DemandMax/100, so 50 with
            // DemandMax 3000 gives 1500. Metric uses AF_FACTOR_CUBIC_METER_PER_HOUR in Cfm mode
            // and AF_FACTOR_NEWTON_METERS in Torque mode, and throws in any other mode. PWM (the
            // memory's own values, such as the full output airflow) is already in base units.
            switch (fromUnits)
            {
                case UnitsType.Percent:
                {
                    return (value / (float)100 * DemandMax);
                }
                case UnitsType.PWM:
                case UnitsType.English:
                {
                    return value;
                }
                case UnitsType.Metric:
                {
                    if (RegMode == RegulationMode.Cfm)
                        return (value / AF_FACTOR_CUBIC_METER_PER_HOUR);
                    if (RegMode == RegulationMode.Torque)
                        return (value * AF_FACTOR_NEWTON_METERS);
                    throw new NotSupportedException("Regulation Mode is not supported");
                }
                default:
                    {
                        throw new NotSupportedException("Cannot convert from the requested unit of measure");
                    }
            }
        }

        /// <summary>
        /// Gets DisplayOnDemand as appropriate.
        /// </summary>
        public string DisplayOnDemand
        {
            get
            {
                // OnDemand is a short, so the two-decimal format only appends ".00" for metric
                // torque; 21 is shown as "21.00".
                if (DemandUnits == UnitsType.Metric && RegMode == RegulationMode.Torque)
                    return OnDemand.ToString("0.00");
                return OnDemand.ToString();
            }
        }

        /// <summary>
        /// Gets whether the PWM motor is an inverted PWM or not. 
        /// </summary>
        public bool IsInverted
        {
            get
            {
                // Compares the raw PwmDemand bytes, so equal Max and Min levels count as not
                // inverted.
                return PwmDemand(PWMDemandLevel.Max) < PwmDemand(PWMDemandLevel.Min);
            }
        }

        /// <summary>
        /// Gets the Max Demand.
        /// </summary>
        public short MaxDemand
        {
            get
            {
                // When inverted, the Min level holds the larger byte, so the levels swap to keep
                // MaxDemand the larger value.
                return DemandInDisplay((IsInverted ? PWMDemandLevel.Min : PWMDemandLevel.Max));
            }
        }

        /// <summary>
        /// Gets the Max Duty Cycle.
        /// </summary>
        public double MaxDutyCycle
        {
            get
            {
                // Pairs MaxDemand with 0% duty when inverted and 100% otherwise. OnDemand passes
                // this as the duty-cycle coordinate for MaxDemand.
                return (IsInverted ? 0 : 100);
            }
        }

        /// <summary>
        /// Gets the Min Diemand value.
        /// </summary>
        public short MinDemand
        {
            get
            {
                return DemandInDisplay((IsInverted ? PWMDemandLevel.Max : PWMDemandLevel.Min));
            }
        }

        /// <summary>
        /// Gets the Off Duty Cycle.
        /// </summary>
        public string OffDutyCycle
        {
            get
            {
                // The off point is read once and then formatted. Inverted motors show "=100" at
                // exactly 100 and ">x.xx" otherwise. Normal motors show "=0" at exactly 0 and
                // "<x.xx" otherwise, so 12.5 becomes "<12.50".
                var turnOffPointAsPercent = TurnOffPointAsPercent;

                if (IsInverted)
                {
                    if (turnOffPointAsPercent == 100)
                    {
                        return "=" + 100;
                    }
                    return ">" + turnOffPointAsPercent.ToString("0.00");
                }
                if (turnOffPointAsPercent == 0)
                {
                    return "=" + 0;
                }
                return "<" + turnOffPointAsPercent.ToString("0.00");
            }
        }

        /// <summary>
        /// Gets the on demand.
        /// </summary>
        public short OnDemand
        {
            get
            {
                // With interpolation, MinDemand is returned. Otherwise GetIntersection receives
                // the off point paired with MinDemand, MaxDutyCycle paired with MaxDemand, and the
                // turn-on percent. Its result is truncated to short.
                if(OnDemandInterpolation)
                {
                    return MinDemand;
                }
                return (short)GetIntersection(TurnOffPointAsPercent, Convert.ToDouble(MinDemand), MaxDutyCycle, Convert.ToDouble(MaxDemand), TurnOnPointAsPercent);
            }
        }

        /// <summary>
        /// Gets TurnOffPointAsPercentage.
        /// </summary>
        public double TurnOffPointAsPercent
        {
            get
            {
                // Scales PwmTurnOffPoint from the 0–255 byte range to percent. An inverted PWM
                // counts from the top, so the percent is subtracted from 100.
                return IsInverted ? 100 - ((PwmTurnOffPoint / 255) * 100) : (PwmTurnOffPoint / 255) * 100;
            }
        }

        /// <summary>
        /// Gets the turn on point as percentage.
        /// </summary>
        public double TurnOnPointAsPercent
        {
            get
            {
                return IsInverted ? 100 - ((PwmTurnOnPoint / 255) * 100) : (PwmTurnOnPoint / 255) * 100;
            }
        }

        /// <summary>
        /// Returns the demand in display (e.g. the demand level for ondemand or offdemand)
        /// </summary>
        /// <param name="level"></param>
        /// <returns></returns>
        public short DemandInDisplay(PWMDemandLevel level)
        {
            // Chains the raw PWM byte into RegMode units through ProperDemand (truncated to
            // short), then from English into DemandUnits through ConvertDemand. The float result
            // is rounded by Convert.ToInt16.
            short d = (short)ProperDemand(PwmDemand(level));
            return Convert.ToInt16((float)ConvertDemand(d, UnitsType.English, DemandUnits));
        }

        /// <summary>
        /// Gets the output mode.
        /// </summary>
        /// <returns>The output state.</returns>
        private OutputMode GetOutputMode()
        {
            // Only bits 0–2 of _nvFlg3 are decoded. 0 is off; 2 is blink, split by _nvFlg2 bit 1
            // into special or normal; 3 is tach; 4 is the under-speed limit; 6 is over/under; 7 is
            // over-speed. Patterns 1 and 5 throw InvalidEnumArgumentException.
            switch (GetByteValueAt("_nvFlg3") & 0x07)
            {
                case 0x00:
                    return OutputMode.OutputOff;

                case 0x02:
                    if ((GetByteValueAt("_nvFlg2") & 0x02) == 0x02)
                        return OutputMode.OutputBlinkSpecial;
                    return OutputMode.OutputBlink;

                case 0x03:
                    return OutputMode.OutputTach;

                case 0x04:
                    return OutputMode.OutputLimitUnderSpeed;

                case 0x06:
                    return OutputMode.OutputLimitOverUnderSpeed;

                case 0x07:
                    return OutputMode.OutputLimitOverSpeed;
                default:
                    throw new InvalidEnumArgumentException();

            }
        }

        /// <summary>
        /// Sets the output mode.
        /// </summary>
        /// <param name="mode">The mode to set.</param>
        private void SetOutputMode(OutputMode mode)
        {
            // Start by clearing bits 3 - 0 to default the OutputMode to OutputOff. 
            UpdateByteValueAt("_nvFlg3", (byte)(GetByteValueAt("_nvFlg3") & 0xF0));

            // OutputOff has no case, because the clear above already leaves bits 0–3 at zero,
            // which GetOutputMode reads as off. Only the two blink modes touch _nvFlg2 bit 1; the
            // others leave it as it was.
            switch(mode)
            {
                case OutputMode.OutputBlink:
                {
                    // OutputOn (Even) + OutputOff (Odd)
                    UpdateByteValueAt("_nvFlg3", (byte)(GetByteValueAt("_nvFlg3") | 0x02));
                    UpdateByteValueAt("_nvFlg2", (byte)(GetByteValueAt("_nvFlg2") & ~(1 << 1)));
                    break;
                }
                case OutputMode.OutputBlinkSpecial:
                {
                    UpdateByteValueAt("_nvFlg3", (byte)(GetByteValueAt("_nvFlg3") | 0x02));
                    UpdateByteValueAt("_nvFlg2", (byte)(GetByteValueAt("_nvFlg2") | (1 << 1)));
                    break;
                }
                case OutputMode.OutputTach:
                {
                    // OutputOn (Even) + Bit0 (Don't Care)
                    UpdateByteValueAt("_nvFlg3", (byte)(GetByteValueAt("_nvFlg3") | (1 << 1) | (1 << 0)));
                    break;
                }
                case OutputMode.OutputLimitUnderSpeed:
                {
                    // Bit0 (Even) + OutputOff (Odd)
                    UpdateByteValueAt("_nvFlg3", (byte)(GetByteValueAt("_nvFlg3") | (1 << 2)));
                    break;
                }
                case OutputMode.OutputLimitOverUnderSpeed:
                {
                    // OutputOn (Even) + Bit1 (Odd)
                    UpdateByteValueAt("_nvFlg3", (byte)(GetByteValueAt("_nvFlg3") | (1 << 2) | (1 << 1)));
                    break;
                }
                case OutputMode.OutputLimitOverSpeed:
                {
                    // Sets bits 2, 1 and 0, giving pattern 7.
                    UpdateByteValueAt("_nvFlg3", (byte)(GetByteValueAt("_nvFlg3") | (1 << 2) | (1 << 1) | (1 << 0)));
                    break;
                }
            } 
        }

        /// <summary>
        /// Gets the motor's DemandScaleFactor.
        /// </summary>
        public short DemandScaleFactor { get { return BSCALE_FACTOR; } }

        /// <summary>
        /// Gets the motor's DemandShiftFactor.
        /// </summary>
        public short DemandShiftFactor { get { return (short)-DemandSpeedExponent; } }

        /// <summary>
        /// Gets the DemandSpeedExponent.
        /// </summary>
        public short DemandSpeedExponent { get { return GetDemandSpeedExponent(); } }
        
        /// <summary>
        /// Gets the motor's DemandSpeedFactor.
        /// </summary>
        public short DemandSpeedFactor { get { return SP_FACTOR; } }

        /// <summary>
        /// Gets the demand constant tag.
        /// </summary>
        /// <param name="constant">Demand constant letter(s).</param>
        /// <returns>the demand constant tag.</returns>
        private static string LookupDemandConstantTag(ConstantLetter constant)
        {
            // Only A1 to A4 have tags; any other letter throws InvalidDataException.
            switch (constant)
            {
                case ConstantLetter.LetterA1:
                    return "_nvA1";
                case ConstantLetter.LetterA2:
                    return "_nvA2";
                case ConstantLetter.LetterA3:
                    return "_nvA3";
                case ConstantLetter.LetterA4:
                    return "_nvA4";
            }
            throw new InvalidDataException("Invalid demand constant letter value");
        }

        /// <summary>
        /// Gets the demand tag.
        /// </summary>
        /// <param name="tapNo">The tap number.</param>
        /// <param name="mode">The demand mode.</param>
        /// <returns></returns>
        private static string LookupDemandTag(MotorTap tapNo, DemandMode mode)
        {
            // Builds the tag from a mode prefix plus a tap digit, with Ta to Td mapped to 0 to 3;
            // Cool on Tb becomes "_nvCool1". Modes or taps outside these cases throw
            // InvalidDataException.
            string tagPrefix = null;

            switch (mode)
            {
                case DemandMode.MinAltK2SpdLo:
                    tagPrefix = "_nvVspmin"; break;
                case DemandMode.MaxAltKEm:
                    tagPrefix = "_nvVspmax"; break;
                case DemandMode.Cool:
                    tagPrefix = "_nvCool"; break;
                case DemandMode.HeatPump:
                    tagPrefix = "_nvHP"; break;
                case DemandMode.BackUp:
                    tagPrefix = "_nvBack"; break;
                default:
                    throw new InvalidDataException("Invalid demand mode");
            }

            switch (tapNo)
            {
                case MotorTap.Ta:
                    tagPrefix += "0"; break;
                case MotorTap.Tb:
                    tagPrefix += "1"; break;
                case MotorTap.Tc:
                    tagPrefix += "2"; break;
                case MotorTap.Td:
                    tagPrefix += "3"; break;
                default:
                    throw new InvalidDataException("Invalid tap number");
            }

            return tagPrefix;
        }

        /// <summary>
        /// Gets the feedback constant.
        /// </summary>
        /// <param name="constant">The feedback constant letter.</param>
        /// <returns></returns>
        private static string LookupFeedbackConstantTag(FeedbackConstantLetter constant)
        {
            // Each feedback constant has its own one-byte tag; unknown letters throw
            // InvalidDataException.
            switch (constant)
            {
                case FeedbackConstantLetter.Kp:
                    return "_nvFbkKp";
                case FeedbackConstantLetter.Kd:
                    return "_nvFbkKd";
                case FeedbackConstantLetter.Ki:
                    return "_nvFbkKi";
            }
            throw new InvalidDataException("Invalid feedback constant letter value");
        }

        /// <summary>
        /// Gets the PWM demand tag.
        /// </summary>
        /// <param name="demandLevel">The PWM demand level.</param>
        /// <returns>System.String.</returns>
        private static string LookupPWMDemandTag(PWMDemandLevel demandLevel)
        {
            switch (demandLevel)
            {
                case PWMDemandLevel.Min:
                    return "_nvVspdMin";
                case PWMDemandLevel.Max:
                    return "_nvVspdMax";
            }
            throw new InvalidDataException("Invalid combination of demand level");
        }

        /// <summary>
        /// Gets the Airflow_Demand_Max.
        /// </summary>
        /// <returns>The max airflow.</returns>
        protected override short GetAirflowDemandMax()
        {
            // _nvMaxCFM is a word, so the value comes from two bytes rather than one. A stored 0
            // is treated as unset by AirflowDemandMax.
            return (short)GetWordValueAt("_nvMaxCFM");
        }

        /// <summary>
        /// Gets the Demand value.
        /// </summary>
        /// <param name="tapNo">Tap number.</param>
        /// <param name="mode">Demand mode.</param>
        /// <returns>The demand value.</returns>
        private short GetDemand(MotorTap tapNo, DemandMode mode)
        {
            return GetByteValueAt(LookupDemandTag(tapNo, mode));
        }

        /// <summary>
        /// Gets the Demand constant.
        /// </summary>
        /// <param name="constant">The demand constant letter(s).</param>
        /// <returns>Demand constant.</returns>
        private double GetDemandConstant(ConstantLetter constant)
        {
            byte byteValue;

            // Each letter has its own encoding. A1 = byte/255 + 1, from 1 to 2 (128 → 1.502). A2 =
            // byte/255, from 0 to 1 (51 → 0.2). A4 = byte × 2/255, from 0 to 2 (255 → 2.0). A3
            // reads a 16-bit word as hi/16 + lo/4096, which equals word/4096.
            switch (constant)
            {
                case ConstantLetter.LetterA1:
                    {
                        byteValue = GetByteValueAt(LookupDemandConstantTag(constant));
                        return byteValue / 255.0 + 1.0;
                    }
                case ConstantLetter.LetterA2:
                    {
                        byteValue = GetByteValueAt(LookupDemandConstantTag(constant));
                        return byteValue / 255.0;
                    }
                case ConstantLetter.LetterA3:
                    {
                        var value = GetWordValueAt(LookupDemandConstantTag(constant));
                        byteValue = (byte)(value & 0xFF);
                        // exp(x × 2 ln 2) equals 4^x, and the constant is its reciprocal: word
                        // 0x1000 gives x = 1, 4^1 = 4, constant 0.25. SetDemandConstant reverses
                        // this with log2(1/value)/2 × 4096.
                        double constantVal = Math.Exp((Convert.ToInt16((value & 0xFF00) >> 8) / 16.0 + byteValue / 4096.0) * 2 * Math.Log(2));
                        return constantVal == 0 ? 1.0 : 1.0 / constantVal;
                    }
                case ConstantLetter.LetterA4:
                    {
                        byteValue = GetByteValueAt(LookupDemandConstantTag(constant));
                        return byteValue * 2.0 / 255.0;
                    }
                default:
                    throw new InvalidEnumArgumentException();
            }
        }

        /// <summary>
        /// Gets the demand floor.
        /// </summary>
        /// <returns></returns>
        private int GetDemandFloor()
        {
            return GetByteValueAt("_nvKfan") & 0x0F;
        }

        /// <summary>
        /// Gets the demand floor in Byte's (not CFM, or other)
        /// Make sure to stay in units of the actual memory when working with this method.
        /// </summary>
        /// <returns></returns>
        private short GetDemandFloorInByte()
        {
            return (short)(GetByteValueAt("_nvKfan") & 0x0F);
        }

        /// <summary>
        /// Gets the Demand_Speed_Exponent.
        /// </summary>
        /// <returns>The speed exponent.</returns>
        private short GetDemandSpeedExponent()
        {
            // OneThirdSpecial uses a fixed exponent of 9 unless Override reports the _nvSpdExp tag
            // as overridden. All other horsepowers read the stored byte. DemandShiftFactor negates
            // the exponent, so 9 scales speeds by 2^-9.
            if (Horsepower == HorsePower.OneThirdSpecial && Override("_nvSpdExp") == false)
            {
                return System.Convert.ToInt16(9); //_nvSpExp - Always 9 for 1/3hp - 4 and 5 0 Special (applies to T0 and T3 memory)
            }

            return System.Convert.ToInt16(GetByteValueAt("_nvSpdExp"));
        }

        /// <summary>
        /// Gets the value of feedback constant.
        /// </summary>
        /// <param name="constant">The feedback constant letter.</param>
        /// <returns>The value of feedback constant.</returns>
        private short GetFeedbackConstant(FeedbackConstantLetter constant)
        {
            return Convert.ToInt16(GetByteValueAt(LookupFeedbackConstantTag(constant)));
        }

        /// <summary>
        /// Gets the PWM demand value.
        /// </summary>
        /// <param name="demandLevel">The demand level enum.</param>
        /// <returns>The PWM demand value.</returns>
        private short GetPWMDemand(PWMDemandLevel demandLevel)
        {
            return Convert.ToInt16(GetByteValueAt(LookupPWMDemandTag(demandLevel)));
        }

        /// <summary>
        /// Sets the max demand (max airflow).
        /// </summary>
        /// <param name="value"></param>
        private void SetAirflowDemandMax(short value)
        {
            // The blink value is read before the new maximum is written. MultAuxOutBlink
            // therefore uses the old DemandConvFactor, and CalcMultAuxOutBlink the one derived
            // from the new value.
            var blinkVal = MultAuxOutBlink();

            UpdateWordValueAt("_nvMaxCFM", value);
            try
            {
                // The blink CFM is rounded to whole units by adding 0.5 and truncating to short,
                // then passed back through the same formula.
                UpdateByteValueAt("_nvCfmScl", Convert.ToByte(System.Math.Round(CalcMultAuxOutBlink((short)(blinkVal + .5)))));
            }
            catch
            {
                // Any failure, such as Convert.ToByte throwing for a result above 255, stores the
                // byte maximum instead of leaving an old value.
                UpdateByteValueAt("_nvCfmScl", 255);
            }
        }

        /// <summary>
        /// Sets the demand value.
        /// </summary>
        /// <param name="tapNo">The tap Number.</param>
        /// <param name="mode">The demand mode.</param>
        /// <param name="value">The demand value.</param>
        private void SetDemand(MotorTap tapNo, DemandMode mode, byte value)
        {
            UpdateByteValueAt(LookupDemandTag(tapNo, mode), value);
        }

        /// <summary>
        /// Sets the demand constant.
        /// </summary>
        /// <param name="constant">The demand constant letter.</param>
        /// <param name="value">The demand constant value.</param>
        private void SetDemandConstant(ConstantLetter constant, double value, bool emulate2P3 = false)
        {
            double demandConstant;
            if (emulate2P3)
            {
                //convert to float because that's what the motor would actually be using, convert to double whenever storing into doubles.
                float demandConstantFloatEmulation = Convert.ToSingle(value);

                switch (constant)
                {
                    case ConstantLetter.LetterA1:
                        {
                            // A1 is clamped to 1–2 and stored as (v − 1) × 255, rounded. 1.5 gives
                            // 127.5, which Math.Round rounds to the even value 128.
                            if (demandConstantFloatEmulation > Convert.ToSingle(2))
                            {
                                demandConstantFloatEmulation = Convert.ToSingle(2);
                            }
                            else if (demandConstantFloatEmulation < Convert.ToSingle(1))
                            {
                                demandConstantFloatEmulation = Convert.ToSingle(1);
                            }
                            demandConstant = System.Math.Round(((demandConstantFloatEmulation - 1) * Convert.ToSingle(255)));
                            // After the clamp the value is already 0 to 255, so the & 0xFF mask
                            // keeps it intact.
                            UpdateByteValueAt(LookupDemandConstantTag(constant), Convert.ToByte((short)demandConstant & 0xFF));
                            break;
                        }
                    case ConstantLetter.LetterA2:
                        {
                            if (demandConstantFloatEmulation > Convert.ToSingle(1))
                            {
                                demandConstantFloatEmulation = Convert.ToSingle(1);
                            }
                            else if (demandConstantFloatEmulation < Convert.ToSingle(0))
                            {
                                demandConstantFloatEmulation = Convert.ToSingle(0);
                            }
                            demandConstant = System.Math.Round((demandConstantFloatEmulation * Convert.ToSingle(255)));
                            UpdateByteValueAt(LookupDemandConstantTag(constant), Convert.ToByte((short)demandConstant & 0xFF));
                            break;
                        }
                    case ConstantLetter.LetterA3:
                        {
                            // A3 is clamped to the range 2.34e-10 to 0.001 and stored as a word
                            // holding log2(1/v)/2 × 4096. 0.001 gives about 20410, and the lower
                            // limit gives about 65521, which still fits in 16 bits. Values above
                            // 32767 pass through the short cast as negative numbers with the same
                            // bits.
                            if (demandConstantFloatEmulation > Convert.ToSingle(.001))
                            {
                                demandConstantFloatEmulation = Convert.ToSingle(.001);
                            }
                            else if (demandConstantFloatEmulation < Convert.ToSingle(2.34e-10))
                            {
                                demandConstantFloatEmulation = Convert.ToSingle(2.34e-10);
                            }
                            demandConstant = Convert.ToInt32(System.Math.Log((Convert.ToSingle(1) / demandConstantFloatEmulation)) / System.Math.Log(Convert.ToSingle(2)) / Convert.ToSingle(2) * Convert.ToSingle(4096));

                            UpdateWordValueAt(LookupDemandConstantTag(constant), (short)((int)demandConstant & 0xFFFF));
                            break;
                        }
                    case ConstantLetter.LetterA4:
                        {
                            if (demandConstantFloatEmulation > Convert.ToSingle(2))
                            {
                                demandConstantFloatEmulation = Convert.ToSingle(2);
                            }
                            else if (demandConstantFloatEmulation < Convert.ToSingle(0))
                            {
                                demandConstantFloatEmulation = Convert.ToSingle(0);
                            }
                            // A4 is clamped to 0–2 and stored as v × 255/2, rounded; 1.0 gives
                            // 127.5, which rounds to 128.
                            demandConstant = System.Math.Round((demandConstantFloatEmulation * 255 / Convert.ToSingle(2)));
                            UpdateByteValueAt(LookupDemandConstantTag(ConstantLetter.LetterA4), Convert.ToByte((short)demandConstant & 0xFF));
                            break;
                        }
                }                
            }
            else //For 5P0 + 
            {
                switch (constant)
                {
                    case ConstantLetter.LetterA1:
                        {
                            if (value > 2)
                            {
                                value = 2;
                            }
                            else if (value < 1)
                            {
                                value = 1;
                            }
                            // Same A1 encoding as the emulated branch, computed in double.
                            demandConstant = System.Math.Round((value - 1) * 255);
                            UpdateByteValueAt(LookupDemandConstantTag(constant), Convert.ToByte((short)demandConstant & 0xFF));
                            break;
                        }
                    case ConstantLetter.LetterA2:
                        {
                            if (value > 1)
                            {
                                value = 1;
                            }
                            else if (value < 0)
                            {
                                value = 0;
                            }
                            // A2 is clamped to 0–1, and Convert.ToInt16 does the rounding; 0.2 ×
                            // 255 gives 51.
                            demandConstant = (System.Convert.ToInt16((value * 255)));
                            UpdateByteValueAt(LookupDemandConstantTag(constant), Convert.ToByte((short)demandConstant & 0xFF));
                            break;
                        }
                    case ConstantLetter.LetterA3:
                        {
                            if (value > 0.001)
                            {
                                value = 0.001;
                            }
                            else if (value < 2.34e-10)
                            {
                                value = 2.34e-10;
                            }
                            // Encodes 0.25 as log2(4)/2 × 4096 = 4096 (0x1000), which
                            // GetDemandConstant decodes back to 0.25.
                            var intDemandConstant = Convert.ToInt32(System.Math.Log(1 / value) / System.Math.Log(2) / 2 * 4096);
                            
                            UpdateWordValueAt(LookupDemandConstantTag(constant), (short)(intDemandConstant & 0xFFFF));
                            break;
                        }
                    case ConstantLetter.LetterA4:
                        {
                            if (value > 2)
                            {
                                value = 2;
                            }
                            else if (value < 0)
                            {
                                value = 0;
                            }
                            demandConstant = System.Math.Round((value * 255 / 2));
                            UpdateByteValueAt(LookupDemandConstantTag(ConstantLetter.LetterA4), Convert.ToByte((short)demandConstant & 0xFF));
                            break;
                        }
                }
            }

        }

        /// <summary>
        /// Sets the demand of motor.
        /// </summary>
        /// <param name="value">The demand value.</param>
        private void SetDemandFloor(int value)
        {
            // Clears the low nibble of _nvKfan, then ORs the value in without masking. Callers
            // must keep it within 0–15, because larger values reach the upper nibble that GetMultK
            // reads as the K fan index.
            int demandFloor = value;
            UpdateByteValueAt("_nvKfan", (byte)(GetByteValueAt("_nvKfan") & 0xF0)); 
            UpdateByteValueAt("_nvKfan", (byte)(GetByteValueAt("_nvKfan") | (demandFloor)));
        }

        /// <summary>
        /// Sets the demand floor to the supplied Byte value.
        /// </summary>
        /// <param name="value">The demand floor for the motor.</param>
        private void SetDemandFloorInByte(short value)
        {            
            // Masked to 4 bits, so 18 stores as 2; the K fan nibble above is preserved.
            UpdateByteValueAt("_nvKfan", (byte)(GetByteValueAt("_nvKfan") & 0xF0));
            UpdateByteValueAt("_nvKfan", (byte)(GetByteValueAt("_nvKfan") | (value & 0x0F)));
        }

        /// <summary>
        /// Sets the feedback constant.
        /// </summary>
        /// <param name="constant">The feedback constant letter.</param>
        /// <param name="value">The feedback constant value.</param>
        private void SetFeedbackConstant(FeedbackConstantLetter constant, short value)
        {
            UpdateByteValueAt(LookupFeedbackConstantTag(constant), (byte)value);
        }

        /// <summary>
        /// Sets the PWM demand value.
        /// </summary>
        /// <param name="demandLevel">The demand level enum.</param>
        /// <param name="value">The demand value.</param>
        private void SetPWMDemand(PWMDemandLevel demandLevel, short value)
        {
            UpdateByteValueAt(LookupPWMDemandTag(demandLevel), (byte)value);
        }

        /// <summary>
        /// Gets the proflie demand tag.
        /// </summary>
        /// <param name="profileType">Type of the profile.</param>
        /// <param name="run">The run.</param>
        /// <returns>Profile demand tag</returns>
        private static string LookupProfileDemandTag(Profile.ProfileType profileType, Profile.ProfileRun run)
        {
            // Profiles A to D map to numbered tags 0 to 3, and E and F have their own tags. Each
            // tag names one byte shared by demand and time. Any unmatched type or run falls out of
            // the switch to InvalidDataException.
            switch (profileType)
            {
                case Profile.ProfileType.A:
                switch (run)
                {
                    case Profile.ProfileRun.PreRun:
                        return "_nvPrDel0";
                    case Profile.ProfileRun.ShortRun:
                        return "_nvPSrDel0";
                    case Profile.ProfileRun.OffDelay:
                        return "_nvOfDel0";
                }
                break;
                case Profile.ProfileType.B:
                switch (run)
                {
                    case Profile.ProfileRun.PreRun:
                        return "_nvPrDel1";
                    case Profile.ProfileRun.ShortRun:
                        return "_nvPSrDel1";
                    case Profile.ProfileRun.OffDelay:
                        return "_nvOfDel1";
                }
                break;
                case Profile.ProfileType.C:
                switch (run)
                {
                    case Profile.ProfileRun.PreRun:
                        return "_nvPrDel2";
                    case Profile.ProfileRun.ShortRun:
                        return "_nvPSrDel2";
                    case Profile.ProfileRun.OffDelay:
                        return "_nvOfDel2";
                }
                break;
                case Profile.ProfileType.D:
                switch (run)
                {
                    case Profile.ProfileRun.PreRun:
                        return "_nvPrDel3";
                    case Profile.ProfileRun.ShortRun:
                        return "_nvPSrDel3";
                    case Profile.ProfileRun.OffDelay:
                        return "_nvOfDel3";
                }
                break;
                case Profile.ProfileType.E:
                switch (run)
                {
                    case Profile.ProfileRun.PreRun:
                        return "_nvHtPR";
                    case Profile.ProfileRun.ShortRun:
                        return "_nvHtSR";
                    case Profile.ProfileRun.OffDelay:
                        return "_nvHtOF";
                }
                break;
            case Profile.ProfileType.F:
                switch (run)
                {
                    case Profile.ProfileRun.PreRun:
                        return "_nvEMPR";
                    case Profile.ProfileRun.ShortRun:
                        return "_nvEMSR";
                    case Profile.ProfileRun.OffDelay:
                        return "_nvEMOF";
                }
                break;
            }
            throw new InvalidDataException("Invalid combination of Tap and Run values");
        }

        /// <summary>
        /// Gets the profile demand of a profile.
        /// </summary>
        /// <param name="profileType">The type of profile to get.</param>
        /// <param name="run">The type of run to specify within the profile.</param>
        /// <returns>Retrieves a profile's demand.</returns>
        private short GetProfileDemand(Profile.ProfileType profileType, Profile.ProfileRun run)
        {
            // Demand is the high nibble, so byte 0x53 reads as demand 5 here and time 3 in
            // GetProfileTime.
            return ((short)((GetByteValueAt(LookupProfileDemandTag(profileType, run)) & 0xF0) >> 4));
        }

        /// <summary>
        /// Gets the profile time of a profile.
        /// </summary>
        /// <param name="profileType">The type of profile to get.</param>
        /// <param name="run">The type of run to specify within the profile.</param>
        /// <returns>Retrieves a profile's time.</returns>
        private short GetProfileTime(Profile.ProfileType profileType, Profile.ProfileRun run)
        {
            return ((short)(GetByteValueAt(LookupProfileDemandTag(profileType, run)) & 0x0F));
        }

        /// <summary>
        /// Sets the profile demand of a profile.
        /// </summary>
        /// <param name="profileType">The type of profile to set</param>
        /// <param name="run">The type of run to specify within the profile.</param>
        /// <param name="demand">The demand value to set.</param>
        private void SetProfileDemand(Profile.ProfileType profileType, Profile.ProfileRun run, short demand)
        {
            var key = LookupProfileDemandTag(profileType, run);
            // Keeps the time nibble and replaces the demand nibble: demand 5 on 0x23 gives 0x53.
            // Demand 17 keeps only its low 4 bits and stores 1.
            UpdateByteValueAt(key, (byte)((byte)(GetByteValueAt(key) & 0x0F) | (byte)((demand << 4) & 0xF0)));
        }

        /// <summary>
        /// Sets the profile time of a profile.
        /// </summary>
        /// <param name="profileType">The type of profile to set.</param>
        /// <param name="run">The type of run to specify within the profile.</param>
        /// <param name="time">The time value to set.</param>
        private void SetProfileTime(Profile.ProfileType profileType, Profile.ProfileRun run, short time)
        {
            var key = LookupProfileDemandTag(profileType, run);
            // Keeps the demand nibble and replaces the time nibble: time 9 on 0x53 gives 0x59.
            UpdateByteValueAt(key, (byte)((byte)(GetByteValueAt(key) & 0xF0) | (byte)(time & 0x0F)));            
        }

        /// <summary>
        /// Converts demand constants stored in doubles to a scaled value for updating into the memory.
        /// That scaled value is kind of like like what the motor would have if you were to update the
        /// memory contents of an L275 - 2.3 or 1/3 hp Intellispeed motor into a 5.x ICM2
        /// </summary>
        private void ConvertConstants()
        {
            // Each constant is decoded, multiplied by its factor and written back through the
            // double encoding. Decoded values that fall outside the setter's clamp ranges come
            // back clamped.
            DemandConstantAirflow(ConstantLetter.LetterA1, DemandConstantAirflow(ConstantLetter.LetterA1) * EMULATE_A1_FACTOR, false);
            DemandConstantAirflow(ConstantLetter.LetterA2, DemandConstantAirflow(ConstantLetter.LetterA2) * EMULATE_A2_FACTOR, false);
            DemandConstantAirflow(ConstantLetter.LetterA3, DemandConstantAirflow(ConstantLetter.LetterA3) * EMULATE_A3_FACTOR, false);
            DemandConstantAirflow(ConstantLetter.LetterA4, DemandConstantAirflow(ConstantLetter.LetterA4) * EMULATE_A4_FACTOR, false);
        }

        /// <summary>
        /// Gets whether the airflow was emulated.
        /// </summary>
        /// <returns></returns>
        private bool GetEmulate2P3Airflow()
        {
            // Bit 0 of _nvFlg4 is the emulation flag.
            return (GetByteValueAt("_nvFlg4") & 0x1) == 1;
        }

        /// <summary>
        /// Resets the constants when Emulation is disabled.
        /// </summary>
        private void ResetConstants()
        {  
            DemandConstantAirflow(ConstantLetter.LetterA1, DemandConstantAirflow(ConstantLetter.LetterA1) / EMULATE_A1_FACTOR, false);
            DemandConstantAirflow(ConstantLetter.LetterA2, DemandConstantAirflow(ConstantLetter.LetterA2) / EMULATE_A2_FACTOR, false);
            DemandConstantAirflow(ConstantLetter.LetterA3, DemandConstantAirflow(ConstantLetter.LetterA3) / EMULATE_A3_FACTOR, false);
            DemandConstantAirflow(ConstantLetter.LetterA4, DemandConstantAirflow(ConstantLetter.LetterA4) / EMULATE_A4_FACTOR, false);
        }

        /// <summary>
        /// Sets whether to emulate the airflow.
        /// </summary>
        /// <param name="value">True or false.</param>
        private void SetEmulate2P3Airflow(bool value)
        {
            // The flag byte is read once. Constants are converted or reset only when the flag
            // actually changes, so repeating the same setting does not rescale them again.
            byte flag4 = GetByteValueAt("_nvFlg4");
            if (value)
            {
                if ((flag4 & 1) != 1)
                {
                    UpdateByteValueAt("_nvFlg4", (byte)(flag4 | 1));
                    ConvertConstants();
                }
            }
            else
            {
                if ((flag4 & 1) == 1)
                {
                    UpdateByteValueAt("_nvFlg4", (byte)(flag4 & 254));
                    ResetConstants();
                }
            }
        }

        /// <summary>
        /// Gets whether the motor shuts off at 0% demand (DC).
        /// </summary>
        /// <returns>Whether the motor shuts off at 0% demand (DC).</returns>
        private bool GetMotorOffAtZeroDc()
        {
            // True when bit 3 of _nvMFlg1 is set, because only then does clearing it change the
            // byte.
            return GetByteValueAt("_nvMFlg1") != ClearBit(GetByteValueAt("_nvMFlg1"), 3);
        }

        /// <summary>
        /// Sets the setting for whether the unit shuts off at 0% demand.
        /// </summary>
        /// <param name="isMotorOffAtZeroPercent">True or else false.</param>
        private void SetMotorOffAtZeroDc(bool isMotorOffAtZeroPercent)
        {
            // Sets or clears only bit 3 of _nvMFlg1; the other bits are written back unchanged.
            UpdateByteValueAt("_nvMFlg1", isMotorOffAtZeroPercent ? SetBit(GetByteValueAt("_nvMFlg1"), 3) : ClearBit(GetByteValueAt("_nvMFlg1"), 3));            
        }


        /// <summary>
        /// Calculates the cfm from the given value already.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>The cfm.</returns>
        public double CalcMultAuxOutBlink(short value)
        {
            // Blink CFM and the _nvCfmScl byte convert in both directions with 2560 / (x ×
            // DemandConvFactor). With factor 0.1275, byte 20 gives 2560 / 2.55 ≈ 1003.9 CFM, and
            // 1004 CFM gives about 20.0. A value of 0 divides by zero and yields infinity.
            return 2560.0 / (value * DemandConvFactor);            
        }

        /// <summary>
        /// Gets the multiple K factor tag.
        /// </summary>
        /// <param name="factor">The multiple K factor.</param>
        /// <returns></returns>
        private static string LookupMultKTag(MultiplierKFactor factor)
        {
            switch (factor)
            {
                case MultiplierKFactor.Two_Spd_Lo:
                    return "_nvK2spdLo";
                case MultiplierKFactor.Two_Spd_Hi:
                    return "_nvK2spdHi";
                case MultiplierKFactor.Fan:
                    return "_nvKfan";
                case MultiplierKFactor.De_Hum:
                    return "_nvKdehum";
                case MultiplierKFactor.Comb:
                    return "_nvKcomb";
                case MultiplierKFactor.Emergency:
                    return "_nvKem";
            }

            throw new InvalidDataException("Invalid Multiplier K Factor");
        }

        /// <summary>
        /// Gets the motor's multiple auxiliary output blink.
        /// 
        /// Mult-Aux-CFM = 2560/(_nvAux blink*DemandConvFactor)
        /// 
        /// </summary>
        /// <returns>The speed flag value in CFM</returns>
        private double GetMultAuxOutBlink()
        {
            // A stored 0 would divide by zero, so the getter first writes 1 into _nvCfmScl.
            // Reading can therefore change memory.
            if (GetByteValueAt("_nvCfmScl") == 0)
                UpdateByteValueAt("_nvCfmScl", Convert.ToByte(1));

            return CalcMultAuxOutBlink(GetByteValueAt("_nvCfmScl"));            
        }

        /// <summary>
        /// Gets motor's multiple auxiliary output low speed.
        /// </summary>
        /// <returns>The Motors Mult_Aux_Out_Lo_Speed.</returns>
        private short GetMultAuxOutLoSpeed()
        {
            //Originally ((MinSPd * Speed_Conv)/(Vel_PID_Scale * pow(2,Dmnd_Shift)) * BSCale;
            return DemandInSpeedUnits(GetByteValueAt("_nvMinSpd"));
        }

        /// <summary>
        /// Gets whether hi limit oscillation is on.
        /// </summary>
        /// <returns>True if the hi limit is oscillating.</returns>
        private bool GetMultHiLimitOsc()
        {
            // Only 0 counts as oscillating. The setter writes 0 or 75, and any other nonzero byte
            // also reads as off.
            return GetByteValueAt("_nvCutSR") == 0;
        }

        /// <summary>
        /// Gets the motor's hi limit rate.
        /// </summary>
        /// <returns>The hi limit rate as a short.</returns>
        private short GetMultHiLimitRate()
        {
            return Convert.ToInt16(GetByteValueAt("_nvCutNL"));
        }

        /// <summary>
        /// Gets the multiple hi limit speed
        /// </summary>
        /// <returns>The hi limit speed in speed units.</returns>
        private short GetMultHiLimitSpeed()
        {
            // _nvCutOff is a speed byte converted with the same scaling as DemandInSpeedUnits.
            return DemandInSpeedUnits(GetByteValueAt("_nvCutOff"));
        }

        /// <summary>
        /// Gets the multiple K factor.
        /// </summary>
        /// <param name="factor">The multiple K factor.</param>
        /// <returns>The K factor.</returns>
        private float GetMultK(MultiplierKFactor factor)
        {
            // Fan reads a 16-step table indexed by the upper nibble of _nvKfan, so nibble 7 gives
            // 0.50. Every other factor is the byte over 128: 192 reads as 1.5, and the top value
            // 255 as about 1.99.
            var multiplierValue = GetByteValueAt(LookupMultKTag(factor));

            if (factor == MultiplierKFactor.Fan)
            {       
                multiplierValue = (byte)((multiplierValue & 0xF0) >> 4);
                return _kFanValues[multiplierValue];
            }

            return Convert.ToSingle(multiplierValue) / 128;
        }

        /// <summary> 
        /// Gets a multiple K factor zone.
        /// </summary>
        /// <param name="zone">The zone tag to verify against.</param>
        /// <returns>The multiple K factor zone.</returns>
        private int GetMultKZone(MultiplierKZone zone)
        {
            var tag = LookupMultKZoneTag(zone);
            var multKZone = 0;

            // _nvFac1 holds Cool in the high nibble and Heat_Pump in the low nibble. _nvFac2 holds
            // Emergency high and Heat low.
            switch (zone)
            {
                case MultiplierKZone.Heat:
                case MultiplierKZone.Heat_Pump:
                    multKZone = GetByteValueAt(tag) & 0x0F;
                    break;
                case MultiplierKZone.Cool:
                case MultiplierKZone.Emergency:
                    multKZone = (GetByteValueAt(tag) & 0xF0) >> 4;
                    break;
            }

            return multKZone;
        }

        /// <summary>
        /// Gets the multiple K factor zone tag.
        /// </summary>
        /// <param name="zone">The multiple K factor zone.</param>
        /// <returns>The multiple K factor zone tag.</returns>
        private string LookupMultKZoneTag(MultiplierKZone zone)
        {
            switch (zone)
            {
                case MultiplierKZone.Cool:
                case MultiplierKZone.Heat_Pump:
                    return "_nvFac1";
                case MultiplierKZone.Heat:
                case MultiplierKZone.Emergency:
                    return "_nvFac2";
                default:
                    // Thrown before any memory access, so an unknown zone reads or writes nothing.
                    throw new ArgumentOutOfRangeException("zone");
            }

        }

        /// <summary>
        /// Sets the multiple auxiliary output blink. May need to be able to truncate this value.
        /// </summary>
        /// <param name="value">The value to set.</param>
        private void SetMultAuxOutBlink(double value, bool truncate = false)
        {
            // 0 is stored directly as byte 0, which the next GetMultAuxOutBlink turns into 1.
            if (value == 0)
            {
                UpdateByteValueAt("_nvCfmScl", Convert.ToByte(0));
                return;
            }

            // The CFM is rounded to a whole number before the formula. A result above 255 returns
            // without writing, so the old byte stays.
            var val = CalcMultAuxOutBlink((short)(value + 0.50));

            if (val > 255)
            {
                return;
            }

            try
            {                
                if(truncate)
                {
                    UpdateByteValueAt("_nvCfmScl", System.Convert.ToByte(val));                
                }
                else
                {
                    UpdateByteValueAt("_nvCfmScl", Convert.ToByte(System.Math.Round(val)));
                }
            }
            catch (Exception exc)
            {
                // Conversion failures are rethrown as a plain Exception carrying the original
                // message.
                throw new Exception("Problem setting CFM Scale:" + Environment.NewLine + exc.Message);
            }
        }

        /// <summary>
        /// Sets the multiple auxiliary output low speed
        /// </summary>
        /// <param name="value">The multiple aux output low speed.</param>
        private void SetMultAuxOutLoSpeed(short value)
        {
            // RPM is converted to a byte with SpeedInByte's rounding and then cast to byte.
            UpdateByteValueAt("_nvMinSpd", (byte)SpeedInByte(value));
        }

        /// <summary>
        /// Sets whether the hi limit oscillation is on.
        /// </summary>
        /// <param name="value">True or else false.</param>
        private void SetMultHiLimitOsc(bool value)
        {
            if (value)
            {
                // 0 is the only value GetMultHiLimitOsc reads as on; 75 is the value written for
                // off.
                UpdateByteValueAt("_nvCutSR", Convert.ToByte(0)); //Restore oscillation
            }
            else
            {
                UpdateByteValueAt("_nvCutSR", Convert.ToByte(75)); // Turn off oscillation
            }
        }

        /// <summary>
        /// Sets the motor's hi limit rate.
        /// </summary>
        /// <param name="value">The hi limit rate.</param>
        private void SetMultHiLimitRate(short value)
        {
            // Only the low 8 bits of value are stored.
            UpdateByteValueAt("_nvCutNL", Convert.ToByte(value & 0xFF));
        }

        /// <summary>
        /// Sets the hi limit speed.
        /// </summary>
        /// <param name="value">The hi limit speed.</param>
        private void SetMultHiLimitSpeed(short value, bool truncate = false)
        {
            try
            {   

               var x = SpeedInByte(value, Convert.ToInt16(truncate));
                
                UpdateByteValueAt("_nvCutOff", (byte)SpeedInByte(value, Convert.ToInt16(truncate)));
            }
            catch (Exception)
            {
                // Any failure in the conversion, such as OverflowException from Convert.ToInt16,
                // is reported as MotorCommunicationException.
                throw new MotorCommunicationException("Error converting to byte");
            }
        }

        /// <summary>
        /// Sets the multiple K factor.
        /// </summary>
        /// <param name="factor">The multiple K factor.</param>
        /// <param name="value">The value to set.</param>
        private void SetMultK(MultiplierKFactor factor, float value, bool truncate = false)
        {
            int i;

            // For Fan, the first table entry not below value wins. 0.45 picks index 7 (0.50) and
            // stores it in the upper nibble, keeping the demand floor nibble. A value above 1.00
            // matches no entry and leaves memory unchanged.
            if (factor == MultiplierKFactor.Fan)
            {
                for (i = 0; i <= _kFanValues.Length - 1; i++)
                {
                    if (value <= _kFanValues[i])
                    {
                        UpdateByteValueAt(LookupMultKTag(factor), (byte)(GetByteValueAt(LookupMultKTag(factor)) & 0x0F));
                        UpdateByteValueAt(LookupMultKTag(factor), (byte)(GetByteValueAt(LookupMultKTag(factor)) | (i << 4)));
                        break;                     
                    }
                }
                return; 
            }

            byte byteVal;

            // The value is scaled by 128 and capped at 255 before the byte cast. For example, 1.5
            // stores 192, which GetMultK reads back as 1.5.
            if(truncate)
            {
                byteVal = (byte)Math.Min(Math.Truncate(value * 128.0), 255);
            }
            else
            {
                byteVal = (byte)Math.Min(value * 128.0, 255);
            }
            
            UpdateByteValueAt(LookupMultKTag(factor), byteVal);
        }

        /// <summary>
        /// Sets the multiple K zone factor.
        /// </summary>
        /// <param name="zone">The multiple K factor zone.</param>
        /// <param name="value">The value to set.</param>
        private void SetMultKZone(MultiplierKZone zone, short value)
        {
            var tag = LookupMultKZoneTag(zone);
            // Only 4 bits are kept, so 18 stores as 2. Heat and Heat_Pump go into the low nibble
            // of their tag, and Cool and Emergency into the high nibble.
            var setValue = (byte)(value & 0x0F);
            
            switch (zone)
            {
                case MultiplierKZone.Heat:
                case MultiplierKZone.Heat_Pump:
                    UpdateByteValueAt(tag, (byte)(GetByteValueAt(tag) & 0xF0));
                    UpdateByteValueAt(tag, (byte)(GetByteValueAt(tag) | (setValue & 0x0F)));
                break;
            
                case MultiplierKZone.Cool:
                case MultiplierKZone.Emergency:
                    UpdateByteValueAt(tag, (byte)(GetByteValueAt(tag) & 0x0F));
                    UpdateByteValueAt(tag, (byte)(GetByteValueAt(tag) | ((setValue << 4) & 0xF0)));
                break;
            }
        }


        /// <summary>
        /// Gets the string value for the demand adjustment factor based on the supplies demand adjustment factor
        /// and level. Need to convert to one decimal place.
        /// </summary>
        /// <param name="factor"></param>
        /// <param name="level"></param>
        /// <returns></returns>
        public string GetAdjFactorString(DemandAdjustFactor factor, DemandLevel level)
        {
            // Fields hold 0 to 3, and 0 means no adjustment. Higher values move further from 1.00,
            // upward for Max and downward for Min; 2 reads "1.13" at Max and "0.88" at Min.
            switch (AdjFactor(factor, level))
            {
                case 0:
                    return "1.00";
                case 1:
                    return (level == DemandLevel.Max) ? "1.10" : "0.90";
                case 2:
                    return (level == DemandLevel.Max ) ? "1.13" : "0.88";
                case 3:
                    return (level == DemandLevel.Max) ? "1.15" : "0.85";
                default:
                    throw new ArgumentOutOfRangeException("Unexpected Adjustment Factor byte value"); 
            }

        }

        /// <summary>
        /// Gets the Adjustment factor tag.
        /// </summary>
        /// <param name="factor">The demand adjustment factor.</param>
        /// <returns>The adjustment factor tag.</returns>
        private static string LookupAdjustFactorTag(DemandAdjustFactor factor)
        {
            // Each tag packs two factors; GetAdjFactor and SetAdjFactor choose the bits within it.
            switch (factor)
            {
                case DemandAdjustFactor.Fan_Only:
                case DemandAdjustFactor.Humidity_Normal:
                    return "_nvAdjByt1";
                case DemandAdjustFactor.Humidity_High:
                case DemandAdjustFactor.Heat_Pump:
                    return "_nvAdjByt2";
                case DemandAdjustFactor.Variable_Speed:
                case DemandAdjustFactor.Back_Up_Heat:
                    return "_nvAdjByt3";
            }

            throw new InvalidDataException("Invalid Demand Adjust Factor");
        }

        /// <summary>
        /// Gets the demand adjustment factor.
        /// </summary>
        /// <param name="factor">The demand adjust factor.</param>
        /// <param name="adjLevel">The demand adjust factor level.</param>
        /// <returns>The demand adjust factor.</returns>
        private byte GetAdjFactor(DemandAdjustFactor factor, DemandLevel adjLevel)
        {
            var key = LookupAdjustFactorTag(factor);
            byte interpValue = 0;

            // Within each byte, Humidity_Normal, Heat_Pump and Back_Up_Heat use bits 1–0 for Min
            // and 5–4 for Max. Fan_Only, Humidity_High and Variable_Speed use bits 3–2 for Min and
            // 7–6 for Max. An unlisted factor never reaches this switch, because the tag lookup
            // throws first.
            switch (factor)
            {
                    case DemandAdjustFactor.Humidity_Normal:
                    case DemandAdjustFactor.Heat_Pump:
                    case DemandAdjustFactor.Back_Up_Heat:
                    if (adjLevel == DemandLevel.Min)
                        interpValue = (byte)((GetByteValueAt(key) & 0x03));
                    else
                        interpValue = (byte)((GetByteValueAt(key) & 0x30) >> 4);
                    break;
                    
                    case DemandAdjustFactor.Variable_Speed:
                    case DemandAdjustFactor.Fan_Only:
                    case DemandAdjustFactor.Humidity_High:
                    if (adjLevel == DemandLevel.Min)
                        interpValue = (byte)((GetByteValueAt(key) & 0x0C) >> 2);
                    else
                        interpValue = (byte)((GetByteValueAt(key) & 0xC0) >> 6);
                    break;
            }

            return interpValue;
        }

        /// <summary>
        /// Sets the demand adjust factor.
        /// </summary>
        /// <param name="factor">The demand adjust factor.</param>
        /// <param name="adjLevel">The demand adjust factor level.</param>
        /// <param name="value">The value.</param>
        private void SetAdjFactor(DemandAdjustFactor factor, DemandLevel adjLevel, byte value)
        {
            var key = LookupAdjustFactorTag(factor);
            // Only 2 bits are kept. Each case clears its field before ORing the value in;
            // Heat_Pump Max 3 on 0x00 gives 0x30.
            var setValue = (byte)(value & 0x03);

            switch (factor)
            {
                case DemandAdjustFactor.Humidity_Normal:
                case DemandAdjustFactor.Heat_Pump:
                case DemandAdjustFactor.Back_Up_Heat:
                    if (adjLevel == DemandLevel.Min)
                    {
                        UpdateByteValueAt(key, (byte)(GetByteValueAt(key) & 0xFC));
                        UpdateByteValueAt(key, (byte)(GetByteValueAt(key) | (setValue & 0x03)));
                    }
                    else
                    {
                        UpdateByteValueAt(key, (byte)(GetByteValueAt(key) & 0xCF));
                        UpdateByteValueAt(key, (byte)(GetByteValueAt(key) | ((setValue << 4) & 0x30)));
                    }
                    break;

                case DemandAdjustFactor.Variable_Speed:
                case DemandAdjustFactor.Fan_Only:
                case DemandAdjustFactor.Humidity_High:
                    if (adjLevel == DemandLevel.Min)
                    {
                        UpdateByteValueAt(key, (byte)(GetByteValueAt(key) & 0xF3));
                        UpdateByteValueAt(key, (byte)(GetByteValueAt(key) | ((setValue << 2) & 0x0C)));
                    }
                    else
                    {
                        UpdateByteValueAt(key, (byte)(GetByteValueAt(key) & 0x3F));
                        UpdateByteValueAt(key, (byte)(GetByteValueAt(key) | ((setValue << 6) & 0xC0)));
                    }
                    break;
            }
        }

        /// <summary>
        /// Gets or sets the value that indicates whether the line is the master.
        /// </summary>
        public LineMasterMode LineG
        {
            get
            {
                // Bit 4 (0x10) of _nvFlg2_23: clear is Master, set is Non_Master. The same byte
                // holds the heat pump run bits 0x08/0x04/0x02, field select 0x20, forced EM 0x40
                // and the Off slew bit 0x80.
                return ((GetByteValueAt("_nvFlg2_23") & 0x10) == 0) ? LineMasterMode.Master : LineMasterMode.Non_Master;
            }
            set
            {
                byte flag;
                if (value == LineMasterMode.Non_Master)
                {
                    flag = (byte)(GetByteValueAt("_nvFlg2_23") | 0x10);
                }
                else
                {
                    flag = (byte)(GetByteValueAt("_nvFlg2_23") & ~(0x10));
                }

                UpdateByteValueAt("_nvFlg2_23", flag);
            }
        }

        /// <summary>
        /// Gets or sets the function mode.
        /// </summary>
        public FunctionMode LineO
        {
            get
            {
                // Bit 4 (0x10) of _nvFlg1_23: clear is Cool, set is Heat. The setter clears it for
                // any value other than Heat.
                return ((GetByteValueAt("_nvFlg1_23") & 0x10) == 0) ? FunctionMode.Cool : FunctionMode.Heat;
            }
            set
            {
                byte flag;
                if (value == FunctionMode.Heat)
                {
                    flag = (byte)(GetByteValueAt("_nvFlg1_23") | 0x10);
                }
                else
                {
                    flag = (byte)(GetByteValueAt("_nvFlg1_23") & ~(0x10));
                }

                UpdateByteValueAt("_nvFlg1_23", flag);
            }
        }

        /// <summary>
        /// Gets or sets whether forced emergency mode is set or not.
        /// </summary>
        public bool ForcedEMMode
        {
            // Bit 6 (0x40) of _nvFlg2_23; the other bits are written back unchanged.
            get { return (GetByteValueAt("_nvFlg2_23") & 0x40) != 0; }
            set
            {
                byte flag;
                if (value)
                {
                    flag = (byte)(GetByteValueAt("_nvFlg2_23") | 0x40);
                }
                else
                {
                    flag = (byte)(GetByteValueAt("_nvFlg2_23") & ~(0x40));
                }

                UpdateByteValueAt("_nvFlg2_23", flag);
            }
        }

        /// <summary>
        /// Gets or sets whether the alternate k factors are set.
        /// </summary>
        public bool AltKMultipliers
        {
            // Bit 0 of _nvFlg4_23. The same byte also holds the profile select field (bit 1),
            // alternate W (bit 2), VSpd slew (bit 3) and PWM frequency (bit 4).
            get { return (GetByteValueAt("_nvFlg4_23") & 0x1) != 0; }
            set
            {
                byte flag;
                if (value)
                {
                    flag = (byte)(GetByteValueAt("_nvFlg4_23") | 0x01);
                }
                else
                {
                    flag = (byte)(GetByteValueAt("_nvFlg4_23") & ~(0x01));
                }

                UpdateByteValueAt("_nvFlg4_23", flag);
            }
        }

        /// <summary>
        /// Gets or sets whether the variable speed slew rate is on.
        /// </summary>
        public bool VSpdSlewRateOn
        {
            // Bit 3 of _nvFlg4_23.
            get { return (GetByteValueAt("_nvFlg4_23") & 0x08) != 0; }
            set
            {
                byte flag;
                if (value)
                {
                    flag = (byte)(GetByteValueAt("_nvFlg4_23") | 0x08);
                }
                else
                {
                    flag = (byte)(GetByteValueAt("_nvFlg4_23") & ~(0x08));
                }

                UpdateByteValueAt("_nvFlg4_23", flag);
            }
        }

        /// <summary>
        /// Gets or sets the variable speed alternate w mode.
        /// </summary>
        public AlternateWMode VSpdAlternateW
        {
            get { return GetVSpdAlternateW(); }
            set { SetVSpdAlternateW(value); }
        }

        /// <summary>
        /// Gets or sets whether HeatPumpAuxiliaryHeat is set.
        /// </summary>
        public bool HeatPumpAuxiliaryHeat
        {
            // Bit 1 of _nvFlg1_23; VSpdInstantOff uses bit 0 of the same byte.
            get { return (GetByteValueAt("_nvFlg1_23") & 0x02) != 0; }
            set
            {
                if (value)
                {
                    UpdateByteValueAt("_nvFlg1_23", (byte)(GetByteValueAt("_nvFlg1_23") | 0x02));
                }
                else
                {
                    UpdateByteValueAt("_nvFlg1_23", (byte)(GetByteValueAt("_nvFlg1_23") & ~(0x02)));
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the VSpdInstantOff flag is set.
        /// </summary>
        public bool VSpdInstantOff
        {
            get { return (GetByteValueAt("_nvFlg1_23") & 0x01) != 0; }
            set
            {
                if (value)
                {
                    UpdateByteValueAt("_nvFlg1_23", (byte)(GetByteValueAt("_nvFlg1_23") | 0x01));
                }
                else
                {
                    UpdateByteValueAt("_nvFlg1_23", (byte)(GetByteValueAt("_nvFlg1_23") & ~(0x01)));
                }
            }
        }

        /// <summary>
        /// Gets or sets the VSpd PWM frequency range.
        /// </summary>
        public PWMFrequencyRange PWMFrequencyRange
        {
            get
            {
                // Bit 4 of _nvFlg4_23: set is High, clear is Low.
                return ((GetByteValueAt("_nvFlg4_23") & 0x10) != 0) ? PWMFrequencyRange.High : PWMFrequencyRange.Low;
            }
            set
            {
                if (value == PWMFrequencyRange.High)
                {
                    UpdateByteValueAt("_nvFlg4_23", (byte)(GetByteValueAt("_nvFlg4_23") | 0x10));
                }
                else
                {
                    UpdateByteValueAt("_nvFlg4_23", (byte)(GetByteValueAt("_nvFlg4_23") & ~(0x10)));
                }
            }
        }
        
        /// <summary>
        /// Gets the Variable speed tab one alternate W mode.
        /// </summary>
        /// <returns>The VSpdAlternateW flag that indicates what the alternate W flag should be for the T1 VSpd tap.</returns>
        private AlternateWMode GetVSpdAlternateW()
        {
            var onlyTriggerWCool = ((GetByteValueAt("_nvFlg2_23") & 0x01) == 0x01);
            var isAlternateW = ((GetByteValueAt("_nvFlg4_23") & 0x04) == 0x04);

            if (!isAlternateW) return AlternateWMode.Back;

            return (!onlyTriggerWCool) ? AlternateWMode.Normal : AlternateWMode.HP_Cool_Delay;
        }

        /// <summary>
        /// Sets the variable speed tap one alternate W mode.
        /// </summary>
        /// <param name="alternameWMode">The alternate w mode to set.</param>
        private void SetVSpdAlternateW(AlternateWMode alternameWMode)
        {
            //Clear _nvFlg2_23 bit 0 and _nvFlg4_23 bit 2 before setting the requested mode.
            UpdateByteValueAt("_nvFlg2_23", (byte)(GetByteValueAt("_nvFlg2_23") & ~(0x01)));
            UpdateByteValueAt("_nvFlg4_23", (byte)(GetByteValueAt("_nvFlg4_23") & ~(0x04)));

            // Because both bits start cleared, the modes are exclusive. Back leaves both clear,
            // Normal sets _nvFlg4_23 bit 2, and HP_Cool_Delay sets that bit and _nvFlg2_23 bit 0.
            switch(alternameWMode)
            {
                case AlternateWMode.Normal:
                {
                    UpdateByteValueAt("_nvFlg4_23", (byte)(GetByteValueAt("_nvFlg4_23") | 0x04));
                    break;
                }
                case AlternateWMode.HP_Cool_Delay:
                {
                    UpdateByteValueAt("_nvFlg2_23", (byte)(GetByteValueAt("_nvFlg2_23") | 0x01));
                    UpdateByteValueAt("_nvFlg4_23", (byte)(GetByteValueAt("_nvFlg4_23") | 0x04));
                    break;   
                }
            }
        }

        
        
        /// <summary>
        /// Gets the matching T1 tap demand constant zone.
        /// Depending on the AlternateWMode setting different W demands are sent to the LINE O + W Input to T1
        /// Normal mode - Same as T0, Tstat mode - Hp_Cool_Delay, W is
        /// associated with the Cool demand by default (_NVFlags2_23, Bit 0 and Bit 2 = 1)
        /// Back_up_heat Mode – W is associated with the backup heat demand (_NVFlags2_23, bit 0 =0)
        /// </summary>
        public string BackupTstatTap => HEAT;

        /// <summary>
        /// See documentation surrounding BackupTstatTap property.
        /// </summary>
        public string BackupVSpdTap => HEAT;

        /// <summary>
        /// See documentation surrounding BackupTstatTap property.
        /// </summary>
        public string HeatPumpVSpdTap => DELAY;

        /// <summary>
        /// See documentation surrounding BackupTstatTap property.
        /// </summary>
        public string MinVSpdTap => COOL;

        #endregion
    }
}
