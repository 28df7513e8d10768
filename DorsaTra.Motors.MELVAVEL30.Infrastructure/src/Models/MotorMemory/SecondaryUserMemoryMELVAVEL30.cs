/*
 * Describes the secondary memory of this motor family. From the secondary map's metadata, the
 * constructor works out how many bytes one read or write covers, and for checksum reads it also
 * works out the starting address, depending on the read mode. Production copy A and B sizes and
 * offsets, and the test byte offsets, are all zero. Named fields are read by map key through
 * base-class helpers, and the checksum check always reports success.
 */
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;

namespace DorsaTra.Motors.MELVAVEL30.Infrastructure.Models.MotorMemory
{
  public class SecondaryUserMemoryMELVAVEL30 : SecondaryUserMemory
  {
    /// <summary>
    /// Builds on a newly constructed map rather than one loaded by MemoryMapHelper, and reads
    /// revision levels.
    /// </summary>
    public SecondaryUserMemoryMELVAVEL30()
        : this(new SecondaryMemoryMap<SecondaryMemoryMapDefinitionBase<SecondaryMemoryMapDefinitionEntryBase, SecondaryMemoryMapMetaDataBase>, SecondaryMemoryMapDefinitionEntryBase, SecondaryMemoryMapMetaDataBase>(), SecondaryMemoryReadType.REVISION_LEVELS)
    {
    }

    public SecondaryUserMemoryMELVAVEL30(SecondaryMemoryMap<SecondaryMemoryMapDefinitionBase<SecondaryMemoryMapDefinitionEntryBase, SecondaryMemoryMapMetaDataBase>, SecondaryMemoryMapDefinitionEntryBase, SecondaryMemoryMapMetaDataBase> map, SecondaryMemoryReadType readMode = SecondaryMemoryReadType.REVISION_LEVELS) : base(map, readMode)
    {
      EntireChipLength = map.MemoryMapDefinitions.MetaData.ChipLengthInt;
      // Read modes not listed here leave the length and offsets as they were.
      switch (readMode)
      {
        #region SecondaryMemoryReadType.REVISION_LEVELS
        // Revision-level and full reads both cover one block of BlockSEELength bytes. They do not
        // set a start offset here.
        case (SecondaryMemoryReadType.REVISION_LEVELS):
          UserMemoryBytesToReadWrite = (short)map.MemoryMapDefinitions.MetaData.BlockSEELengthInt;
          break;
        #endregion SecondaryMemoryReadType.REVISION_LEVELS

        #region SecondaryMemoryReadType.ALL
        case (SecondaryMemoryReadType.ALL):
          UserMemoryBytesToReadWrite = (short)map.MemoryMapDefinitions.MetaData.BlockSEELengthInt;
          break;
        #endregion SecondaryMemoryReadType.ALL

        #region SecondaryMemoryReadType.CHECKSUM
        case (SecondaryMemoryReadType.CHECKSUM):
          // Covers checksum section 0 inclusive plus two more bytes. With begin 0x0010 and end
          // 0x003F this gives 0x3F - 0x10 + 1 + 2 = 50 bytes, low offset 0x10 and high offset
          // 0x00. A result above 32767 would not fit the short.
          UserMemoryBytesToReadWrite = (short)(map.MemoryMapDefinitions.MetaData.ChksumSection0EndInt - map.MemoryMapDefinitions.MetaData.ChksumSection0BeginInt + 1 + 2);
          // In the default unchecked context the byte cast keeps only the low 8 bits, the same as
          // masking with 0xFF.
          UserMemoryStartingOffsetLow = (byte)(map.MemoryMapDefinitions.MetaData.ChksumSection0BeginInt);
          UserMemoryStartingOffsetHigh = (byte)((map.MemoryMapDefinitions.MetaData.ChksumSection0BeginInt >> 8) & 0xFF);
          break;
        #endregion SecondaryMemoryReadType.CHECKSUM

        #region SecondaryMemoryReadType.PRODUCTION_CHECKSUM
        case (SecondaryMemoryReadType.PRODUCTION_CHECKSUM):
          // Same calculation for checksum section 2. With begin 0x0120 and end 0x017F this gives
          // 0x5F + 1 + 2 = 98 bytes, low offset 0x20 and high offset 0x01.
          UserMemoryBytesToReadWrite = (short)(map.MemoryMapDefinitions.MetaData.ChksumSection2EndInt - map.MemoryMapDefinitions.MetaData.ChksumSection2BeginInt + 1 + 2);
          UserMemoryStartingOffsetLow = (byte)(map.MemoryMapDefinitions.MetaData.ChksumSection2BeginInt & 0xFF);
          UserMemoryStartingOffsetHigh = (byte)((map.MemoryMapDefinitions.MetaData.ChksumSection2BeginInt >> 8) & 0xFF);
          break;
        #endregion SecondaryMemoryReadType.PRODUCTION_CHECKSUM
      }

    }
    public int EntireChipLength { get; protected set; }

