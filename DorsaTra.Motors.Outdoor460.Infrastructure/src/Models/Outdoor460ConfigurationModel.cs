/*
 * Keeps an outdoor fan motor program as XML-serializable settings mirrored into a
 * UserMemoryOutdoor460 image. Most settings have a text property bound to an XML element and a
 * typed property, and setting either one updates the other and usually the memory image too.
 * ConfigurationModelToUserMemory pushes every setting and tap into memory, then calls the base
 * class. UserMemoryToConfigurationModel calls the base class first, then rebuilds settings and
 * taps from memory. Taps are numbered from 1 in list order, and each tap's change event rewrites
 * that tap in memory. Several setters wait for Initialized, and most expect UserMemory to be set.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using DorsaTra.Common;
using DorsaTra.Common.Helpers;
using DorsaTra.Motors.Ensite.Infrastructure.Models;
using DorsaTra.Modules.MotorProgram.Infrastructure.Events.Args;
using DorsaTra.Modules.MotorProgram.Infrastructure.Helpers;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Motors.Outdoor460.Infrastructure.Helpers;
using MemoryMapHelper = DorsaTra.Motors.Outdoor460.Infrastructure.Helpers.MemoryMapHelper;
using UserMemory = DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory.UserMemory;

namespace DorsaTra.Motors.Outdoor460.Infrastructure.Models
{
	[Serializable, XmlRoot("motorProgram")]
	public class Outdoor460ConfigurationModel : ProgramConfigurationModel
	{
		#region Constants
		// Constants
		private const string VALUE_TRUE = "True";
		/// <summary>
		/// Same text as bool.ToString gives, so braking text compares cleanly with the other
		/// boolean settings.
		/// </summary>
		private const string VALUE_FALSE = "False";
		/// <summary>
		/// Initialize adds one tap per unit of the MaxDiscreteSpeeds numeric value, so this cast
		/// means five taps by default.
		/// </summary>
		private const int DEFAULT_TAPS_COUNT = 5;
		#endregion

		#region Attributes
		// Attributes
		private string _serializedInput;
		/// <summary>
		/// Most settings below come in pairs: a text field read and written by the XML serializer,
		/// and a typed field used by the program.
		/// </summary>
		private bool _enduraEmulation;
		private ControlVoltage _inputType;
		private string _brakingEnabled;
		private string _serializedmotorOffAtZeroDC;
		private bool _motorOffAtZeroDC;
		private string _serializedMaxOffDelay;
		private byte _maxOffOffDelay;
		private UnitsType _demandUnit;
		private string _serializedVariableSpeedOn;
		private double _variableSpeedOn;
		private string _serializedVariableSpeedOff;
		private double _variableSpeedOff;
		private string _serializedKi;
		private short _ki;
		private string _serializedKp;
		private short _kp;
		private string _serializedKd;
		private short _kd;

		private string _serializedMaxDiscreteSpeedsSupported;
		private MaxDiscreteSpeeds _maxDiscreteSpeedsSupported;
		/// <summary>
		/// Only written by the OutputMode setter; that property's getter reads the memory image
		/// instead.
		/// </summary>
		protected OutputMode _outputMode;
		private string _serializedOnDemandInterpolation;
		private bool _onDemandInterpolation;
		private string _serializedPwmSignalRange;
		#endregion

		#region Constructors
		// Constructors
		/// <summary>
		/// Create a model with a new UserMemory for the given number of discrete speeds
		/// </summary>
		/// <param name="maxDiscreteSpeeds">maxDiscreteSpeeds associated with the configuration model.</param>
		public Outdoor460ConfigurationModel(MaxDiscreteSpeeds maxDiscreteSpeeds)
			: this(null, maxDiscreteSpeeds)
		{
		}

		public Outdoor460ConfigurationModel() : this(null, (MaxDiscreteSpeeds)DEFAULT_TAPS_COUNT)
		{
		}
		/// <summary>
		/// Starts as "False" so the enduraEmulation element has text before any value is set.
		/// </summary>
		private string _serializedEnduraEmulation = "False";
		private string _lowSpeedLimit = LicenseProvider.IsInternalUse || LicenseProvider.IsLowerSpeedSupported((ProductTypes)50) ? Convert.ToBase64String(Encoding.UTF8.GetBytes(true.ToString())) : Convert.ToBase64String(Encoding.UTF8.GetBytes(false.ToString()));
		public Outdoor460ConfigurationModel(UserMemoryOutdoor460 userMemory, MaxDiscreteSpeeds maxDiscreteSpeeds = (MaxDiscreteSpeeds)DEFAULT_TAPS_COUNT)
		{
			// Base initialization, independent of userMemory.
			base.Initialize();
			// No memory given: the speed count is recorded before memory exists, so the setter
			// can't update memory yet, and a new memory is built for that count.
			if (userMemory == null)
			{
				this.MaxDiscreteSpeedsSupported = maxDiscreteSpeeds;
				base.UserMemory = MemoryMapHelper.CreateUserMemory(maxDiscreteSpeeds);
				// A new memory takes the model's Guid, while a loaded memory passes its Guid to
				// the model, so both always share one identity.
				base.UserMemory.GUID_EE = Guid;
				return;
			}
			// Nine speeds only when the memory both flags extra speeds and holds more than five
			// taps; e.g. flag set with 7 taps gives NineSpeeds, flag set with 5 taps gives
			// FiveSpeeds.
			if (userMemory.SupportingAdditionalSpeeds && userMemory.NumOfTaps > DEFAULT_TAPS_COUNT)
			{
				MaxDiscreteSpeedsSupported = MaxDiscreteSpeeds.NineSpeeds;
			}
			else
			{
				MaxDiscreteSpeedsSupported = MaxDiscreteSpeeds.FiveSpeeds;
			}
			UserMemory = userMemory;
			Guid = userMemory.GUID_EE;
		}
		#endregion

		#region Public Methods
		// Public Methods
		protected override void ConfigurationModelToUserMemory()
		{
			// Every setting is written explicitly here, since XML loading fills some fields (such
			// as Ki, Kp and Kd) without touching memory.
			this.UserMemory.SetControlVoltage(this.InputType);
			// Any casing of "True" turns braking on; null, empty or other text turns it off.
			this.UserMemory.BrakingOption(String.Equals(this.BrakingEnabled, VALUE_TRUE, StringComparison.CurrentCultureIgnoreCase));
			this.UserMemory.LowSpeedLimitFlag(false);
			this.UserMemory.MaxOffDelay = this.MaxOffDelay;
			// Rounded the same way as the setters: 12.7 is stored as 13.
			this.UserMemory.PwmTurnOnPoint = (short)Math.Round(_variableSpeedOn, 0);
			this.UserMemory.PwmTurnOffPoint = (short)Math.Round(_variableSpeedOff, 0);
			this.UserMemory.OnDemandInterpolation = _onDemandInterpolation;
			this.UserMemory.DemandUnits = _demandUnit;
			this.UserMemory.FeedbackConstant(FeedbackConstantLetter.Kp, this.Kp);
			this.UserMemory.FeedbackConstant(FeedbackConstantLetter.Ki, this.Ki);
			this.UserMemory.FeedbackConstant(FeedbackConstantLetter.Kd, this.Kd);
			this.UserMemory.EnduraTorqueEmulation = EnduraEmulation;
			this.UserMemory.PWMDCoff = MotorOffAtZeroDC;
			// The tap count is written before the taps themselves, matching the number of taps
			// about to be written.
			this.UserMemory.NumOfTaps = (byte)this.Taps.Count;
			foreach (MotorTapModel tap in this.Taps)
			{
				UpdateTapDemandAndDelay(tap);
				// Removing before adding leaves exactly one subscription per tap, however often
				// this method runs.
				tap.OnTapValueChanged -= OnTapValueChanged;
				tap.OnTapValueChanged += OnTapValueChanged;
			}

			base.ConfigurationModelToUserMemory();
		}

		/// <summary>
		/// Method to re-map the User Memory Model to the Configuration Model Application
		/// </summary>
		protected override void UserMemoryToConfigurationModel()
		{
			base.UserMemoryToConfigurationModel();

			// The setters below also write back to memory, so this pass re-stores the values it
			// just read.
			this.InputType = this.UserMemory.GetControlVoltage();

			this.VariableSpeedOn = this.UserMemory.PwmTurnOnPoint;
			this.VariableSpeedOff = this.UserMemory.PwmTurnOffPoint;

			this.OnDemandInterpolation = this.UserMemory.OnDemandInterpolation;

			this.DemandUnit = this.UserMemory.DemandUnits;

			this.BrakingEnabled = this.UserMemory.IsBrakingOn ? VALUE_TRUE : VALUE_FALSE;

			this.Kp = this.UserMemory.FeedbackConstant(FeedbackConstantLetter.Kp);

			this.Ki = this.UserMemory.FeedbackConstant(FeedbackConstantLetter.Ki);

			this.Kd = this.UserMemory.FeedbackConstant(FeedbackConstantLetter.Kd);

			this.LowSpeedLimit = "false";

			this.MaxOffDelay = this.UserMemory.MaxOffDelay;

			// A fresh collection; AddTap below numbers the new taps from 1.
			this.Taps = new MotorTapsModel();

			this.EnduraEmulation = this.UserMemory.EnduraTorqueEmulation;

			this.MotorOffAtZeroDC = this.UserMemory.PWMDCoff;

			// Read once before the loop because each AddTap rewrites NumOfTaps: with 3 taps in
			// memory, the first AddTap would set it to 1 and a loop bound read live would stop
			// early.
			byte tapCount = this.UserMemory.NumOfTaps;

			for (int i = 1; i <= tapCount; i++)
			{
				// Memory taps are 1-based, so tap i of memory becomes the i-th tap of the list.
				this.AddTap(
					this.UserMemory.OffDelay((MotorTap) i),
					this.UserMemory.OnDelay((MotorTap) i),
					this.UserMemory.Demand((MotorTap) i),
					this.UserMemory.Rotation((MotorTap) i),
					(int)this.UserMemory.SlewOn((MotorTap) i),
					(int)this.UserMemory.SlewOff((MotorTap) i));
			}
		}
		public override void Initialize()
		{
			base.Initialize();
			// Empty rather than null, so Validate still passes after a reset.
			this.BrakingEnabled = string.Empty;
			this.LowSpeedLimit = string.Empty;
			this.Taps = new MotorTapsModel();

			// Adds as many taps as the currently defined maximum number of discrete speeds.
			for (int i = 1; i <= (int)MaxDiscreteSpeedsSupported; i++)
			{
				// AddTap writes UserMemory.NumOfTaps, so memory must exist once this loop runs.
				this.AddTap();
			}

			if (this.UserMemory != null)
			{
				UserMemory.NumOfTaps = (byte)this.Taps.Count;
			}

			// The guarded setters (InputType, BrakingEnabled, LowSpeedLimit, OutputMode) check
			// this flag before writing to memory.
			Initialized = true;
		}

		/// <summary>
		/// Any edit to a tap rewrites all of that tap's fields in memory, not only the changed one.
		/// </summary>
		private void OnTapValueChanged(MotorTapValueChangedEventArgs args)
		{
			UpdateTapDemandAndDelay(args.ChangedTap);
		}

		private void UpdateTapDemandAndDelay(MotorTapModel tap)
		{
			// Demand is written first and uses the current tap count to decide whether the tap is
			// active.
			DemandTapsToUserMemoryDemand(tap.MotorTap, this.Taps.Count, tap.Demand);
			OffDelayTapsToUserMemoryOffDelay(tap.OffDelay, tap.MotorTap);
			OnDelayTapsToUserMemoryOnDelay(tap.OnDelay, tap.MotorTap);
			UserMemory.Rotation(tap.MotorTap, tap.RotationDirection, MaxDiscreteSpeedsSupported);
			SlewOnTapsToUserMemorySlewOn(tap.OnSlewRate, tap.MotorTap);
			SlewOffToUserMemorySlewOff(tap.OffSlewRate, tap.MotorTap);
		}

		private void DemandTapsToUserMemoryDemand(MotorTap tap, int numtaps, double? tapValue)
		{
			// Inactive taps always get demand 0; an active tap with no demand also gets 0.
			// The Outdoor460 memory reports its live taps as Voltage10Tap.
			if (UserMemory.TapActive(tap, numtaps) == TapState.Voltage10Tap)
			{
				UserMemory.Demand(tap, tapValue ?? 0.0, MaxDiscreteSpeedsSupported);
			}
			else
			{
				UserMemory.Demand(tap, 0, MaxDiscreteSpeedsSupported);
			}
		}

		private void OffDelayTapsToUserMemoryOffDelay(double? tapValue, MotorTap tap)
		{
			if (tapValue == null)
			{
				UserMemory.OffDelay(tap, 0);
			}
			else
			{
				// Casting to short drops the fraction, so an off delay of 2.9 becomes 2; null
				// becomes 0.
				UserMemory.OffDelay(tap, (short)(double)tapValue);
			}
		}

		private void OnDelayTapsToUserMemoryOnDelay(double? tapValue, MotorTap tap)
		{
			if (tapValue == null)
			{
				UserMemory.OnDelay(tap, 0);
			}
			else
			{
				// Same rule as the off delay: null becomes 0 and fractions are dropped.
				UserMemory.OnDelay(tap, (short)(double)tapValue);
			}
		}

		private void SlewOnTapsToUserMemorySlewOn(int? tapvalue, MotorTap tap)
		{
			if (tapvalue == null)
			{
				// A missing slew rate is written as 0, not the default of 1 that AddTap uses.
				UserMemory.SlewOn(tap, 0);
			}
			else
			{
				UserMemory.SlewOn(tap, (int)tapvalue);
			}
		}

		private void SlewOffToUserMemorySlewOff(int? tapvalue, MotorTap tap)
		{
			if (tapvalue == null)
			{
				UserMemory.SlewOff(tap, 0);
			}
			else
			{
				UserMemory.SlewOff(tap, (int)tapvalue);
			}
		}

		public override bool Validate()
		{
			if (!base.Validate()) return false;
			// Null fails, but an empty string passes, which is how Initialize leaves these values.
			if (this.BrakingEnabled == null) return false;
			if (this.LowSpeedLimit == null) return false;
			if (this.Taps == null) return false;

			return true;
		}

		/// <summary>
		/// Add a new tap to the configurational program model
		/// </summary>
		/// <param name="offDelay">Off delay for the tap. By Default 0.</param>
		/// <param name="onDelay">On delay for the tap. By Default 0.</param>
		/// <param name="demand">Demand for the speed. By Default 0.</param>
		/// <param name="dir">Rotational direction. By default Clockwise.</param>
		/// <param name="slewOn">Slew rate applied when the speed goes up. By Default 1.</param>
		/// <param name="slewOff">Slew rate applied when the speed goes down. By Default 1.</param>
		/// <returns></returns>
		public MotorTapModel AddTap(double offDelay = 0, double onDelay = 0, double demand = 0, RotationDirection dir = RotationDirection.CW, int slewOn = 1, int slewOff = 1)
		{
			
			// Each new tap gets the next number after the current count, so numbers stay 1..Count
			// with no gaps.
			MotorTapModel tap = new MotorTapModel()
			{
				RotationDirection = dir,
				OffDelay = offDelay,
				OnDelay = onDelay,
				Demand = demand,
				OnSlewRate = slewOn,
				OffSlewRate = slewOff,
				MotorTap = (MotorTap) (this.Taps.Count + 1)
			};
			tap.OnTapValueChanged += OnTapValueChanged;
			this.Taps.Add(tap);

			// Requires UserMemory to be set; the memory count always follows the list.
			UserMemory.NumOfTaps = (byte)this.Taps.Count;

			return tap;

		}

		/// <summary>
		/// Remove last tap from the Runtime Program Model
		/// </summary>
		public void RemoveTap()
		{
			// Only the last tap is removed, so the remaining numbers stay contiguous; an empty
			// list is left unchanged.
			if (this.Taps.Count > 0)
			{
				MotorTapModel tapToRemove = this.Taps[this.Taps.Count - 1];
				// Unsubscribing first stops a removed tap's later edits from reaching memory.
				tapToRemove.OnTapValueChanged -= OnTapValueChanged;
				this.Taps.Remove(tapToRemove);

				UserMemory.NumOfTaps = (byte)this.Taps.Count;
			}
		}

		#endregion

		#region Not Serializable Properties
		// Not Serializable Properties

		[XmlIgnore]
		public SpeedRange SpeedRange => SpeedRange.Low;

		[XmlIgnore]
		public new UserMemoryOutdoor460 UserMemory
		{
			// The as cast yields null if the base memory is some other type.
			get { return base.UserMemory as UserMemoryOutdoor460; }
			set { base.UserMemory = value; }
		}

		[XmlElement(ElementName = "input"), SecuredValue]
		public string SerializedInput
		{
			get
			{
				return _serializedInput;
			}
			set
			{
				_serializedInput = value;
				// Empty or null text keeps the previous input type.
				if (string.IsNullOrEmpty(_serializedInput)) return;
                // The parse ignores case; unknown text leaves the input type unchanged. Memory is
                // not updated here; ConfigurationModelToUserMemory writes it later.
                if (Enum.TryParse(value, true, out ControlVoltage controlVoltage))
                {
					_inputType = controlVoltage;
				}
			}
		}
		[XmlElement(ElementName = "enduraEmulation")]
		public string SerializedEnduraEmulation
		{
			get
			{
				return _serializedEnduraEmulation;
			}
			set
			{
				_serializedEnduraEmulation = value;
				// bool.TryParse accepts "true" or "false" in any case; other text is stored but
				// leaves the flag unchanged.
				if (bool.TryParse(value, out bool flag))
				{
					this.EnduraEmulation = flag;
				}
			}
		}
		[XmlIgnore]
		public bool EnduraEmulation
		{
			get
			{
				return this._enduraEmulation;
			}
			set
			{
				this._enduraEmulation = value;
				// The text is normalised to "True" or "False" whatever casing was loaded.
				this._serializedEnduraEmulation = value.ToString();
				if (this.UserMemory != null) this.UserMemory.EnduraTorqueEmulation = value;
			}
		}
		[XmlIgnore]
		public ControlVoltage InputType
		{
			get
			{
				return _inputType;
			}
			set
			{
				_inputType = value;
				// Before initialization only the field changes, and the text keeps its earlier
				// value.
				if (!Initialized) return;
				UserMemory.SetControlVoltage((ControlVoltage) Convert.ToInt32(value));
				_serializedInput = _inputType.ToString();
			}
		}

		[XmlElement(ElementName = "braking")]
		public string BrakingEnabled
		{
			get { return this._brakingEnabled; }
			set
			{
				this._brakingEnabled = value;

				// During XML loading before initialization only the text is stored;
				// ConfigurationModelToUserMemory applies it later.
				if (!Initialized) return;

				UserMemory.BrakingOption(String.Equals(value, VALUE_TRUE, StringComparison.CurrentCultureIgnoreCase));
			}
		}

		[XmlElement(ElementName = "PWMDCOff")]
		public string SerializedmotorOffAtZeroDC
		{
			get
			{
				return _serializedmotorOffAtZeroDC;
			}
			set
			{
				_serializedmotorOffAtZeroDC = value;
				// Same parsing rule as enduraEmulation: unparsable text is kept but the flag is
				// unchanged.
				if (bool.TryParse(value, out var flag))
				{
					this.MotorOffAtZeroDC = flag;
				}
			}
		}
		[XmlIgnore]
		public bool MotorOffAtZeroDC
		{
			get
			{
				return this._motorOffAtZeroDC;
			}
			set
			{
				this._motorOffAtZeroDC = value;
				this._serializedmotorOffAtZeroDC = value.ToString();
				if (this.UserMemory != null) this.UserMemory.PWMDCoff = value;
			}
		}

		[SecuredValue]
		[XmlElement(ElementName = "lsFlag")]
		public string LowSpeedLimit
		{
			get { return this._lowSpeedLimit; }
			set
			{
				this._lowSpeedLimit = "false";
				if (!Initialized) return;
				UserMemory.LowSpeedLimitFlag(false);
			}
		}

		/// <summary>
		/// XmlSerializer leaves out this element when its text equals the DefaultValue "0".
		/// </summary>
		[SecuredValue]
		[XmlElement(ElementName = "maxOffDelay")]
		[DefaultValue("0")]
		public string SerializedMaxOffDelay
		{
			get { return this._serializedMaxOffDelay; }
			set
			{
				this._serializedMaxOffDelay = value;
				if (string.IsNullOrEmpty(this._serializedMaxOffDelay)) return;

				if (Int32.TryParse(value, out int result))
				{
					// Only the low 8 bits are kept: "300" becomes 300 & 0xFF = 44, and "-1"
					// becomes 255.
					this.MaxOffDelay = (byte)(result & 0xFF);
				}
			}
		}
		[XmlIgnore]
		public byte MaxOffDelay
		{
			get
			{
				return _maxOffOffDelay;
			}
			set
			{
				_maxOffOffDelay = value;
				_serializedMaxOffDelay = value.ToString();
				if (this.UserMemory != null) this.UserMemory.MaxOffDelay = value;
			}
		}

		[XmlIgnore]
		public UnitsType DemandUnit
		{
			get
			{
				return _demandUnit;
			}
			set
			{
				_demandUnit = value;
				UserMemory.DemandUnits = value;

			}
		}

		[XmlIgnore]
		public double DemandMaximumValue
		{
			get
			{
				// Speed mode has a fixed maximum of 1200; airflow and torque maxima come from
				// memory and are converted from numeric units into the current demand units.
				switch (UserMemory.RegMode)
				{
					case RegulationMode.Speed:
						return 1200;
					case RegulationMode.airflow:
						return UserMemory.ConvertDemand(UserMemory.GetFullOutputAirflow(), UnitsType.NumericUnits, UserMemory.DemandUnits);
					default:
						return UserMemory.ConvertDemand(UserMemory.GetFullOutputTorque(), UnitsType.NumericUnits, UserMemory.DemandUnits);
				}
			}
		}
		[XmlIgnore]
		public double SpeedMinimumValue
		{
			get
			{
				// Converted into DemandUnit, so the limit changes when the demand unit changes.
				return UserMemory.ConvertDemand(UserMemory.GetMinSpeed(), UnitsType.NumericUnits, DemandUnit);
			}
		}

		[XmlIgnore]
		public double SpeedMaxValue
		{
			get
			{
				return UserMemory.ConvertDemand(UserMemory.GetMaxSpeed(), UnitsType.NumericUnits, DemandUnit);
			}
		}

		[SecuredValue]
		[XmlElement(ElementName = "VSpdMinDemand")]
		public string SerializedVariableSpeedMinDemand
		{
			// No backing field: the value lives only in memory, so memory must exist when this
			// element is written or read.
			get { return this.VariableSpeedMinDemand.ToString(CultureInfo.InvariantCulture); }
			// Byte.Parse throws on empty text or values outside 0..255 such as "256", unlike the
			// TryParse setters.
			set { this.VariableSpeedMinDemand = Byte.Parse(value); }
		}

		[XmlIgnore]
		public byte VariableSpeedMinDemand
		{
			get => UserMemory.VspMin;
			set => UserMemory.VspMin = value;
		}

		[SecuredValue]
		[XmlElement(ElementName = "VSpdMaxDemand")]
		public string SerializedVariableSpeedMaxDemand
		{
			get { return this.VariableSpeedMaxDemand.ToString(CultureInfo.InvariantCulture); }
			set { this.VariableSpeedMaxDemand = Byte.Parse(value); }
		}

		[XmlIgnore]
		public byte VariableSpeedMaxDemand
		{
			get => UserMemory.VspMax;
			set => UserMemory.VspMax = value;
		}

		[XmlElement(ElementName = "VSpdOn")]
		[SecuredValue]
		public string SerializedVariableSpeedOn
		{
			get
			{
				return _serializedVariableSpeedOn;
			}
			set
			{
				_serializedVariableSpeedOn = value;
				if (string.IsNullOrEmpty(_serializedVariableSpeedOn)) return;

				// Parsed with the invariant culture, then the current culture, and memory gets the
				// rounded value while the field keeps the fraction.
				if(Double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out double result) || Double.TryParse(value, out result))
				{
					_variableSpeedOn = result;
					UserMemory.PwmTurnOnPoint = (short)Math.Round(_variableSpeedOn, 0);
				}
			}
		}
		[XmlIgnore]
		public double VariableSpeedOn
		{
			get
			{
				return _variableSpeedOn;
			}
			set
			{
				_variableSpeedOn = value;
				_serializedVariableSpeedOn = _variableSpeedOn.ToString();
				// Math.Round uses banker's rounding: 12.5 gives 12, 13.5 gives 14.
				UserMemory.PwmTurnOnPoint = (short)Math.Round(value, 0);
			}
		}

		[XmlElement(ElementName = "VSpdOff")]
		[SecuredValue]
		public string SerializedVariableSpeedOff
		{
			get
			{
				return _serializedVariableSpeedOff;
			}
			set
			{
				_serializedVariableSpeedOff = value;
				if (string.IsNullOrEmpty(_serializedVariableSpeedOff)) return;

				// Parsed the same way as the turn-on point.
				if (Double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out double result) || Double.TryParse(value, out result))
				{
					_variableSpeedOff = result;
					UserMemory.PwmTurnOffPoint = (short)Math.Round(_variableSpeedOff, 0);
				}
			}
		}
		[XmlIgnore]
		public double VariableSpeedOff
		{
			get
			{
				return _variableSpeedOff;
			}
			set
			{
				_variableSpeedOff = value;
				_serializedVariableSpeedOff = _variableSpeedOff.ToString();
				// Same rounding as the turn-on point; memory must exist.
				UserMemory.PwmTurnOffPoint = (short)Math.Round(value, 0);
			}
		}

		[XmlElement(ElementName = "Ki")]
		[SecuredValue]
		public string SerializedKi
		{
			get
			{
				return _serializedKi;
			}
			set
			{
				_serializedKi = value;
				if (string.IsNullOrEmpty(_serializedKi)) return;
				// Values outside the short range, such as "40000", fail to parse and keep the
				// previous constant; memory is not touched here.
				if (Int16.TryParse(value, out short i))
				{
					_ki = i;
				}
			}
		}
		[XmlIgnore]
		public short Ki
		{
			get
			{
				return _ki;
			}
			set
			{
				_ki = value;
				_serializedKi = _ki.ToString();
				UserMemory.FeedbackConstant(FeedbackConstantLetter.Ki, value);
			}
		}

		[XmlElement(ElementName = "Kp")]
		[SecuredValue]
		public string SerializedKp
		{
			get
			{
				return _serializedKp;
			}
			set
			{
				_serializedKp = value;
				if (string.IsNullOrEmpty(_serializedKp)) return;
				if (Int16.TryParse(value, out short i))
				{
					_kp = i;
				}
			}
		}
		[XmlIgnore]
		public short Kp
		{
			get
			{
				return _kp;
			}
			set
			{
				_kp = value;
				_serializedKp = _kp.ToString();
				UserMemory.FeedbackConstant(FeedbackConstantLetter.Kp, value);
			}
		}

		[XmlElement(ElementName = "Kd")]
		[SecuredValue]
		public string SerializedKd
		{
			get
			{
				return _serializedKd;
			}
			set
			{
				_serializedKd = value;
				if (string.IsNullOrEmpty(_serializedKd)) return;
				if (Int16.TryParse(value, out short i))
				{
					_kd = i;
				}
			}
		}
		[XmlIgnore]
		public short Kd
		{
			get
			{
				return _kd;
			}
			set
			{
				_kd = value;
				_serializedKd = _kd.ToString();
				UserMemory.FeedbackConstant(FeedbackConstantLetter.Kd, value);
			}
		}

		/// <summary>
		/// Written as a Taps element with one Tap child per tap; loaded taps are not subscribed
		/// until ConfigurationModelToUserMemory runs.
		/// </summary>
		[XmlArray("Taps"), XmlArrayItem("Tap"), SecuredValue]
		public MotorTapsModel Taps { get; set; }

		[SecuredValue, XmlElement("maxSTATSpds")]
		public string SerializedMaxDiscreteSpeedsSupported
		{
			get
			{
				return _serializedMaxDiscreteSpeedsSupported;
			}
			set
			{
				_serializedMaxDiscreteSpeedsSupported = value;

				// The number is turned into the enum by EnumUtils; non-numeric text is stored but
				// leaves the speed count unchanged.
				if (int.TryParse(value, out int val))
				{
					MaxDiscreteSpeedsSupported = EnumUtils<MaxDiscreteSpeeds>.GetEnumValue(val);
				}
			}
		}
		[XmlIgnore]
		public MaxDiscreteSpeeds MaxDiscreteSpeedsSupported
		{
			get
			{
				return _maxDiscreteSpeedsSupported;
			}
			set
			{
				_maxDiscreteSpeedsSupported = value;
				_serializedMaxDiscreteSpeedsSupported = ((int)value).ToString();
				if (UserMemory != null)
				{
					// Memory flags extra speeds only for NineSpeeds; any other value clears the
					// flag.
					UserMemory.SupportingAdditionalSpeeds = value == MaxDiscreteSpeeds.NineSpeeds;
				}

			}
		}
		#endregion

		#region SecuredValue Properties
		// SecuredValue Properties
		[XmlElement(ElementName = "outputstate"), SecuredValue]
		public virtual string SerializedOutputState
		{
			// Read straight from memory, so this element needs a memory image when the model is
			// written.
			get { return UserMemory.OutputState.ToString(); }
			set
			{
				// Ignored when memory is missing or the text is not an OutputMode name or number;
				// the parse ignores case.
				if (UserMemory != null && Enum.TryParse(value, true, out OutputMode outPut))
				{
					this.UserMemory.OutputState = outPut;
				}
			}
		}
		[XmlIgnore]
		public virtual OutputMode OutputMode
		{
			get { return this.UserMemory.OutputState; }
			set
			{
				_outputMode = value;
				if (!Initialized) return;
				UserMemory.OutputState = value;
			}
		}
		[XmlElement(ElementName = "auxoutblinks")]
		public string SerializedAuxOutBlinks
		{
			get
			{
				// Memory-backed like outputstate, with no field of its own.
				return UserMemory.MultAuxOutBlink.ToString();
			}
			set
			{
				if (UserMemory != null && double.TryParse(value, out double blink))
				{
					UserMemory.MultAuxOutBlink = blink;
				}
			}

		}

		public double MinMultAuxOutBlink
		{
			get
			{
				// Always computed from the fixed input 255.0, then converted into the current
				// demand units.
				return UserMemory.ConvertDemand(UserMemory.CalcMultAuxOutBlink(255.0), UnitsType.NumericUnits, DemandUnit);
			}
		}

		public double MaxMultAuxOutBlink
		{
			get
			{
				if (RegMode == RegulationMode.Speed)
				{
					// In speed mode the bound comes from VariableSpeedMaxDemand; in other modes it
					// comes from DemandMaximumValue. The result is rounded to one decimal place.
					return Math.Round(UserMemory.CalcMultAuxOutBlink((short)UserMemory.CalcMultAuxOutBlink(VariableSpeedMaxDemand)), 1);
				}
				return Math.Round(UserMemory.CalcMultAuxOutBlink((short)UserMemory.CalcMultAuxOutBlink((short)DemandMaximumValue)), 1);
			}
		}

		[XmlElement(ElementName = "ondemandinterpolation"), SecuredValue]
		public string SerializedOnDemandInterpolation
		{
			get
			{
				return this._serializedOnDemandInterpolation;
			}
			set
			{
				this._serializedOnDemandInterpolation = value;
				// Empty text keeps the previous flag; parsed text updates both the field and
				// memory.
				if (string.IsNullOrEmpty(this._serializedOnDemandInterpolation)) return;

				if (bool.TryParse(value, out bool result))
				{
					_onDemandInterpolation = result;
					UserMemory.OnDemandInterpolation = _onDemandInterpolation;
				}
			}
		}
		[XmlIgnore]
		public bool OnDemandInterpolation
		{
			get
			{
				return this._onDemandInterpolation;
			}
			set
			{
				this._onDemandInterpolation = value;
				this._serializedOnDemandInterpolation = _onDemandInterpolation.ToString();
				// Unlike the Endura and PWM-off flags, this write has no null check, so memory
				// must exist.
				UserMemory.OnDemandInterpolation = _onDemandInterpolation;
			}
		}
		[XmlElement(ElementName = "PWMSignalRange"), SecuredValue]
		public string SerializedPwmSignalRange
		{
			get
			{
				return _serializedPwmSignalRange;
			}
			set
			{
				_serializedPwmSignalRange = value;
				// Only "low" or "high", in any case, change memory; other text is stored only, and
				// a missing memory is skipped.
				if (String.Equals(value, "low", StringComparison.InvariantCultureIgnoreCase))
					UserMemory?.PWMFrequencyRange(PWMFrequencyRange.low);
				else if (String.Equals(value, "high", StringComparison.InvariantCultureIgnoreCase))
					UserMemory?.PWMFrequencyRange(PWMFrequencyRange.high);
			}
		}

		[XmlIgnore]
		public ObservableCollection<string> HiLimitRates => new ObservableCollection<string>(UserMemory.HiLimRates);

		/// <summary>
		/// XmlSerializer leaves out this element when the demand's text is "0".
		/// </summary>
		[XmlElement(ElementName = "RescueModeDemand"), DefaultValue("0"), SecuredValue]
		public string SerializedRescueModeSpeed
		{
			get
			{
				return UserMemory.RescueModeDemand.ToString();
			}
			set
			{
				// Text that isn't a valid short, or a missing memory, leaves the rescue demand
				// unchanged.
				if (UserMemory != null && short.TryParse(value, out short res))
				{
					UserMemory.RescueModeDemand = res;
				}
			}
		}
		#endregion
	}
}
