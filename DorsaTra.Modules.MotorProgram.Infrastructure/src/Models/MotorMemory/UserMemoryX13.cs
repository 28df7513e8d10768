/*
 * Maps the named byte fields of one motor's user memory to typed settings and display strings.
 * Every getter and setter goes through GetByteValueAt and UpdateByteValueAt from the UserMemory
 * base, so this class keeps no copy of the bytes. Setters for demand, delays and slew rate fan one
 * tap value out to a group of numbered slots, and which slots belong to which tap depends on
 * whether ControlPowerSource is DC; the matching getters read back only the first slot of a group.
 * Taps counts the configured taps from which demand slots are nonzero, and TapActive turns that
 * count, the input type and the output type into a state for each tap. The report methods check
 * that state before they turn a stored 4-bit delay code into a rounded label. Several fields share
 * a byte by nibble or by bit, so the delay, output and rotation writers read the current byte
 * first and keep the bits they do not own.
 */
using System;
using System.ComponentModel;

namespace DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory
{
  public class UserMemoryX13 : UserMemory
  {
    /// <summary>
    /// Pass marks are one byte long, see PASS_MARKS_BYTES_TO_READ_WRITE, and their high address
    /// byte is fixed here; it is never taken from the memory map metadata.
    /// </summary>
    private const byte PASS_MARKS_ADDRESS_OFF_SET_HIGH = 0x28;
    private const short PASS_MARKS_BYTES_TO_READ_WRITE = 1;

    /// <summary>
    /// Fallback start address of user memory, used only when the loaded map has no metadata;
    /// otherwise the start comes from BlockVEEBegin.
    /// </summary>
    private const byte ADDRESS_OFF_SET_HIGH = 0x28;
    private const byte ADDRESS_OFF_SET_LOW = 0x00;

    /// <summary>
    /// Constants of the integer speed conversion in SpeedInRpm: after multiplying by 256, the value
    /// is scaled by SPD_SCALE and divided by 2 to the power SPD_SHIFT times 22.
    /// </summary>
    private const int SPD_SCALE = 3;
    private const int SPD_SHIFT = 2;

    /// <summary>
    /// Raw byte, 0-255. Both delay reports scale their stored 4-bit codes by it and choose their
    /// label table by whether it reaches 0xCD.
    /// </summary>
    public override byte MaxOffDelay
    {
      get { return GetByteValueAt("_nvDelMax"); }
    }

    public override OperatingMode OpMode
    {
      // The flags are tested in a fixed priority, so if stored memory has more than one set, PWM
      // wins over TStat and TStat wins over Serial; with none set the mode reads as Norun.
      get
      {
        if (PWMMode) return OperatingMode.PWM;
        if (DiscreteMode) return OperatingMode.TStat;
        if (SerialInputMode) return OperatingMode.Serial;
        return OperatingMode.Norun;
      }
      set
      {
        // Each supported mode clears the other two flags before it raises its own, so afterwards
        // exactly one flag is set and the getter returns the mode that was assigned.
        switch (value)
        {
          case OperatingMode.PWM:
            DiscreteMode = false;
            SerialInputMode = false;
            PWMMode = true;
            break;
          case OperatingMode.TStat:
            PWMMode = false;
            SerialInputMode = false;
            DiscreteMode = true;
            break;
          case OperatingMode.Serial:
            PWMMode = false;
            DiscreteMode = false;
            SerialInputMode = true;
            break;
          // Every other mode, including Autoswitch and the analog PWM variants, clears all three
          // flags, so reading OpMode afterwards yields Norun rather than the value assigned.
          case OperatingMode.Autoswitch:
          case OperatingMode.Norun:
          case OperatingMode.PWM_0_10V:
          case OperatingMode.PWM_4_20mA:
          case OperatingMode.Autoswitch_Pwm_DSI:
          default:
            PWMMode = false;
            DiscreteMode = false;
            SerialInputMode = false;
            break;
        }
      }
    }

    /// <summary>
    /// Backed by bit 0 of _nvVspFlgs through GetPwmRotation and SetPwmRotation below.
    /// </summary>
    public DorsaTra.Common.RotationDirection PwmRotation
    {
      get { return GetPwmRotation(); }
      set { SetPwmRotation(value); }
    }

    /// <summary>The high byte of the starting offset of user memory. ex: 0x28 for 0x2811</summary>
    public override byte UserMemoryStartingOffsetHigh
    {
      // The null-conditional chain falls back to the constant when the map, its definitions or its
      // metadata is missing; otherwise bits 8-15 of BlockVEEBegin are used.
      get { return (Map?.MemoryMapDefinitions?.MetaData == null) ? ADDRESS_OFF_SET_HIGH : (byte) ((Map.MemoryMapDefinitions.MetaData.BlockVEEBegin >> 0x8) & 0xFF); }
    }

    /// <summary>The low byte of the starting offset of user memory. ex: 0x11 for 0x2811</summary>
    public override byte UserMemoryStartingOffsetLow
    {
      // Uses the same fallback rule as the high byte; here only the low eight bits of
      // BlockVEEBegin are kept.
      get { return (Map?.MemoryMapDefinitions?.MetaData == null) ? ADDRESS_OFF_SET_LOW : (byte) (Map.MemoryMapDefinitions.MetaData.BlockVEEBegin & 0xFF); }
    }