    #region Secondary Memory Map
    public override short UserMemoryBytesToReadWrite { get; set; }
    public override byte UserMemoryStartingOffsetLow { get; set; }
    public override byte UserMemoryStartingOffsetHigh { get; set; }
    public override byte TestByteStartingOffsetLow { get { return 0; } }
    public override byte TestByteStartingOffsetHigh { get { return 0; } }
    #endregion Secondary Memory Map

    #region CopyA & CopyB Production Test Data Page 'A'
    /// <summary>
    /// All production copy A and B sizes and offsets are zero for this family, so those regions
    /// cover no bytes.
    /// </summary>
    public override short ProductionCopyABytesToReadWrite
    {
      get
      {
        return 0;
      }
    }
    public override byte ProductionCopyABytesToReadWriteLow
    {
      get
      {
        return 0;
      }
    }
    public override byte ProductionCopyABytesToReadWriteHigh
    {
      get
      {
        return 0;
      }
    }
    public override byte ProductionCopyBBytesToReadWriteLow
    {
      get
      {
        return 0;
      }
    }
    public override byte ProductionCopyBBytesToReadWriteHigh
    {
      get
      {
        return 0;
      }
    }
    public override byte ProductionCopyAStartingOffsetLow
    {
      get
      {
        return 0;
      }
    }
    public override byte ProductionCopyAStartingOffsetHigh
    {
      get
      {
        return 0;
      }
    }
    public override short ProductionCopyBBytesToReadWrite
    {
      get
      {
        return 0;
      }
    }

    public override byte ProductionCopyBStartingOffsetLow
    {
      get
      {
        return 0;
      }
    }

    public override byte ProductionCopyBStartingOffsetHigh
    {
      get
      {
        return 0;
      }
    }
    #endregion CopyA & CopyB Production Test Data Page 'A'

    public override string TotalOutOfPositionEvents
    {
      get
      {
        // Reads the long word stored under this key and returns it as a decimal string.
        return LongWordValueAt("eeOOP_count").ToString();
      }
    }
    public override string TemperatureMaxRecorded
    {
      get
      {
        return ValidateTemperature("eeMax_temp");
      }
    }
    public override int? TotalTimeInCutbackTemperatureInSeconds
    {
      get
      {
        // Uses the same key as TotalTimeInCutbackTemperature: this one gives raw seconds, that one
        // a formatted time.
        return TotalSeconds("eeTime_tcutb");
      }
    }
    public override string TotalTimeInCutbackTemperature
    {
      get
      {
        return Time("eeTime_tcutb");
      }
    }
    public override HorsePower HorsePower
    {
      get
      {
        // Converts the numeric ControlType into the HorsePower enum. A value with no named member
        // still converts and keeps its number.
        return (HorsePower)System.Enum.ToObject(typeof(HorsePower), ControlType);
      }
    }
    /// <summary>
    /// No checksum is computed, so this always reports success.
    /// </summary>
    public override bool Checksums_OK()
    {
      return true;
    }
  }
}
