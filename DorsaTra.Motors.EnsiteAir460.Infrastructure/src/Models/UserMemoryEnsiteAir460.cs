/*
 * Holds a motor controller's user memory image and reads and writes its fields by name through
 * byte and word accessors, with several settings packed into shared bytes. Each tap is looked up
 * in SpeedTapDefinition, keyed by CurrentSpeedLogic and ControlPowerSource, to get one or more
 * memory record indexes. Reads use the first index and writes update every one. In this class,
 * CurrentSpeedLogic is set by the SupportingAdditionalSpeeds setter and by ConvertToSpeedLogic, so
 * every tap accessor depends on one of them having run. Demand unit conversions pass through
 * output torque as a base unit, and the report methods turn stored 4-bit delay settings into
 * display strings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Motors.Ensite.Infrastructure.Models;
using DorsaTra.Motors.Ensite.Infrastructure.Models.MotorMemory;

namespace DorsaTra.Motors.EnsiteAir460.Infrastructure.Models
{
	using Helpers;

	public class UserMemoryEnsiteAir460 : UserMemoryX13
	{
		#region Variables

		/// <summary>
		/// Has one entry per 4-bit delay setting, so any nibble read from memory (0 to 15) is a
		/// valid index. RptOffDelay and RptOnDelay scale the entry by MaxOffDelay to get the value
		/// they sort into report strings.
		/// </summary>
		protected readonly byte[] _arrDelayScale = { 0, 5, 7, 9, 12, 15, 20, 27, 36, 47, 63, 83, 110, 145, 193, 255 };

		#endregion

		#region Constructors

		/// <summary>
		/// Passing null makes the main constructor fall back to InitDefaults.
		/// </summary>
		public UserMemoryEnsiteAir460() : this(null)
		{
		}

		public UserMemoryEnsiteAir460(byte[] memoryData) : this(memoryData, false)
		{
		}

		public UserMemoryEnsiteAir460(byte[] memoryData, bool supportingAdditionalSpeeds)
		{
			MotorProductType = ProductTypes.EnsiteAir460;
			MemoryMapType = Constants.MOTOR_TYPE_MEMORY_MAP_TYPE;

			#region Initialization

			// These are set before any memory byte or feature flag is touched below, and every tap
			// accessor gets its memory indexes through SpeedTapDefinition.
			SpeedTapDefinition = MemoryMapHelper.LoadSpeedTapDefinition();
			Map = MemoryMapHelper.GetUserMemoryMap();

			SecondaryUserMemory = new SecondaryUserMemoryEnsiteAir460(MemoryMapHelper.GetSecondaryMemoryMap());

			#endregion

			#region Detect memory data empty

			// Null or empty data loads defaults; otherwise the supplied bytes are copied over a
			// zeroed M_VEE.
			if (memoryData == null || memoryData.Length == 0)
			{
				InitDefaults();
			}
			else
			{
				// Because the array is cleared first, bytes past the end of memoryData read as
				// zero. Data longer than M_VEE makes the copy throw IndexOutOfRangeException.
				Array.Clear(M_VEE, 0, M_VEE.Length);
				for (var i = 0; i < memoryData.Length; i++)
				{
					this.M_VEE[i] = memoryData[i];
				}
			}
			#endregion

			// This runs after the image is loaded, so the argument overwrites bit 7 of the loaded
			// _nvFeatureSet byte and also sets CurrentSpeedLogic. With the shorter constructors
			// the argument is false, so the bit always ends up cleared.
			this.SupportingAdditionalSpeeds = supportingAdditionalSpeeds;
			this.ProgramExpectedVoltage = Constants.MOTOR_PROGRAM_EXPECTED_VOLTAGE;

			this.GuidAutoUpdateAllowed = true;
		}

		/// <summary>
		/// For a motor on this memory layout with definition files of its own (MPT51): its constructor
		/// loads its maps and image as the one above does.
		/// </summary>
		protected UserMemoryEnsiteAir460(ProductTypes motorProductType)
		{
			MotorProductType = motorProductType;
		}

		#endregion

		public override bool OnDemandInterpolation
		{
			// The flag is bit 3 (mask 8) of _nvVspFlgs; the setter rewrites only that bit and
			// keeps the others as read.
			get => (GetByteValueAt("_nvVspFlgs") & 8) > 0;
			set => this.UpdateByteValueAt("_nvVspFlgs", value ? (byte)(this.GetByteValueAt("_nvVspFlgs") | 8) : (byte)(this.GetByteValueAt("_nvVspFlgs") & ~8));
		}


		#region Public Properties

		public bool EnduraTorqueEmulation
		{
			// The flag is bit 2 (mask 4) of _nvFlg6. The setter reads the byte, changes only that
			// bit and writes the byte back.
			get => (GetByteValueAt("_nvFlg6") & 4) == 4;
			set
			{
				var current = GetByteValueAt("_nvFlg6");

				if (value)
				{
					current = (byte)(current | 4);
				}
				else
				{
					current = (byte)(current & ~4);
				}

				UpdateByteValueAt("_nvFlg6", current);
			}
		}

		/// <summary>
		/// Gets or sets the general secondary memory collection.
		/// </summary>
		/// <value>The general secondary memory collection.</value>
		public SecondaryUserMemoryEnsiteAir460 SecondaryUserMemory
		{
			// The as-cast yields null if the base holds a secondary memory of another type.
			get => base.SecondaryUserMemory as SecondaryUserMemoryEnsiteAir460;
			set => base.SecondaryUserMemory = value;
		}

		/// <summary>
		/// Gets the Max Discrete Speeds that this motor is capable of.
		/// </summary>
		/// <value>The Max Discrete Speeds that this motor is capable of.</value>
		public MaxDiscreteSpeeds MaxDiscreteSpeeds
		{
			get
			{
				// This is derived from the feature bit, so it always agrees with
				// SupportingAdditionalSpeeds.
				if (!this.SupportingAdditionalSpeeds)
				{
					return MaxDiscreteSpeeds.Five;
				}

				return MaxDiscreteSpeeds.Nine;
			}
		}

		/// <summary>
		/// Gets or sets the actual logic of speed that used for programming in this moment.
		/// </summary>
		/// <value>The actual logic of speed that used for programming in this moment.</value>
		public int CurrentSpeedLogic { get; set; }

		/// <summary>
		/// Maps tap values to the needed record indexes on each of the possible logic speed ranges.
		/// </summary>
		/// <value>Definition that contains tap to memory record indexes associations.</value>
		public SpeedTapMemoryMapDefinition SpeedTapDefinition { get; protected set; }

		/// <summary>
		/// Gets or sets a value indicating whether support for additional speeds is supported.
		/// </summary>
		/// <value><c>true</c> if support for additional speeds is supported; otherwise, <c>false</c>.</value>
		public bool SupportingAdditionalSpeeds
		{
			// The flag is stored in bit 7 (0x80) of _nvFeatureSet.
			get => (GetByteValueAt("_nvFeatureSet") & 0x80) > 0;
			set
			{
				if (value)
				{
					// Bit 7 is cleared and then set, and the lower seven bits are kept in both
					// branches.
					UpdateByteValueAt("_nvFeatureSet", (byte)(GetByteValueAt("_nvFeatureSet") & Convert.ToByte("01111111", 2)));
					UpdateByteValueAt("_nvFeatureSet", (byte)(GetByteValueAt("_nvFeatureSet") | Convert.ToByte("10000000", 2)));
				}
				else
				{
					UpdateByteValueAt("_nvFeatureSet", (byte)(GetByteValueAt("_nvFeatureSet") & Convert.ToByte("01111111", 2)));
				}

				// Writing this property also resets CurrentSpeedLogic to the layout the helper
				// pairs with the flag, without moving any tap data. ConvertToSpeedLogic is the
				// path that carries tap settings across layouts.
				CurrentSpeedLogic = MemoryMapHelper.GetSpeedLogicByMotorSupportedAdditionalSpeed(value);
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the PWM signal is normal active low or inverted active high.
		/// </summary>
		/// <value><c>true</c> if the PWM signal is inverted active high; otherwise, <c>false</c>.</value>
		public bool InvertedPWM
		{
			// Polarity is not stored as a flag; it is read from the order of VspMin and VspMax.
			// Setting it swaps the two only when their order disagrees with the requested value,
			// and equal values read as not inverted and are never swapped.
			get => this.VspMin > this.VspMax;
			set
			{
				if ((value && this.VspMin < this.VspMax) || (!value && this.VspMin > this.VspMax))
				{
					byte tmp = this.VspMin;
					this.VspMin = this.VspMax;
					this.VspMax = tmp;
				}
			}
		}

		public short DemandSpeedFactor
		{
			get
			{
				// Bit 1 (mask 2) of _nvFlg5 selects 22; otherwise the factor is 44.
				return (this.GetByteValueAt("_nvFlg5") & 2) == 2 ? (short)22 : (short)44;
			}
		}

		public short RescueModeDemand
		{
			get => this.GetByteValueAt("_nvDefDmnd");
			set
			{
				// A non-zero demand clears bits 2 and 5 of _nvVspFlgs (mask 0xDB) and then sets
				// bit 5, while zero clears only bit 5 (mask 0xDF). The value is then stored
				// truncated to a byte, so 300 is written as 44.
				if (value == 0)
				{
					this.UpdateByteValueAt("_nvVspFlgs", (byte)(this.GetByteValueAt("_nvVspFlgs") & 0xDF));
				}
				else
				{
					this.UpdateByteValueAt("_nvVspFlgs", (byte)(this.GetByteValueAt("_nvVspFlgs") & 0xDB));
					this.UpdateByteValueAt("_nvVspFlgs", (byte)(this.GetByteValueAt("_nvVspFlgs") | 0x20));
				}

				this.UpdateByteValueAt("_nvDefDmnd", (byte)value);
			}
		}

		/// <summary>
		/// Gets or sets the air flow demand max value.
		/// </summary>
		/// <value>The air flow demand max value.</value>
		public short AirflowDemandMax
		{
			get => (short)this.GetWordValueAt("_nvMaxCFM");
			set => this.UpdateWordValueAt("_nvMaxCFM", value);
		}

		/// <summary>
		/// Gets the Control manufactured date.
		/// </summary>
		/// <value>The manufactured date.</value>
		public override string ControlManufacturedDate
		{
			get
			{
				// When the first three date bytes all read 0xFF, no date is shown. Otherwise the
				// six bytes print in the order 1, 2, 0, then 3, 4, 5, each padded to at least two
				// digits; a byte above 99 prints three.
				if (this.GetByteValueAt("_nvMfrDate0") == 0xFF && this.GetByteValueAt("_nvMfrDate1") == 0xFF && this.GetByteValueAt("_nvMfrDate2") == 0xFF)
				{
					return "N/A";
				}

				return string.Format("{0}-{1}-{2} {3}:{4}:{5}", this.GetByteValueAt("_nvMfrDate1").ToString("00"), this.GetByteValueAt("_nvMfrDate2").ToString("00"),
					this.GetByteValueAt("_nvMfrDate0").ToString("00"), this.GetByteValueAt("_nvMfrDate3").ToString("00"),
					this.GetByteValueAt("_nvMfrDate4").ToString("00"), this.GetByteValueAt("_nvMfrDate5").ToString("00"));
			}
		}

		/// <summary>
		/// Gets or sets the number of taps.
		/// </summary>
		/// <value>The number of taps.</value>
		public override byte NumOfTaps
		{
			get => this.GetByteValueAt("_nvNumTaps");
			set => this.UpdateByteValueAt("_nvNumTaps", value);
		}

		#endregion

		#region Virtual Methods

		/// <summary>
		/// Returns true if the motor is on memory lock and all checksums are OK.
		/// </summary>
		/// <returns>True if the motor is on memory lock and all checksums are OK.</returns>
		public override bool Checksums_OK()
		{
			// All four checksum checks and MemoryContentsAreValid must pass, and evaluation stops
			// at the first failure.
			return Checksum0_OK() && Checksum1_OK() && Checksum2_OK() && Checksum3_OK() && this.MemoryContentsAreValid;
		}

		/// <summary>
		/// Gets the numeric value of the motor tap
		/// </summary>
		/// <param name="tapNo">The tap no.</param>
		/// <returns>The numeric value of the motor tap.</returns>
		public override float Demand(MotorTap tapNo)
		{
			// Only the first mapped record is read, although the setters write every record
			// returned for the tap.
			var speedIndexes = this.SpeedTapDefinition.GetMemorySpeedIndexes(this.CurrentSpeedLogic, this.ControlPowerSource, tapNo);
			var memorySpeedIndex = speedIndexes != null ? (int?)speedIndexes[0] : null;
			if (memorySpeedIndex.HasValue)
			{
				// The 11-bit demand is split: the _nvSpd byte holds the upper 8 bits and bits 1 to
				// 3 of _nvDelFlg hold the lower 3. For example, _nvSpd 100 and _nvDelFlg 0x0A give
				// (100 << 3) + 5 = 805, and results always fall in 0 to 2047.
				return (Convert.ToInt16(this.GetByteValueAt("_nvSpd" + memorySpeedIndex.Value)) << 3) + ((Convert.ToInt16(this.GetByteValueAt("_nvDelFlg" + memorySpeedIndex.Value)) >> 1) & 7);
			}

			// A tap with no mapping in the current speed logic throws
			// InvalidEnumArgumentException.
			throw new InvalidEnumArgumentException();
		}

		/// <summary>
		/// Sets the numeric value of the motor tap.
		/// </summary>
		/// <param name="tapNo">The tap no.</param>
		/// <param name="value">The value.</param>
		/// <exception cref="System.ArgumentOutOfRangeException">Thrown when value is not between 0 and 2048</exception>
		public override void Demand(MotorTap tapNo, double value)
		{
			// 2048 is accepted here, but UpdateDemandTap stores it as 2047.
			if (value < 0 || value > 2048)
			{
				throw new ArgumentOutOfRangeException($"Demand value out of range, for tap: {tapNo}.");
			}
			// Every memory record mapped to the tap gets the same value.
			foreach (var speedIndex in this.SpeedTapDefinition.GetMemorySpeedIndexes(this.CurrentSpeedLogic, this.ControlPowerSource, tapNo))
			{
				this.UpdateDemandTap(speedIndex.ToString(), value);
			}
		}

		/// <summary>
		/// Sets the speed value for a particular motor tap.
		/// </summary>
		/// <param name="tapNo">The tap no.</param>
		/// <param name="value">The value.</param>
		/// <param name="maxDiscreteSpeeds">The number of discrete speed taps allowed by the motor</param>
		/// <exception cref="System.ArgumentOutOfRangeException">Thrown when value is not between 0 and 2048</exception>
		public void Demand(MotorTap tapNo, double value, MaxDiscreteSpeeds maxDiscreteSpeeds)
		{
			if (value < 0 || value > 2048)
				throw new ArgumentOutOfRangeException($"Demand value out of range, for tap: {tapNo}.");

			// Any value other than Five selects the 9-speed layout. This overload ignores
			// CurrentSpeedLogic, so it can write a layout other than the active one.
			var speedLogic = maxDiscreteSpeeds == MaxDiscreteSpeeds.Five ? 5 : 9;

			foreach (var speedIndex in this.SpeedTapDefinition.GetMemorySpeedIndexes(speedLogic, this.ControlPowerSource, tapNo))
			{
				this.UpdateDemandTap(speedIndex.ToString(), value);
			}
		}

		/// <summary>
		/// Converts a particular unit of measure to the product of conversion.
		/// </summary>
		/// <param name="value">A double value with the amount to be converted to the convenient unit of measure</param>
		/// <param name="fromUnits">The origin unit of measure</param>
		/// <param name="toUnits">The target unit of measure</param>
		/// <returns></returns>
		public double ConvertDemand(double value, UnitsType fromUnits, UnitsType toUnits)
		{
			// Equal units return the input untouched, skipping the float narrowing and any
			// NotSupportedException from the helpers.
			if (toUnits == fromUnits)
			{
				return value;
			}

			// Every conversion passes through output torque. For example, 600 in Speed under RPM
			// regulation becomes 600 × 11.801 = 7080.6, and converting that to Percentage gives
			// 7080.6 × 100 / GetFullOutputTorque().
			var temporalResult = ConvertDemandToBaseUnits((float)value, fromUnits);

			return ConvertDemandFromBaseUnits(temporalResult, toUnits);
		}

		/// <summary>
		/// Converts a value from the base unit of measure to the target computed by motor.
		/// </summary>
		/// <param name="value">The base unit value.</param>
		/// <param name="toUnits">The target unit of measure.</param>
		/// <returns></returns>
		/// <exception cref="NotSupportedException">Regulation Mode is not supported</exception>
		private double ConvertDemandFromBaseUnits(double value, UnitsType toUnits)
		{
			double CONSTANT_OutputTorqueRpmConversion = 11.801f;
			double CONSTANT_OutputTorqueCfmConversion = 1.699f;
			
			switch (toUnits)
			{
				case UnitsType.Percentage:
					// This is floating-point division, so a full output torque of zero gives
					// infinity or NaN instead of an exception.
					return ((value * 100) / this.GetFullOutputTorque());
				case UnitsType.OutputTorque:
					return value;
				case UnitsType.Speed:
					// Going out of output torque, Speed is supported under both RPM and CFM
					// regulation; going in, ConvertDemandToBaseUnits accepts Speed only under RPM.
					switch (this.RegMode)
					{
						case RegulationMode.RPM:
							return value / CONSTANT_OutputTorqueRpmConversion;
						case RegulationMode.CFM:
							return value * CONSTANT_OutputTorqueCfmConversion;
					}
					throw new NotSupportedException("Regulation Mode is not supported");
				default:
					throw new NotSupportedException("Cannot convert from the requested unit of measure");
			}
		}

		/// <summary>
		/// Converts a value from the origin unit of measure to the base used by the motor.
		/// </summary>
		/// <param name="value">The origin unit of measure value.</param>
		/// <param name="fromUnits">The origin unit of measure.</param>
		/// <returns></returns>
		/// <exception cref="NotSupportedException">Regulation Mode is not supported</exception>
		private float ConvertDemandToBaseUnits(float value, UnitsType fromUnits)
		{
			float CONSTANT_OutputTorqueRpmConversion = 11.801f;

			switch (fromUnits)
			{
				case UnitsType.Percentage:
					return ((value * (float)this.GetFullOutputTorque()) / 100);
				case UnitsType.OutputTorque:
					return value;
				case UnitsType.Speed:
					// Under CFM or any other regulation mode, Speed input throws
					// NotSupportedException.
					if (this.RegMode == RegulationMode.RPM)
					{
						return value * CONSTANT_OutputTorqueRpmConversion;
					}
					throw new NotSupportedException("Regulation Mode is not supported");
				default:
					throw new NotSupportedException("Cannot convert from the requested unit of measure");
			}
		}

		/// <summary>
		/// Gets the max speed.
		/// </summary>
		/// <returns>The max speed of the motor, expressed in RPM.</returns>
		public short GetMaxSpeed() => 1200;

		/// <summary>
		/// Gets the min speed.
		/// </summary>
		/// <returns>The min speed of the motor, expressed in RPM.</returns>
		public override short GetMinSpeed() => 400;

		/// <summary>
		/// Returns the conversion from seconds to setting appropiated.
		/// </summary>
		/// <param name="seconds">The value to delay the stop of the motor.</param>
		/// <returns>The setting as byte.</returns>
		public override int DelaySecondsToSetting(short seconds)
		{
			// The 4-bit setting is found by scaling seconds against MaxOffDelay and testing
			// thresholds. With MaxOffDelay 200, 60 seconds gives 240 / 20 = 12, which passes ">
			// 10" and returns 4.
			double value = (seconds * 4) / (this.MaxOffDelay * 0.1);

			// Thresholds are tested from the highest down and the first match wins, so zero or
			// negative seconds return 0.
			if (value > 204) return 15;
			else if (value > 203) return 14;
			else if (value > 144) return 13;
			else if (value > 107) return 12;
			else if (value > 63) return 11;
			else if (value > 49) return 10;
			else if (value > 41) return 9;
			else if (value > 31) return 8;
			else if (value > 21) return 7;
			else if (value > 18) return 6;
			else if (value > 14) return 5;
			else if (value > 10) return 4;
			else if (value > 8) return 3;
			else if (value > 5) return 2;
			else if (value > 0) return 1;

			return 0;
		}

		/// <summary>
		/// Sets the off delay.
		/// </summary>
		/// <param name="tapNo">The tap no.</param>
		/// <param name="value">The value.</param>
		/// <exception cref="System.ArgumentOutOfRangeException">Thrown when value is not between 0 and 15</exception>
		public override void OffDelay(MotorTap tapNo, short value)
		{
			if (value < 0 || value > 15)
			{
				throw new ArgumentOutOfRangeException("OffDelay value out of range.");
			}

			// The off delay fills the high nibble of each _nvDelFlg byte, and the low nibble
			// (demand bits 1 to 3 and bit 0) is kept. For example, setting 9 on a byte of 0x0A
			// writes 0x9A.
			var computedValue = (byte)((value & 0xF) << 4);

			foreach (var speedIndex in this.SpeedTapDefinition.GetMemorySpeedIndexes(this.CurrentSpeedLogic, this.ControlPowerSource, tapNo))
			{
				this.UpdateByteValueAt("_nvDelFlg" + speedIndex, (byte)((computedValue) | (this.GetByteValueAt("_nvDelFlg" + speedIndex) & 0x0F)));
			}
		}

		/// <summary>
		/// Sets the on delay.
		/// </summary>
		/// <param name="tapNo">The tap no.</param>
		/// <param name="value">The value.</param>
		/// <exception cref="System.ArgumentOutOfRangeException">Thrown when value is not between 0 and 15</exception>
		public override void OnDelay(MotorTap tapNo, short value)
		{
			if (value < 0 || value > 15)
			{
				throw new ArgumentOutOfRangeException("OnDelay value out of range.");
			}

			foreach (var speedIndex in this.SpeedTapDefinition.GetMemorySpeedIndexes(this.CurrentSpeedLogic, this.ControlPowerSource, tapNo))
			{
				// Two records share one _nvOnDel_ byte. An even index uses the low nibble of
				// _nvOnDel_ at that index, and an odd index uses the high nibble of the byte at
				// index − 1, so index 3 writes bits 4 to 7 of _nvOnDel_2. The other nibble is
				// preserved.
				if (speedIndex % 2 == 0)
				{
					this.UpdateByteValueAt("_nvOnDel_" + speedIndex, (byte)((value & 0xF) | (this.GetByteValueAt("_nvOnDel_" + speedIndex) & 0xF0)));
				}
				else
				{
					this.UpdateByteValueAt("_nvOnDel_" + (speedIndex - 1), (byte)((value << 4) | (this.GetByteValueAt("_nvOnDel_" + (speedIndex - 1)) & 0x0F)));
				}
			}
		}

		/// <summary>
		/// This uses the same nibble write as the tap-only overload, but the layout comes from
		/// maxDiscreteSpeeds instead of CurrentSpeedLogic.
		/// </summary>
		public void OffDelay(MotorTap tapNo, short value, MaxDiscreteSpeeds maxDiscreteSpeeds)
		{
			if (value < 0 || value > 15)
			{
				throw new ArgumentOutOfRangeException("OffDelay value out of range.");
			}

			var computedValue = (byte)((value & 0xF) << 4);

			var speedLogic = maxDiscreteSpeeds == MaxDiscreteSpeeds.Five ? 5 : 9;

			foreach (var speedIndex in this.SpeedTapDefinition.GetMemorySpeedIndexes(speedLogic, this.ControlPowerSource, tapNo))
			{
				this.UpdateByteValueAt("_nvDelFlg" + speedIndex, (byte)((computedValue) | (this.GetByteValueAt("_nvDelFlg" + speedIndex) & 0x0F)));
			}
		}

		public override short OffDelay(MotorTap tapNo)
		{
			var speedIndexes = this.SpeedTapDefinition.GetMemorySpeedIndexes(this.CurrentSpeedLogic, this.ControlPowerSource, tapNo);

			// Unlike Demand and Rotation, an unmapped tap reads as delay 0 instead of throwing.
			if (speedIndexes == null || speedIndexes.Length == 0)
			{
				return 0;
			}

			// The result is the high nibble of the first record's _nvDelFlg, so it is always 0 to
			// 15.
			return (short)((Convert.ToInt16(this.GetByteValueAt("_nvDelFlg" + speedIndexes[0])) >> 4) & 0xF);
		}

		/// <summary>
		/// This is the layout-explicit form of the on-delay setter and uses the same shared-byte
		/// nibble placement.
		/// </summary>
		public void OnDelay(MotorTap tapNo, short value, MaxDiscreteSpeeds maxDiscreteSpeeds)
		{
			if (value < 0 || value > 15)
			{
				throw new ArgumentOutOfRangeException("OnDelay value out of range.");
			}

			var speedLogic = maxDiscreteSpeeds == MaxDiscreteSpeeds.Five ? 5 : 9;

			foreach (var speedIndex in this.SpeedTapDefinition.GetMemorySpeedIndexes(speedLogic, this.ControlPowerSource, tapNo))
			{
				if (speedIndex % 2 == 0)
				{
					this.UpdateByteValueAt("_nvOnDel_" + speedIndex, (byte)((value & 0xF) | (this.GetByteValueAt("_nvOnDel_" + speedIndex) & 0xF0)));
				}
				else
				{
					this.UpdateByteValueAt("_nvOnDel_" + (speedIndex - 1), (byte)((value << 4) | (this.GetByteValueAt("_nvOnDel_" + (speedIndex - 1)) & 0x0F)));
				}
			}
		}

		public override short OnDelay(MotorTap tapNo)
		{
			var speedIndexes = this.SpeedTapDefinition.GetMemorySpeedIndexes(this.CurrentSpeedLogic, this.ControlPowerSource, tapNo);
			if (speedIndexes == null || speedIndexes.Length == 0)
			{
				return 0;
			}

			// This reads back the nibble the setter wrote: the low nibble for an even index, or
			// the high nibble of the preceding byte for an odd one.
			if (speedIndexes[0] % 2 == 0)
			{
				return (short)(Convert.ToInt16(this.GetByteValueAt("_nvOnDel_" + speedIndexes[0])) & 0xF);
			}

			return (short)(Convert.ToInt16(this.GetByteValueAt("_nvOnDel_" + (speedIndexes[0] - 1))) >> 4);
		}

		/// <summary>
		/// Recalculate each of the 4 checksum bytes.
		/// </summary>
		public override void RecalculateStoredChecksums()
		{
			// Each freshly calculated checksum is stored in its slot, in order 0 to 3.
			StoredChecksum0 = CalculatedChecksum0();
			StoredChecksum1 = CalculatedChecksum1();
			StoredChecksum2 = CalculatedChecksum2();
			StoredChecksum3 = CalculatedChecksum3();
		}

		public override TapState TapActive(MotorTap tapNo, int numTaps = 0)
		{
			// A numTaps of 0 means the stored NumOfTaps is used.
			if (numTaps == 0)
			{
				numTaps = NumOfTaps;
			}

			// Outside 1 to 9 every tap is inactive. Within that range, activity depends only on
			// the tap number and CurrentSpeedLogic: with logic 5, tap 4 is Active and tap 7
			// Inactive, and any logic other than 5 or 9 makes every tap inactive.
			if (numTaps < 1 || numTaps > 9)
				return TapState.Inactive;

			if (CurrentSpeedLogic == 5 && (int)tapNo <= 5)
				return TapState.Active;

			if (CurrentSpeedLogic == 9 && (int)tapNo <= 9)
				return TapState.Active;

			return TapState.Inactive;
		}

		public void ConvertToSpeedLogic(int targetSpeedLogic)
		{
			// Nothing changes when the target equals the current layout.
			if (targetSpeedLogic == this.CurrentSpeedLogic)
			{
				return;
			}

			// Retrieve current Taps Information
			var taps = new List<Tuple<MotorTap, double?, short, RotationDirection, short>>();
			// Settings are captured while CurrentSpeedLogic still names the old layout, because
			// every accessor resolves memory indexes through it; reading after the switch would
			// read the new layout's records.
			for (int i = 1; i <= this.NumOfTaps; i++)
			{
				taps.Add(new Tuple<MotorTap, double?, short, RotationDirection, short>(
					(MotorTap)i,
					this.Demand((MotorTap)i),
					this.OffDelay((MotorTap)i),
					this.Rotation((MotorTap)i),
					this.OnDelay((MotorTap)i)));
			}

			// Calc New Speed Logic
			this.CurrentSpeedLogic = targetSpeedLogic;

			// Update new Speed Logic Information
			foreach (var tap in taps)
			{
				// Writes now go to the new layout's records. Taps the new layout reports inactive,
				// such as taps 6 to 9 when moving to logic 5, get demand 0 instead of their old
				// value.
				this.Rotation(tap.Item1, tap.Item4);
				if (this.TapActive(tap.Item1, taps.Count) == TapState.Active)
				{
					this.Demand(tap.Item1, tap.Item2.GetValueOrDefault());
				}
				else
				{
					this.Demand(tap.Item1, 0);
				}
				this.OffDelay(tap.Item1, tap.Item3);
				this.OnDelay(tap.Item1, tap.Item5);
			}

			// Deactivating Taps of Speed Logic if needed
			if (this.NumOfTaps > targetSpeedLogic)
			{
				// NumOfTaps is only ever lowered to the target layout size, never raised.
				this.NumOfTaps = (byte)targetSpeedLogic;
			}

			// Taps above NumOfTaps up to the target get demand and delays of 0. Moving five taps
			// to logic 9 clears taps 6 to 9, while shrinking leaves this loop empty.
			for (int i = NumOfTaps + 1; i <= targetSpeedLogic; i++)
			{
				this.Demand((MotorTap)i, 0);
				this.OffDelay((MotorTap)i, 0);
				this.OnDelay((MotorTap)i, 0);
			}
		}

		/// <summary>
		/// Sets the on/off rotation.
		/// </summary>
		/// <param name="tapNo">The tap no.</param>
		/// <param name="direction">The direction</param>
		public override void Rotation(MotorTap tapNo, RotationDirection direction)
		{
			foreach (var speedIndex in this.SpeedTapDefinition.GetMemorySpeedIndexes(this.CurrentSpeedLogic, this.ControlPowerSource, tapNo))
			{
				// Each mapped record's _nvDelFlg byte passes through SetRotation. That byte also
				// holds the off delay and the low demand bits, which this read-modify-write
				// carries along.
				this.UpdateByteValueAt("_nvDelFlg" + speedIndex, this.SetRotation(this.GetByteValueAt("_nvDelFlg" + speedIndex), direction));
			}
		}

		public void Rotation(MotorTap tapNo, RotationDirection direction, MaxDiscreteSpeeds maxDiscreteSpeeds)
		{
			var speedLogic = maxDiscreteSpeeds == MaxDiscreteSpeeds.Five ? 5 : 9;

			foreach (var speedIndex in this.SpeedTapDefinition.GetMemorySpeedIndexes(speedLogic, this.ControlPowerSource, tapNo))
			{
				this.UpdateByteValueAt("_nvDelFlg" + speedIndex, this.SetRotation(this.GetByteValueAt("_nvDelFlg" + speedIndex), direction));
			}
		}

		/// <summary>
		/// Gets the on/off rotation.
		/// </summary>
		/// <param name="tapNo">The tap no.</param>
		/// <returns>True if the motor rotates counter-clockwise.</returns>
		/// <exception cref="System.ComponentModel.InvalidEnumArgumentException"></exception>
		public override RotationDirection Rotation(MotorTap tapNo)
		{
			// Only the first mapped record is read, and a tap unmapped in the current layout
			// throws.
			var speedIndexes = this.SpeedTapDefinition.GetMemorySpeedIndexes(this.CurrentSpeedLogic, this.ControlPowerSource, tapNo);
			var memorySpeedIndex = speedIndexes != null ? (int?)speedIndexes[0] : null;
			if (memorySpeedIndex.HasValue)
			{
				return this.GetRotation(this.GetByteValueAt("_nvDelFlg" + memorySpeedIndex.Value));
			}

			throw new InvalidEnumArgumentException();
		}

		#endregion

		#region Protected Override Methods

		public override string RptOffDelay(MotorTap tapNo, UserMemory userMemory)
		{
			switch (TapActive(tapNo))
			{
				case TapState.Active:
					// The 4-bit setting indexes _arrDelayScale, and the entry is scaled by
					// MaxOffDelay. With setting 4 and MaxOffDelay 200, fields = 12 × 200 / 4 × 0.1
					// = 60, which the second table reports as "60".
					var offDelay = this.OffDelay(tapNo);

					double fields = (Convert.ToDouble(_arrDelayScale[offDelay]) * this.MaxOffDelay / 4) * 0.1;
					// A MaxOffDelay of 205 or more selects the first table. Below that, the second
					// table with more, finer ">=" thresholds is used.
					if (this.MaxOffDelay >= 205)
					{
						if (fields > 280)
							return "300";

						if (fields > 200)
							return "220";

						if (fields > 160)
							return "160";

						if (fields > 150)
							return "200";

						if (fields > 100)
							return "120";

						if (fields > 75)
							return "90";

						if (fields > 50)
							return "60";

						if (fields > 35)
							return "45";

						if (fields > 10)
							return "30";

						return "0";
					}
					else
					{
						if (fields > 370)
							return "380";

						if (fields > 280)
							return "300";

						if (fields > 200)
							return "220";

						if (fields > 160)
							return "160";

						if (fields >= 120)
							return "120";

						if (fields >= 85)
							return "90";

						if (fields >= 69)
							return "70";

						if (fields >= 53)
							return "60";

						if (fields >= 39)
							return "45";

						if (fields >= 25)
							return "30";

						if (fields >= 21)
							return "25";

						if (fields >= 17)
							return "20";

						if (fields >= 13)
							return "13";

						if (fields >= 9)
							return "10";

						if (fields >= 6)
							return "7";

						return "0";
					}

				// Taps Four and Five report a fixed label in this state, and other taps fall
				// through to "0".
				case TapState.ActiveButDisablesOtherFunction:
					switch (tapNo)
					{
						case MotorTap.T4:
							return "Output";
						case MotorTap.T5:
							return "+12v";
					}
					break;
			}

			// Inactive taps report "0".
			return "0";
		}

		public override string RptOnDelay(MotorTap tapNo, UserMemory userMemory)
		{
			switch (TapActive(tapNo))
			{
				case TapState.Active:
					var onDelay = this.OnDelay(tapNo);
					// The on-delay nibble goes through the same scaling and the same two threshold
					// tables as in RptOffDelay.
					var fields = (Convert.ToDouble(_arrDelayScale[onDelay]) * this.MaxOffDelay / 4) * 0.1;
					if (this.MaxOffDelay >= 205)
					{
						if (fields > 280)
							return "300";

						if (fields > 200)
							return "220";

						if (fields > 160)
							return "160";

						if (fields > 150)
							return "200";

						if (fields > 100)
							return "120";

						if (fields > 75)
							return "90";

						if (fields > 50)
							return "60";

						if (fields > 35)
							return "45";

						if (fields > 10)
							return "30";

						return "0";
					}
					else
					{
						if (fields > 370)
							return "380";

						if (fields > 280)
							return "300";

						if (fields > 200)
							return "220";

						if (fields > 160)
							return "160";

						if (fields >= 120)
							return "120";

						if (fields >= 85)
							return "90";

						if (fields >= 69)
							return "70";

						if (fields >= 53)
							return "60";

						if (fields >= 39)
							return "45";

						if (fields >= 25)
							return "30";

						if (fields >= 21)
							return "25";

						if (fields >= 17)
							return "20";

						if (fields >= 13)
							return "13";

						if (fields >= 9)
							return "10";

						if (fields >= 6)
							return "7";

						return "0";
					}

				case TapState.ActiveButDisablesOtherFunction:
					switch (tapNo)
					{
						case MotorTap.T4:
							return "Output";
						case MotorTap.T5:
							return "+12v";
					}
					break;
			}

			return "0";
		}

		#endregion

		#region Private Methods

		private void UpdateDemandTap(string tapNo, double value)
		{
			// Convert.ToInt16 rounds to the nearest whole number, so 2047.6 becomes 2048 and is
			// clamped to 2047, the largest value the 11-bit split holds. The upper 8 bits then go
			// to _nvSpd and the low 3 into bits 1 to 3 of _nvDelFlg, where mask 0xF1 keeps the off
			// delay and bit 0; 805 writes 100 and 0x0A.
			if (Convert.ToInt16(value) >= 2048)
			{
				value = 2047;
			}

			// High Intensity ...
			this.UpdateByteValueAt("_nvSpd" + tapNo, (byte)(Convert.ToInt16(value) >> 3));
			// Low Intensity...
			this.UpdateByteValueAt("_nvDelFlg" + tapNo, (byte)((this.GetByteValueAt("_nvDelFlg" + tapNo) & 0xF1) | ((Convert.ToInt16(value) & 0x7) << 1)));
		}
		#endregion
	}
}