    /// <summary>
    /// Stores a 4-bit code in the high nibble of each _nvDelFlg byte in the tap's group and keeps
    /// each byte's low nibble. Example: value 3 over a stored 0x5A gives 0x30 | 0x0A = 0x3A. Values
    /// outside 0-15 throw before anything is written.
    /// </summary>
    public virtual void OffDelay(MotorTap tapNo, short value)
    {
      if (value >= 0 && value <= 15)
      {
        // Because & binds tighter than |, each update below computes arg1 | (old & 0xF), so the
        // old high nibble is replaced rather than merged.
        var arg1 = (byte) (value << 4);
        switch (tapNo)
        {
          case MotorTap.T1:
            UpdateByteValueAt("_nvDelFlg1", (byte) (arg1 | GetByteValueAt("_nvDelFlg1") & 0xF));
            return;
          // T2 owns slots 2 and 3, and under DC control power it also owns slots 4 and 5, which T3
          // owns in non-DC setups.
          case MotorTap.T2:
            UpdateByteValueAt("_nvDelFlg2", (byte) (arg1 | GetByteValueAt("_nvDelFlg2") & 0xF));
            UpdateByteValueAt("_nvDelFlg3", (byte) (arg1 | GetByteValueAt("_nvDelFlg3") & 0xF));
            if (ControlPowerSource == ControlVoltage.DC)
            {
              UpdateByteValueAt("_nvDelFlg4", (byte) (arg1 | GetByteValueAt("_nvDelFlg4") & 0xF));
              UpdateByteValueAt("_nvDelFlg5", (byte) (arg1 | GetByteValueAt("_nvDelFlg5") & 0xF));
              return;
            }
            break;
          // Under DC power T3 writes nothing, because T2 already owns slots 4 and 5; the break
          // leads to the silent return below.
          case MotorTap.T3:
            if (ControlPowerSource != ControlVoltage.DC)
            {
              UpdateByteValueAt("_nvDelFlg4", (byte) (arg1 | GetByteValueAt("_nvDelFlg4") & 0xF));
              UpdateByteValueAt("_nvDelFlg5", (byte) (arg1 | GetByteValueAt("_nvDelFlg5") & 0xF));
              return;
            }
            break;
          // T4 owns slots 6-11, plus slots 12-17 under DC power; otherwise slots 12-17 belong to
          // T5.
          case MotorTap.T4:
            UpdateByteValueAt("_nvDelFlg6", (byte) (arg1 | GetByteValueAt("_nvDelFlg6") & 0xF));
            UpdateByteValueAt("_nvDelFlg7", (byte) (arg1 | GetByteValueAt("_nvDelFlg7") & 0xF));
            UpdateByteValueAt("_nvDelFlg8", (byte) (arg1 | GetByteValueAt("_nvDelFlg8") & 0xF));
            UpdateByteValueAt("_nvDelFlg9", (byte) (arg1 | GetByteValueAt("_nvDelFlg9") & 0xF));
            UpdateByteValueAt("_nvDelFlg10", (byte) (arg1 | GetByteValueAt("_nvDelFlg10") & 0xF));
            UpdateByteValueAt("_nvDelFlg11", (byte) (arg1 | GetByteValueAt("_nvDelFlg11") & 0xF));
            if (ControlPowerSource == ControlVoltage.DC)
            {
              UpdateByteValueAt("_nvDelFlg12", (byte) (arg1 | GetByteValueAt("_nvDelFlg12") & 0xF));
              UpdateByteValueAt("_nvDelFlg13", (byte) (arg1 | GetByteValueAt("_nvDelFlg13") & 0xF));
              UpdateByteValueAt("_nvDelFlg14", (byte) (arg1 | GetByteValueAt("_nvDelFlg14") & 0xF));
              UpdateByteValueAt("_nvDelFlg15", (byte) (arg1 | GetByteValueAt("_nvDelFlg15") & 0xF));
              UpdateByteValueAt("_nvDelFlg16", (byte) (arg1 | GetByteValueAt("_nvDelFlg16") & 0xF));
              UpdateByteValueAt("_nvDelFlg17", (byte) (arg1 | GetByteValueAt("_nvDelFlg17") & 0xF));
              return;
            }
            break;
          case MotorTap.T5:
            if (ControlPowerSource != ControlVoltage.DC)
            {
              UpdateByteValueAt("_nvDelFlg12", (byte) (arg1 | GetByteValueAt("_nvDelFlg12") & 0xF));
              UpdateByteValueAt("_nvDelFlg13", (byte) (arg1 | GetByteValueAt("_nvDelFlg13") & 0xF));
              UpdateByteValueAt("_nvDelFlg14", (byte) (arg1 | GetByteValueAt("_nvDelFlg14") & 0xF));
              UpdateByteValueAt("_nvDelFlg15", (byte) (arg1 | GetByteValueAt("_nvDelFlg15") & 0xF));
              UpdateByteValueAt("_nvDelFlg16", (byte) (arg1 | GetByteValueAt("_nvDelFlg16") & 0xF));
              UpdateByteValueAt("_nvDelFlg17", (byte) (arg1 | GetByteValueAt("_nvDelFlg17") & 0xF));
            }
            break;
        }
        // Reached for T0, for taps whose slots the power source gives to another tap, and for
        // unknown taps; none of these write anything or throw.
        return;
      }
      throw new ArgumentOutOfRangeException("OffDelay value out of range.");
    }

