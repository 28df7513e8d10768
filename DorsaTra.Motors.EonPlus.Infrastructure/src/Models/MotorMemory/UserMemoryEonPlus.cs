/*
 * Wraps one motor's memory image and turns named memory locations into settings: operating-mode
 * flags, rescue mode and its speed, on-demand interpolation, and the demand curve. Construction
 * loads the map definitions first and, in the byte-array form, the memory contents second. Every
 * flag property reads a byte, changes bits and writes it back, so setting one bit keeps the others
 * in that byte. The curve properties build on each other: duty-cycle points and demand limits feed
 * TurnOffDemand, which feeds TurnOnDemand and TargetDemandAtDutyCycle, and each read recomputes
 * from memory.
 */
using System;
using System.ComponentModel;
using Enums = DorsaTra.Common;
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.Infrastructure;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;

namespace DorsaTra.Motors.EonPlus.Infrastructure.Models.MotorMemory
{
  /// <summary>
  /// Represents memory for If67 Onboard EON+ MELVAVEL
  /// </summary>
  public class UserMemoryEonPlus : UserMemory5P0<MemoryMapDefinitionEntryBase, MemoryMapMetaDataBase>
  {
    /// <summary>
    /// Gets the memory map type
    /// </summary>
    public override int MemoryMapType
    {
      get { return 5; }
    }

    #region Constructors
    /// <summary>
    /// Default Constructor
    /// </summary>
    public UserMemoryEonPlus(SecondaryMemoryReadType readMode = SecondaryMemoryReadType.EEPROM)
      : base()
    {
      // Sets the product type and loads the definition files before anything reads memory. The
      // byte-array constructor relies on this by chaining here first.
      this.MotorProductType = DorsaTra.Common.ProductTypes.PSC1100; 
      base.Intialize(Infrastructure.Constants.DefinitionFile, Infrastructure.Constants.SecondaryDefinitionFile,
                     Infrastructure.Constants.BlakBoxType, readMode);
      ProgramExpectedVoltage = Infrastructure.Constants.MOTOR_PROGRAM_EXPECTED_VOLTAGE;
    }

    /// <summary>
    /// Constructor with memory map passed in
    /// </summary>
    /// <param name="memoryData">Memory data to load into the object</param>
    public UserMemoryEonPlus(byte[] memoryData, SecondaryMemoryReadType readMode = SecondaryMemoryReadType.EEPROM)
      : this(readMode)
    {
      // Runs after the default constructor has loaded the definitions, so the raw bytes go into a
      // memory map that is already built.
      base.IntializeWithMemory(memoryData);
    }
    #endregion

    /// <summary>
    /// Property to get the Maximum demand of a given output type
    /// </summary>
    /// <remarks>Calls the base class method to retreive the demand from EE</remarks>
    public double MaxDemand
    {
      get
      {
        // Reads the Maximum demand slot, or the Minimum slot when IsInverted is set, then passes
        // the raw value through ProperDemand.
        var demandIndex = PWMDemandLevel.Maximum;
        if (IsInverted)
          demandIndex = PWMDemandLevel.Minimum;       

        return base.ProperDemand(this.PwmDemand(demandIndex));
      }
    }

    /// <summary>
    /// Property to get the Turn On Duty Cycle of a given output type
    /// </summary>
    /// <remarks>Calculated from the PWM turn on point</remarks>
    public double TurnOnDutyCycle
    {
      get
      {
        // Scales the 0–255 turn-on point to a percent and rounds up: 128 gives 50.2 and so 51, 0
        // gives 0, and 255 gives 100.
        double dutyCyclePointer = Math.Ceiling(((double)PwmTurnOnPoint / 255) * 100);
        if (IsInverted)
          dutyCyclePointer = 100 - dutyCyclePointer;
          
        return dutyCyclePointer;
      }   
    }

    /// <summary>
    /// Property to get the Turn Off Duty Cycle of a given output type
    /// </summary>
    /// <remarks>Calculated from the PWM turn off point</remarks>
    public double TurnOffDutyCycle
    {
      get
      {
        // Uses the same scaling as the turn-on duty cycle, taken from the turn-off point.
        double dutyCyclePointer = Math.Ceiling(((double)PwmTurnOffPoint / 255) * 100);
        if (IsInverted)
          dutyCyclePointer = 100 - dutyCyclePointer;

        return dutyCyclePointer;
      }
    }
      
