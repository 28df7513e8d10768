/*
 * User memory image of the MPT51 motor: the EnsiteAir460 memory (X13 layout, same accessors) loaded
 * from the MPT51 definition files, plus the airflow, feedback and limit settings the MPT51
 * configuration reads.
 */
using System;
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Motors.Ensite.Infrastructure.Models;
using DorsaTra.Motors.EnsiteAir460.Infrastructure.Models;

namespace DorsaTra.Motors.MPT51.Infrastructure.Models
{
	using Helpers;

	public class UserMemoryMPT51 : UserMemoryEnsiteAir460
	{
		#region Constructors

		public UserMemoryMPT51() : this(null)
		{
		}

		public UserMemoryMPT51(byte[] memoryData) : this(memoryData, false)
		{
		}

		/// <summary>
		/// The EnsiteAir460 constructor's steps with the MPT51 maps: null or empty data loads the
		/// defaults, else the bytes are copied over a zeroed image; the additional-speeds bit is
		/// written last.
		/// </summary>
		public UserMemoryMPT51(byte[] memoryData, bool supportingAdditionalSpeeds) : base(ProductTypes.MPT51)
		{
			MemoryMapType = Constants.MOTOR_TYPE_MEMORY_MAP_TYPE;
			SpeedTapDefinition = MemoryMapHelper.LoadSpeedTapDefinition();
			Map = MemoryMapHelper.GetUserMemoryMap();
			SecondaryUserMemory = new SecondaryUserMemoryMPT51(MemoryMapHelper.GetSecondaryMemoryMap());

			if (memoryData == null || memoryData.Length == 0)
			{
				InitDefaults();
			}
			else
			{
				Array.Clear(M_VEE, 0, M_VEE.Length);
				for (var i = 0; i < memoryData.Length; i++)
				{
					this.M_VEE[i] = memoryData[i];
				}
			}

			this.SupportingAdditionalSpeeds = supportingAdditionalSpeeds;
			this.ProgramExpectedVoltage = Constants.MOTOR_PROGRAM_EXPECTED_VOLTAGE;
			this.GuidAutoUpdateAllowed = true;
		}

		#endregion

		/// <summary>
		/// Gets or sets the general secondary memory collection.
		/// </summary>
		public new SecondaryUserMemoryMPT51 SecondaryUserMemory
		{
			get => base.SecondaryUserMemory as SecondaryUserMemoryMPT51;
			set => base.SecondaryUserMemory = value;
		}

		/// <summary>
		/// Bit 7 of _nvFeatureSet, as the EnsiteAir460 memory keeps it; writing it sets
		/// CurrentSpeedLogic through the MPT51 helper (the EnsiteAir460 one would load that motor's
		/// map files).
		/// </summary>
		public new bool SupportingAdditionalSpeeds
		{
			get => base.SupportingAdditionalSpeeds;
			set
			{
				UpdateByteValueAt("_nvFeatureSet", value ? (byte)(GetByteValueAt("_nvFeatureSet") | 0x80) : (byte)(GetByteValueAt("_nvFeatureSet") & 0x7F));
				CurrentSpeedLogic = MemoryMapHelper.GetSpeedLogicByMotorSupportedAdditionalSpeed(value);
			}
		}

		#region MPT51 airflow, feedback and limit settings
		// The MPT51 memory carries the airflow (CCFM) settings of the EonC/5P0 memories on the
		// X13 layout; these members use the same tags and conversions as UserMemoryEonC.

		public short FeedbackConstant(FeedbackConstantLetter constant)
		{
			return Convert.ToInt16(GetByteValueAt(LookupFeedbackConstantTag(constant)));
		}

		public void FeedbackConstant(FeedbackConstantLetter constant, short value)
		{
			if (value < 0 || value > 255)
				throw new ArgumentException("invalid feedback constant value");

			UpdateByteValueAt(LookupFeedbackConstantTag(constant), (byte)value);
		}

		private static string LookupFeedbackConstantTag(FeedbackConstantLetter constant)
		{
			switch (constant)
			{
				case FeedbackConstantLetter.Kp:
					return "_nvFbkKp";
				case FeedbackConstantLetter.Kd:
					return "_nvFbkKd";
				case FeedbackConstantLetter.Ki:
					return "_nvFbkKi";
			}
			throw new System.IO.InvalidDataException("Invalid feedback constant letter value");
		}