    /// <summary>
    /// Follows the same layout and rules as the off-delay setter, applied to the _nvOnDel_ bytes:
    /// the 4-bit code goes into the high nibble, the low nibble is kept, and taps are grouped by
    /// power source in the same way.
    /// </summary>
    public virtual void OnDelay(MotorTap tapNo, short value)
    {
      if (value >= 0 && value <= 15)
      {
        var arg1 = (byte) (value << 4);
        switch (tapNo)
        {
          case MotorTap.T1:
            UpdateByteValueAt("_nvOnDel_1", (byte) (arg1 | GetByteValueAt("_nvOnDel_1") & 0xF));
            return;
          case MotorTap.T2:
            UpdateByteValueAt("_nvOnDel_2", (byte) (arg1 | GetByteValueAt("_nvOnDel_2") & 0xF));
            UpdateByteValueAt("_nvOnDel_3", (byte) (arg1 | GetByteValueAt("_nvOnDel_3") & 0xF));
            if (ControlPowerSource == ControlVoltage.DC)
            {
              UpdateByteValueAt("_nvOnDel_4", (byte) (arg1 | GetByteValueAt("_nvOnDel_4") & 0xF));
              UpdateByteValueAt("_nvOnDel_5", (byte) (arg1 | GetByteValueAt("_nvOnDel_5") & 0xF));
              return;
            }
            break;
          case MotorTap.T3:
            if (ControlPowerSource != ControlVoltage.DC)
            {
              UpdateByteValueAt("_nvOnDel_4", (byte) (arg1 | GetByteValueAt("_nvOnDel_4") & 0xF));
              UpdateByteValueAt("_nvOnDel_5", (byte) (arg1 | GetByteValueAt("_nvOnDel_5") & 0xF));
              return;
            }
            break;
          case MotorTap.T4:
            UpdateByteValueAt("_nvOnDel_6", (byte) (arg1 | GetByteValueAt("_nvOnDel_6") & 0xF));
            UpdateByteValueAt("_nvOnDel_7", (byte) (arg1 | GetByteValueAt("_nvOnDel_7") & 0xF));
            UpdateByteValueAt("_nvOnDel_8", (byte) (arg1 | GetByteValueAt("_nvOnDel_8") & 0xF));
            UpdateByteValueAt("_nvOnDel_9", (byte) (arg1 | GetByteValueAt("_nvOnDel_9") & 0xF));
            UpdateByteValueAt("_nvOnDel_10", (byte) (arg1 | GetByteValueAt("_nvOnDel_10") & 0xF));
            UpdateByteValueAt("_nvOnDel_11", (byte) (arg1 | GetByteValueAt("_nvOnDel_11") & 0xF));
            if (ControlPowerSource == ControlVoltage.DC)
            {
              UpdateByteValueAt("_nvOnDel_12", (byte) (arg1 | GetByteValueAt("_nvOnDel_12") & 0xF));
              UpdateByteValueAt("_nvOnDel_13", (byte) (arg1 | GetByteValueAt("_nvOnDel_13") & 0xF));
              UpdateByteValueAt("_nvOnDel_14", (byte) (arg1 | GetByteValueAt("_nvOnDel_14") & 0xF));
              UpdateByteValueAt("_nvOnDel_15", (byte) (arg1 | GetByteValueAt("_nvOnDel_15") & 0xF));
              UpdateByteValueAt("_nvOnDel_16", (byte) (arg1 | GetByteValueAt("_nvOnDel_16") & 0xF));
              UpdateByteValueAt("_nvOnDel_17", (byte) (arg1 | GetByteValueAt("_nvOnDel_17") & 0xF));
              return;
            }
            break;
          case MotorTap.T5:
            if (ControlPowerSource != ControlVoltage.DC)
            {
              UpdateByteValueAt("_nvOnDel_12", (byte) (arg1 | GetByteValueAt("_nvOnDel_12") & 0xF));
              UpdateByteValueAt("_nvOnDel_13", (byte) (arg1 | GetByteValueAt("_nvOnDel_13") & 0xF));
              UpdateByteValueAt("_nvOnDel_14", (byte) (arg1 | GetByteValueAt("_nvOnDel_14") & 0xF));
              UpdateByteValueAt("_nvOnDel_15", (byte) (arg1 | GetByteValueAt("_nvOnDel_15") & 0xF));
              UpdateByteValueAt("_nvOnDel_16", (byte) (arg1 | GetByteValueAt("_nvOnDel_16") & 0xF));
              UpdateByteValueAt("_nvOnDel_17", (byte) (arg1 | GetByteValueAt("_nvOnDel_17") & 0xF));
            }
            break;
        }
        return;
      }
      throw new ArgumentOutOfRangeException("OnDelay value out of range.");
    }

    #region Not Implemented

    public override short ProductionCopyABytesToReadWrite
    {
      get { throw new NotImplementedException(); }
    }

    public override byte ProductionCopyABytesToReadWriteLow
    {
      get { throw new NotImplementedException(); }
    }

    public override byte ProductionCopyABytesToReadWriteHigh
    {
      get { throw new NotImplementedException(); }
    }

    public override byte ProductionCopyBBytesToReadWriteLow
    {
      get { throw new NotImplementedException(); }
    }

    public override byte ProductionCopyBBytesToReadWriteHigh
    {
      get { throw new NotImplementedException(); }
    }

    public override byte ProductionCopyAStartingOffsetLow
    {
      get { throw new NotImplementedException(); }
    }

    public override byte ProductionCopyAStartingOffsetHigh
    {
      get { throw new NotImplementedException(); }
    }

    public override short ProductionCopyBBytesToReadWrite
    {
      get { throw new NotImplementedException(); }
    }

    public override byte ProductionCopyBStartingOffsetLow
    {
      get { throw new NotImplementedException(); }
    }

    public override byte ProductionCopyBStartingOffsetHigh
    {
      get { throw new NotImplementedException(); }
    }

    public override string RptHorsepower
    {
      get { throw new NotImplementedException(); }
    }

    #endregion

    #region Passmarks

    /// <summary>
    /// Pass marks are read and written as a single byte.
    /// </summary>
    public override short UserMemoryPassMarksBytesToReadWrite
    {
      get { return PASS_MARKS_BYTES_TO_READ_WRITE; }
    }

    public override byte UserMemoryPassMarksStartingOffsetHigh
    {
      get { return PASS_MARKS_ADDRESS_OFF_SET_HIGH; }
    }

    #endregion

    public override OutputMode OutputState
    {
      // Bits 0 and 1 of _nvFlg3 form the output flag, and if either one is set the output reads as
      // on. Example: 0x41 and 0x42 both give OutputOn, while 0x40 gives OutputOff.
      get { return ((GetByteValueAt("_nvFlg3") & 0x3) == 0x0) ? OutputMode.OutputOff : OutputMode.OutputOn; }
      set
      {
        // On sets both bits, and off clears both with mask 0xFC; all other bits of _nvFlg3 are
        // kept, and any other OutputMode value writes nothing.
        if (value == OutputMode.OutputOn)
          UpdateByteValueAt("_nvFlg3", (byte) (GetByteValueAt("_nvFlg3") | 0x3));
        else if (value == OutputMode.OutputOff)
          UpdateByteValueAt("_nvFlg3", (byte) (GetByteValueAt("_nvFlg3") & 0xFC));
      }
    }

    /// <summary>
    /// Checks the Checksums in this UserMemoryX13.
    /// </summary>
    /// <returns>true if all checksums are valid and the memory contents are valid.</returns>
    public override bool Checksums_OK()
    {
      // Evaluates left to right and stops at the first failure, so a later checksum and
      // MemoryContentsAreValid are evaluated only while every earlier test has passed.
      return Checksum0_OK()
             && Checksum1_OK()
             && Checksum2_OK()
             && Checksum3_OK()
             && Checksum4_OK()
             && MemoryContentsAreValid;
    }

    /// <summary>
    /// Reads back one slot for each tap, the first slot that the setter writes for that tap's
    /// group: T3 reads slot 4, T4 reads slot 6 and T5 reads slot 12. The byte is returned unscaled,
    /// 0-255.
    /// </summary>
    public override float Demand(MotorTap tapNo)
    {
      switch (tapNo)
      {
        case MotorTap.T0:
          return Convert.ToInt16(GetByteValueAt("_nvSpd0"));
        case MotorTap.T1:
          return Convert.ToInt16(GetByteValueAt("_nvSpd1"));
        case MotorTap.T2:
          return Convert.ToInt16(GetByteValueAt("_nvSpd2"));
        case MotorTap.T3:
          return Convert.ToInt16(GetByteValueAt("_nvSpd4"));
        case MotorTap.T4:
          return Convert.ToInt16(GetByteValueAt("_nvSpd6"));
        case MotorTap.T5:
          return Convert.ToInt16(GetByteValueAt("_nvSpd12"));
        default:
          throw new InvalidEnumArgumentException();
      }
    }