    /// <summary>
    /// Gets turn off demand based off the duty cycle and demands
    /// </summary>
    public double TurnOffDemand
    {
      get
      {	
        // we need to calulate a new min run demand based on the duty cycle off duty cycle
        // y = mX + b;

        if (IsInverted)
          return GetIntersection(0, MaxDemand, 100, 0, TurnOffDutyCycle);

        // Passes GetIntersection the points (0, minimum demand) and (MaxDutyCycle, MaxDemand) with
        // the turn-off duty cycle as x. The inverted case above passes (0, MaxDemand) and (100, 0)
        // instead.
        var minimumDemand = ProperDemand(this.PwmDemand(PWMDemandLevel.Minimum));
        return GetIntersection(0, minimumDemand, MaxDutyCycle, MaxDemand, TurnOffDutyCycle);    
      }
    }

    /// <summary>
    /// Gets turn on demand based off the duty cycle and demands
    /// </summary>
    public double TurnOnDemand
    {
      get
      {
        // Starts from the turn-off point, so it depends on TurnOffDemand and on every value that
        // reads.
        return GetIntersection(TurnOffDutyCycle, TurnOffDemand, MaxDutyCycle, MaxDemand, TurnOnDutyCycle);
      }
    }
    
    /// <summary>
    /// Autoswitch PWM/DSI Control Mode bit.
    /// </summary>
    protected virtual bool Autoswitch_PWM_DSI_Mode
    {
      // True only when every AUTO_SWITCH_ON bit is set in _nvFlg1, whatever the other bits hold.
      get { return ((GetByteValueAt("_nvFlg1") & Convert.ToByte(Flag1Bits.AUTO_SWITCH_ON)) == Convert.ToByte(Flag1Bits.AUTO_SWITCH_ON)) ? true : false; }
      set
      {
        // Turning on first masks _nvFlg1 with CLEAR_FLAG and then ORs in AUTO_SWITCH_ON. Each
        // write reads the byte back, so the second step sees the cleared value. Turning off only
        // masks with AUTO_SWITCH_OFF.
        if (value)
        {
          // CLEAR Flag before setting it
          UpdateByteValueAt("_nvFlg1", (byte)(GetByteValueAt("_nvFlg1") & Convert.ToByte(Flag1Bits.CLEAR_FLAG)));
          UpdateByteValueAt("_nvFlg1", (byte)(GetByteValueAt("_nvFlg1") | Convert.ToByte(Flag1Bits.AUTO_SWITCH_ON)));
        }
        else
        {
          UpdateByteValueAt("_nvFlg1", (byte)(GetByteValueAt("_nvFlg1") & Convert.ToByte(Flag1Bits.AUTO_SWITCH_OFF)));
        }
      }
    }

    /// <summary>
    /// Rescue Mode bit.
    /// </summary>
    public bool RescueMode
    {
      get
      {
        // Bit 0 of _nvFlg5; the same byte also holds the on-demand interpolation bit.
        return (GetByteValueAt("_nvFlg5") & 0x01) > 0;
      }
      set
      {
        if (value)
        {
          UpdateByteValueAt("_nvFlg5", (byte)(GetByteValueAt("_nvFlg5") | 0x01));
        }
        else
        {
          // 0xFE clears only bit 0 and keeps the other seven bits.
          UpdateByteValueAt("_nvFlg5", (byte)(GetByteValueAt("_nvFlg5") & 0xFE));
        }
      }
    }

    /// <summary>
    /// Rescue Mode Speed
    /// </summary>
    public short RescueModeSpeed
    {
      get
      {
        // The speed is one stored byte, so reads range from 0 to 255.
        return Convert.ToInt16(GetByteValueAt("_nvDefDmnd"));
      }
      set
      {
        // Negative values are ignored without error and leave the stored speed as it was.
        if (value >= 0)
        {
          UpdateByteValueAt("_nvDefDmnd", (byte)value);
        }
      }
    }

    /// <summary>
    /// Calculates an expected demand at a given duty cycle
    /// </summary>
    /// <param name="dutyCycle">Duty cycle to calculate demand with</param>
    /// <returns>Demand point at that duty cycle based off configuration data</returns>
    public double TargetDemandAtDutyCycle(double dutyCycle)
    {
      // Builds the line through (TurnOffDutyCycle, TurnOffDemand) and (MaxDutyCycle, MaxDemand).
      // Example: turn-off at 10% with demand 20 and maximum at 100% with demand 200 give m = 2 and
      // b = 0, so a 50% duty cycle gives 100. Equal duty cycles make the slope infinite or NaN
      // rather than throwing.
      double m;
      double b;

      // using the two post y[2] - y[1] / x[2] - x[1]
      m = (MaxDemand - TurnOffDemand) / (MaxDutyCycle - TurnOffDutyCycle);
      b = TurnOffDemand - (m * TurnOffDutyCycle);
      
      // Math.Round to zero digits rounds halves to even, so 2.5 gives 2 and 3.5 gives 4.
      return Math.Round((m * dutyCycle + b), 0);    
    }

