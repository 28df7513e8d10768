/*
 * Carries a blower motor program between XML and the motor's user memory image. XmlSerializer
 * fills each string property from one element of a motorProgram document. Each setter keeps the
 * raw text, which the getter hands back unchanged when the model is written out again. When the
 * text parses and an image is attached, the setter also writes the typed value straight into
 * UserMemory. The constructors attach an image before any setter can run, and
 * ConfigurationModelToUserMemory later copies the nested demand and profile models, which have no
 * setter side effects, into that same image.
 */
using System;
using System.Xml.Serialization;
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.Infrastructure.Helpers;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Motors.Eon.Infrastructure.Helpers;
using DorsaTra.Motors.Eon.Infrastructure.Models.MotorMemory;

namespace DorsaTra.Motors.Eon.Infrastructure.Models
{
    /// <summary>
    /// Root of the serialized document, element motorProgram with no namespace. The string
    /// properties below all follow one pattern. The backing field always takes the incoming text,
    /// even when it does not parse. A failed TryParse writes nothing, so the memory keeps its
    /// previous value and the parse raises no error. Because each write happens as its element is
    /// read, the image reflects the XML as soon as deserialization ends, without any separate apply
    /// step for these settings.
    /// </summary>
    [Serializable]
    [XmlRoot(Namespace = "", ElementName = "motorProgram")]
    public class EonConfigurationModel : ProgramConfigurationModel
    {
        #region Constructors

        /// <summary>
        /// XmlSerializer needs this parameterless constructor. Chaining with null means every
        /// deserialized model starts with a freshly created image, so each setter already has
        /// memory to write into while its element is being read.
        /// </summary>
        public EonConfigurationModel() : this(null) { }