    /// <summary>
    /// Accepts 0-255 and throws before writing anything otherwise; the cast drops any fraction, so
    /// 37.9 is stored as 37.
    /// </summary>
    public override void Demand(MotorTap tapNo, double torqueValue)
    {
      if (torqueValue < 0 || torqueValue > byte.MaxValue) throw new ArgumentOutOfRangeException(nameof(torqueValue));
      var result = (byte) torqueValue;
      // Fans the byte out to the tap's slot group using the same DC-dependent split as the delay
      // setters. T0 and T1 each own one slot, and an unknown tap writes nothing and does not
      // throw.
      switch (tapNo)
      {
        case MotorTap.T0:
          UpdateByteValueAt("_nvSpd0", result);
          break;
        case MotorTap.T1:
          UpdateByteValueAt("_nvSpd1", result);
          break;
        case MotorTap.T2:
          UpdateByteValueAt("_nvSpd2", result);
          UpdateByteValueAt("_nvSpd3", result);
          if (ControlPowerSource == ControlVoltage.DC)
          {
            UpdateByteValueAt("_nvSpd4", result);
            UpdateByteValueAt("_nvSpd5", result);
          }
          break;
        case MotorTap.T3:
          if (ControlPowerSource != ControlVoltage.DC)
          {
            UpdateByteValueAt("_nvSpd4", result);
            UpdateByteValueAt("_nvSpd5", result);
          }
          break;
        case MotorTap.T4:
          UpdateByteValueAt("_nvSpd6", result);
          UpdateByteValueAt("_nvSpd7", result);
          UpdateByteValueAt("_nvSpd8", result);
          UpdateByteValueAt("_nvSpd9", result);
          UpdateByteValueAt("_nvSpd10", result);
          UpdateByteValueAt("_nvSpd11", result);
          if (ControlPowerSource == ControlVoltage.DC)
          {
            UpdateByteValueAt("_nvSpd12", result);
            UpdateByteValueAt("_nvSpd13", result);
            UpdateByteValueAt("_nvSpd14", result);
            UpdateByteValueAt("_nvSpd15", result);
            UpdateByteValueAt("_nvSpd16", result);
            UpdateByteValueAt("_nvSpd17", result);
          }
          break;
        case MotorTap.T5:
          if (ControlPowerSource != ControlVoltage.DC)
          {
            UpdateByteValueAt("_nvSpd12", result);
            UpdateByteValueAt("_nvSpd13", result);
            UpdateByteValueAt("_nvSpd14", result);
            UpdateByteValueAt("_nvSpd15", result);
            UpdateByteValueAt("_nvSpd16", result);
            UpdateByteValueAt("_nvSpd17", result);
          }
          break;
      }
    }

    /// <summary>
    /// Fixed table keyed on the Horsepower rating; any rating that is not listed returns 0 instead
    /// of throwing.
    /// </summary>
    public override double GetFullOutputTorque()
    {
      switch (Horsepower)
      {
        case HorsePower.One:
          return 80;
        case HorsePower.OneHalf:
          return 40;
        case HorsePower.ThreeQuarter:
          return 60;
        case HorsePower.OneThird:
          return 28;

        default:
          return 0;
      }
    }

    /// <summary>checks the low speed limit flag.</summary>
    /// true if low speed limit is flagged.
    public override bool LowSpeedLimitFlag()
    {
      // Only the exact byte 0x22 counts as set; 0x33 and every other value, including one never
      // written here, read as false.
      return GetByteValueAt("_nvLospdLim") == 0x22;
    }

    /// <summary>sets the low speed limit flag.</summary>
    /// <param name="value">True limits the motor to the sacrifice speed at all speed requests.</param>
    public override void LowSpeedLimitFlag(bool value)
    {
      // Writes one of two whole marker bytes rather than a single bit, so the getter's exact
      // comparison holds after every write.
      if (value)
        UpdateByteValueAt("_nvLospdLim", 0x22);
      else
        UpdateByteValueAt("_nvLospdLim", 0x33);
    }

    /// <summary>
    /// The lowest of the four feature flags that is set decides the count, starting with Bit0, so
    /// several set flags still give the smallest count; with none set, five taps are allowed. The
    /// voltage argument does not affect the result.
    /// </summary>
    public override short NumTapsAllowed(ControlVoltageLevel appInputVoltage)
    {
      bool tap1Chk = (GetByteValueAt("_nvFeatureSet2") & (short) Bits.Bit0) > 0;
      bool tap2Chk = (GetByteValueAt("_nvFeatureSet2") & (short) Bits.Bit1) > 0;
      bool tap3Chk = (GetByteValueAt("_nvFeatureSet2") & (short) Bits.Bit2) > 0;
      bool tap4Chk = (GetByteValueAt("_nvFeatureSet2") & (short) Bits.Bit3) > 0;

      if (tap1Chk) return 1;
      if (tap2Chk) return 2;
      if (tap3Chk) return 3;
      if (tap4Chk) return 4;
      return 5;
    }

    /// <summary>
    /// Returns the high nibble, 0-15, of the tap's first _nvDelFlg slot, using the same slot choice
    /// as Demand. Example: a stored 0x3A gives 3.
    /// </summary>
    public override short OffDelay(MotorTap tapNo)
    {
      switch (tapNo)
      {
        case MotorTap.T0:
          return (short) (((Convert.ToInt16(GetByteValueAt("_nvDelFlg0"))) >> 4) & 0xf);
        case MotorTap.T1:
          return (short) (((Convert.ToInt16(GetByteValueAt("_nvDelFlg1"))) >> 4) & 0xf);
        case MotorTap.T2:
          return (short) (((Convert.ToInt16(GetByteValueAt("_nvDelFlg2"))) >> 4) & 0xf);
        case MotorTap.T3:
          return (short) (((Convert.ToInt16(GetByteValueAt("_nvDelFlg4"))) >> 4) & 0xf);
        case MotorTap.T4:
          return (short) (((Convert.ToInt16(GetByteValueAt("_nvDelFlg6"))) >> 4) & 0xf);
        case MotorTap.T5:
          return (short) (((Convert.ToInt16(GetByteValueAt("_nvDelFlg12"))) >> 4) & 0xf);
        default:
          throw new InvalidEnumArgumentException();
      }
    }