    /// <summary>
    /// Calculates an expected demand at a given duty cycle
    /// </summary>
    /// <param name="dutyCycle">Duty cycle to calculate demand with</param>
    /// <param name="maximumDemand">Maximum Demand Value</param>
    /// <param name="turnOffDemand">Turn Off Demand Value</param>
    /// <param name="maxDutyCycle">Max Duty Cycle Value</param>
    /// <param name="turnOffDutyCycle">Turn Off Duty Cycle Value</param>
    /// <returns>Demand point at that duty cycle based off configuration data</returns>
    public double GetTargetDemandAtDutyCycle(double dutyCycle, double maximumDemand, double turnOffDemand, double maxDutyCycle, double turnOffDutyCycle)
    {
      // Draws the same line as TargetDemandAtDutyCycle but from values the caller supplies, so it
      // reads no memory.
      double m;
      double b;

      // using the two post y[2] - y[1] / x[2] - x[1]
      m = (maximumDemand - turnOffDemand) / (maxDutyCycle - turnOffDutyCycle);
      b = turnOffDemand - (m * turnOffDutyCycle);

      return Math.Round((m * dutyCycle + b), 0);
    }
    
    #region Overriden Inherited Functions
    /// <summary>
    /// Gets/Sets PWM Mode bit.
    /// </summary>
    protected override bool PWMMode
    {
      // PWM counts as on only when the PWM_ON bits are set and the DSI_ON bits equal DSI_OFF.
      get { return ((this.GetByteValueAt("_nvFlg1") & Convert.ToByte(Flag1Bits.PWM_ON)) == Convert.ToByte(Flag1Bits.PWM_ON)) && (this.GetByteValueAt("_nvFlg1") & Convert.ToByte(Flag1Bits.DSI_ON)) == Convert.ToByte(Flag1Bits.DSI_OFF); }
      set
      {
        // Turning on clears the byte with CLEAR_FLAG and then sets bit 0; turning off clears only
        // bit 0.
        if (value)
        {
          // CLEAR previous Flags before setting a new one.
          this.UpdateByteValueAt("_nvFlg1", (byte)(this.GetByteValueAt("_nvFlg1") & Convert.ToByte(Flag1Bits.CLEAR_FLAG)));
          this.UpdateByteValueAt("_nvFlg1", SetBit(this.GetByteValueAt("_nvFlg1"), 0));
        }
        else
          this.UpdateByteValueAt("_nvFlg1", ClearBit(this.GetByteValueAt("_nvFlg1"), 0));
      }
    }

    /// <summary>
    /// Gets/Sets control mode, includes NO RUN, SERIAL and PWM modes
    /// </summary>
    public override OperatingMode OpMode
    {
      get
      {
        // Checks run in priority order: NoRun, then autoswitch, then PWM, then serial. If none is
        // set, the mode falls back to NoRun.
        if (this.NoRun_Mode)
          return OperatingMode.NoRun;

        if (this.Autoswitch_PWM_DSI_Mode)
          return OperatingMode.AutoswitchPWMDSI;

        if (this.PWMMode)
          return OperatingMode.PWM;

        if (this.SerialInputMode)
          return OperatingMode.Serial;

        return OperatingMode.NoRun;
      }
      set
      {
        // Each case sets only its own mode's flag. A value outside the four cases throws
        // InvalidEnumArgumentException carrying the value's name.
        switch (value)
        {
          case OperatingMode.NoRun:
            this.NoRun_Mode = true;
            break;
          case OperatingMode.PWM:
            this.PWMMode = true;
            break;
          case OperatingMode.AutoswitchPWMDSI:
            this.Autoswitch_PWM_DSI_Mode = true;
            break;
          case OperatingMode.Serial:
            this.SerialInputMode = true;
            break;
          default:
            throw new InvalidEnumArgumentException(value.ToString());
        }
      }
    }

    /// <summary>
    /// Gets/Sets On-Demand interpolation bit.
    /// </summary>
    public override bool OnDemandInterpolation
    {
      get
      {
        // Bit 3 (0x08) of _nvFlg5. Setting ORs it in and clearing masks with 0xF7, which leaves
        // the rescue-mode bit untouched.
        return (this.GetByteValueAt("_nvFlg5") & 0x08) > 0;
      }
      set
      {
        if (value)
          this.UpdateByteValueAt("_nvFlg5", (byte)(this.GetByteValueAt("_nvFlg5") | 0x08));          
        else
          this.UpdateByteValueAt("_nvFlg5", (byte)(this.GetByteValueAt("_nvFlg5") & 0xF7));
      }
    }
    #endregion
  }
}