		/// <summary>
		/// Bit 2 of _nvVspFlgs: the motor turns off at 0 % duty cycle.
		/// </summary>
		public bool PWMDCoff
		{
			get => (GetByteValueAt("_nvVspFlgs") & 4) == 4;
			set => UpdateByteValueAt("_nvVspFlgs", value ? (byte)(GetByteValueAt("_nvVspFlgs") | 4) : (byte)(GetByteValueAt("_nvVspFlgs") & ~4));
		}

		/// <summary>
		/// Bit 4 of _nvVspFlgs selects the PWM frequency range, set for High and cleared for Low.
		/// </summary>
		public void PWMFrequencyRange(PWMFrequencyRange range)
		{
			switch (range)
			{
				case Modules.MotorProgram.Infrastructure.Models.MotorMemory.PWMFrequencyRange.Low:
					UpdateByteValueAt("_nvVspFlgs", (byte)(GetByteValueAt("_nvVspFlgs") & ~(1 << 4)));
					break;
				case Modules.MotorProgram.Infrastructure.Models.MotorMemory.PWMFrequencyRange.High:
					UpdateByteValueAt("_nvVspFlgs", (byte)(GetByteValueAt("_nvVspFlgs") | (1 << 4)));
					break;
			}
		}

		/// <summary>
		/// Bit 1 of _nvFlg6 selects the second airflow constant set.
		/// </summary>
		public bool UseCCFM2
		{
			get => (GetByteValueAt("_nvFlg6") & 0x02) == 0x02;
			set => UpdateByteValueAt("_nvFlg6", value ? (byte)(GetByteValueAt("_nvFlg6") | 0x02) : (byte)(GetByteValueAt("_nvFlg6") & ~0x02));
		}

		/// <summary>
		/// The _nvCfmScl byte in user units; a stored 0 is rewritten as 1 before conversion.
		/// </summary>
		public double MultAuxOutBlink
		{
			get
			{
				if (GetByteValueAt("_nvCfmScl") == 0)
					UpdateByteValueAt("_nvCfmScl", 1);

				return CalcMultAuxOutBlink(GetByteValueAt("_nvCfmScl"));
			}
			set
			{
				if (value == 0)
				{
					UpdateByteValueAt("_nvCfmScl", 0);
					return;
				}

				var val = CalcMultAuxOutBlink(value);
				if (val <= 0xFF)
					UpdateByteValueAt("_nvCfmScl", Convert.ToByte(Math.Round(val)));
			}
		}

		/// <summary>
		/// 2560 / (value * DemandConvFactor); the same function encodes and decodes the scale byte.
		/// </summary>
		public double CalcMultAuxOutBlink(double value)
		{
			return 2560 / (value * DemandConvFactor);
		}

		private double DemandConvFactor => RegMode == RegulationMode.Cfm ? 255d / AirflowDemandMax : 255 / GetFullOutputTorque();

		public short MultHiLimitRate
		{
			get => Convert.ToInt16(GetByteValueAt("_nvCutNL"));
			set => UpdateByteValueAt("_nvCutNL", (byte)(value & 0xFF));
		}

		public short MultHiLimitSpeed
		{
			get => (short)SpeedInRPM(GetByteValueAt("_nvCutOff"), 22);
			set => UpdateByteValueAt("_nvCutOff", (byte)SpeedInByte(value, 22));
		}

		/// <summary>
		/// RPM to the motor's speed value with a demand speed factor, rpm * factor / 2^_nvSpdExp
		/// rounded, as the Outdoor460 and EonC memories convert (the X13 memory has no conversion).
		/// </summary>
		public override short SpeedInByte(int speedInRPM, short spdFactor) =>
			Convert.ToInt16(Math.Round(speedInRPM * spdFactor / Math.Pow(2, GetByteValueAt("_nvSpdExp"))));

		/// <summary>The inverse of SpeedInByte(int, short).</summary>
		public override int SpeedInRPM(short speed, short speedFactor) =>
			Convert.ToInt32(speed * Math.Pow(2, GetByteValueAt("_nvSpdExp")) / speedFactor);