    /// <summary>
    /// Returns the high nibble, 0-15, that the on-delay setter writes, from the _nvOnDel_ bytes
    /// at the slots the off-delay getter reads. Example: a stored 0x3A gives 3.
    /// </summary>
    public override short OnDelay(MotorTap tapNo)
    {
      switch (tapNo)
      {
        case MotorTap.T0:
          return (short) (((Convert.ToInt16(GetByteValueAt("_nvOnDel_0"))) >> 4) & 0xf);
        case MotorTap.T1:
          return (short) (((Convert.ToInt16(GetByteValueAt("_nvOnDel_1"))) >> 4) & 0xf);
        case MotorTap.T2:
          return (short) (((Convert.ToInt16(GetByteValueAt("_nvOnDel_2"))) >> 4) & 0xf);
        case MotorTap.T3:
          return (short) (((Convert.ToInt16(GetByteValueAt("_nvOnDel_4"))) >> 4) & 0xf);
        case MotorTap.T4:
          return (short) (((Convert.ToInt16(GetByteValueAt("_nvOnDel_6"))) >> 4) & 0xf);
        case MotorTap.T5:
          return (short) (((Convert.ToInt16(GetByteValueAt("_nvOnDel_12"))) >> 4) & 0xf);
        default:
          throw new InvalidEnumArgumentException();
      }
    }

    public override void RecalculateStoredChecksums()
    {
    }

    /// <summary>
    /// Sixteen entries, one for each 4-bit delay code, so any index returned by OffDelay is in
    /// range; the report methods multiply the chosen entry by a factor derived from MaxOffDelay.
    /// </summary>
    protected readonly byte[] _arrOffDelayScale = {
      0,
      5,
      7,
      9,
      12,
      15,
      20,
      27,
      36,
      47,
      63,
      83,
      110,
      145,
      193,
      0xFF
    };

    /// <summary>
    /// Holds the same values as the off-delay table and is indexed by the 4-bit code from OnDelay.
    /// </summary>
    protected readonly byte[] _arrOnDelayScale = {
      0,
      5,
      7,
      9,
      12,
      15,
      20,
      27,
      36,
      47,
      63,
      83,
      110,
      145,
      193,
      0xFF
    };

    /// <summary>
    /// Inactive taps report "0", and only active taps compute a delay; T4 and T5 in Output state
    /// report a fixed label instead.
    /// </summary>
    public override string RptOffDelay(MotorTap tapNo, UserMemory userMemory)
    {
      switch (TapActive(tapNo))
      {
        case TapState.Active:
        {
          var dOffDelay = Convert.ToDouble(_arrOffDelayScale[OffDelay(tapNo)])*(MaxOffDelay*60)/256/8;
          // A MaxOffDelay of 0xCD or more selects the longer label set, whose top label is "200";
          // the 90.1 from the example above falls in the > 75 band and reports "90".
          if (MaxOffDelay >= 0xCD)
          {
            if (dOffDelay > 150)
              return "200";
            if (dOffDelay > 100)
              return "120";
            if (dOffDelay > 75)
              return "90";
            if (dOffDelay > 50)
              return "60";
            if (dOffDelay > 35)
              return "45";
            if (dOffDelay > 10)
              return "30";
            return "0";
          }
          // Below 0xCD the labels stop at "120" and include a "13" band. Example: MaxOffDelay 100
          // and code 4 give 12 * 6000 / 2048 ≈ 35.2, which reports "45".
          if (dOffDelay > 100)
            return "120";
          if (dOffDelay > 75)
            return "90";
          if (dOffDelay > 50)
            return "60";
          if (dOffDelay > 35)
            return "45";
          if (dOffDelay > 20)
            return "30";
          if (dOffDelay > 5)
            return "13";
          return "0";
        }
        // T4 and T5 in Output state show a fixed label instead of a delay; any other tap breaks
        // out to the final "0".
        case TapState.Output:
        {
          switch (tapNo)
          {
            case MotorTap.T4:
              return "Output";
            case MotorTap.T5:
              return "+12v";
          }
          break;
        }
      }
      return "0";
    }

    /// <summary>
    /// Mirrors the off-delay report, using the on-delay table and the OnDelay code; the scale
    /// factor and the 0xCD threshold still come from MaxOffDelay.
    /// </summary>
    public override string RptOnDelay(MotorTap tapNo, UserMemory userMemory)
    {
      switch (TapActive(tapNo))
      {
        case TapState.Active:
        {
          var dOnDelay = Convert.ToDouble(_arrOnDelayScale[OnDelay(tapNo)])*(MaxOffDelay*60)/256/8;
          if (MaxOffDelay >= 0xCD)
          {
            if (dOnDelay > 150)
              return "200";
            if (dOnDelay > 100)
              return "120";
            if (dOnDelay > 75)
              return "90";
            if (dOnDelay > 50)
              return "60";
            if (dOnDelay > 35)
              return "45";
            if (dOnDelay > 10)
              return "30";
            return "0";
          }
          if (dOnDelay > 100)
            return "120";
          if (dOnDelay > 75)
            return "90";
          if (dOnDelay > 50)
            return "60";
          if (dOnDelay > 35)
            return "45";
          if (dOnDelay > 20)
            return "30";
          if (dOnDelay > 5)
            return "13";
          return "0";
        }
        case TapState.Output:
        {
          switch (tapNo)
          {
            case MotorTap.T4:
              return "Output";
            case MotorTap.T5:
              return "+12v";
          }
          break;
        }
      }
      return "0";
    }

    /// <summary>
    /// One entry for each 4-bit slew code, 0-15, falling from 255 to 5.
    /// </summary>
    protected readonly double[] _arrSlewRateStep =
    {
      255,
      74,
      37,
      27,
      21,
      18,
      16,
      14,
      12,
      11,
      10,
      9,
      8,
      7,
      6,
      5
    };

    /// <summary>
    /// Passes the low nibble of the tap's first _nvSr slot to GetSlewRate as decimal text. Example:
    /// a stored 0x3A passes "10".
    /// </summary>
    public override SlewRate SlewOff(MotorTap tapNo)
    {
      switch (tapNo)
      {
        case MotorTap.T0:
          return GetSlewRate((GetByteValueAt("_nvSr0") & 0XF).ToString());
        case MotorTap.T1:
          return GetSlewRate((GetByteValueAt("_nvSr1") & 0XF).ToString());
        case MotorTap.T2:
          return GetSlewRate((GetByteValueAt("_nvSr2") & 0XF).ToString());
        case MotorTap.T3:
          return GetSlewRate((GetByteValueAt("_nvSr4") & 0XF).ToString());
        case MotorTap.T4:
          return GetSlewRate((GetByteValueAt("_nvSr6") & 0XF).ToString());
        case MotorTap.T5:
          return GetSlewRate((GetByteValueAt("_nvSr12") & 0XF).ToString());
        default:
          throw new InvalidEnumArgumentException();
      }
    }