        /// <summary>
        /// Takes an existing image to edit, or null to start from a new one.
        /// </summary>
        public EonConfigurationModel(UserMemoryEon userMemory)
        {
            // Runs before either branch below, so at this point this constructor has not yet
            // attached the image chosen below.
            Initialize();

            if (userMemory == null)
            {
                // Assigned through base.UserMemory, so the created image is stored whatever its
                // runtime type. If it is not a UserMemoryEon, the typed UserMemory getter below
                // yields null, and the setters that test for null then skip their writes.
                base.UserMemory = Helpers.MemoryMapHelper.CreateUserMemory();

                // A new image is stamped with the model's Guid, so model and memory share one
                // identifier from the start.
                base.UserMemory.GUID_EE = Guid;
            }
            else
            {
                // An adopted image works the other way round: the model takes its Guid from the
                // image's GUID_EE, so the two match whichever side first held the value.
                UserMemory = userMemory;
                Guid = userMemory.GUID_EE;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Pushes the nested Demands and Profiles models into the image. A program saved by this
        /// editor holds neither: its image keeps its own, and only the base settings and an aux-out
        /// blink rate it holds are pushed. Otherwise every nested tap, profile and run object is
        /// dereferenced without a check. Taps A to D each get five values, one per DemandMode: Min,
        /// Max, CooL, HeatPump and BackUp. That makes twenty Demand calls, and each value is
        /// narrowed to float by the cast whatever numeric type the model holds.
        /// </summary>
        protected override void ConfigurationModelToUserMemory()
        {
            if (Demands == null || Profiles == null)
            {
                base.ConfigurationModelToUserMemory();
                if (double.TryParse(AuxOutBlink, out var hertz)) UserMemory.MultAuxOutBlink(hertz, false);
                return;
            }

            //Demands
            UserMemory.Demand(MotorTap.A, DemandMode.Min, (float)Demands.Ta.Min);
            UserMemory.Demand(MotorTap.A, DemandMode.Max, (float)Demands.Ta.Max);
            UserMemory.Demand(MotorTap.A, DemandMode.CooL, (float)Demands.Ta.Cool);
            UserMemory.Demand(MotorTap.A, DemandMode.HeatPump, (float)Demands.Ta.HeatPump);
            UserMemory.Demand(MotorTap.A, DemandMode.BackUp, (float)Demands.Ta.BackUp);

            UserMemory.Demand(MotorTap.B, DemandMode.Min, (float)Demands.Tb.Min);
            UserMemory.Demand(MotorTap.B, DemandMode.Max, (float)Demands.Tb.Max);
            UserMemory.Demand(MotorTap.B, DemandMode.CooL, (float)Demands.Tb.Cool);
            UserMemory.Demand(MotorTap.B, DemandMode.HeatPump, (float)Demands.Tb.HeatPump);
            UserMemory.Demand(MotorTap.B, DemandMode.BackUp, (float)Demands.Tb.BackUp);

            UserMemory.Demand(MotorTap.C, DemandMode.Min, (float)Demands.Tc.Min);
            UserMemory.Demand(MotorTap.C, DemandMode.Max, (float)Demands.Tc.Max);
            UserMemory.Demand(MotorTap.C, DemandMode.CooL, (float)Demands.Tc.Cool);
            UserMemory.Demand(MotorTap.C, DemandMode.HeatPump, (float)Demands.Tc.HeatPump);
            UserMemory.Demand(MotorTap.C, DemandMode.BackUp, (float)Demands.Tc.BackUp);

            UserMemory.Demand(MotorTap.D, DemandMode.Min, (float)Demands.Td.Min);
            UserMemory.Demand(MotorTap.D, DemandMode.Max, (float)Demands.Td.Max);
            UserMemory.Demand(MotorTap.D, DemandMode.CooL, (float)Demands.Td.Cool);
            UserMemory.Demand(MotorTap.D, DemandMode.HeatPump, (float)Demands.Td.HeatPump);
            UserMemory.Demand(MotorTap.D, DemandMode.BackUp, (float)Demands.Td.BackUp);

            // Profiles
            UserMemory.Profiles = new ProfileCollection5P0();
            // The collection assigned on the line above is new, so no profile data from an earlier
            // or adopted image survives. Any profile field not written below keeps the new
            // collection's defaults. The selection field mode and the three heat pump run modes
            // are written first, followed by five slew rates, one per ProfileSlewRateMode.
            UserMemory.Profiles.ProfileSelectFieldMode = Profiles.FunctionMode;
            UserMemory.Profiles.HeatPumpRunMode(Profile.ProfileRun.PreRun, Profiles.HeatPumpRunMode.PreRun);
            UserMemory.Profiles.HeatPumpRunMode(Profile.ProfileRun.ShortRun, Profiles.HeatPumpRunMode.ShortRun);
            UserMemory.Profiles.HeatPumpRunMode(Profile.ProfileRun.OffDelay, Profiles.HeatPumpRunMode.OffDelay);

            UserMemory.Profiles.SlewRates(Profile.ProfileSlewRateMode.Cool, Profiles.SlewRates.Cool);
            UserMemory.Profiles.SlewRates(Profile.ProfileSlewRateMode.Emergency, Profiles.SlewRates.Emergency);
            UserMemory.Profiles.SlewRates(Profile.ProfileSlewRateMode.Heat, Profiles.SlewRates.Heat);
            UserMemory.Profiles.SlewRates(Profile.ProfileSlewRateMode.HeatPump, Profiles.SlewRates.HeatPump);
            UserMemory.Profiles.SlewRates(Profile.ProfileSlewRateMode.Off, Profiles.SlewRates.Off);

            // Collection indexes 0 to 5 match ProfileA to ProfileF in order. Each profile gets a
            // Time and a Demand for PreRun, ShortRun and OffDelay, giving thirty-six writes in
            // all. A seventh profile would need its own block and a collection that has index 6.
            UserMemory.Profiles[0].Run(Profile.ProfileRun.PreRun).Time = Profiles.ProfileA.RunSettings.PreRun.Time;
            UserMemory.Profiles[0].Run(Profile.ProfileRun.PreRun).Demand = Profiles.ProfileA.RunSettings.PreRun.Demand;
            UserMemory.Profiles[0].Run(Profile.ProfileRun.ShortRun).Time = Profiles.ProfileA.RunSettings.ShortRun.Time;
            UserMemory.Profiles[0].Run(Profile.ProfileRun.ShortRun).Demand = Profiles.ProfileA.RunSettings.ShortRun.Demand;
            UserMemory.Profiles[0].Run(Profile.ProfileRun.OffDelay).Time = Profiles.ProfileA.RunSettings.OffDelay.Time;
            UserMemory.Profiles[0].Run(Profile.ProfileRun.OffDelay).Demand = Profiles.ProfileA.RunSettings.OffDelay.Demand;

            UserMemory.Profiles[1].Run(Profile.ProfileRun.PreRun).Time = Profiles.ProfileB.RunSettings.PreRun.Time;
            UserMemory.Profiles[1].Run(Profile.ProfileRun.PreRun).Demand = Profiles.ProfileB.RunSettings.PreRun.Demand;
            UserMemory.Profiles[1].Run(Profile.ProfileRun.ShortRun).Time = Profiles.ProfileB.RunSettings.ShortRun.Time;
            UserMemory.Profiles[1].Run(Profile.ProfileRun.ShortRun).Demand = Profiles.ProfileB.RunSettings.ShortRun.Demand;
            UserMemory.Profiles[1].Run(Profile.ProfileRun.OffDelay).Time = Profiles.ProfileB.RunSettings.OffDelay.Time;
            UserMemory.Profiles[1].Run(Profile.ProfileRun.OffDelay).Demand = Profiles.ProfileB.RunSettings.OffDelay.Demand;

            UserMemory.Profiles[2].Run(Profile.ProfileRun.PreRun).Time = Profiles.ProfileC.RunSettings.PreRun.Time;
            UserMemory.Profiles[2].Run(Profile.ProfileRun.PreRun).Demand = Profiles.ProfileC.RunSettings.PreRun.Demand;
            UserMemory.Profiles[2].Run(Profile.ProfileRun.ShortRun).Time = Profiles.ProfileC.RunSettings.ShortRun.Time;
            UserMemory.Profiles[2].Run(Profile.ProfileRun.ShortRun).Demand = Profiles.ProfileC.RunSettings.ShortRun.Demand;
            UserMemory.Profiles[2].Run(Profile.ProfileRun.OffDelay).Time = Profiles.ProfileC.RunSettings.OffDelay.Time;
            UserMemory.Profiles[2].Run(Profile.ProfileRun.OffDelay).Demand = Profiles.ProfileC.RunSettings.OffDelay.Demand;

            UserMemory.Profiles[3].Run(Profile.ProfileRun.PreRun).Time = Profiles.ProfileD.RunSettings.PreRun.Time;
            UserMemory.Profiles[3].Run(Profile.ProfileRun.PreRun).Demand = Profiles.ProfileD.RunSettings.PreRun.Demand;
            UserMemory.Profiles[3].Run(Profile.ProfileRun.ShortRun).Time = Profiles.ProfileD.RunSettings.ShortRun.Time;
            UserMemory.Profiles[3].Run(Profile.ProfileRun.ShortRun).Demand = Profiles.ProfileD.RunSettings.ShortRun.Demand;
            UserMemory.Profiles[3].Run(Profile.ProfileRun.OffDelay).Time = Profiles.ProfileD.RunSettings.OffDelay.Time;
            UserMemory.Profiles[3].Run(Profile.ProfileRun.OffDelay).Demand = Profiles.ProfileD.RunSettings.OffDelay.Demand;

            UserMemory.Profiles[4].Run(Profile.ProfileRun.PreRun).Time = Profiles.ProfileE.RunSettings.PreRun.Time;
            UserMemory.Profiles[4].Run(Profile.ProfileRun.PreRun).Demand = Profiles.ProfileE.RunSettings.PreRun.Demand;
            UserMemory.Profiles[4].Run(Profile.ProfileRun.ShortRun).Time = Profiles.ProfileE.RunSettings.ShortRun.Time;
            UserMemory.Profiles[4].Run(Profile.ProfileRun.ShortRun).Demand = Profiles.ProfileE.RunSettings.ShortRun.Demand;
            UserMemory.Profiles[4].Run(Profile.ProfileRun.OffDelay).Time = Profiles.ProfileE.RunSettings.OffDelay.Time;
            UserMemory.Profiles[4].Run(Profile.ProfileRun.OffDelay).Demand = Profiles.ProfileE.RunSettings.OffDelay.Demand;

            UserMemory.Profiles[5].Run(Profile.ProfileRun.PreRun).Time = Profiles.ProfileF.RunSettings.PreRun.Time;
            UserMemory.Profiles[5].Run(Profile.ProfileRun.PreRun).Demand = Profiles.ProfileF.RunSettings.PreRun.Demand;
            UserMemory.Profiles[5].Run(Profile.ProfileRun.ShortRun).Time = Profiles.ProfileF.RunSettings.ShortRun.Time;
            UserMemory.Profiles[5].Run(Profile.ProfileRun.ShortRun).Demand = Profiles.ProfileF.RunSettings.ShortRun.Demand;
            UserMemory.Profiles[5].Run(Profile.ProfileRun.OffDelay).Time = Profiles.ProfileF.RunSettings.OffDelay.Time;
            UserMemory.Profiles[5].Run(Profile.ProfileRun.OffDelay).Demand = Profiles.ProfileF.RunSettings.OffDelay.Demand;

            // Runs once, after every profile value above is in the collection, so whatever it
            // reads from the collection is the finished set. Moving it above any of those
            // assignments would leave the later values out.
            UserMemory.CopyProfilesToEe();

            // The base step runs after the Eon-specific demand and profile writes above.
            base.ConfigurationModelToUserMemory();
            // Writes the aux-out blink rate again from the stored text, making it the last write
            // of that setting in this method. Like the AuxOutBlink setter, it uses TryParse, so
            // null or non-numeric text writes nothing here and the value already in memory stays.
            // Parsing uses the current culture, so
            // "1.5" reads as 1.5 only where the period is the decimal separator.
            double auxOutBlinkHertz;
            if (double.TryParse(AuxOutBlink, out auxOutBlinkHertz)) UserMemory.MultAuxOutBlink(auxOutBlinkHertz, false);
        }

        #endregion

        #region Properties

        /// <summary>
        /// XmlIgnore keeps the image itself out of the XML, so only the individual settings are
        /// serialized. The new modifier hides the base property behind a typed view. Because the
        /// getter casts with as, it returns null rather than throwing when the base holds some
        /// other memory type.
        /// </summary>
        [XmlIgnore]
        public new UserMemoryEon UserMemory
        {
            get => base.UserMemory as UserMemoryEon;
            set => base.UserMemory = value;
        }

        #region Motor Properties

        #region Serial Port

        private string _serializedPoles;
        /// <summary>
        /// For example, "8" sets NumPoles to 8. Text such as "8.0", an empty element, or a number
        /// outside -32768 to 32767 fails short.TryParse and leaves NumPoles unchanged, while the
        /// text is still kept and written back out.
        /// </summary>
        [XmlElement(ElementName = "poles")]
        public string Poles
        {
            get => _serializedPoles;
            set
            {
                _serializedPoles = value;
                short poles;
                if (short.TryParse(value, out poles) && UserMemory != null) UserMemory.NumPoles = poles;
            }
        }

        #endregion

        #region Inputs

        private string _pulses;
        /// <summary>
        /// Follows the same short pattern as Poles, writing NumPulses. The default integer parse
        /// allows surrounding whitespace and a leading sign, so " -4 " is accepted as -4.
        /// </summary>
        [XmlElement(ElementName = "pulses")]
        [SecuredValue]
        public string Pulses
        {
            get => _pulses;
            set
            {
                _pulses = value;
                short pulses;
                if (short.TryParse(value, out pulses) && UserMemory != null) UserMemory.NumPulses = pulses;
            }
        }

        private string _inputFrequency;
        /// <summary>
        /// This setter only stores the text and writes nothing into the image. The value therefore
        /// appears in the XML output but does not reach user memory through this class.
        /// </summary>
        [XmlElement(ElementName = "inputFrequency")]
        [SecuredValue]
        public string InputFrequency
        {
            get => _inputFrequency;
            set
            {
                _inputFrequency = value;
            }
        }

        #endregion

        #region Outputs

        private string _outputState;
        /// <summary>
        /// Underscores are removed before a case-insensitive parse, so "a_b", "A_B" and "ab" all
        /// name the same member. Enum.TryParse also accepts a plain integer string such as "7",
        /// even when OutputMode defines no member with that value.
        /// </summary>
        [XmlElement(ElementName = "outputState")]
        [SecuredValue]
        public string OutputState
        {
            get => _outputState;
            set
            {
                _outputState = value;
                OutputMode outputState;
                if (Enum.TryParse(value.Replace("_", ""), true, out outputState) && UserMemory != null) UserMemory.OutputState = outputState;
            }
        }

        #endregion

        #region Advanced

        private string _testMode;
        /// <summary>
        /// Enables/Disables test mode and selects the source of test_demand in user memory.
        /// </summary>
        [XmlElement(ElementName = "testMode")]
        [SecuredValue]
        public string TestMode
        {
            get => _testMode;
            set
            {
                // Parsed case-insensitively. By contrast, T1RotationOfDirection, DemandUnits,
                // LineG, LineO, VSpdAlternateW and field_select_taps pass false and need the
                // member name's exact casing.
                _testMode = value;
                TestMode testMode;
                if (Enum.TryParse(value, true, out testMode) && UserMemory != null) UserMemory.TestMode = testMode;
            }
        }

        /// <summary>
        /// Filled as a nested object by the serializer and has no setter logic. Its values reach
        /// memory only when ConfigurationModelToUserMemory runs, so replacing or editing this
        /// object afterwards changes nothing in the image until that method runs again.
        /// </summary>
        [XmlElement(ElementName = "profiles")]
        [SecuredValue]
        public ProfilesModel Profiles { get; set; }

        private string _t1T1RotationOfDirection;
        [XmlElement(ElementName = "t1RotDir")]
        [SecuredValue]
        public string T1RotationOfDirection
        {
            get => _t1T1RotationOfDirection;
            set
            {
                _t1T1RotationOfDirection = value;
                RotationDirection rotDir;
                // Case-sensitive parse: the text must match a RotationDirection member name
                // exactly, so a differently cased name fails and Rotation stays as it was.
                if (Enum.TryParse(value, false, out rotDir) && UserMemory != null) UserMemory.Rotation = rotDir;
            }
        }

        // VS Speed Settings

        private string _vspdMinDemand;
        /// <summary>
        /// The minimum and maximum PWM demands both go through PwmDemand, with the level passed
        /// first. The ?. call skips the write when no typed image is attached, which has the same
        /// effect as the &amp;&amp; UserMemory != null tests elsewhere. A value such as "40000" is
        /// outside short and is not written.
        /// </summary>
        [XmlElement(ElementName = "VSpdMinDemand")]
        [SecuredValue]
        public string VspdMinDemand
        {
            get => _vspdMinDemand;
            set
            {
                _vspdMinDemand = value;
                short minDemand;
                if (short.TryParse(value, out minDemand)) UserMemory?.PwmDemand(PWMDemandLevel.Min, minDemand);
            }
        }

        private string _vspdMaxDemand;
        [XmlElement(ElementName = "VSpdMaxDemand")]
        [SecuredValue]
        public string VspdMaxDemand
        {
            get => _vspdMaxDemand;
            set
            {
                _vspdMaxDemand = value;
                short maxDemand;
                if (short.TryParse(value, out maxDemand)) UserMemory?.PwmDemand(PWMDemandLevel.Max, maxDemand);
            }
        }

        private string _vspdOn;
        [XmlElement(ElementName = "VSpdOn")]
        [SecuredValue]
        public string VspdOn
        {
            get => _vspdOn;
            set
            {
                _vspdOn = value;
                short turnOn;
                // The on and off points are plain property writes, each parsed independently as a
                // short. Neither setter compares one point against the other.
                if (short.TryParse(value, out turnOn) && UserMemory != null) UserMemory.PwmTurnOnPoint = turnOn;
            }
        }

        private string _vspdOff;
        [XmlElement(ElementName = "VSpdOff")]
        [SecuredValue]
        public string VspdOff
        {
            get => _vspdOff;
            set
            {
                _vspdOff = value;
                short turnOff;
                if (short.TryParse(value, out turnOff) && UserMemory != null) UserMemory.PwmTurnOffPoint = turnOff;
            }
        }

        private string _emulate2p3Airflow;
        [XmlElement(ElementName = "Emulate2P3Airflow")]
        [SecuredValue]
        public string Emulate2p3Airflow
        {
            get => _emulate2p3Airflow;
            set
            {
                _emulate2p3Airflow = value;
                bool emulate2P3;
                // bool.TryParse accepts only "true" or "false", in any casing and with surrounding
                // whitespace. Values such as "1", "0" or "yes" fail, and the flag keeps its
                // previous value.
                if (bool.TryParse(value, out emulate2P3) && UserMemory != null) UserMemory.Emulate2P3Airflow = emulate2P3;
            }
        }

        private string _importedFrom2P3;
        [XmlElement(ElementName = "ImportedFrom2P3")]
        [SecuredValue]
        public string ImportedFrom2P3
        {
            get => _importedFrom2P3;
            set
            {
                _importedFrom2P3 = value;
                bool importedFrom2P3;
                // The same bool rule applies to ImportedFrom2P3; this setter does not touch
                // Emulate2P3Airflow, and the two flags are written independently.
                if (bool.TryParse(value, out importedFrom2P3) && UserMemory != null) UserMemory.ImportedFrom2P3 = importedFrom2P3;
            }
        }

        #endregion

        #region Demands
        /// <summary>
        /// Like Profiles, this is a nested object with no setter logic. Its tap values reach memory
        /// only through ConfigurationModelToUserMemory, where each one is cast to float.
        /// </summary>
        [XmlElement(ElementName = "demands")]
        [SecuredValue]
        public DemandsModel Demands { get; set; }

        private string _airflowMaxDemand;
        [XmlElement(ElementName = "AirflowDemandMax")]
        [SecuredValue]
        public string AirflowMaxDemand
        {
            get => _airflowMaxDemand;
            set
            {
                _airflowMaxDemand = value;
                short airflowMaxDemand;
                if (short.TryParse(value, out airflowMaxDemand) && UserMemory != null) UserMemory.AirflowDemandMax = airflowMaxDemand;
            }
        }

        private string _serializedDemandUnits;
        [XmlElement(ElementName = "DemandUnits")]
        [SecuredValue]
        public string SerializedDemandUnits
        {
            get => _serializedDemandUnits;
            set
            {
                _serializedDemandUnits = value;
                UnitsType unit;
                // Case-sensitive parse into UnitsType. As with every Enum.TryParse here, an
                // integer string also succeeds even if it matches no defined member.
                if (Enum.TryParse(value, false, out unit) && UserMemory != null) UserMemory.DemandUnits = unit;
            }
        }

        private string _serializedDemandFloor;
        [XmlElement(ElementName = "DemandFloor")]
        [SecuredValue]
        public string SerializedDemandFloor
        {
            get => _serializedDemandFloor;
            set
            {
                _serializedDemandFloor = value;
                short floor;
                // The parse accepts any short, such as 300 or -5. This setter does no narrowing of
                // its own before handing the value to DemandFloorInByte.
                if (short.TryParse(value, out floor) && UserMemory != null) UserMemory.DemandFloorInByte = floor;
            }
        }

        #endregion

        #region Profile

        private string _serializedLineG;
        [XmlElement(ElementName = "LineG")]
        [SecuredValue]
        public string SerializedLineG
        {
            get => _serializedLineG;
            set
            {
                _serializedLineG = value;
                LineMasterMode lineG;
                // LineG and LineO below both parse case-sensitively, into LineMasterMode and
                // FunctionMode respectively.
                if (Enum.TryParse(value, false, out lineG) && UserMemory != null) UserMemory.LineG = lineG;
            }
        }

        private string _serializedLineO;
        [XmlElement(ElementName = "LineO")]
        [SecuredValue]
        public string SerializedLineO
        {
            get => _serializedLineO;
            set
            {
                _serializedLineO = value;
                FunctionMode lineO;
                if (Enum.TryParse(value, false, out lineO) && UserMemory != null) UserMemory.LineO = lineO;
            }
        }

        /// <summary>
        /// The property name starts with a lowercase letter, unlike its neighbours. The XML element
        /// name is fixed at ForcedEM by ElementName, so renaming the property would change only the
        /// code that refers to it.
        /// </summary>
        private string _serializedForcedEM;
        [XmlElement(ElementName = "ForcedEM")]
        [SecuredValue]
        public string serializedForcedEM
        {
            get => _serializedForcedEM;
            set
            {
                _serializedForcedEM = value;
                bool forcedEM;
                if (bool.TryParse(value, out forcedEM) && UserMemory != null) UserMemory.ForcedEMMode = forcedEM;
            }
        }

        private string _serializedAltKMultipliers;
        [XmlElement(ElementName = "AltKMultipliers")]
        [SecuredValue]
        public string SerializedAltKMultipliers
        {
            get => _serializedAltKMultipliers;
            set
            {
                _serializedAltKMultipliers = value;
                bool altKMultipliers;
                if (bool.TryParse(value, out altKMultipliers) && UserMemory != null) UserMemory.AltKMultipliers = altKMultipliers;
            }
        }

        private string _serializedVspdSlewRateOn;
        [XmlElement(ElementName = "VSpdSlewRate")]
        [SecuredValue]
        public string SerializedVspdSlewRateOn
        {
            get => _serializedVspdSlewRateOn;
            set
            {
                _serializedVspdSlewRateOn = value;
                bool slewRate;
                // The VSpdSlewRate element feeds the VSpdSlewRateOn flag, under the same bool
                // parsing rule as the other flags.
                if (bool.TryParse(value, out slewRate) && UserMemory != null) UserMemory.VSpdSlewRateOn = slewRate;
            }
        }

        private string _serializedVspdAlternateW;
        [XmlElement(ElementName = "VSpdAlternateW")]
        [SecuredValue]
        public string SerializedVspdAlternateW
        {
            get => _serializedVspdAlternateW;
            set
            {
                _serializedVspdAlternateW = value;
                AlternateWMode altW;
                // Case-sensitive parse into AlternateWMode.
                if (Enum.TryParse(value, false, out altW) && UserMemory != null) UserMemory.VSpdAlternateW = altW;
            }
        }

        private string _serializedHPAuxHeat;
        [XmlElement(ElementName = "HPAuxHeat")]
        [SecuredValue]
        public string SerializedHPAuxHeat
        {
            get => _serializedHPAuxHeat;
            set
            {
                _serializedHPAuxHeat = value;
                bool auxHeat;
                if (bool.TryParse(value, out auxHeat) && UserMemory != null) UserMemory.HeatPumpAuxiliaryHeat = auxHeat;
            }
        }

        private string _serializedVspdInstantOff;
        [XmlElement(ElementName = "VSpdInstantOff")]
        [SecuredValue]
        public string SerializedvspdInstantOff
        {
            get => _serializedVspdInstantOff;
            set
            {
                _serializedVspdInstantOff = value;
                bool instantOff;
                if (bool.TryParse(value, out instantOff) && UserMemory != null) UserMemory.VSpdInstantOff = instantOff;
            }
        }

        private string _serializedFieldSelectTaps;
        [XmlElement(ElementName = "field_select_taps")]
        [SecuredValue]
        public string SerializedFieldSelectTaps
        {
            get => _serializedFieldSelectTaps;
            set
            {
                _serializedFieldSelectTaps = value;
                FieldSelectTap fieldSelectTaps;
                // Case-sensitive parse into FieldSelectTap. The element name uses underscores and
                // lowercase, unlike most elements in this class, and it must match the XML
                // exactly.
                if (Enum.TryParse(value, false, out fieldSelectTaps) && UserMemory != null) UserMemory.FieldSelectTaps = fieldSelectTaps;
            }
        }




        #region Airflow Calculation
        /// <summary>
        /// The double parse only decides whether any write happens; the flag itself comes from
        /// comparing the raw text with "2". For example, "2" sets UseCCFM2 to true. "1", "2.0" and
        /// " 2" all parse, but none equals "2", so each sets it to false. "two" fails the parse and
        /// leaves the flag unchanged.
        /// </summary>
        private string _serializedCFM_Algo_Ver;
        [XmlElement(ElementName = "CFM_Algo_Ver")]
        [SecuredValue]
        public string SerializedCFM_Algo_Ver
        {
            get => _serializedCFM_Algo_Ver;
            set
            {
                _serializedCFM_Algo_Ver = value;
                double cfmVersion;
                if (UserMemory != null && double.TryParse(value, out cfmVersion)) UserMemory.UseCCFM2 = value == "2";
            }
        }

        private string _serializedA1;
        [XmlElement(ElementName = "A1")]
        [SecuredValue]
        public string SerializedA1
        {
            get => _serializedA1;
            set
            {
                _serializedA1 = value;
                double cA;
                // A1 to A4 write ConstantLetter B to E, one letter ahead of their own number. All
                // four pass false as the last argument. The double parse uses the current culture,
                // so the decimal separator in the file must match it.
                if (double.TryParse(value, out cA)) UserMemory?.DemandConstantAirflow(ConstantLetter.B, cA, false);
            }
        }

        private string _serializedA2;
        [XmlElement(ElementName = "A2")]
        [SecuredValue]
        public string SerializedA2
        {
            get => _serializedA2;
            set
            {
                _serializedA2 = value;
                double cA;
                if (double.TryParse(value, out cA)) UserMemory?.DemandConstantAirflow(ConstantLetter.C, cA, false);
            }
        }

        private string _serializedA3;
        [XmlElement(ElementName = "A3")]
        [SecuredValue]
        public string SerializedA3
        {
            get => _serializedA3;
            set
            {
                _serializedA3 = value;
                double cA;
                if (double.TryParse(value, out cA)) UserMemory?.DemandConstantAirflow(ConstantLetter.D, cA, false);
            }
        }

        private string _serializedA4;
        [XmlElement(ElementName = "A4")]
        [SecuredValue]
        public string SerializedA4
        {
            get => _serializedA4;
            set
            {
                _serializedA4 = value;
                double cA;
                if (double.TryParse(value, out cA)) UserMemory?.DemandConstantAirflow(ConstantLetter.E, cA, false);
            }
        }

        private string _serializedK0;
        [XmlElement(ElementName = "K0")]
        [SecuredValue]
        public string SerializedK0
        {
            get => _serializedK0;
            set
            {
                _serializedK0 = value;
                double cA;
                // K0 to K6 map to letters A to G in order through SetAirflowConstant_CCFM2. That
                // call takes the value first and the letter second, the reverse of
                // DemandConstantAirflow. A K element missing from the file runs no setter, so its
                // constant keeps whatever the image already held.
                if (UserMemory != null && double.TryParse(value, out cA)) UserMemory.SetAirflowConstant_CCFM2(cA, ConstantLetter.A);
            }
        }

        private string _serializedK1;
        [XmlElement(ElementName = "K1")]
        [SecuredValue]
        public string SerializedK1
        {
            get => _serializedK1;
            set
            {
                _serializedK1 = value;
                double cA;
                if (UserMemory != null && double.TryParse(value, out cA)) UserMemory.SetAirflowConstant_CCFM2(cA, ConstantLetter.B);
            }
        }

        private string _serializedK2;
        [XmlElement(ElementName = "K2")]
        [SecuredValue]
        public string SerializedK2
        {
            get => _serializedK2;
            set
            {
                _serializedK2 = value;
                double cA;
                if (UserMemory != null && double.TryParse(value, out cA)) UserMemory.SetAirflowConstant_CCFM2(cA, ConstantLetter.C);
            }
        }

        private string _serializedK3;
        [XmlElement(ElementName = "K3")]
        [SecuredValue]
        public string SerializedK3
        {
            get => _serializedK3;
            set
            {
                _serializedK3 = value;
                double cA;
                if (UserMemory != null && double.TryParse(value, out cA)) UserMemory.SetAirflowConstant_CCFM2(cA, ConstantLetter.D);
            }
        }

        private string _serializedK4;
        [XmlElement(ElementName = "K4")]
        [SecuredValue]
        public string SerializedK4
        {
            get => _serializedK4;
            set
            {
                _serializedK4 = value;
                double cA;
                if (UserMemory != null && double.TryParse(value, out cA)) UserMemory.SetAirflowConstant_CCFM2(cA, ConstantLetter.E);
            }
        }

        private string _serializedK5;
        [XmlElement(ElementName = "K5")]
        [SecuredValue]
        public string SerializedK5
        {
            get => _serializedK5;
            set
            {
                _serializedK5 = value;
                double cA;
                if (UserMemory != null && double.TryParse(value, out cA)) UserMemory.SetAirflowConstant_CCFM2(cA, ConstantLetter.F);
            }
        }

        private string _serializedK6;
        [XmlElement(ElementName = "K6")]
        [SecuredValue]
        public string SerializedK6
        {
            get => _serializedK6;
            set
            {
                _serializedK6 = value;
                double cA;
                if (UserMemory != null && double.TryParse(value, out cA)) UserMemory.SetAirflowConstant_CCFM2(cA, ConstantLetter.G);
            }
        }

        private string _serializedOriginalA1;
        [XmlElement(ElementName = "OrigA1")]
        [SecuredValue]
        public string SerializedOriginalA1
        {
            get => _serializedOriginalA1;
            set
            {
                _serializedOriginalA1 = value;
                double cA;
                // OrigA1 to OrigA4 follow the same B to E letter mapping as A1 to A4, but they go
                // through OriginalAirflowConstant, which takes no trailing flag.
                if (double.TryParse(value, out cA)) UserMemory?.OriginalAirflowConstant(ConstantLetter.B, cA);
            }
        }

        private string _serializedOriginalA2;
        [XmlElement(ElementName = "OrigA2")]
        [SecuredValue]
        public string SerializedOriginalA2
        {
            get => _serializedOriginalA2;
            set
            {
                _serializedOriginalA2 = value;
                double cA;
                if (double.TryParse(value, out cA)) UserMemory?.OriginalAirflowConstant(ConstantLetter.C, cA);
            }
        }

        private string _serializedOriginalA3;
        [XmlElement(ElementName = "OrigA3")]
        [SecuredValue]
        public string SerializedOriginalA3
        {
            get => _serializedOriginalA3;
            set
            {
                _serializedOriginalA3 = value;
                double cA;
                if (double.TryParse(value, out cA)) UserMemory?.OriginalAirflowConstant(ConstantLetter.D, cA);
            }
        }

        private string _serializedOriginalA4;
        [XmlElement(ElementName = "OrigA4")]
        [SecuredValue]
        public string SerializedOriginalA4
        {
            get => _serializedOriginalA4;
            set
            {
                _serializedOriginalA4 = value;
                double cA;
                if (double.TryParse(value, out cA)) UserMemory?.OriginalAirflowConstant(ConstantLetter.E, cA);
            }
        }

        private string _serializedKi;
        [XmlElement(ElementName = "Ki")]
        [SecuredValue]
        public string SerializedKi
        {
            get => _serializedKi;
            set
            {
                _serializedKi = value;
                short iConstant;
                // Ki, Kp and Kd each parse as a short and go to FeedbackConstant with letters I, P
                // and D. Fractional text such as "0.5" fails the parse and leaves that constant
                // unchanged.
                if (short.TryParse(value, out iConstant)) UserMemory?.FeedbackConstant(FeedbackConstantLetter.I, iConstant);
            }
        }

        private string _serializedKp;
        [XmlElement(ElementName = "Kp")]
        [SecuredValue]
        public string SerializedKp
        {
            get => _serializedKp;
            set
            {
                _serializedKp = value;
                short pConstant;
                if (short.TryParse(value, out pConstant)) UserMemory?.FeedbackConstant(FeedbackConstantLetter.P, pConstant);
            }
        }

        private string _serializedKd;
        [XmlElement(ElementName = "Kd")]
        [SecuredValue]
        public string SerializedKd
        {
            get => _serializedKd;
            set
            {
                _serializedKd = value;
                short dConstant;
                if (short.TryParse(value, out dConstant)) UserMemory?.FeedbackConstant(FeedbackConstantLetter.D, dConstant);
            }
        }
        #endregion

        private string _hiLimitSpeed;
        [XmlElement(ElementName = "HiLimitSpeed")]
        [SecuredValue]
        public string HiLimitSpeed
        {
            get => _hiLimitSpeed;
            set
            {
                _hiLimitSpeed = value;
                short multHiLimitSpeed;
                // As with MultAuxOutBlink and the A constants, false is passed as the trailing
                // argument.
                if (short.TryParse(value, out multHiLimitSpeed)) UserMemory?.MultHiLimitSpeed(multHiLimitSpeed, false);
            }
        }

        private string _hiLimitRate;
        [XmlElement(ElementName = "HiLimitRate")]
        [SecuredValue]
        public string HiLimitRate
        {
            get => _hiLimitRate;
            set
            {
                _hiLimitRate = value;
                short hiLimiRate;
                // A plain property write, unlike HiLimitSpeed just above, which goes through a
                // method call.
                if (short.TryParse(value, out hiLimiRate) && UserMemory != null) UserMemory.MultHiLimitRate = hiLimiRate;
            }
        }

        private string _hiLimitOsc;
        [XmlElement(ElementName = "HiLimitOsc")]
        [SecuredValue]
        public string HiLimitOsc
        {
            get => _hiLimitOsc;
            set
            {
                _hiLimitOsc = value;
                bool hiLimitOsc;
                // bool parse, so "True" or "true" sets MultHiLimitOsc; any other text leaves it
                // unchanged.
                if (bool.TryParse(value, out hiLimitOsc)) UserMemory.MultHiLimitOsc = hiLimitOsc;
            }
        }

        private string _auxOutLowSpd;
        [XmlElement(ElementName = "AuxOutLoSpeed")]
        [SecuredValue]
        public string AuxOutLowSpd
        {
            get => _auxOutLowSpd;
            set
            {
                _auxOutLowSpd = value;
                short percent;
                // Parsed as a whole-number short before being written to MultAuxOutLoSpeed. Text
                // such as "12.5" fails and writes nothing.
                if (short.TryParse(value, out percent)) UserMemory.MultAuxOutLoSpeed = percent;
            }
        }

        private string _auxOutBlink;
        [XmlElement(ElementName = "AuxOutBlink")]
        [SecuredValue]
        public string AuxOutBlink
        {
            get => _auxOutBlink;
            set
            {
                _auxOutBlink = value;
                double hertz;
                // Written as soon as the text parses. ConfigurationModelToUserMemory later writes
                // the same stored text again, and both skip text that is not a
                // number.
                if (double.TryParse(value, out hertz)) UserMemory?.MultAuxOutBlink(hertz, false);
            }
        }



        private string _serializedMultKFan;
        [XmlElement(ElementName = "Mult_K_Fan")]
        [SecuredValue]
        public string SerializedMultKFan
        {
            get => _serializedMultKFan;
            set
            {
                _serializedMultKFan = value;
                float multiplier;
                // The six K multipliers parse as float, not double, so "1.1" becomes the nearest
                // float before MultK receives it. Each call passes false as its last argument.
                if (float.TryParse(value, out multiplier)) UserMemory?.MultK(MultiplierKFactor.KFan, multiplier, false);
            }
        }

        private string _serializedMultKDeHum;
        [XmlElement(ElementName = "Mult_K_DeHum")]
        [SecuredValue]
        public string SerializedMultKDeHum
        {
            get => _serializedMultKDeHum;
            set
            {
                _serializedMultKDeHum = value;
                float multiplier;
                if (float.TryParse(value, out multiplier)) UserMemory?.MultK(MultiplierKFactor.KDeHum, multiplier, false);
            }
        }

        private string _serializedMultK2SpdHi;
        [XmlElement(ElementName = "Mult_K_2SpeedHi")]
        [SecuredValue]
        public string SerializedMultK2SpdHi
        {
            get => _serializedMultK2SpdHi;
            set
            {
                _serializedMultK2SpdHi = value;
                float multiplier;
                if (float.TryParse(value, out multiplier)) UserMemory?.MultK(MultiplierKFactor.K2SpdHi, multiplier, false);
            }
        }

        private string _serializedMultK2SpdLo;
        [XmlElement(ElementName = "Mult_K_2SpeedLo")]
        [SecuredValue]
        public string SerializedMultK2SpdLo
        {
            get => _serializedMultK2SpdLo;
            set
            {
                _serializedMultK2SpdLo = value;
                float multiplier;
                if (float.TryParse(value, out multiplier)) UserMemory?.MultK(MultiplierKFactor.K2SpdLo, multiplier, false);
            }
        }

        private string _serializedMultKComb;
        [XmlElement(ElementName = "Mult_K_Comb")]
        [SecuredValue]
        public string SerializedMultKComb
        {
            get => _serializedMultKComb;
            set
            {
                _serializedMultKComb = value;
                float multiplier;
                if (float.TryParse(value, out multiplier)) UserMemory?.MultK(MultiplierKFactor.KComb, multiplier, false);
            }
        }

        private string _serializedMultKEmergency;
        [XmlElement(ElementName = "Mult_K_Emergency")]
        [SecuredValue]
        public string SerializedMultKEmergency
        {
            get => _serializedMultKEmergency;
            set
            {
                _serializedMultKEmergency = value;
                float multiplier;
                if (float.TryParse(value, out multiplier)) UserMemory?.MultK(MultiplierKFactor.KEmergency, multiplier, false);
            }
        }

        private string _serializedMultKZoneCool;
        [XmlElement(ElementName = "Mult_K_Zone_Cool")]
        [SecuredValue]
        public string SerializedMultKZoneCool
        {
            get => _serializedMultKZoneCool;
            set
            {
                _serializedMultKZoneCool = value;
                short multiplier;
                // Zone multipliers parse as short, unlike the float K multipliers above. "2" is
                // written for the zone named by the MultiplierKZone member, while "1.5" fails and
                // leaves that zone unchanged.
                if (short.TryParse(value, out multiplier)) UserMemory?.MultKZone(MultiplierKZone.CZn, multiplier);
            }
        }

        private string _serializedMultKZoneHeat;
        [XmlElement(ElementName = "Mult_K_Zone_Heat")]
        [SecuredValue]
        public string SerializedMultKZoneHeat
        {
            get => _serializedMultKZoneHeat;
            set
            {
                _serializedMultKZoneHeat = value;
                short multiplier;
                if (short.TryParse(value, out multiplier)) UserMemory?.MultKZone(MultiplierKZone.HZn, multiplier);
            }
        }

        private string _serializedMultKZoneHeatPump;
        [XmlElement(ElementName = "Mult_K_Zone_HeatPump")]
        [SecuredValue]
        public string SerializedMultKZoneHeatPump
        {
            get => _serializedMultKZoneHeatPump;
            set
            {
                _serializedMultKZoneHeatPump = value;
                short multiplier;
                if (short.TryParse(value, out multiplier)) UserMemory?.MultKZone(MultiplierKZone.HPZn, multiplier);
            }
        }

        private string _serializedMultKZoneEmergency;
        [XmlElement(ElementName = "Mult_K_Zone_Emergency")]
        [SecuredValue]
        public string SerializedMultKZoneEmergency
        {
            get => _serializedMultKZoneEmergency;
            set
            {
                _serializedMultKZoneEmergency = value;
                short multiplier;
                if (short.TryParse(value, out multiplier)) UserMemory?.MultKZone(MultiplierKZone.EZn, multiplier);
            }
        }



        private string _serializedAdjFctrVSpdHi;
        [XmlElement(ElementName = "AdjFctr_VSpd_Hi")]
        [SecuredValue]
        public string SerializedAdjFctrVSpdHi
        {
            get => _serializedAdjFctrVSpdHi;
            set
            {
                _serializedAdjFctrVSpdHi = value;
                byte percent;
                // Adjustment factors parse as byte, so only 0 to 255 is accepted. For example,
                // "100" is written, while "256" or "-1" fails and leaves that factor unchanged.
                // The ten elements cover five DemandAdjustFactor groups, each with a High and a
                // Low level.
                if (byte.TryParse(value, out percent)) UserMemory?.AdjFactor(DemandAdjustFactor.VSpeed, DemandLevel.High, percent);
            }
        }

        private string _serializedAdjFctrVSpdLo;
        [XmlElement(ElementName = "AdjFctr_VSpd_Lo")]
        [SecuredValue]
        public string SerializedAdjFctrVSpdLo
        {
            get => _serializedAdjFctrVSpdLo;
            set
            {
                _serializedAdjFctrVSpdLo = value;
                byte percent;
                if (byte.TryParse(value, out percent)) UserMemory?.AdjFactor(DemandAdjustFactor.VSpeed, DemandLevel.Low, percent);
            }
        }

        private string _serializedAdjFctrFanHi;
        [XmlElement(ElementName = "AdjFctr_Fan_Hi")]
        [SecuredValue]
        public string SerializedAdjFctrFanHi
        {
            get => _serializedAdjFctrFanHi;
            set
            {
                _serializedAdjFctrFanHi = value;
                byte percent;
                if (byte.TryParse(value, out percent)) UserMemory?.AdjFactor(DemandAdjustFactor.Fan, DemandLevel.High, percent);
            }
        }

        private string _serializedAdjFctrFanLo;
        [XmlElement(ElementName = "AdjFctr_Fan_Lo")]
        [SecuredValue]
        public string SerializedAdjFctrFanLo
        {
            get => _serializedAdjFctrFanLo;
            set
            {
                _serializedAdjFctrFanLo = value;
                byte percent;
                if (byte.TryParse(value, out percent)) UserMemory?.AdjFactor(DemandAdjustFactor.Fan, DemandLevel.Low, percent);
            }
        }

        private string _serializedAdjFctrHumNormHi;
        [XmlElement(ElementName = "AdjFctr_HumNorm_Hi")]
        [SecuredValue]
        public string SerializedAdjFctrHumNormHi
        {
            get => _serializedAdjFctrHumNormHi;
            set
            {
                _serializedAdjFctrHumNormHi = value;
                byte percent;
                if (byte.TryParse(value, out percent)) UserMemory?.AdjFactor(DemandAdjustFactor.Hum_Norm, DemandLevel.High, percent);
            }
        }

        private string _serializedAdjFctrHumNormLo;
        [XmlElement(ElementName = "AdjFctr_HumNorm_Lo")]
        [SecuredValue]
        public string SerializedAdjFctrHumNormLo
        {
            get => _serializedAdjFctrHumNormLo;
            set
            {
                _serializedAdjFctrHumNormLo = value;
                byte percent;
                if (byte.TryParse(value, out percent)) UserMemory?.AdjFactor(DemandAdjustFactor.Hum_Norm, DemandLevel.Low, percent);
            }
        }

        private string _serializedAdjFctrHumHiHi;
        [XmlElement(ElementName = "AdjFctr_HumHi_Hi")]
        [SecuredValue]
        public string SerializedAdjFctrHumHiHi
        {
            get => _serializedAdjFctrHumHiHi;
            set
            {
                _serializedAdjFctrHumHiHi = value;
                byte percent;
                if (byte.TryParse(value, out percent)) UserMemory?.AdjFactor(DemandAdjustFactor.Hum_High_Hum, DemandLevel.High, percent);
            }
        }

        private string _serializedAdjFctrHumHiLo;
        [XmlElement(ElementName = "AdjFctr_HumHi_Lo")]
        [SecuredValue]
        public string SerializedAdjFctrHumHiLo
        {
            get => _serializedAdjFctrHumHiLo;
            set
            {
                _serializedAdjFctrHumHiLo = value;
                byte percent;
                if (byte.TryParse(value, out percent)) UserMemory?.AdjFactor(DemandAdjustFactor.Hum_High_Hum, DemandLevel.Low, percent);
            }
        }

        private string _serializedAdjFctrHPumpHi;
        [XmlElement(ElementName = "AdjFctr_HPmp_Hi")]
        [SecuredValue]
        public string SerializedAdjFctrHPumpHi
        {
            get => _serializedAdjFctrHPumpHi;
            set
            {
                _serializedAdjFctrHPumpHi = value;
                byte percent;
                if (byte.TryParse(value, out percent)) UserMemory?.AdjFactor(DemandAdjustFactor.Hpump, DemandLevel.High, percent);
            }
        }

        private string _serializedAdjFctrHPumpLo;
        [XmlElement(ElementName = "AdjFctr_HPmp_Lo")]
        [SecuredValue]
        public string SerializedAdjFctrHPumpLo
        {
            get => _serializedAdjFctrHPumpLo;
            set
            {
                _serializedAdjFctrHPumpLo = value;
                byte percent;
                if (byte.TryParse(value, out percent)) UserMemory?.AdjFactor(DemandAdjustFactor.Hpump, DemandLevel.Low, percent);
            }
        }

        private string _serializedAdjFctrBackHi;
        [XmlElement(ElementName = "AdjFctr_Back_Hi")]
        [SecuredValue]
        public string SerializedAdjFctrBackHi
        {
            get => _serializedAdjFctrBackHi;
            set
            {
                _serializedAdjFctrBackHi = value;
                byte percent;
                if (byte.TryParse(value, out percent)) UserMemory?.AdjFactor(DemandAdjustFactor.Back, DemandLevel.High, percent);
            }
        }

        private string _serializedAdjFctrBackLo;
        [XmlElement(ElementName = "AdjFctr_Back_Lo")]
        [SecuredValue]
        public string SerializedAdjFctrBackLo
        {
            get => _serializedAdjFctrBackLo;
            set
            {
                _serializedAdjFctrBackLo = value;
                byte percent;
                // Completes the Back pair, so every factor group has both its High and its Low
                // level.
                if (byte.TryParse(value, out percent)) UserMemory?.AdjFactor(DemandAdjustFactor.Back, DemandLevel.Low, percent);

            }
        }

        private string _serializedPwmSignalRange;
        [XmlElement(ElementName = "PWMSignalRange")]
        [SecuredValue]
        public string SerializedPwmSignalRange
        {
            get => _serializedPwmSignalRange;
            set
            {
                _serializedPwmSignalRange = value;
                // Only "low" or "high", in any casing, changes the range. Any other text,
                // including " low" with a leading space, is stored but writes nothing. The two
                // tests are separate ifs, and a given value can match at most one of them.
                if (string.Equals(value, "low", StringComparison.InvariantCultureIgnoreCase) && UserMemory != null)
                    UserMemory.PWMFrequencyRange = PWMFrequencyRange.PwmLow;
                if (string.Equals(value, "high", StringComparison.InvariantCultureIgnoreCase) && UserMemory != null)
                    UserMemory.PWMFrequencyRange = PWMFrequencyRange.PwmHigh;
            }
        }



        private string _serializedOnDemandInterpolation;
        [XmlElement(ElementName = "OnDemandInterpolation")]
        [SecuredValue]
        public string SerializedOnDemandInterpolation
        {
            get => _serializedOnDemandInterpolation;
            set
            {
                _serializedOnDemandInterpolation = value;
                bool onDemandInterpolation;
                // Same bool rule as the other flags: only "true" or "false", in any casing, sets
                // OnDemandInterpolation.
                if (bool.TryParse(value, out onDemandInterpolation) && UserMemory != null) UserMemory.OnDemandInterpolation = onDemandInterpolation;
            }
        }


        #endregion
        #endregion

        #endregion

    }
}