		public string[] HiLimRates => DorsaTra.Modules.MotorProgram.Infrastructure.Helpers.MotorMemoryHelper.CalcHiLimRates((int)GetFullOutputTorque());

		public void SlewOn(MotorTap tapNo, int value) => SlewOn(tapNo, (SlewRate)value);

		public void SlewOff(MotorTap tapNo, int value) => SlewOff(tapNo, (SlewRate)value);

		/// <summary>
		/// Writes the slew-on nibble (high) of every _nvSr record of the tap in the layout of
		/// maxDiscreteSpeeds, as OnDelay/OffDelay do for their records.
		/// </summary>
		public void SlewOn(MotorTap tapNo, int value, MaxDiscreteSpeeds maxDiscreteSpeeds)
		{
			var speedLogic = maxDiscreteSpeeds == MaxDiscreteSpeeds.Five ? 5 : 9;
			foreach (var speedIndex in this.SpeedTapDefinition.GetMemorySpeedIndexes(speedLogic, this.ControlPowerSource, tapNo))
			{
				this.UpdateByteValueAt("_nvSr" + speedIndex, (byte)(((value & 0xF) << 4) | (this.GetByteValueAt("_nvSr" + speedIndex) & 0x0F)));
			}
		}

		/// <summary>
		/// Writes the slew-off nibble (low) of every _nvSr record of the tap in the layout of
		/// maxDiscreteSpeeds.
		/// </summary>
		public void SlewOff(MotorTap tapNo, int value, MaxDiscreteSpeeds maxDiscreteSpeeds)
		{
			var speedLogic = maxDiscreteSpeeds == MaxDiscreteSpeeds.Five ? 5 : 9;
			foreach (var speedIndex in this.SpeedTapDefinition.GetMemorySpeedIndexes(speedLogic, this.ControlPowerSource, tapNo))
			{
				this.UpdateByteValueAt("_nvSr" + speedIndex, (byte)((this.GetByteValueAt("_nvSr" + speedIndex) & 0xF0) | (value & 0xF)));
			}
		}

		/// <summary>
		/// The MPT51 configuration's demand units: through the base unit of the regulation mode
		/// (CFM under airflow regulation, else oz-ft; PWM, CFM, Lbft and the other names are that
		/// unit), percent of the full output (maximum airflow or full output torque), m3/h (CFM
		/// * 1.699) and Nm (oz-ft / 11.801).
		/// </summary>
		public new double ConvertDemand(double value, UnitsType fromUnits, UnitsType toUnits)
		{
			if (toUnits == fromUnits)
			{
				return value;
			}

			double full = RegMode == RegulationMode.Cfm ? AirflowDemandMax : GetFullOutputTorque();
			double baseValue;
			switch (fromUnits)
			{
				case UnitsType.PCT:
				case UnitsType.Percent:
				case UnitsType.Percentage:
					baseValue = value * full / 100;
					break;
				case UnitsType.M3H:
					baseValue = value / 1.699;
					break;
				case UnitsType.Nm:
					baseValue = value * 11.801;
					break;
				default:
					baseValue = value;
					break;
			}

			switch (toUnits)
			{
				case UnitsType.PCT:
				case UnitsType.Percent:
				case UnitsType.Percentage:
					return baseValue * 100 / full;
				case UnitsType.M3H:
					return baseValue * 1.699;
				case UnitsType.Nm:
					return baseValue / 11.801;
				default:
					return baseValue;
			}
		}

		public short FeedbackCoeffP => FeedbackConstant(FeedbackConstantLetter.Kp);

		public short FeedbackCoeffI => FeedbackConstant(FeedbackConstantLetter.Ki);

		public short FeedbackCoeffD => FeedbackConstant(FeedbackConstantLetter.Kd);

		/// <summary>
		/// A percent demand as the motor's byte: torque regulation scales 0-100 % onto 0-255 (capped),
		/// speed regulation converts the RPM with the demand speed factor; others pass unchanged.
		/// </summary>
		public short ProperDemandInByte(short dmnd, bool truncate = false)
		{
			switch (RegMode)
			{
				case RegulationMode.Torque:
					return Math.Min(Convert.ToInt16(dmnd * 255 / 100.0), (short)255);
				case RegulationMode.Speed:
					return SpeedInByte(dmnd, DemandSpeedFactor);
				default:
					return dmnd;
			}
		}