    /// <summary>
    /// Takes the high nibble of the same slots instead, so a stored 0x3A passes "3".
    /// </summary>
    public override SlewRate SlewOn(MotorTap tapNo)
    {
      switch (tapNo)
      {
        case MotorTap.T0:
          return GetSlewRate(((GetByteValueAt("_nvSr0") >> 4) & 0xF).ToString());
        case MotorTap.T1:
          return GetSlewRate(((GetByteValueAt("_nvSr1") >> 4) & 0xF).ToString());
        case MotorTap.T2:
          return GetSlewRate(((GetByteValueAt("_nvSr2") >> 4) & 0xF).ToString());
        case MotorTap.T3:
          return GetSlewRate(((GetByteValueAt("_nvSr4") >> 4) & 0xF).ToString());
        case MotorTap.T4:
          return GetSlewRate(((GetByteValueAt("_nvSr6") >> 4) & 0xF).ToString());
        case MotorTap.T5:
          return GetSlewRate(((GetByteValueAt("_nvSr12") >> 4) & 0xF).ToString());
        default:
          throw new InvalidEnumArgumentException();
      }
    }

    /// <summary>
    /// Uses integer math throughout: speed * 256 * 3 / (4 * 22). Example: speed 100 gives 76800 /
    /// 88 = 872, with the fraction dropped.
    /// </summary>
    public override int SpeedInRpm(int speed)
    {
      return (speed*256)*SPD_SCALE/((int)Math.Pow(2, SPD_SHIFT)*22);
    }

    /// <summary>
    /// A numTaps of 0 means the count is taken from memory through Taps(), which can itself return
    /// 0. That lands in the below-one branch, where only T4 and T5 can report Output, and only when
    /// RptOutputType() is "T4 Out, T5 12v".
    /// </summary>
    public override TapState TapActive(MotorTap tapNo, int numTaps = 0)
    {
      if (numTaps == 0)
        numTaps = Taps();
      if (numTaps < 1)
        switch (tapNo)
        {
          case MotorTap.T1:
            return TapState.Inactive;
          case MotorTap.T2:
            return TapState.Inactive;
          case MotorTap.T3:
            return TapState.Inactive;
          case MotorTap.T4:
            if (RptOutputType() != "T4 Out, T5 12v")
              return TapState.Inactive;
            return TapState.Output;
          case MotorTap.T5:
            if (RptOutputType() != "T4 Out, T5 12v")
              return TapState.Inactive;
            return TapState.Output;
        }
      // Taps not matched above, including T0, fall through to here and read Inactive, and so does
      // any count above 5.
      if (numTaps < 1 || numTaps > 5)
        return TapState.Inactive;
      // With a single tap, only T1 is active.
      if (numTaps == 1)
      {
        if (tapNo == MotorTap.T1)
          return TapState.Active;
        return TapState.Inactive;
      }
      // With two taps the input type does not change the outcome: T1 and T2 are active, and with
      // the "T4 Out, T5 12v" output type T4 and T5 report Output. In every branch T3 reads
      // Inactive.
      if (numTaps == 2)
      {
        if (RptInputType() != "DC")
        {
          if (RptOutputType() != "T4 Out, T5 12v")
            switch (tapNo)
            {
              case MotorTap.T1:
                return TapState.Active;
              case MotorTap.T2:
                return TapState.Active;
              default:
                return TapState.Inactive;
            }
          switch (tapNo)
          {
            case MotorTap.T1:
              return TapState.Active;
            case MotorTap.T2:
              return TapState.Active;
            case MotorTap.T4:
              return TapState.Output;
            case MotorTap.T5:
              return TapState.Output;
            default:
              return TapState.Inactive;
          }
        }
        if (RptOutputType() != "T4 Out, T5 12v")
          switch (tapNo)
          {
            case MotorTap.T1:
              return TapState.Active;
            case MotorTap.T2:
              return TapState.Active;
            default:
              return TapState.Inactive;
          }
        switch (tapNo)
        {
          case MotorTap.T1:
            return TapState.Active;
          case MotorTap.T2:
            return TapState.Active;
          case MotorTap.T4:
            return TapState.Output;
          case MotorTap.T5:
            return TapState.Output;
          default:
            return TapState.Inactive;
        }
      }
      // With three taps and non-DC input, T1-T3 are active, and the output type only adds T4 and
      // T5 as Output. With DC input the active set is T1, T2 and T4, and with the "T4 Out, T5 12v"
      // output type every tap reads Inactive.
      if (numTaps == 3)
      {
        if (RptInputType() != "DC")
        {
          if (RptOutputType() != "T4 Out, T5 12v")
            switch (tapNo)
            {
              case MotorTap.T1:
                return TapState.Active;
              case MotorTap.T2:
                return TapState.Active;
              case MotorTap.T3:
                return TapState.Active;
              default:
                return TapState.Inactive;
            }
          switch (tapNo)
          {
            case MotorTap.T1:
              return TapState.Active;
            case MotorTap.T2:
              return TapState.Active;
            case MotorTap.T3:
              return TapState.Active;
            case MotorTap.T4:
              return TapState.Output;
            case MotorTap.T5:
              return TapState.Output;
            default:
              return TapState.Inactive;
          }
        }
        if (RptOutputType() != "T4 Out, T5 12v")
          switch (tapNo)
          {
            case MotorTap.T1:
              return TapState.Active;
            case MotorTap.T2:
              return TapState.Active;
            case MotorTap.T4:
              return TapState.Active;
            default:
              return TapState.Inactive;
          }
        return TapState.Inactive;
      }
      // With four taps, only non-DC input without the "T4 Out, T5 12v" output type gives active
      // taps, T1-T4; every other combination returns Inactive for all taps.
      if (numTaps == 4)
      {
        if (RptInputType() != "DC")
        {
          if (RptOutputType() != "T4 Out, T5 12v")
            switch (tapNo)
            {
              case MotorTap.T1:
                return TapState.Active;
              case MotorTap.T2:
                return TapState.Active;
              case MotorTap.T3:
                return TapState.Active;
              case MotorTap.T4:
                return TapState.Active;
              default:
                return TapState.Inactive;
            }
          return TapState.Inactive;
        }
        if (RptOutputType() == "T4 Out, T5 12v")
          return TapState.Inactive;
        return TapState.Inactive;
      }
      // With five taps, only non-DC input without that output type gives active taps, T1-T5; every
      // other combination returns Inactive.
      if (numTaps != 5)
        return TapState.Inactive;
      if (RptInputType() == "DC")
      {
        if (RptOutputType() != "T4 Out, T5 12v")
          return TapState.Inactive;
        return TapState.Inactive;
      }
      if (RptOutputType() == "T4 Out, T5 12v")
        return TapState.Inactive;
      switch (tapNo)
      {
        case MotorTap.T1:
          return TapState.Active;
        case MotorTap.T2:
          return TapState.Active;
        case MotorTap.T3:
          return TapState.Active;
        case MotorTap.T4:
          return TapState.Active;
        case MotorTap.T5:
          return TapState.Active;
        default:
          return TapState.Inactive;
      }
    }

