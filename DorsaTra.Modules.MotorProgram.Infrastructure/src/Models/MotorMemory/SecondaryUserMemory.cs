/*
 * Holds a 2048-byte image of a motor control's secondary memory and reads and writes its fields
 * little-endian, either by byte offset or by parameter name through a memory map. The constructor
 * sizes the image, picks the read window for a read mode, then fills every mapped field with its
 * default from the map; UpdateEE later replaces the image contents. Getters turn raw fields into
 * display text (counters, run times, pass marks, recent data points), and the diagnostic row lists
 * call these lazily. Checksum0_OK and Checksum2_OK compare the stored words with fresh sums over
 * the image, so edits leave them mismatched until RecalculateStoredChecksums runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.Infrastructure.Exceptions;
using DorsaTra.Shared.Licensing.Interfaces;
using DorsaTra.Utilities.Logging;
using DorsaTra.Utilities.Logging.Interfaces;
using Microsoft.Practices.ServiceLocation;

namespace DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory {
    /// <summary>
    /// Base for the per-variant memories. Subclasses supply the window properties, the checksum
    /// verdict, horsepower and the cutback-temperature text, and may override the virtual
    /// conversions and counters. The shared state is SEE plus Map, and every name-based accessor
    /// finds its offset through Map.OffsetOfParameter.
    /// </summary>
    public abstract class SecondaryUserMemory {
  #region Constant Declarations

        /// <summary>
        /// Format for two-digit, zero-padded parts of the manufacturing date, so 5 prints as "05".
        /// </summary>
        protected const string DtFormat = "00";

        // Power Factor constants
        const double    POWER_FACTOR_DENOMINATOR            = 1;
        /// <summary>
        /// The numerator offset and the denominator are both 1, so PowerInWatts returns its input
        /// plus one; for example, 100 gives 101.
        /// </summary>
        const short     POWER_FACTOR                        = 1;

        // Temperature constants
        protected const short TemperatureFactor = 1070;
        /// <summary>
        /// This is an instance field, not a constant, so a subclass can change the divisor
        /// TemperatureInCelsius uses. With the defaults, a raw 0 gives round(1070 / 353.08) = 3.
        /// </summary>
        protected double TemperatureFactorDenominator = 353.08;

        // Voltage constants
        protected static double VOLTAGE_FACTOR = 0.4012;

        // percent format
        protected const string PctFormat = "0.00";

        /// <summary>
        /// Low and high bytes of each read mode's start address. The user area starts at high 1,
        /// low 0, that is 0x0100, while diagnostic and full reads start at 0.
        /// </summary>
        protected const byte AddressOffSetLowDiagnostic = 0;
        protected const byte AddressOffSetHighDiagnostic = 0;
        protected const byte AddressOffSetLowFull = 0;
        protected const byte AddressOffSetHighFull = 0;
        protected const byte AddressOffSetLowUserArea = 0;
        protected const byte AddressOffSetHighUserArea = 1;

        /// <summary>
        /// The test byte sits at 0x07FF, the last byte of the 0x800 image.
        /// </summary>
        protected const byte AddressOffSetLowTestByte = 0xFF;
        protected const byte AddressOffSetHighTestByte = 0x07;

        /// <summary>
        /// Window lengths per read mode. The user area runs 0x700 bytes from 0x0100 and so ends
        /// exactly at 0x800. The short user area runs 0x100 bytes from 0x0100 and ends at 0x200,
        /// the small-chip full length. These are static and not readonly, so a change affects every
        /// instance.
        /// </summary>
        protected static short BytesToReadWriteDiagnostic = 0x100;
        protected static short BytesToReadWriteFull = 0x800;
        protected static short BytesToReadWriteFullShort = 0x200;
        protected static short BytesToReadWriteUserArea = 0x700;
        protected static short BytesToReadWriteUserAreaShort = 0x100;

        /// <summary>
        /// Size of SEE. Every instance built through the map constructor gets a 0x800 (2048) byte
        /// image whatever the read mode; the mode only narrows the window.
        /// </summary>
        protected const int SzEe = 0x800;

        /// <summary>
        /// BytePrefix and UserBytePrefix hold the same text, so either builds the same key.
        /// </summary>
        public const string KeyPrefix = "eeUserKey_";
        public const string BytePrefix = "eeUser_";
        public const string ZalvolorBytePrefix = "eePreload_";
        public const string UserBytePrefix = "eeUser_";

        /// <summary>
        /// Appended to the time row headers in the diagnostic lists.
        /// </summary>
        protected const string TIME_ENTITY_FORMAT = "(Yrs-Dys hrs:min:sec)";
   #endregion

        /// <summary>
        /// Backing fields for Firmware and for subclasses implementing the abstract window
        /// properties.
        /// </summary>
        protected string MFirmware;
        protected short MUserMemoryBytesToReadWrite;
        protected byte  MUserMemoryStartingOffsetHigh;
        protected byte  MUserMemoryStartingOffsetLow;

        /// <summary>
        /// Byte count of the active read window. SetReadModeValues sets it, and RawBytes,
        /// MemoryContentsAreValid and GetUsedMemoryBlocks read it.
        /// </summary>
        public abstract short UserMemoryBytesToReadWrite { get; set; }

        /// <summary>
        /// The window start is kept as two bytes; GetUsedMemoryBlocks rebuilds it as high * 256 +
        /// low.
        /// </summary>
        public abstract byte UserMemoryStartingOffsetLow { get; set; }

        public abstract byte UserMemoryStartingOffsetHigh { get; set; }

        /// <summary>
        /// Offset of the test byte, split into low and high bytes like the window start.
        /// </summary>
        public abstract byte TestByteStartingOffsetLow { get; }

        public abstract byte TestByteStartingOffsetHigh { get; }

        /// <summary>
        /// Lengths and start offsets of production copies A and B, each also exposed as separate
        /// low and high bytes. The subclass supplies all of them.
        /// </summary>
        public abstract short ProductionCopyABytesToReadWrite { get; }

        public abstract byte ProductionCopyABytesToReadWriteLow { get; }

        public abstract byte ProductionCopyABytesToReadWriteHigh { get; }

        public abstract byte ProductionCopyBBytesToReadWriteLow { get; }

        public abstract byte ProductionCopyBBytesToReadWriteHigh { get; }

        public abstract byte ProductionCopyAStartingOffsetLow { get; }

        public abstract byte ProductionCopyAStartingOffsetHigh { get; }

        public abstract short ProductionCopyBBytesToReadWrite { get; }

        public abstract byte ProductionCopyBStartingOffsetLow { get; }

        public abstract byte ProductionCopyBStartingOffsetHigh { get; }

        /// <summary>
        /// Text for the temperature cutback row in GetTotalsDiagnosticDefinition; the subclass
        /// supplies it.
        /// </summary>
        public abstract string TotalTimeInCutbackTemperature { get; }

        public abstract HorsePower HorsePower { get; }

        /// <summary>
        /// The subclass decides which checksum sections must match, and can combine Checksum0_OK
        /// and Checksum2_OK.
        /// </summary>
        public abstract bool Checksums_OK();

        /// <summary>
        /// Leaves SEE and Map null, so any accessor used before a subclass assigns them throws
        /// NullReferenceException.
        /// </summary>
        protected SecondaryUserMemory() {
        }

        // E2PROM image that has been retrieved from or will be loaded into the E2PROM
        public byte[] SEE { get; protected set; }

        /// <summary>
        /// Memory map that turns parameter names into offsets, types, defaults, valid ranges and
        /// reset or display rules.
        /// </summary>
        protected SecondaryMemoryMap<SecondaryMemoryMapDefinitionBase<SecondaryMemoryMapDefinitionEntryBase, SecondaryMemoryMapMetaDataBase>, SecondaryMemoryMapDefinitionEntryBase, SecondaryMemoryMapMetaDataBase> Map;

        /// <summary>
        /// Order matters: SEE must exist and Map must be set before InitDefaults writes defaults at
        /// Map's offsets. SetReadModeValues calls the abstract setters from this constructor, so
        /// the subclass setters run before the subclass constructor body.
        /// </summary>
        protected SecondaryUserMemory(SecondaryMemoryMap<SecondaryMemoryMapDefinitionBase<SecondaryMemoryMapDefinitionEntryBase, SecondaryMemoryMapMetaDataBase>, SecondaryMemoryMapDefinitionEntryBase,
                SecondaryMemoryMapMetaDataBase> map, SecondaryMemoryReadType readMode = SecondaryMemoryReadType.Full) {
            SEE = new byte[SzEe];
            // This runs before Map is assigned, which works because the fixed-constant overload
            // never touches the map.
            SetReadModeValues(readMode);
            Map = map;
            InitDefaults();
        }

        /// <summary>
        /// Sets the window from map metadata instead of the fixed constants. DiagnosticInfo and
        /// Full set only the length and keep the current start. UserArea and ProductionArea cover a
        /// checksum section plus the two bytes after it: for a section 0x0100..0x06FD the length is
        /// 0x5FE + 2 = 0x600, with start bytes low 0x00 and high 0x01. Modes without a case leave
        /// the window unchanged.
        /// </summary>
        protected void SetReadModeValues(SecondaryMemoryMap<SecondaryMemoryMapDefinitionBase<SecondaryMemoryMapDefinitionEntryBase, SecondaryMemoryMapMetaDataBase>, SecondaryMemoryMapDefinitionEntryBase,SecondaryMemoryMapMetaDataBase> map, SecondaryMemoryReadType readMode) {
            switch (readMode) {
                case SecondaryMemoryReadType.DiagnosticInfo:
                    UserMemoryBytesToReadWrite = (short)map.MemoryMapDefinitions.MetaData.BlockSEELengthInt;
                    break;
                case SecondaryMemoryReadType.Full:
                    UserMemoryBytesToReadWrite = (short)map.MemoryMapDefinitions.MetaData.BlockSEELengthInt;
                    break;
                case SecondaryMemoryReadType.UserArea:
                    UserMemoryBytesToReadWrite = (short)(map.MemoryMapDefinitions.MetaData.ChksumSection0EndInt - map.MemoryMapDefinitions.MetaData.ChksumSection0BeginInt + 1 + 2); // Extra 2 bytes are for checksum bytes
                    // The byte cast keeps only the low 8 bits, the same as masking with 0xFF.
                    UserMemoryStartingOffsetLow = (byte)map.MemoryMapDefinitions.MetaData.ChksumSection0BeginInt;
                    UserMemoryStartingOffsetHigh = (byte)(map.MemoryMapDefinitions.MetaData.ChksumSection0BeginInt >> 8 & 0xFF);
                    break;
                case SecondaryMemoryReadType.ProductionArea:
                    UserMemoryBytesToReadWrite = (short)(map.MemoryMapDefinitions.MetaData.ChksumSection2EndInt - map.MemoryMapDefinitions.MetaData.ChksumSection2BeginInt + 1 + 2);  // Extra 2 bytes are for checksum bytes
                    UserMemoryStartingOffsetLow = (byte)(map.MemoryMapDefinitions.MetaData.ChksumSection2BeginInt & 0xFF);
                    UserMemoryStartingOffsetHigh = (byte)(map.MemoryMapDefinitions.MetaData.ChksumSection2BeginInt >> 8 & 0xFF);
                    break;
            }
        }

        /// <summary>
        /// Fixed-constant variant used by the constructor; an unlisted mode leaves the window as it
        /// was.
        /// </summary>
        protected void SetReadModeValues(SecondaryMemoryReadType readMode) {
            switch (readMode) {
                case SecondaryMemoryReadType.DiagnosticInfo:
                    UserMemoryBytesToReadWrite = BytesToReadWriteDiagnostic;
                    UserMemoryStartingOffsetLow = AddressOffSetLowDiagnostic;
                    UserMemoryStartingOffsetHigh = AddressOffSetHighDiagnostic;
                    break;
                case SecondaryMemoryReadType.Full:
                    UserMemoryBytesToReadWrite = BytesToReadWriteFull;
                    UserMemoryStartingOffsetLow = AddressOffSetLowFull;
                    UserMemoryStartingOffsetHigh = AddressOffSetHighFull;
                    break;
                case SecondaryMemoryReadType.UserArea:
                    UserMemoryBytesToReadWrite = BytesToReadWriteUserArea;
                    UserMemoryStartingOffsetLow = AddressOffSetLowUserArea;
                    UserMemoryStartingOffsetHigh = AddressOffSetHighUserArea;
                    break;
                case SecondaryMemoryReadType.SmallChip:
                    UserMemoryBytesToReadWrite = BytesToReadWriteFullShort;
                    UserMemoryStartingOffsetLow = AddressOffSetLowFull;
                    UserMemoryStartingOffsetHigh = AddressOffSetHighFull;
                    break;
                case SecondaryMemoryReadType.UserAreaSmallChip:
                    UserMemoryBytesToReadWrite = BytesToReadWriteUserAreaShort;
                    UserMemoryStartingOffsetLow = AddressOffSetLowUserArea;
                    UserMemoryStartingOffsetHigh = AddressOffSetHighUserArea;
                    break;
            }
        }

        /// <summary>
        /// Settable only by subclasses. The base never sets it, so it stays 0 unless a subclass
        /// assigns it.
        /// </summary>
        public virtual byte BlakBoxType { get; protected set; }

        /// <summary>
        /// Exposes the same map instance that the accessors use.
        /// </summary>
        public SecondaryMemoryMap<SecondaryMemoryMapDefinitionBase<SecondaryMemoryMapDefinitionEntryBase, SecondaryMemoryMapMetaDataBase>, SecondaryMemoryMapDefinitionEntryBase, SecondaryMemoryMapMetaDataBase>
                EEMap { get { return Map; } }

        #region Memory Access

        /// <summary>
        /// Negative offsets are ignored, and the name-based overloads treat an offset of -1 or
        /// below as not found, so writing to an unknown name changes nothing. Offsets at or past
        /// SEE.Length are not checked and throw IndexOutOfRangeException.
        /// </summary>
        public void ByteValueAt(short mAddr, byte value) {
            if (mAddr < 0) {
                return;
            }
            SEE[mAddr] = value;
        }

        /// <summary>
        /// Unknown names read as 0, so a missing parameter cannot be told apart from a stored zero.
        /// </summary>
        public byte ByteValueAt(string paramNameStr) {
            if (Map.OffsetOfParameter(paramNameStr) <= -1) {
                return 0;
            }
            return ByteValueAt(Map.OffsetOfParameter(paramNameStr));
        }

        /// <summary>
        /// There is no lookup check here; an unknown name relies on the negative-offset guard in
        /// the short overload.
        /// </summary>
        public void ByteValueAt(string paramNameStr, byte value) {
            ByteValueAt(Map.OffsetOfParameter(paramNameStr), value);
        }

        /// <summary>
        /// Unguarded read: the offset must lie in 0..SEE.Length-1, or the array index throws.
        /// </summary>
        public byte ByteValueAt(short mAddr) {
            return SEE[mAddr];
        }

        /// <summary>
        /// A name ending in _ and a number, such as eePassmarksNew_6, reads one bit, and the whole
        /// name, suffix included, is looked up in the map. eeUL_fault bits come from the 32-bit
        /// word and return 1 when set. Other bits are inverted, so byte 0xBF gives 1 for bit 6,
        /// which is clear. A name without a numeric suffix, including eeUL_fault itself, returns
        /// the whole byte.
        /// </summary>
        public byte BitValueAt(string parameterName) {
            int separatorIndex = parameterName.LastIndexOf("_");
            int bitIndex;
            if (separatorIndex != -1 && int.TryParse(parameterName.Substring(separatorIndex + 1), out bitIndex)) {
                if (parameterName.Contains("eeUL_fault")) {
                    return (byte)(((LongWordValueAt(Map.OffsetOfParameter(parameterName)) >> bitIndex) & 1) == 1 ? 1 : 0);
                }
                return (byte)(((ByteValueAt(Map.OffsetOfParameter(parameterName)) >> bitIndex) & 1) == 1 ? 0 : 1);
            }
            return ByteValueAt(Map.OffsetOfParameter(parameterName));
        }

        /// <summary>
        /// Name-based ASCII access. Offsets that are unknown or out of range read as '\0', and
        /// writes to them are dropped by the short overloads.
        /// </summary>
        public char AsciiValueAt(string paramNameStr) {
            return AsciiValueAt(Map.OffsetOfParameter(paramNameStr));
        }

        public void AsciiValueAt(string paramNameStr, char value) {
            AsciiValueAt(Map.OffsetOfParameter(paramNameStr), value);
        }

        /// <summary>
        /// Convert.ToChar maps each byte 0..255 straight to the char with that code.
        /// </summary>
        public char AsciiValueAt(short mAddr) {
            if (mAddr < 0 || mAddr > SEE.GetUpperBound(0)) {
                return '\0';
            }
            return Convert.ToChar(SEE[mAddr]);
        }

        /// <summary>
        /// Convert.ToByte throws OverflowException for chars above 255 instead of truncating them.
        /// </summary>
        public void AsciiValueAt(short mAddr, char value) {
            if (mAddr < 0 || mAddr > SEE.GetUpperBound(0)) {
                return;
            }
            ByteValueAt(mAddr, Convert.ToByte(value));
        }

        public int WordValueAt(string paramNameStr) {
            return WordValueAt(Map.OffsetOfParameter(paramNameStr));
        }

        public void WordValueAt(string paramNameStr, int value) {
            WordValueAt(Map.OffsetOfParameter(paramNameStr), value);
        }

        /// <summary>
        /// Reads two bytes, low first: 0x34 at mAddr and 0x12 at mAddr + 1 give 0x1234 (4660). The
        /// upper bound leaves room for the second byte, and offsets that don't fit read 0.
        /// </summary>
        public int WordValueAt(short mAddr) {
            if (mAddr < 0 || mAddr > SEE.GetUpperBound(0) - 1) {
                return 0;
            }
            return (Convert.ToInt32(SEE[mAddr + 1]) << 8) + Convert.ToInt32(SEE[mAddr]);
        }

        /// <summary>
        /// Only the low 16 bits of value are stored, so 0x12345 writes 0x2345, and a negative value
        /// stores its two's-complement low bytes. Out-of-range offsets are ignored.
        /// </summary>
        public void WordValueAt(short mAddr, int value) {
            if (mAddr < 0 || mAddr > SEE.GetUpperBound(0) - 1) {
                return;
            }
            ByteValueAt(Convert.ToInt16(mAddr + 1), Convert.ToByte((value >> 8) & 0xFF));
            ByteValueAt(Convert.ToInt16(mAddr), Convert.ToByte(value & 0xFF));
        }

        /// <summary>
        /// Reads four bytes, least significant first, giving 0..0xFFFFFFFF. The result is never
        /// negative, even when the top bit is set.
        /// </summary>
        public long LongWordValueAt(short mAddr) {
            if (mAddr < 0 || mAddr > SEE.GetUpperBound(0) - 3) {
                return 0;
            }
            return (Convert.ToInt64(SEE[mAddr + 3]) << 24) + (Convert.ToInt64(SEE[mAddr + 2]) << 16) + (Convert.ToInt64(SEE[mAddr + 1]) << 8) + Convert.ToInt64(SEE[mAddr]);
        }

        /// <summary>
        /// Bits above 32 are dropped. Each byte is masked before Convert.ToByte, so the conversion
        /// cannot overflow.
        /// </summary>
        public void LongWordValueAt(short mAddr, long value) {
            if (mAddr < 0 || mAddr > SEE.GetUpperBound(0) - 3) {
                return;
            }
            ByteValueAt(Convert.ToInt16(mAddr + 3), Convert.ToByte((value >> 24) & 0xFF));
            ByteValueAt(Convert.ToInt16(mAddr + 2), Convert.ToByte((value >> 16) & 0xFF));
            ByteValueAt(Convert.ToInt16(mAddr + 1), Convert.ToByte((value >> 8) & 0xFF));
            ByteValueAt(Convert.ToInt16(mAddr), Convert.ToByte(value & 0xFF));
        }

        public long LongWordValueAt(string paramNameStr) {
            return LongWordValueAt(Map.OffsetOfParameter(paramNameStr));
        }

        public void LongWordValueAt(string paramNameStr, long value) {
            LongWordValueAt(Map.OffsetOfParameter(paramNameStr), value);
        }

        /// <summary>
        /// Three-byte little-endian field with range 0..0xFFFFFF, using the same bounds handling as
        /// the word and long-word accessors.
        /// </summary>
        public void ThreeByteValueAt(short mAddr, long value) {
            if (mAddr < 0 || mAddr > SEE.GetUpperBound(0) - 2) {
                return;
            }
            ByteValueAt(Convert.ToInt16(mAddr + 2), Convert.ToByte((value >> 16) & 0xFF));
            ByteValueAt(Convert.ToInt16(mAddr + 1), Convert.ToByte((value >> 8) & 0xFF));
            ByteValueAt(Convert.ToInt16(mAddr), Convert.ToByte(value & 0xFF));
        }

        public long ThreeByteValueAt(short mAddr) {
            if (mAddr < 0 || mAddr > SEE.GetUpperBound(0) - 2) {
                return 0;
            }
            return (Convert.ToInt64(SEE[mAddr + 2]) << 16) + (Convert.ToInt64(SEE[mAddr + 1]) << 8) + Convert.ToInt64(SEE[mAddr]);
        }

        public void ThreeByteValueAt(string parameterName, long value) {
            ThreeByteValueAt(Map.OffsetOfParameter(parameterName), value);
        }

        public long ThreeByteValueAt(string parameterName) {
            return ThreeByteValueAt(Map.OffsetOfParameter(parameterName));
        }

        /// <summary>
        /// Null when the name is not in the map.
        /// </summary>
        public string GetParameterSize(string parameterName) {
            return Map.ParameterByName(parameterName)?.Parameter_Size;
        }

        /// <summary>
        /// 0 when the name is not in the map.
        /// </summary>
        public int GetParameterId(string parameterName) {
            return Map.ParameterByName(parameterName)?.Id ?? 0;
        }

        /// <summary>
        /// True when at least one map entry may be reset by this kind of user, which decides
        /// whether a reset is offered at all.
        /// </summary>
        public bool AllowReset(bool internalUser) {
            return Map.MemoryMapDefinitions.Entries.Any(entity => AllowReset(entity.Id, internalUser));
        }

        /// <summary>
        /// Internal users follow the map's lab reset rule, everyone else the customer rule.
        /// </summary>
        public bool AllowReset(int parameterId, bool internalUser) {
            return internalUser ? Map.AllowLabReset(parameterId) : Map.AllowCustomerReset(parameterId);
        }

        #endregion

        /// <summary>
        /// The stream from File.Create is disposed by the writer in the stream overload.
        /// </summary>
        public void SaveToMotorolaHexFile(string strFilespec) {
            SaveToMotorolaHexFile(File.Create(strFilespec));
        }

        /// <summary>
        /// Writes SEE as Motorola S-records: a fixed S0 header, one S2 record per 16 bytes with a
        /// 24-bit address, and a fixed S8 end record. Disposing the writer also closes the stream
        /// passed in. Each record takes exactly 16 bytes, so the image length is expected to be a
        /// multiple of 16.
        /// </summary>
        public void SaveToMotorolaHexFile(Stream stream) {
            int cs = 0;

            using (var fStrm = new StreamWriter(stream)) {

                string strSEE = "S0030000FC";
                fStrm.WriteLine(strSEE);
                int n = 0;

                for (int i = 0, loopTo = SEE.Length; i < loopTo; i += 16) {

                    // S214FFFC00808080808080808080808080808080808065
                    strSEE = "S214";
                    // n stays 0, so each record's address is the image offset i.
                    strSEE += (i + n).ToString("X6");

                    // The checksum covers the count byte 0x14 (3 address bytes + 16 data bytes + 1
                    // checksum byte = 20) and the three address bytes, parsed back from the hex
                    // text.
                    cs = int.Parse(strSEE.Substring(2, 2), NumberStyles.AllowHexSpecifier);
                    cs += int.Parse(strSEE.Substring(4, 2), NumberStyles.AllowHexSpecifier);
                    cs += int.Parse(strSEE.Substring(6, 2), NumberStyles.AllowHexSpecifier);
                    cs += int.Parse(strSEE.Substring(8, 2), NumberStyles.AllowHexSpecifier);

                    for (int j = 0; j <= 15; j++) {

                        byte rec = ByteValueAt(Convert.ToInt16(i + j));

                        strSEE = strSEE + rec.ToString("X2");
                        cs += rec;
                    }

                    // The checksum is the one's complement of the low byte of the sum. For address
                    // 0 and sixteen 0x80 bytes, the sum is 0x14 + 16 * 0x80 = 0x814; its low byte
                    // is 0x14, so the checksum is 0xFF - 0x14 = 0xEB.
                    cs = 0xFF - (cs & 0xFF);

                    strSEE = strSEE + cs.ToString("X2");
                    fStrm.WriteLine(strSEE);
                }

                // Termination record with a zero start address, written after the last data
                // record.
                fStrm.WriteLine("S804000000FB");
                fStrm.Close();
            }
        }

        /// <summary>
        /// Produces the same output as the instance overload, for any byte array. data[i + j]
        /// throws IndexOutOfRangeException if the length is not a multiple of 16.
        /// </summary>
        public static void SaveToMotorolaHexFile(byte[] data, Stream stream) {
            int cs;
            using (var fStrm = new StreamWriter(stream)) {

                string strSEE = "S0030000FC";
                fStrm.WriteLine(strSEE);
                var n = 0;

                for (int i = 0, loopTo = data.Length; i < loopTo; i += 16) {
                    strSEE = "S214";
                    strSEE += (i + n).ToString("X6");

                    cs = int.Parse(strSEE.Substring(2, 2), NumberStyles.AllowHexSpecifier);
                    cs += int.Parse(strSEE.Substring(4, 2), NumberStyles.AllowHexSpecifier);
                    cs += int.Parse(strSEE.Substring(6, 2), NumberStyles.AllowHexSpecifier);
                    cs += int.Parse(strSEE.Substring(8, 2), NumberStyles.AllowHexSpecifier);

                    for (int j = 0; j <= 15; j++) {
                        byte rec = data[i + j];
                        strSEE = strSEE + rec.ToString("X2");
                        cs += rec;
                    }

                    cs = 0xFF - (cs & 0xFF);
                    strSEE = strSEE + cs.ToString("X2");
                    fStrm.WriteLine(strSEE);
                }

                fStrm.WriteLine("S804000000FB");
                fStrm.Close();
            }
        }

        /// <summary>
        /// Groups the active window into runs of 16-byte rows that hold anything other than 0xFF.
        /// Suppose the window starts at 0x0100, rows 0x100 and 0x110 are used and row 0x120 is
        /// blank. The run grows to 32 bytes, block (0x100, 32) is added at the blank row, and the
        /// scan jumps to 0x130, past the row already known to be blank. A run still open at the end
        /// is added after the loop.
        /// </summary>
        public List<SecondaryMemoryBlock> GetUsedMemoryBlocks() {
            var blocks = new List<SecondaryMemoryBlock>();

            int readLength = UserMemoryBytesToReadWrite;
            // Start address rebuilt from its two bytes; high 1 and low 0 give 0x0100.
            short startAddr = (short)((Convert.ToInt16(UserMemoryStartingOffsetHigh) << 8) + Convert.ToInt16(UserMemoryStartingOffsetLow));

            var addr = startAddr;
            short data_length = 0;
            while (addr + data_length < (startAddr + readLength)) {
                if (IsBlockUsed((short)(addr + data_length), 16)) {
                    data_length += 16;
                } else if (data_length > 0) {
                    blocks.Add(new SecondaryMemoryBlock(addr, data_length));
                    // Skips the blank row just tested, along with the run, so it is not tested
                    // again.
                    addr += (short)(data_length + 16);
                    data_length = 0;
                } else {
                    addr += 16;
                }
            }
            if (data_length > 0)
                blocks.Add(new SecondaryMemoryBlock(addr, data_length));
            return blocks;
        }

        /// <summary>
        /// A row counts as used when any byte is not 0xFF. Unlike MemoryContentsAreValid, rows of
        /// 0x00 count as used.
        /// </summary>
        bool IsBlockUsed(short offset, short length) {
            for (short i = 0; i <= length - 1; i++) {
                if (ByteValueAt((short)(offset + i)) != 0xFF) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns exactly eight binary digits, most significant first. Input is clamped to 0..255,
        /// so 5 gives "00000101" and 300 gives "11111111".
        /// </summary>
        public static string DecToBin(short arg) {
            int power;
            string binary = "";

            if (arg > 255) {
                arg = 255;
            }

            // Drop negatives
            if (arg < 0)
                arg = 0;

            for (power = 7; power >= 0; power += -1) // Start with 128, then 64, etc.
            {
                // Each step takes the digit for 2^power and subtracts its value, leaving the
                // remainder for the next lower bit.
                short digit = Convert.ToInt16(Math.Floor(arg / Math.Pow(2.0, power)));
                binary += Convert.ToString(digit).Trim();
                arg = Convert.ToInt16(arg - digit * Math.Pow(2.0, power));
            }
            return binary;
        }

        public static string BooleanToWord(bool booleanValue) {
            if (booleanValue)
                return "Yes";
            else
                return "No";
        }

        #region Common Conversions

        /// <summary>
        /// Adds TemperatureFactor to the raw reading, divides by TemperatureFactorDenominator and
        /// rounds half to even (the Math.Round default). For example, 2460 gives 3530 / 353.08 ≈
        /// 9.998, so 10.
        /// </summary>
        public virtual int TemperatureInCelsius(long temp) {
            return Convert.ToInt32(Math.Round((temp + TemperatureFactor) / TemperatureFactorDenominator));
        }

        /// <summary>
        /// Scales by the overridable VoltageFactor; with 0.4012, a raw 500 becomes 200.6, which
        /// rounds to 201.
        /// </summary>
        public virtual int Voltage(int volts) {
            return Convert.ToInt32(Math.Round(volts * VoltageFactor));
        }

        /// <summary>
        /// Packs the _H, _M and _L bytes into one 24-bit count; H 0, M 1, L 2 gives 258. The result
        /// is the raw count, not seconds; only TimeInSeconds applies Timebase.
        /// </summary>
        public int TotalSeconds(string timeParam) {
            int hrs = Convert.ToInt32(ByteValueAt(timeParam + "_H"));
            int min = Convert.ToInt32(ByteValueAt(timeParam + "_M"));
            int sec = Convert.ToInt32(ByteValueAt(timeParam + "_L"));

            return (hrs << 16) + (min << 8) + sec;
        }

        /// <summary>
        /// Seconds per count of the time fields, overridable per variant.
        /// </summary>
        public virtual double Timebase { get { return 29.82605; } }

        public double TimeInSeconds(int time) {
            return time * Timebase;
        }

        /// <summary>
        /// For example, 258 counts * 29.82605 = 7695.12, which Convert.ToInt32 rounds to 7695
        /// seconds before MotorTime formats it.
        /// </summary>
        public string Time(string timeParam) {
            var seconds = Convert.ToInt32(TimeInSeconds(TotalSeconds(timeParam)));
            return new MotorTime(seconds).ToString();
        }

        // Gets counts
        public string Count(string countParam) {
            // Uses the same 24-bit _H/_M/_L packing as TotalSeconds and returns it as decimal
            // text; H 1, M 0, L 5 gives "65541".
            return Convert.ToString((Convert.ToInt32(ByteValueAt(countParam + "_H")) << 16) + (Convert.ToInt32(ByteValueAt(countParam + "_M") << 8)) + Convert.ToInt32(ByteValueAt(countParam + "_L")));
        }

        /// <summary>
        /// Full scale is 65535, so 32768 gives 50 and 65535 gives 100.
        /// </summary>
        public int DemandAsPercent(int torque) {
            return Convert.ToInt32(Math.Round((double)torque / 65535 * 100));
        }

        public int PowerInWatts(long temp) {
            return Convert.ToInt32(Math.Round((temp + POWER_FACTOR) / POWER_FACTOR_DENOMINATOR));
        }

        /// <summary>
        /// 23100 counts as 100 percent, so 11550 gives 50.
        /// </summary>
        public int WattsAsPercent(int watts) {
            return Convert.ToInt32(Math.Round((double)watts / 23100 * 100));
        }

        /// <summary>
        /// Computes watts * 65536 / torque / 22, rounded. 100 W at torque 32768 gives 6553600 /
        /// 32768 / 22 ≈ 9.09, so 9. The zero check matters because dividing by zero torque yields
        /// infinity, which Convert.ToInt32 rejects with OverflowException.
        /// </summary>
        public int Speed(int watts, int torque) {
            if (watts == 0 || torque == 0) {
                return 0;
            }
            return Convert.ToInt32(Math.Round((watts * Math.Pow(2, 16)) / torque / 22));
        }

        #endregion

        #region Methods

        public string GetParameterForId(int id) {
            return Map.GetParameterForId(id);
        }

        public int GetIdForParameter(string parameterName){
            return Map.ParameterByName(parameterName).Id;
        }

        /// <summary>
        /// Passes the revision, type and voltage code to GroupLookupHelper with null as the fourth
        /// argument, and discards the uniqueness flag.
        /// </summary>
        public string LookupGroup(string fPath, short contRev, short contType, short volt) {
            bool fUnique;
            return GroupLookupHelper.LookupGroup(contRev, contType, volt, null, out fUnique);
        }

        /// <summary>
        /// Voltage code from eeMflg0: bit 7 gives 2 and takes precedence over bit 6, which gives 1.
        /// So 0xC0 gives 2, 0x40 gives 1 and 0x00 gives 0.
        /// </summary>
        public string Group2(string fPath = "") {
            short volt;
            if ((MFlg0 & 0x80) == 0x80)
                volt = 2;
            else if ((MFlg0 & 0x40) == 0x40)
                volt = 1;
            else
                volt = 0;
            return LookupGroup(fPath, ControlRev, ControlType, volt);
        }

        /// <summary>
        /// Unlike Group2, this checks bit 6 only, so 0x80 gives 0 and 0xC0 gives 1.
        /// </summary>
        public string Group(string fPath = "") {
            var contType = ControlType;
            var volt = (MFlg0 & 0x40) == 0x40 ? (short)1 : (short)0;
            var contRev = ControlRev;
            return LookupGroup(fPath, contRev, contType, volt);
        }

        /// <summary>
        /// Lists decimal values, each followed by '|'; bytes 1 and 255 give "1|255|". It counts
        /// from offset 0 for the window length, not from the window start.
        /// </summary>
        public string RawBytes() {
            string result = "";
            for (short i = 0; i <= UserMemoryBytesToReadWrite - 1; i++) {
                result = result + ByteValueAt(i).ToString() + "|";
            }

            return result;
        }

        public string GetParameterHelp(string strParameterName) {
            return Map.ParameterHelpText(strParameterName);
        }

        /// <summary>
        /// Writes each map entry's default at its offset, by type. The loop stops at the first
        /// entry with no size, so later entries keep whatever SEE holds (zeros right after
        /// construction), which makes map order matter. Words keep 16 bits and bytes 8, so a
        /// default of "-1" stores 0xFFFF or 0xFF. Bit entries write their whole default byte, so
        /// entries sharing an offset overwrite each other and the last one wins. Any parse failure
        /// is rethrown as MotorCommunicationException with the cause inside.
        /// </summary>
        protected void InitDefaults() {
            try {
                foreach (var entry in Map.MemoryMapDefinitions.Entries) {
                    short offset = entry.Offset_Dec;
                    if (string.IsNullOrEmpty(entry.Parameter_Size)) {
                        break;
                    }
                    switch (entry.ParameterType) {
                        case MemoryDataType.Word:
                            WordValueAt(offset, int.Parse(entry.Parameter_Default) & 0xFFFF);
                            break;
                        case MemoryDataType.LongWord:
                            LongWordValueAt(offset, long.Parse(entry.Parameter_Default));
                            break;
                        case MemoryDataType.Byte:
                            ByteValueAt(offset, Convert.ToByte(short.Parse(entry.Parameter_Default) & 0xFF));
                            break;
                        case MemoryDataType.Bit:
                        default:
                            ByteValueAt(offset, Convert.ToByte(int.Parse(entry.Parameter_Default) & 0xFF));
                            break;
                    }
                }
            } catch (Exception e) {
                throw new MotorCommunicationException("Unable to initialize Secondary Memory from Defaults.", e);
            }
        }

        #region Firmware
        public string Firmware {
            get { return MFirmware; }
            set { MFirmware = value; }
        }
        #endregion

        /// <summary>
        /// True as soon as one byte in the window length, counted from offset 0, is neither 0x00
        /// nor 0xFF. An image that is all blank or all zero reads as invalid.
        /// </summary>
        protected bool MemoryContentsAreValid {
            get {
                bool result = false;
                for (int i = 0; i <= UserMemoryBytesToReadWrite - 1; i++) {

                    // No memory is generally represented by 0's or FF's.
                    if (SEE[i] != 0 && SEE[i] != 255) {
                        result = true;
                        break;
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Virtual so a variant can use another scale; the base returns the shared static
        /// VOLTAGE_FACTOR.
        /// </summary>
        protected virtual double VoltageFactor {
            get {
                return VOLTAGE_FACTOR;
            }
        }

        /// <summary>
        /// Internal users follow the lab display flag, others the customer flag.
        /// </summary>
        public bool DisplayInDiagnosticGui(int parameterId, bool internalUser) {
            return internalUser ? Map.ShowInLabDiagnosticGUI(parameterId) : Map.ShowInCustomerDiagnosticGUI(parameterId);
        }
        #endregion

        #region Totals
        /// <summary>
        /// The base returns null; variants that record temperatures override these.
        /// </summary>
        public virtual string TemperatureMaxRecorded {
            get {
                return null;
            }
        }

        public virtual string TemperatureMaxRecordedTime {
            get {
                return null;
            }
        }

        public virtual string TemperatureMinRecorded {
            get {
                return null;
            }
        }

        public virtual string TemperatureMinRecordedTime {
            get {
                return null;
            }
        }

        public virtual string TemperatureLastDataPoint(DataPointSlots slot) {
            return null;
        }

        public virtual string TemperatureLastDataPoint() {
            return null;
        }

        /// <summary>
        /// Returns the map's out-of-range text instead of a voltage when the stored word falls
        /// outside the parameter's valid range.
        /// </summary>
        public string BusVoltageMaxRecorded {
            get {
                var paramName = "eeMax_busV";

                return ValidateVoltage(paramName);
            }
        }

        public string BusVoltageMaxRecordedTime {
            get {
                return Time("eeTime_mxbusv");
            }
        }

        /// <summary>
        /// The slot picks the stored set by suffix; Slot2 reads eeLast_busV_2.
        /// </summary>
        public string BusVoltageLastDataPoint(DataPointSlots slot) {
            var paramName = ParameterName("eeLast_busV_", slot);
            return ValidateVoltage(paramName);
        }

        /// <summary>
        /// Uses the slot named by eeLast_indx, so it throws InvalidDataException when that byte is
        /// above 3.
        /// </summary>
        public String BusVoltageLastDataPoint() {
            return BusVoltageLastDataPoint(LastDataPointSlot);
        }

        public string ShaftWattsLastDataPoint(DataPointSlots slot) {
            var paramName = ParameterName("eeLast_pout_", slot);
            return ValidateWatts(paramName);
        }

        public string ShaftWattsLastDataPoint() {
            return ShaftWattsLastDataPoint(LastDataPointSlot);
        }

        public string DemandLastDataPoint(DataPointSlots slot) {
            var paramName = ParameterName("eeLast_torque_", slot);
            return ValidateDemand(paramName);
        }

        public string DemandLastDataPoint() {
            return DemandLastDataPoint(LastDataPointSlot);
        }

        /// <summary>
        /// Speed is not stored. It is derived from the same slot's torque and output-power words
        /// with no range check, and gives "0" if either word is 0.
        /// </summary>
        public string SpeedLastDataPoint(DataPointSlots slot) {
            var torquePara = ParameterName("eeLast_torque_", slot);
            var poutParam = ParameterName("eeLast_pout_", slot);

            int torque = WordValueAt(torquePara);
            int pout = WordValueAt(poutParam);

            return Convert.ToString(Speed(pout, torque));
        }

        public string SpeedLastDataPoint() {
            return SpeedLastDataPoint(LastDataPointSlot);
        }

        /// <summary>
        /// eeLast_indx must be 0..3. Any other value throws InvalidDataException naming the offset
        /// and value, which surfaces wherever a last-data-point value is read.
        /// </summary>
        public DataPointSlots LastDataPointSlot {
            get {
                switch (Convert.ToString(ByteValueAt("eeLast_indx"))) {
                    case "0":
                        return DataPointSlots.Slot0;
                    case "1":
                        return DataPointSlots.Slot1;
                    case "2":
                        return DataPointSlots.Slot2;
                    case "3":
                        return DataPointSlots.Slot3;
                    default:
                        throw new InvalidDataException("eeLast_indx (offset: " + Map.OffsetOfParameter("eeLast_indx") + ") has invalid value: " + ByteValueAt("eeLast_indx"));
                }
            }
        }

        /// <summary>
        /// Counters read through Count are 24-bit _H/_M/_L fields; the others are 16-bit words.
        /// </summary>
        public virtual string TotalOutOfPositionEvents => Count("eeOOP_count");

        public string TotalULLockouts => Convert.ToString(WordValueAt("eeLockout_count"));

        /// <summary>
        /// Decimal text of the 32-bit fault word, which the UL fault row parses back as uint.
        /// </summary>
        public string ULFault => Convert.ToString(LongWordValueAt("eeUL_fault"));

        public virtual string TotalModuleTripEvents => null;

        public string TotalOscillatorStopEvents => Convert.ToString(WordValueAt("eeOsc_count"));

        public string TotalStallEvents => Count("eeStall_count");

        /// <summary>
        /// The base returns empty text here, while the event counters below return "0" until a
        /// variant overrides them.
        /// </summary>
        public virtual string ReverseStartAttemptCount {
            get { return string.Empty; }
        }

        public string TotalTimesThruInitialization {
            get {
                return Count("eeReset_count");
            }
        }

        public string TotalGoodStarts {
            get {
                return Count("eeRun_cycles");
            }
        }

        public string TotalBadSerialPackets {
            get {
                return Count("eeNak_count");
            }
        }

        /// <summary>
        /// The base reports "0"; variants that keep this counter override it.
        /// </summary>
        public virtual string TotalWindowWatchdogShutdownEvents {
            get {
                return 0.ToString();
            }
        }

        public virtual string ThermalShockEvents {
            get {
                return 0.ToString();
            }
        }

        public virtual string OpenPhaseDetectEvents {
            get {
                return 0.ToString();
            }
        }

        public virtual string ReverseStartAttempEvents {
            get {
                return 0.ToString();
            }
        }

        public virtual string ModuleTripLastRecordedTime {
            get {
                return null;
            }
        }

        /// <summary>
        /// Formatted time after Timebase scaling. The InSeconds twins return the raw count from
        /// TotalSeconds without that scaling.
        /// </summary>
        public string TotalTimePowered {
            get {
                return Time("eeTime_pwrd");
            }
        }

        /// <summary>
        /// The raw 24-bit count, for example 258, not 258 * Timebase.
        /// </summary>
        public int TotalTimePoweredInSeconds {
            get {
                return TotalSeconds("eeTime_pwrd");
            }
        }

        public string TotalRunTime{
            get {
                return Time("eeTime_run");
            }
        }

        public int TotalRunTimeInSeconds {
            get {
                return TotalSeconds("eeTime_run");
            }
        }

        /// <summary>
        /// eeTiminband1 and eeTiminband2 feed the over-100 and over-60 percent times.
        /// </summary>
        public string TotalTimeOver100PctPower{
           get{
                return Time("eeTiminband1");
            }
        }

         public string TotalTimeOver80PctPower {
            get {
                return Time("eeTime_p80");
            }
        }

        public string TotalTimeOver60PctPower{
            get{
                return Time("eeTiminband2");
            }
        }

        public int TotalTimeOver80PctPowerInSeconds
        {
            get
            {
                return TotalSeconds("eeTime_p80");
            }
        }

        public string TotalTimeInCutbackRegion
        {
            get
            {
                return Time("eeTime_cutb");
            }
        }

        public int TotalTimeInCutbackRegionInSeconds
        {
            get
            {
                return TotalSeconds("eeTime_cutb");
            }
        }

        /// <summary>
        /// Null in the base; variants with a temperature cutback counter override it.
        /// </summary>
        public virtual int? TotalTimeInCutbackTemperatureInSeconds {
            get {
                return null;
            }
        }

        public virtual string TotalTimeInCutbackInputPower {
            get {
                return null;
            }
        }

        /// <summary>
        /// Writes the map default into every entry this user may reset and whose size is set. Bit
        /// entries are skipped here, although InitDefaults writes them. A null default becomes
        /// empty text, which fails to parse. Because the list is built first and written in order,
        /// a failure stops partway, earlier entries stay reset, and the cause is rethrown as
        /// MotorCommunicationException. Stored checksum words are left as they were, so the _OK
        /// checks report a mismatch if a changed byte lies in a checksum section.
        /// </summary>
        public void ResetDiagnostics(bool internalUser) {
            try {
                Map
                    .MemoryMapDefinitions
                    .Entries
                    .Where(item => AllowReset(item.Id, internalUser) && item.Parameter_Size != null)
                    .ToList()
                    .ForEach(entity => {
                        string paramDefault = entity.Parameter_Default ?? string.Empty;
                        switch (entity.ParameterType) {
                            case MemoryDataType.Byte:
                                this.ByteValueAt(entity.Parameter, Convert.ToByte(short.Parse(paramDefault) & 0xFF));
                                break;
                            case MemoryDataType.Word:
                                this.WordValueAt(entity.Parameter, int.Parse(paramDefault) & 0xFFFF);
                                break;
                            case MemoryDataType.LongWord:
                                this.LongWordValueAt(entity.Parameter, long.Parse(paramDefault));
                                break;
                            case MemoryDataType.Bit:
                                break;
                            default:
                                // Ascii and other types land here and store their default as one
                                // byte.
                                this.ByteValueAt(entity.Parameter, Convert.ToByte(int.Parse(paramDefault) & 0xFF));
                                break;
                        }
                    });
            } catch (Exception e) {
                throw new MotorCommunicationException("Unable to reset Diagnostic fields in Secondary Memory from Defaults.", e);
            }
        }

        /// <summary>
        /// Slot0 maps to suffix 0 and Slot1..Slot3 to 1..3. SlotN3, SlotN2 and SlotN1 share
        /// suffixes 1, 2 and 3, and any other value falls back to 0.
        /// </summary>
        protected static string ParameterName(string pName, DataPointSlots slot) {
            switch (slot) {
                case DataPointSlots.Slot0:
                    return pName + "0";
                case DataPointSlots.SlotN3:
                case DataPointSlots.Slot1:
                    return pName + "1";
                case DataPointSlots.SlotN2:
                case DataPointSlots.Slot2:
                    return pName + "2";
                case DataPointSlots.SlotN1:
                case DataPointSlots.Slot3:
                    return pName + "3";
                default:
                    return pName + "0";
            }
        }
        #endregion

        #region Group Info
        /// <summary>
        /// Raw byte values as decimal text; unknown names show "0".
        /// </summary>
        public string AddressCodeAirKomm => Convert.ToString(ByteValueAt("eeAddr_AK"));
        public string AddressCodeClimateTalk => Convert.ToString(ByteValueAt("eeAddr_CT"));
        public string DeviceCode => Convert.ToString(ByteValueAt("eeDevice_code"));
        public string DeviceMisc => Convert.ToString(ByteValueAt("eeDevice_misc"));
        public string OemId => Convert.ToString(ByteValueAt("eeOemId_CT"));

        /// <summary>
        /// 32-bit little-endian serial; the base-36 form is built from the same value.
        /// </summary>
        public long SerialNumber => LongWordValueAt("eeSerNum");

        public string SerialNumberAsBase36 => Common.Utilities.DecToBase36(SerialNumber);

        public short ControlRev => Convert.ToInt16(ByteValueAt("eeContRev"));

        public byte VspMin => Convert.ToByte(ByteValueAt("eeVspdMin"));

        public byte VspMax => Convert.ToByte(ByteValueAt("eeVspdMax"));

        /// <summary>
        /// Only the low 5 bits hold the type, so 0x25 gives 5.
        /// </summary>
        public short ControlType => Convert.ToInt16(ByteValueAt("eeContType") & 0x1F);

        public short LZeroControl => Convert.ToInt16(ByteValueAt("eelzRec1"));

        public short LZeroMotor => Convert.ToInt16(ByteValueAt("eelzRec2"));

        public short LScaleControl => Convert.ToInt16(ByteValueAt("eelsRec1"));

        public short LScaleMotor => Convert.ToInt16(ByteValueAt("eelsRec2"));
        #endregion

        #region Testing
        /// <summary>
        /// A zero byte reads as a failure message; a byte can't be negative, so &lt;= 0 only
        /// matches 0. Otherwise the fixture number is returned as text, which the Passed properties
        /// test with double.TryParse.
        /// </summary>
        public string TestCellNumberControl {
            get {
                var val = Convert.ToInt16(ByteValueAt("eeContFixt"));
                return val <= 0 ? "Control did NOT pass Final Test!" : Convert.ToString(val);
            }
        }
        public string TestCellNumberMotor {
            get {
                var val = Convert.ToInt16(ByteValueAt("eeMotrFixt"));
                return val <= 0 ? "Motor did NOT pass Final Test!" : Convert.ToString(val);
            }
        }
        public string TestCellNumberICT {
            get {
                var val = Convert.ToInt16(ByteValueAt("eeICT_Fixt"));
                return val <= 0 ? "Unit did NOT pass ICT!" : Convert.ToString(val);
            }
        }
        public string TestCount => Convert.ToString(Convert.ToInt16(ByteValueAt("eeTestCount")));
        /// <summary>
        /// The low 3 bits count motor tests and bits 3..5 count control tests. For example, 0x1A
        /// gives motor 2 and control 0x18 / 8 = 3.
        /// </summary>
        public string TestCountMotor => Convert.ToString(Convert.ToInt16(ByteValueAt("eeTestCount") & 0x07));
        public string TestCountControl => Convert.ToString(Convert.ToInt16((ByteValueAt("eeTestCount") & 0x38) / 8));

        /// <summary>
        /// Virtual so a variant can read its older pass-mark byte elsewhere; PassMarks ANDs it with
        /// eePassmarksNew.
        /// </summary>
        public virtual byte PassMarksOld {
            get {
                return ByteValueAt("eePassmarks");
            }
        }

        /// <summary>
        /// eeMfrDate0..5 hold day, month, year, hour, minute and second. The text puts month first,
        /// then year, then day, each padded to two digits.
        /// </summary>
        public string ControlManufacturedDate {
            get {
                var day = ControlMfrDate(0).ToString(DtFormat);
                var month = ControlMfrDate(1).ToString(DtFormat);
                var year = ControlMfrDate(2).ToString(DtFormat);
                var hh = ControlMfrDate(3).ToString(DtFormat);
                var mm = ControlMfrDate(4).ToString(DtFormat);
                var ss = ControlMfrDate(5).ToString(DtFormat);
                return month + "-" + year + "-" + day + " " + hh + ":" + mm + ":" + ss;
            }
        }

        /// <summary>
        /// digit selects eeMfrDate0 to eeMfrDate5; any other number names no parameter and reads 0.
        /// </summary>
        public byte ControlMfrDate(int digit) {
            const string paramName = "eeMfrDate";
            return ByteValueAt($"{paramName}{digit}");
        }

        /// <summary>
        /// The setter writes eeProgBy directly; LastProgrammedByStringValue decodes only its low 5
        /// bits.
        /// </summary>
        public byte LastProgrammedBy {
            set { ByteValueAt("eeProgBy", value); }
            get {
                return ByteValueAt("eeProgBy");
            }
        }

        public string LastProgrammedByStringValue {
            get {
                return (ByteValueAt("eeProgBy")
                       & 0x1F) // 5-bit mask
                       switch {
                           0 => "ICT",
                           1 => "Ctrl Test",
                           2 => "Mtr Test",
                           3 => "ENR∙G∙RITER™",
                           4 => "MELVAVEL Factory Programmer",
                           5 => "ToolBox",
                           _ => ""
                       } + DorsaTraVersionNumber;
            }
        }

        /// <summary>
        /// Raw calibration and revision bytes, returned without range checks.
        /// </summary>
        public byte CalibrationCeiling => ByteValueAt("eeCeiling");

        public short ToolRevLowerLimit => Convert.ToInt16(ByteValueAt("eeToolRevLim"));

        public byte CalibrationThermistorAd => ByteValueAt("eeVb2_ratio");

        public byte FirmwareCalibrationRevisionCode => ByteValueAt("eeICT_CalRev");

        public byte FirmwareShortRevision => ByteValueAt("eeFWRevShort");

        /// <summary>
        /// Reads the same word as StoredChecksum2, returned as a plain int.
        /// </summary>
        public int CheckSum2 => WordValueAt("eeChecksum2");

        // The speed points (see SpeedMap) the MPT51 service checks and fills after a write.
        public SpeedMap SpeedMap => new SpeedMap(this, "eeSpd0");
        public SpeedMap SeeMap => new SpeedMap(this, "eeSeeSpd0");

        /// <summary>
        /// A mark is set only if both the old and new bytes have it; 0xFF &amp; 0xBF = 0xBF.
        /// </summary>
        public byte PassMarks => (byte)(PassMarksOld & PassMarksNew);

        /// <summary>
        /// A BitArray built from one byte puts its least significant bit at index 0, so index 6 is
        /// mask 0x40.
        /// </summary>
        protected BitArray PassMarksBits => new BitArray(new[] { PassMarks });

        /// <summary>
        /// A clear bit 6 means burned in: 0xBF gives "Yes" and 0xFF gives "No".
        /// </summary>
        public string BurnedIn => BooleanToWord(!PassMarksBits[6]);

        /// <summary>
        /// The burn-in result is read only for burned-in units, where bit 0 clear gives "Yes".
        /// Units that were not burned in get "N/A".
        /// </summary>
        public string PassedBurnIn {
            get {
                var retVal = "N/A";

                if (BurnedIn == "Yes") {
                    retVal = BooleanToWord(!PassMarksBits[0]);
                }

                return retVal;
            }
        }

        /// <summary>
        /// Reads bit 1 only when the control fixture byte is non-zero. With a zero fixture, the
        /// message text fails double.TryParse and the result stays "No".
        /// </summary>
        public string PassedControlTestInitialRead {
            get {
                var retVal = "No";
                if (double.TryParse(TestCellNumberControl, out var controlFixtureId)) {
                    retVal = BooleanToWord(!PassMarksBits[1]);
                }

                return retVal;
            }
        }

        /// <summary>
        /// Hipot bits are read directly, so a set bit 2 gives "Yes", unlike the inverted
        /// initial-read bits.
        /// </summary>
        public string PassedControlTestHipot {
            get {
                var retVal = "N/A";
                if (double.TryParse(TestCellNumberControl, out var controlFixtureId)) {
                    retVal = BooleanToWord(PassMarksBits[2]);
                }

                return retVal;
            }
        }

        /// <summary>
        /// Uses the same test as the control initial read: the control fixture and bit 1. The
        /// diagnostic list shows PassedMotorTestInitialRead2, which reads bit 3.
        /// </summary>
        public virtual string PassedMotorTestInitialRead {
            get {
                var retVal = "No";
                if (double.TryParse(TestCellNumberControl, out var controlFixtureId)) {
                    retVal = BooleanToWord(!PassMarksBits[1]);
                }
                return retVal;
            }
        }

        public virtual string PassedMotorTestInitialRead2 => BooleanToWord(!PassMarksBits[3]);

        /// <summary>
        /// Needs both burn-in (bit 6 clear) and a non-zero motor fixture; then a clear bit 4 gives
        /// "Yes".
        /// </summary>
        public string PassedMotorTestAfterBurnIn {
            get {
                var retVal = "N/A";

                if (BurnedIn == "Yes" && double.TryParse(TestCellNumberMotor, out double controlFixtureId)) {
                    retVal = BooleanToWord(!PassMarksBits[4]);
                }

                return retVal;
            }
        }

        /// <summary>
        /// A set bit 7 gives "Yes" when a motor fixture is recorded.
        /// </summary>
        public string PassedMotorTestHipot {
            get {
                var retVal = "N/A";

                if (double.TryParse(TestCellNumberMotor, out double controlFixtureId)) {
                    retVal = BooleanToWord(PassMarksBits[7]);
                }

                return retVal;
            }
        }

        /// <summary>
        /// Inverted like the other read bits, so a clear bit 5 gives "Yes".
        /// </summary>
        public string PassedCustomerInitialRead => BooleanToWord(!PassMarksBits[5]);

        /// <summary>
        /// Bits 6 and 7 of this byte feed the voltage codes in Group and Group2.
        /// </summary>
        public byte MFlg0 => ByteValueAt("eeMflg0");

        public byte PassMarksNew {
            get {
                return ByteValueAt("eePassmarksNew");
            }
        }

        /// <summary>
        /// The version stamp fields are read and written through the map. If they sit in a checksum
        /// section, setting them leaves that section's stored checksum stale until it is
        /// recalculated.
        /// </summary>
        public byte DorsaTraVersionMajor
        {
            get
            {
                return ByteValueAt("eeTB_ver_major");
            }
            set
            {
                ByteValueAt("eeTB_ver_major", value);
            }
        }
        public byte DorsaTraVersionMinor
        {
            get
            {
                return ByteValueAt("eeTB_ver_minor");
            }
            set
            {
                ByteValueAt("eeTB_ver_minor", value);
            }
        }
        /// <summary>
        /// Build and revision are 16-bit words, so a ushort is stored whole.
        /// </summary>
        public ushort DorsaTraVersionBuild
        {
            get
            {
                return (ushort)WordValueAt("eeTB_ver_build");
            }
            set
            {
                WordValueAt("eeTB_ver_build", value);
            }
        }
        public ushort DorsaTraVersionRevision
        {
            get
            {
                return (ushort)WordValueAt("eeTB_ver_rev");
            }
            set
            {
                WordValueAt("eeTB_ver_rev", value);
            }
        }
        public string DorsaTraVersionNumber
        {
            get
            {
                if (DorsaTraVersionMajor != 0 && DorsaTraVersionMajor != 255)
                {
                    return " (" + Convert.ToString(DorsaTraVersionMajor) + "." + Convert.ToString(DorsaTraVersionMinor) + "." +
                            Convert.ToString(DorsaTraVersionBuild) + "." + Convert.ToString(DorsaTraVersionRevision) + ")";
                }
                else
                {
                    return "";
                }
            }
        }
        /// <summary>
        /// Burn-in fault code, failing value (a 16-bit word) and cycle count, read raw without
        /// range checks.
        /// </summary>
        public short BurnInFaultCode
        {
            get
            {
                return Convert.ToInt16(ByteValueAt("BI_Fault_Code"));
            }
        }
        public int BurnInFailValue
        {
            get
            {
                return WordValueAt("BI_Fail_Value");
            }
        }
        public short BurnInCycles
        {
            get
            {
                return Convert.ToInt16(ByteValueAt("BI_Num_Cycles"));
            }
        }

        #endregion

        #region Validations

        /// <summary>
        /// Compares the raw word with the map's valid minimum and maximum. A value below or above
        /// returns the map's text for that limit, and a value inside returns the converted value;
        /// with the default factor, 500 inside the range gives "201".
        /// </summary>
        protected string ValidateVoltage(string paramName) {
            string retVal;
            int    paramValue = WordValueAt(paramName);
            int    minimum = EEMap.ParameterValidMinWord(paramName);
            int    maximum = EEMap.ParameterValidMaxWord(paramName);

            if (paramValue < minimum) {
                retVal = EEMap.ParameterValidMinText(paramName);
            } else if (paramValue > maximum) {
                retVal = EEMap.ParameterValidMaxText(paramName);
            } else {
                retVal = Convert.ToString(Voltage(paramValue));
            }

            return retVal;
        }

        /// <summary>
        /// Same range test; an in-range word becomes a percent of 23100.
        /// </summary>
        protected string ValidateWatts(string paramName) {
            string retVal = null;
            int paramValue = WordValueAt(paramName);
            int minimum = EEMap.ParameterValidMinWord(paramName);
            int maximum = EEMap.ParameterValidMaxWord(paramName);

            if (paramValue < minimum) {
                retVal = EEMap.ParameterValidMinText(paramName);
            } else if (paramValue > maximum) {
                retVal = EEMap.ParameterValidMaxText(paramName);
            } else {
                retVal = Convert.ToString(WattsAsPercent(paramValue));
            }

            return retVal;
        }

        /// <summary>
        /// Same range test; an in-range word becomes a percent of 65535.
        /// </summary>
        protected string ValidateDemand(string paramName) {
            string retVal;
            int paramValue = WordValueAt(paramName);
            int minimum = EEMap.ParameterValidMinWord(paramName);
            int maximum = EEMap.ParameterValidMaxWord(paramName);

            if (paramValue < minimum) {
                retVal = EEMap.ParameterValidMinText(paramName);
            } else if (paramValue > maximum) {
                retVal = EEMap.ParameterValidMaxText(paramName);
            } else {
                retVal = Convert.ToString(DemandAsPercent(paramValue));
            }

            return retVal;
        }

        /// <summary>
        /// Same range test; an in-range word becomes degrees Celsius through TemperatureInCelsius.
        /// </summary>
        protected string ValidateTemperature(string paramName) {
            string retVal;
            int paramValue = WordValueAt(paramName);
            int minimum = EEMap.ParameterValidMinWord(paramName);
            int maximum = EEMap.ParameterValidMaxWord(paramName);

            if (paramValue < minimum) {
                retVal = EEMap.ParameterValidMinText(paramName);
            } else if (paramValue > maximum) {
                retVal = EEMap.ParameterValidMaxText(paramName);
            } else {
                retVal = Convert.ToString(TemperatureInCelsius(paramValue));
            }

            return retVal;
        }

        /// <summary>
        /// Same range test; an in-range word goes through PowerInWatts.
        /// </summary>
        protected string ValidatePower(string paramName) {
            string retVal = null;
            int paramValue = WordValueAt(paramName);
            int minimum = EEMap.ParameterValidMinWord(paramName);
            int maximum = EEMap.ParameterValidMaxWord(paramName);

            if (paramValue < minimum) {
                retVal = EEMap.ParameterValidMinText(paramName);
            } else if (paramValue > maximum) {
                retVal = EEMap.ParameterValidMaxText(paramName);
            } else {
                retVal = Convert.ToString(PowerInWatts(paramValue));
            }

            return retVal;
        }

        #endregion

        #region Configuration Flags
        public byte FeatureSet3 => ByteValueAt("eeFeatureSet3");

        public byte FeatureSet => ByteValueAt("eeFeatureSet");

        public byte Flags1 => ByteValueAt("eeFlg1");

        /// <summary>
        /// Virtual so a variant can read its flag byte from another parameter.
        /// </summary>
        public virtual byte Flags6 => ByteValueAt("eeFlg6");

        /// <summary>
        /// Bit 5 (mask 32) of eeFlg1 set means braking is on.
        /// </summary>
        public bool IsBrakingOn => (Flags1 & 32) != 0;

        /// <summary>
        /// Inverted: a clear bit 5 of eeFeatureSet means braking is supported.
        /// </summary>
        public bool IsBrakingFeatureSupported => (FeatureSet & 32) == 0;
        #endregion

        #region Data Mining
        /// <summary>
        /// Copies the whole source from offset 0. A source longer than SEE makes Array.Copy throw
        /// ArgumentException, and a shorter one leaves the rest of SEE unchanged.
        /// </summary>
        public void UpdateEE(byte[] vEE) {
            Array.Copy(vEE, SEE, vEE.Length);
        }

        /// <summary>
        /// Bytes eeGUID_0..15 go to the Guid(byte[]) constructor in order. That constructor reads
        /// the first three fields little-endian, so the printed form reorders those bytes. Missing
        /// names read 0.
        /// </summary>
        public Guid GUID_EE {
            get {
                var aGUID = new byte[16];

                for (int i = 0; i < aGUID.Length; i++) {
                    aGUID[i] = ByteValueAt("eeGUID_" + i);
                }

                return new Guid(aGUID);
            }
        }

        /// <summary>
        /// Both checks run before copying, so a rejected request leaves SEE untouched. The copy
        /// always takes sourceData from index 0.
        /// </summary>
        public void UpdateEE(byte[] sourceData, int destinationOffset, int byteCount) {
            if (destinationOffset + byteCount > SEE.Length) {
                throw new ArgumentOutOfRangeException("destinationOffset + byteCount cannot exceed SEE.Length");
            }

            if (byteCount > sourceData.Length) {
                throw new ArgumentOutOfRangeException("byteCount cannot exceed sourceData.Length");
            }

            Array.Copy(sourceData, 0, SEE, destinationOffset, byteCount);
        }

        #endregion

        #region Checksum

        /// <summary>
        /// A section whose begin or end offset is 0 is treated as absent, and its stored word is
        /// left alone. Edits made after this call leave the stored words stale again.
        /// </summary>
        public void RecalculateStoredChecksums() {
            if (Map.MemoryMapDefinitions.MetaData.ChksumSection0BeginInt != 0 && Map.MemoryMapDefinitions.MetaData.ChksumSection0EndInt != 0) {
                StoredChecksum0 = Convert.ToUInt16(CalculatedChecksum0());
            }
            if (Map.MemoryMapDefinitions.MetaData.ChksumSection2BeginInt != 0 && Map.MemoryMapDefinitions.MetaData.ChksumSection2EndInt != 0) {
                StoredChecksum2 = Convert.ToUInt16(CalculatedChecksum2());
            }
        }

        /// <summary>
        /// Recalculates section 0 only, under the same non-zero bounds rule.
        /// </summary>
        public void RecalculateChecksum0() {
            if (Map.MemoryMapDefinitions.MetaData.ChksumSection0BeginInt != 0 && Map.MemoryMapDefinitions.MetaData.ChksumSection0EndInt != 0) {
                StoredChecksum0 = Convert.ToUInt16(CalculatedChecksum0());
            }
        }

        /// <summary>
        /// Recalculates section 2 only, under the same non-zero bounds rule.
        /// </summary>
        public void RecalculateChecksum2() {
            if (Map.MemoryMapDefinitions.MetaData.ChksumSection2BeginInt != 0 && Map.MemoryMapDefinitions.MetaData.ChksumSection2EndInt != 0) {
                StoredChecksum2 = Convert.ToUInt16(CalculatedChecksum2());
            }
        }

        /// <summary>
        /// Section 0's bounds come from map metadata, and both ends are included.
        /// </summary>
        public int CalculatedChecksum0() {
            byte chkLow = 0;
            byte chkHigh = 0;
            int iStart = Map.MemoryMapDefinitions.MetaData.ChksumSection0BeginInt;
            int iEnd = Map.MemoryMapDefinitions.MetaData.ChksumSection0EndInt;
            return Checksum(iStart, iEnd, ref chkLow, ref chkHigh);
        }

        /// <summary>
        /// Section 2 is summed the same way over its own inclusive bounds.
        /// </summary>
        public int CalculatedChecksum2() {
            byte chkLow = 0;
            byte chkHigh = 0;
            int iStart = Map.MemoryMapDefinitions.MetaData.ChksumSection2BeginInt;
            int iEnd = Map.MemoryMapDefinitions.MetaData.ChksumSection2EndInt;
            return Checksum(iStart, iEnd, ref chkLow, ref chkHigh);
        }

        /// <summary>
        /// Stored little-endian at eeChecksum0: the low check byte sits at the lower address and
        /// the high one at the next.
        /// </summary>
        public UInt16 StoredChecksum0 {
            get {
                return (UInt16)WordValueAt("eeChecksum0");
            }
            set
            {
                WordValueAt("eeChecksum0", value);
            }
        }

        public UInt16 StoredChecksum2 {
            get {
                return (UInt16)WordValueAt("eeChecksum2");
            }
            set
            {
                WordValueAt("eeChecksum2", value);
            }
        }

        /// <summary>
        /// Compares the stored word with a fresh sum over the section, so it returns false after
        /// any edit in the section until recalculated.
        /// </summary>
        public bool Checksum0_OK() {
            return StoredChecksum0 == CalculatedChecksum0();
        }

        public bool Checksum2_OK()
        {
            return StoredChecksum2 == CalculatedChecksum2();
        }

        /// <summary>
        /// Runs two sums modulo 255 over the inclusive range, as in Fletcher-16, then derives two
        /// check bytes from them. For a one-byte section holding 16, both sums are 16, chkLow = 255
        /// - 32 = 223 and chkHigh = 255 - (16 + 223) % 255 = 16, giving 0x10DF. Each check byte is
        /// 1..255, never 0. Offsets outside SEE throw IndexOutOfRangeException.
        /// </summary>
        private int Checksum(int shtStartingOffset, int intEndingOffset, ref byte chkLow, ref byte chkHigh) {
            int upperSum = 0;
            int lowerSum = 0;

            for (int i = shtStartingOffset; i <= intEndingOffset; i++) {
                upperSum = (upperSum + SEE[i]) % 255;
                lowerSum = (upperSum + lowerSum) % 255;
            }

            chkLow = Convert.ToByte(255 - ((upperSum + lowerSum) % 255));
            chkHigh = Convert.ToByte(255 - ((upperSum + Convert.ToInt16(chkLow)) % 255));

            return (Convert.ToInt32(chkHigh) << 8) | Convert.ToInt32(chkLow);
        }
        #endregion

        #region Generating Diagnostic GUI
        /// <summary>
        /// Each row holds a lambda, so values are read from SEE when the row is shown, not when the
        /// list is built. The UL lockout row is added only for internal use, ahead of the
        /// bad-packet row.
        /// </summary>
        public virtual List<DiagnosticInfoParamter> GetTotalsDiagnosticDefinition() {
            var diagnostics = new List<DiagnosticInfoParamter> {
                new DiagnosticInfoParamter {ParamterNames = new[] { "eeTime_pwrd_L" }, Header = $"Powered Time  {TIME_ENTITY_FORMAT}", Value = () => TotalTimePowered},
                new DiagnosticInfoParamter {ParamterNames = new[] { "eeTime_run_L" }, Header = $"Run Time  {TIME_ENTITY_FORMAT}", Value = () => TotalRunTime},
                new DiagnosticInfoParamter {ParamterNames = new[] { "eeTime_p80_L" }, Header = $"Run Time over 80%  {TIME_ENTITY_FORMAT}", Value = () => TotalTimeOver80PctPower},
                new DiagnosticInfoParamter {ParamterNames = new[] { "eeTime_cutb_L" }, Header = $"Time in Cutback Region  {TIME_ENTITY_FORMAT}", Value = () => TotalTimeInCutbackRegion},
                new DiagnosticInfoParamter {ParamterNames = new[] { "eeTime_tcutb_L" }, Header = $"Time in Temperature Cutback  {TIME_ENTITY_FORMAT}", Value = () => TotalTimeInCutbackTemperature},
                new DiagnosticInfoParamter {ParamterNames = new[] { "eeRun_Cycles_L" }, Header = "Good Starts", Value = () => TotalGoodStarts},
                new DiagnosticInfoParamter {ParamterNames = new[] { "eeReset_count_L" }, Header = "Reset", Value = () => TotalTimesThruInitialization},
                new DiagnosticInfoParamter {ParamterNames = new[] { "eeStall_count_L" }, Header = "Stall Events", Value = () => TotalStallEvents}
            };
            if (LicenseProvider.IsInternalUse) {
                diagnostics.Add(new DiagnosticInfoParamter { ParamterNames = new[] { "eeLockout_count" }, Header = "UL Lockouts", Value = () => TotalULLockouts });
            }
            diagnostics.Add(new DiagnosticInfoParamter { ParamterNames = new[] { "eeNak_count_L" }, Header = "Bad Serial Packets", Value = () => TotalBadSerialPackets });
            return diagnostics;
        }
        /// <summary>
        /// Resolved from the service locator on first use and cached per instance.
        /// </summary>
        private ILicenseProvider _licenseProvider;
        private ILicenseProvider LicenseProvider => _licenseProvider ?? (_licenseProvider = ServiceLocator.Current.GetInstance<ILicenseProvider>());
        /// <summary>
        /// A new TULFaultDecoder is created each time the UL fault row is evaluated, and it turns
        /// the 32-bit fault word into lines.
        /// </summary>
        public virtual List<DiagnosticInfoParamter> GetAdditionalTotalsDiagnosticDefinition<TULFaultDecoder>() where TULFaultDecoder : ULFaultDecoderBase, new() {
            var diagnostics = new List<DiagnosticInfoParamter> {
                new DiagnosticInfoParamter {ParamterNames = new[] { "eeMax_busV" }, Header = "Max Bus Voltage Seen (V)", Value = () => BusVoltageMaxRecorded},
                new DiagnosticInfoParamter { ParamterNames = new[] { "eeTime_mxbusv_L" }, Header = $"Time Max Bus Voltage Recorded  {TIME_ENTITY_FORMAT}", Value = () => BusVoltageMaxRecordedTime},

                new DiagnosticInfoParamter { ParamterNames = new[] { "eeProgBy" }, Header = "Last Programmed By", Value = () => LastProgrammedByStringValue },
                new DiagnosticInfoParamter { ParamterNames = new[] { "eeMfrDate0" }, Header = "Control Manufacturing Date", Value = () => ControlManufacturedDate},
                new DiagnosticInfoParamter { ParamterNames = new[] { "eeMotrFixt" }, Header = "Motor Test Fixture", Value = () => TestCellNumberMotor },
                new DiagnosticInfoParamter { ParamterNames = new[] { "eeTestCountMotor", "eeTestCount" }, Header = "Number of times Motor was tested", Value = () => TestCountMotor },
                new DiagnosticInfoParamter { ParamterNames = new[] { "eeContFixt" }, Header = "Control Test Fixture", Value = () => TestCellNumberControl },
                new DiagnosticInfoParamter { ParamterNames = new[] { "eeTestCountControl", "eeTestCount" }, Header = "Number of times Control was tested", Value = () => TestCountControl },
                new DiagnosticInfoParamter { ParamterNames = new[] { "eeICT_Fixt" }, Header = "ICT Fixture", Value = () => TestCellNumberICT },
                new DiagnosticInfoParamter { ParamterNames = new[] { "eePassmarks", "eePassmarksNew" }, Header = "Passmarks", Value = () => DecToBin(Convert.ToInt16(PassMarks)) },
                new DiagnosticInfoParamter { ParamterNames = new[] { "eePassmarksNew_6" }, Header = "Burned-In", Value = () => BurnedIn},
                new DiagnosticInfoParamter { ParamterNames = new[] { "eePassmarksNew_0" }, Header = "Passed Burn-In", Value = () => PassedBurnIn },
                new DiagnosticInfoParamter { ParamterNames = new[] { "eePassmarksNew_1" }, Header = "Passed Control Test Initial Read", Value = () => PassedControlTestInitialRead },
                new DiagnosticInfoParamter { ParamterNames = new[] { "eePassmarksNew_2" }, Header = "Passed Control Hipot Test", Value = () => PassedControlTestHipot },
                new DiagnosticInfoParamter { ParamterNames = new[] { "eePassmarksNew_3" }, Header = "Passed Motor Test Initial Read", Value = () => PassedMotorTestInitialRead2 },
                new DiagnosticInfoParamter { ParamterNames = new[] { "eePassmarksNew_4" }, Header = "Passed Motor Test After Burn-in", Value = () => PassedMotorTestAfterBurnIn },
                new DiagnosticInfoParamter { ParamterNames = new[] { "eePassmarksNew_7" }, Header = "Passed Motor Hipot Test", Value = () => PassedMotorTestHipot },
                new DiagnosticInfoParamter { ParamterNames = new[] { "eePassmarksNew_5" }, Header = "Passed Customer Test Initial Read", Value = () => PassedCustomerInitialRead },
                new DiagnosticInfoParamter { ParamterNames = new[] { "eeUL_fault" }, Header = "UL Fault(s)", Value = () => {
                    var decoder = new TULFaultDecoder();
                    // ULFault is decimal text of a value in 0..0xFFFFFFFF, so it always fits uint.
                    var faults = decoder.DecodeFaults(uint.Parse(ULFault));
                    return string.Join(Environment.NewLine, faults);
                } }
            };

            // hasVersion is fixed when the list is built. Later changes to the major byte update
            // the shown values but not the N/A choice.
            var major = Convert.ToInt16(DorsaTraVersionMajor);
            bool hasVersion = major != 0 && major != 255;
            diagnostics.Add(new DiagnosticInfoParamter { Header = "ENR∙G∙RITER™/Factory Programmer major value", Value = () => hasVersion ? Convert.ToInt16(DorsaTraVersionMajor).ToString() : "N/A" });
            diagnostics.Add(new DiagnosticInfoParamter { Header = "ENR∙G∙RITER™/Factory Programmer minor value", Value = () => hasVersion ? Convert.ToInt16(DorsaTraVersionMinor).ToString() : "N/A" });
            diagnostics.Add(new DiagnosticInfoParamter { Header = "ENR∙G∙RITER™/Factory Programmer build value", Value = () => hasVersion ? DorsaTraVersionBuild.ToString() : "N/A" });
            diagnostics.Add(new DiagnosticInfoParamter { Header = "ENR∙G∙RITER™/Factory Programmer rev value", Value = () => hasVersion ? DorsaTraVersionRevision.ToString() : "N/A" });
            
            return diagnostics;
        }

        /// <summary>
        /// Row n steps back n slots from LastDataPointSlot, and ParameterName maps each result to a
        /// suffix. Because LastDataPointSlot runs inside each lambda, a bad eeLast_indx throws when
        /// a row is read, not when the list is built.
        /// </summary>
        public virtual List<DiagnosticInfoParamter> GetLastDataPointDiagnosticDefinition() {
            var diagnostics = new List<DiagnosticInfoParamter> {
                new DiagnosticInfoParamter { ParamterNames = new[]{"eeLast_pout_0"}, Header = "Shaft Watts (% of max rated Shaft Power) (Last Recorded)", Value = () => ShaftWattsLastDataPoint() },
                new DiagnosticInfoParamter { ParamterNames = new[]{"eeLast_busV_0"}, Header = "Bus Voltage (V) (Last Recorded)", Value = () => BusVoltageLastDataPoint() },
                new DiagnosticInfoParamter { ParamterNames = new[]{"eeLast_temp_0"}, Header = "Module Temperature (ºC) (Last Recorded)", Value = () => TemperatureLastDataPoint() },
                new DiagnosticInfoParamter { ParamterNames = new[]{"speed_0"}, Header = "Speed (RPM) (Last Recorded)", Value = () => SpeedLastDataPoint()},
                new DiagnosticInfoParamter { ParamterNames = new[]{"eeLast_torque_0"}, Header = "Torque (% of Full Output) (Last Recorded)", Value = () => DemandLastDataPoint() },
                new DiagnosticInfoParamter { ParamterNames = new[]{"eeLast_pout_1"}, Header = "Shaft Watts (History 1)", Value = () => ShaftWattsLastDataPoint(LastDataPointSlot - 1) },
                new DiagnosticInfoParamter { ParamterNames = new[]{"eeLast_busV_1"}, Header = "Bus Voltage (History 1)", Value = () => BusVoltageLastDataPoint(LastDataPointSlot - 1) },
                new DiagnosticInfoParamter { ParamterNames = new[]{"eeLast_temp_1"}, Header = "Module Temperature (History 1)", Value = () => TemperatureLastDataPoint(LastDataPointSlot - 1) },
                new DiagnosticInfoParamter { ParamterNames = new[]{"speed_1"}, Header = "Speed (History 1)", Value = () => SpeedLastDataPoint(LastDataPointSlot - 1)},
                new DiagnosticInfoParamter { ParamterNames = new[]{"eeLast_torque_1"}, Header = "Torque (History 1)", Value = () => DemandLastDataPoint(LastDataPointSlot - 1) },
                new DiagnosticInfoParamter { ParamterNames = new[]{"eeLast_pout_2"}, Header = "Shaft Watts (History 2)", Value = () => ShaftWattsLastDataPoint(LastDataPointSlot - 2) },
                new DiagnosticInfoParamter { ParamterNames = new[]{"eeLast_busV_2"}, Header = "Bus Voltage (History 2)", Value = () => BusVoltageLastDataPoint(LastDataPointSlot - 2) },
                new DiagnosticInfoParamter { ParamterNames = new[]{"eeLast_temp_2"}, Header = "Module Temperature (History 2)", Value = () => TemperatureLastDataPoint(LastDataPointSlot - 2) },
                new DiagnosticInfoParamter { ParamterNames = new[]{"speed_2"}, Header = "Speed (History 2)", Value = () => SpeedLastDataPoint(LastDataPointSlot - 2)},
                new DiagnosticInfoParamter { ParamterNames = new[]{"eeLast_torque_2"}, Header = "Torque (History 2)", Value = () => DemandLastDataPoint(LastDataPointSlot - 2) },
                new DiagnosticInfoParamter { ParamterNames = new[]{"eeLast_pout_3"}, Header = "Shaft Watts (History 3)", Value = () => ShaftWattsLastDataPoint(LastDataPointSlot - 3) },
                new DiagnosticInfoParamter { ParamterNames = new[]{"eeLast_busV_3"}, Header = "Bus Voltage (History 3)", Value = () => BusVoltageLastDataPoint(LastDataPointSlot - 3) },
                new DiagnosticInfoParamter { ParamterNames = new[]{"eeLast_temp_3"}, Header = "Module Temperature (History 3)", Value = () => TemperatureLastDataPoint(LastDataPointSlot - 3) },
                new DiagnosticInfoParamter { ParamterNames = new[]{"speed_3"}, Header = "Speed (History 3)", Value = () => SpeedLastDataPoint(LastDataPointSlot - 3)},
                new DiagnosticInfoParamter { ParamterNames = new[]{"eeLast_torque_3"}, Header = "Torque (History 3)", Value = () => DemandLastDataPoint(LastDataPointSlot - 3) }
            };

            return diagnostics;
        }
        #endregion

        /// <summary>
        /// Copies each override value from primary memory into the matching secondary field, typed
        /// by the primary entry. It returns at once, without reading the mapping file, when no
        /// primary entry is an override. First throws InvalidOperationException when an override
        /// has no customer mapping entry, so AreAllOverridesInSecondaryMemory is the check to run
        /// beforehand. A secondary name missing from the map gives a negative offset, and that
        /// write is skipped.
        /// </summary>
        public static void PatchOverridesIntoSecondary(SecondaryUserMemory secondaryMem, UserMemory primaryMem, string mappingFilename) {
            // Don't do anything if there are no overrides in the mem map.
            if (!primaryMem.Map.MemoryMapDefinitions.Entries.Where(item => item.Override).ToArray().Any())
                return;

            var secondaryMemMap = new MemorySecondaryMemoryMap<MemorySecondaryMemoryMapDefinitionBase<MemorySecondaryMemoryMapEntryBase>, MemorySecondaryMemoryMapEntryBase>();
            secondaryMemMap.Initialize(mappingFilename);

            foreach (var lookupField in primaryMem.Map.MemoryMapDefinitions.Entries.Where(x => x.Override)) {
                var memMap = secondaryMemMap.MemoryMapDefinitions.CustomerEntries.Where(x => x.MemoryParameter.Equals(lookupField.Parameter)).First();
                var offset = secondaryMem.EEMap.OffsetOfParameter(memMap.SecondaryMemoryParameter);
                switch (lookupField.ParameterType) {
                    case MemoryDataType.Byte:
                        secondaryMem.ByteValueAt(offset, primaryMem.GetByteValueAt(memMap.MemoryParameter));
                        break;
                    case MemoryDataType.Word:
                        secondaryMem.WordValueAt(offset, primaryMem.GetWordValueAt(memMap.MemoryParameter));
                        break;
                    case MemoryDataType.LongWord:
                        secondaryMem.LongWordValueAt(offset, primaryMem.GetLongWordValueAt(memMap.MemoryParameter));
                        break;
                    case MemoryDataType.Ascii:
                        secondaryMem.AsciiValueAt(offset, primaryMem.GetAsciiValueAt(memMap.MemoryParameter));
                        break;
                    default:
                        secondaryMem.ByteValueAt(offset, primaryMem.GetByteValueAt(memMap.MemoryParameter));
                        break;
                }
            }
        }

        /// <summary>
        /// Returns false at the first override with no customer mapping entry and logs its name.
        /// Returns true when every override is mapped or there are none.
        /// </summary>
        public static bool AreAllOverridesInSecondaryMemory(UserMemory programMemory, string mappingFilename) {
            var secondaryMemMap = new MemorySecondaryMemoryMap<MemorySecondaryMemoryMapDefinitionBase<MemorySecondaryMemoryMapEntryBase>, MemorySecondaryMemoryMapEntryBase>();
            secondaryMemMap.Initialize(mappingFilename);

            foreach (var lookupField in programMemory.Map.MemoryMapDefinitions.Entries.Where(x => x.Override)) {
                if (!secondaryMemMap.MemoryMapDefinitions.CustomerEntries.Any(x => x.MemoryParameter.Equals(lookupField.Parameter))) {
                    Logger.Error(LogTypes.File, "User Memory", "Can't support this override - " + lookupField.Parameter + ".", "");
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Static and resolved lazily, so all instances share one logger.
        /// </summary>
        private static IAppLogger _logger;
        private static IAppLogger Logger => _logger ?? (_logger = ServiceLocator.Current.GetInstance<IAppLogger>());
    }
}