		/// <summary>
		/// Maximum airflow (CFM) of the motor's horsepower, as the MPT51 configuration shows it.
		/// </summary>
		public short GetDefaultMaxAirflow()
		{
			switch (Horsepower)
			{
				case HorsePower.OneThird:
					return 1200;
				case HorsePower.OneHalf:
					return 1400;
				case HorsePower.ThreeQuarter:
					return 2200;
				default:
					return 2400;
			}
		}

		/// <summary>
		/// The CCFM1 airflow constants A0 to A3 in _nvK0.._nvK3, encoded as the EonC memory does:
		/// A0 1-2 and A1 0-1 and A3 0-2 as bytes over 255, A2 (2.34e-10 to 0.001) as the word
		/// 4096 * log4(1 / A2). emulate2P3 is not used by this memory.
		/// </summary>
		public double DemandConstantAirflow(ConstantLetter constant, bool emulate2P3 = false)
		{
			var tag = LookupCCFM1Tag(constant);
			switch (constant)
			{
				case ConstantLetter.A0:
					return GetByteValueAt(tag) / 255d + 1.0;
				case ConstantLetter.A1:
					return GetByteValueAt(tag) / 255d;
				case ConstantLetter.A2:
					var exponent = Math.Pow(4, GetWordValueAt(tag) / 4096d);
					return 1d / exponent;
				default:
					return GetByteValueAt(tag) * 2d / 255d;
			}
		}

		public void DemandConstantAirflow(ConstantLetter constant, double value, bool emulate2P3 = false)
		{
			var tag = LookupCCFM1Tag(constant);
			switch (constant)
			{
				case ConstantLetter.A0:
					UpdateByteValueAt(tag, (byte)Math.Round((Math.Min(Math.Max(value, 1.0), 2.0) - 1) * 255));
					break;
				case ConstantLetter.A1:
					UpdateByteValueAt(tag, (byte)Math.Round(Math.Min(Math.Max(value, 0.0), 1.0) * 255));
					break;
				case ConstantLetter.A2:
					var a2 = Math.Min(Math.Max(value, 2.34e-10), 0.001);
					UpdateWordValueAt(tag, Convert.ToInt32(Math.Log(1.0 / a2) / Math.Log(2.0) / 2.0 * 4096.0) & 0xFFFF);
					break;
				default:
					UpdateByteValueAt(tag, (byte)Math.Round(Math.Min(Math.Max(value, 0.0), 2.0) / 2 * 255));
					break;
			}
		}

		private static string LookupCCFM1Tag(ConstantLetter constant)
		{
			switch (constant)
			{
				case ConstantLetter.A0:
					return "_nvK0";
				case ConstantLetter.A1:
					return "_nvK1";
				case ConstantLetter.A2:
					return "_nvK2";
				case ConstantLetter.A3:
					return "_nvK3";
			}
			throw new System.IO.InvalidDataException("Invalid demand constant letter value");
		}

		/// <summary>
		/// The CCFM2 constants A0 to A6 as raw words in _nvK0.._nvK6 (the same words CCFM1 uses;
		/// UseCCFM2 tells the motor which set they hold).
		/// </summary>
		public double GetAirflowConstant_CCFM2(ConstantLetter constantLetter) => GetWordValueAt(LookupCCFM2Tag(constantLetter));

		public void SetAirflowConstant_CCFM2(double value, ConstantLetter constantLetter) => UpdateWordValueAt(LookupCCFM2Tag(constantLetter), (int)value);

		private static string LookupCCFM2Tag(ConstantLetter constant)
		{
			switch (constant)
			{
				case ConstantLetter.A0:
					return "_nvK0";
				case ConstantLetter.A1:
					return "_nvK1";
				case ConstantLetter.A2:
					return "_nvK2";
				case ConstantLetter.A3:
					return "_nvK3";
				case ConstantLetter.A4:
					return "_nvK4";
				case ConstantLetter.A5:
					return "_nvK5";
				case ConstantLetter.A6:
					return "_nvK6";
			}
			throw new ArgumentException("Invalid airflow constant letter value");
		}

		#endregion
	}
}