    /// <summary>
    /// Counts taps from the highest nonzero demand slot, checking from slot 12 downward; the result
    /// depends on the power source because DC setups group the slots differently. Example: slot 12
    /// at zero and slot 6 at 40 give 3 under DC and 4 otherwise. If slots 1, 2, 4, 6 and 12 are all
    /// zero, the result is 0.
    /// </summary>
    public override short Taps()
    {
      if (GetByteValueAt("_nvSpd12") != 0)
      {
        if (ControlPowerSource != ControlVoltage.DC)
          return 5;
        return 3;
      }
      if (GetByteValueAt("_nvSpd6") != 0)
      {
        if (ControlPowerSource != ControlVoltage.DC)
          return 4;
        return 3;
      }
      if (GetByteValueAt("_nvSpd4") != 0)
      {
        if (ControlPowerSource != ControlVoltage.DC)
          return 3;
        return 2;
      }
      if (GetByteValueAt("_nvSpd2") != 0)
        return 2;
      if (GetByteValueAt("_nvSpd1") != 0)
        return 1;
      return 0;
    }

    protected DorsaTra.Common.RotationDirection GetPwmRotation()
    {
      // Bit 0 of _nvVspFlgs clear reads as CW and set reads as CCW; the other bits are ignored.
      return (GetByteValueAt("_nvVspFlgs") & 0x01) == 0x0 ? DorsaTra.Common.RotationDirection.CW : DorsaTra.Common.RotationDirection.CCW;
    }

    protected void SetPwmRotation(DorsaTra.Common.RotationDirection direction)
    {
      // Reads, modifies and writes the byte: CCW sets bit 0, any other direction clears it with
      // mask 0xFE, and the other seven bits are kept.
      UpdateByteValueAt("_nvVspFlgs", direction == DorsaTra.Common.RotationDirection.CCW ? Convert.ToByte(GetByteValueAt("_nvVspFlgs") | 0x01) : Convert.ToByte(GetByteValueAt("_nvVspFlgs") & 0xFE));
    }

    public override short SpeedInByte(int speedInRPM)
    {
      throw new NotImplementedException();
    }

    public override short SpeedInByte(int speedInRPM, short spdFactor)
    {
      throw new NotImplementedException();
    }

    public override int SpeedInRPM(short speed)
    {
      throw new NotImplementedException();
    }

    public override int SpeedInRPM(short speed, short spdFactor)
    {
      throw new NotImplementedException();
    }

    /// <summary>
    /// T2 writes slots 2-3 and, under DC, slots 4-5; T3 writes slots 4-5 only without DC; T4 writes
    /// slots 6-11 and, under DC, slots 12-17; T5 writes slots 12-17 only without DC. T0 and unknown
    /// taps throw ArgumentException.
    /// </summary>
    public override void SlewOff(MotorTap tapNo, SlewRate value)
    {
      // Takes the enum's numeric value and keeps its low four bits, so a value of 0x12 becomes
      // 0x2.
      var lValue = (byte) (Convert.ToByte(value) & 0xF);
      switch (tapNo)
      {
        case MotorTap.T1:
          UpdateByteValueAt("_nvSr1", (byte) (lValue | (GetByteValueAt("_nvSr1") & 0xF0)));
          break;
        case MotorTap.T2:
          UpdateByteValueAt("_nvSr2", (byte) (lValue | (GetByteValueAt("_nvSr2") & 0xF0)));
          UpdateByteValueAt("_nvSr3", (byte) (lValue | (GetByteValueAt("_nvSr3") & 0xF0)));
          if (ControlPowerSource == ControlVoltage.DC)
          {
            UpdateByteValueAt("_nvSr4", (byte) (lValue | (GetByteValueAt("_nvSr4") & 0xF0)));
            UpdateByteValueAt("_nvSr5", (byte) (lValue | (GetByteValueAt("_nvSr5") & 0xF0)));
            break;
          }
          break;
        case MotorTap.T3:
          if (ControlPowerSource != ControlVoltage.DC)
          {
            UpdateByteValueAt("_nvSr4", (byte) (lValue | (GetByteValueAt("_nvSr4") & 0xF0)));
            UpdateByteValueAt("_nvSr5", (byte) (lValue | (GetByteValueAt("_nvSr5") & 0xF0)));
            break;
          }
          break;
        case MotorTap.T4:
          UpdateByteValueAt("_nvSr6", (byte) (lValue | (GetByteValueAt("_nvSr6") & 0xF0)));
          UpdateByteValueAt("_nvSr7", (byte) (lValue | (GetByteValueAt("_nvSr7") & 0xF0)));
          UpdateByteValueAt("_nvSr8", (byte) (lValue | (GetByteValueAt("_nvSr8") & 0xF0)));
          UpdateByteValueAt("_nvSr9", (byte) (lValue | (GetByteValueAt("_nvSr9") & 0xF0)));
          UpdateByteValueAt("_nvSr10", (byte) (lValue | (GetByteValueAt("_nvSr10") & 0xF0)));
          UpdateByteValueAt("_nvSr11", (byte) (lValue | (GetByteValueAt("_nvSr11") & 0xF0)));
          if (ControlPowerSource == ControlVoltage.DC)
          {
            UpdateByteValueAt("_nvSr12", (byte) (lValue | (GetByteValueAt("_nvSr12") & 0xF0)));
            UpdateByteValueAt("_nvSr13", (byte) (lValue | (GetByteValueAt("_nvSr13") & 0xF0)));
            UpdateByteValueAt("_nvSr14", (byte) (lValue | (GetByteValueAt("_nvSr14") & 0xF0)));
            UpdateByteValueAt("_nvSr15", (byte) (lValue | (GetByteValueAt("_nvSr15") & 0xF0)));
            UpdateByteValueAt("_nvSr16", (byte) (lValue | (GetByteValueAt("_nvSr16") & 0xF0)));
            UpdateByteValueAt("_nvSr17", (byte) (lValue | (GetByteValueAt("_nvSr17") & 0xF0)));
            break;
          }
          break;
        case MotorTap.T5:
          if (ControlPowerSource != ControlVoltage.DC)
          {
            UpdateByteValueAt("_nvSr12", (byte) (lValue | (GetByteValueAt("_nvSr12") & 0xF0)));
            UpdateByteValueAt("_nvSr13", (byte) (lValue | (GetByteValueAt("_nvSr13") & 0xF0)));
            UpdateByteValueAt("_nvSr14", (byte) (lValue | (GetByteValueAt("_nvSr14") & 0xF0)));
            UpdateByteValueAt("_nvSr15", (byte) (lValue | (GetByteValueAt("_nvSr15") & 0xF0)));
            UpdateByteValueAt("_nvSr16", (byte) (lValue | (GetByteValueAt("_nvSr16") & 0xF0)));
            UpdateByteValueAt("_nvSr17", (byte) (lValue | (GetByteValueAt("_nvSr17") & 0xF0)));
            break;
          }
          break;
        default:
          throw new ArgumentException("invalid tap");
      }
    }

    public override void SlewOn(MotorTap tapNo, SlewRate value)
    {
      // Shifts the numeric value into the high nibble and trims it to a byte, so 3 becomes 0x30
      // and 0x12 becomes 0x20. Tap grouping and the exception for T0 match the off-slew setter.
      var lValue = (byte) ((Convert.ToByte(value) << 4) & 0xFF);
      switch (tapNo)
      {
        case MotorTap.T1:
          UpdateByteValueAt("_nvSr1", (byte) (lValue | (GetByteValueAt("_nvSr1") & 0xF)));
          break;
        case MotorTap.T2:
          UpdateByteValueAt("_nvSr2", (byte) (lValue | (GetByteValueAt("_nvSr2") & 0xF)));
          UpdateByteValueAt("_nvSr3", (byte) (lValue | (GetByteValueAt("_nvSr3") & 0xF)));
          if (ControlPowerSource == ControlVoltage.DC)
          {
            UpdateByteValueAt("_nvSr4", (byte) (lValue | (GetByteValueAt("_nvSr4") & 0xF)));
            UpdateByteValueAt("_nvSr5", (byte) (lValue | (GetByteValueAt("_nvSr5") & 0xF)));
            break;
          }
          break;
        case MotorTap.T3:
          if (ControlPowerSource != ControlVoltage.DC)
          {
            UpdateByteValueAt("_nvSr4", (byte) (lValue | (GetByteValueAt("_nvSr4") & 0xF)));
            UpdateByteValueAt("_nvSr5", (byte) (lValue | (GetByteValueAt("_nvSr5") & 0xF)));
            break;
          }
          break;
        case MotorTap.T4:
          UpdateByteValueAt("_nvSr6", (byte) (lValue | (GetByteValueAt("_nvSr6") & 0xF)));
          UpdateByteValueAt("_nvSr7", (byte) (lValue | (GetByteValueAt("_nvSr7") & 0xF)));
          UpdateByteValueAt("_nvSr8", (byte) (lValue | (GetByteValueAt("_nvSr8") & 0xF)));
          UpdateByteValueAt("_nvSr9", (byte) (lValue | (GetByteValueAt("_nvSr9") & 0xF)));
          UpdateByteValueAt("_nvSr10", (byte) (lValue | (GetByteValueAt("_nvSr10") & 0xF)));
          UpdateByteValueAt("_nvSr11", (byte) (lValue | (GetByteValueAt("_nvSr11") & 0xF)));
          if (ControlPowerSource == ControlVoltage.DC)
          {
            UpdateByteValueAt("_nvSr12", (byte) (lValue | (GetByteValueAt("_nvSr12") & 0xF)));
            UpdateByteValueAt("_nvSr13", (byte) (lValue | (GetByteValueAt("_nvSr13") & 0xF)));
            UpdateByteValueAt("_nvSr14", (byte) (lValue | (GetByteValueAt("_nvSr14") & 0xF)));
            UpdateByteValueAt("_nvSr15", (byte) (lValue | (GetByteValueAt("_nvSr15") & 0xF)));
            UpdateByteValueAt("_nvSr16", (byte) (lValue | (GetByteValueAt("_nvSr16") & 0xF)));
            UpdateByteValueAt("_nvSr17", (byte) (lValue | (GetByteValueAt("_nvSr17") & 0xF)));
            break;
          }
          break;
        case MotorTap.T5:
          if (ControlPowerSource != ControlVoltage.DC)
          {
            UpdateByteValueAt("_nvSr12", (byte) (lValue | (GetByteValueAt("_nvSr12") & 0xF)));
            UpdateByteValueAt("_nvSr13", (byte) (lValue | (GetByteValueAt("_nvSr13") & 0xF)));
            UpdateByteValueAt("_nvSr14", (byte) (lValue | (GetByteValueAt("_nvSr14") & 0xF)));
            UpdateByteValueAt("_nvSr15", (byte) (lValue | (GetByteValueAt("_nvSr15") & 0xF)));
            UpdateByteValueAt("_nvSr16", (byte) (lValue | (GetByteValueAt("_nvSr16") & 0xF)));
            UpdateByteValueAt("_nvSr17", (byte) (lValue | (GetByteValueAt("_nvSr17") & 0xF)));
            break;
          }
          break;
        default:
          throw new ArgumentException("invalid tap");
      }
    }

    /// <summary>
    /// Returns the raw stored byte without the SpeedInRpm conversion.
    /// </summary>
    public override byte VspMin
    {
      get { return GetByteValueAt("_nvVspdMin"); }
    }

    /// <summary>
    /// Returns the raw stored byte, unconverted, like VspMin.
    /// </summary>
    public override byte VspMax
    {
      get { return GetByteValueAt("_nvVspdMax"); }
    }
  }
}
