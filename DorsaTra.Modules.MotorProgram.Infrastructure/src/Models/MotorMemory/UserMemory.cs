/*
 * Holds a controller's user memory as a byte image and lets callers read and write its parameters
 * by name, with Map translating each name to an offset and type. Every typed write ends in
 * UpdateByteValueAt, which replaces the GUID stored inside the image whenever
 * GuidAutoUpdateAllowed is on. For that reason bulk loads, checksum stores and the GUID setter
 * switch the flag off and then restore it. Higher-level properties decode bit fields of flag bytes
 * into voltage, horsepower, input and regulation modes, rotation and delays, and encode them back
 * the same way. Checksums are sums modulo 255 over map-defined sections, compared against stored
 * words. The image can be saved to or loaded from S-record text files.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory
{


    /// <summary>
    /// Map must be assigned before any by-name access, because every name lookup goes through
    /// Map.OffsetOfParameter. Unknown names give offset -1. By-name reads then return 0 (or '\0'
    /// for ASCII). Word, long word and ASCII writes do nothing, but by-name byte writes index M_VEE
    /// at -1 and throw IndexOutOfRangeException.
    /// </summary>
    public abstract class UserMemory
    {
        private const string TQ_FORMAT = "0.00";
        private const string PCT_FORMAT = "0.00";
        #region Fields
        /// <summary>
        /// M_VEE below is allocated as SZ_EE - 1 bytes, so valid offsets run from 0 to 2046.
        /// </summary>
        const int SZ_EE = 2048; //!< 2047 only usernbr locs 0, and 2-0xFFE are loaded 
        protected LabelInfo m_labelInfo;
        protected const float AF_FACTOR_CUBIC_METER_PER_HOUR = 1.699f;
        protected const float AF_FACTOR_NEWTON_METERS = 11.801f;
        /// <summary>
        /// The whole memory image, addressed by offset. The typed accessors, the hex loader and the
        /// hex saver all use it, while the UpdateVEE array copies write it directly without going
        /// through UpdateByteValueAt.
        /// </summary>
        protected byte[] M_VEE = new byte[SZ_EE - 1];
        private Utilities.IntegrityVerification.IIntegrityVerification _integrityVerification;
        /// <summary>
        /// Set through the SecondaryUserMemory property, whose setter treats the assignment as a
        /// change to the image.
        /// </summary>
        private SecondaryUserMemory _secondaryUserMemory;

        /// <summary>
        /// Holds the map of memory, and data type used to initialize the memory, and parse data for the Motor Details Screen.
        /// </summary>
        public UserMemoryMap<MemoryMapDefinitionBase<MemoryMapDefinitionEntryBase, MemoryMapMetaDataBase>, MemoryMapDefinitionEntryBase, MemoryMapMetaDataBase> Map;

        /// <summary>
        /// Static, so once the Logger property resolves it, one logger instance is shared by every
        /// UserMemory.
        /// </summary>
        private static Utilities.Logging.Interfaces.IAppLogger _logger;
        private static string ModuleName = "User Memory";
        #endregion

        #region Real Properties
        /// <summary>
        /// Sets label info
        /// </summary>
        /// <returns name="LabelInfo"></returns>
        public LabelInfo Label
        {
            get
            {
                // The back-reference is set on every read as well as on assignment, so the
                // returned label always points at this instance.
                m_labelInfo.userMemory = this;
                return m_labelInfo;
            }
            set
            {
                m_labelInfo = value;
                m_labelInfo.userMemory = this;
            }
        }

        /// <summary>
        /// Model-specific members: each concrete layout supplies its own offsets, byte counts,
        /// speed scaling, tap handling and checksum policy.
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
        public abstract string RptHorsepower { get; }
        public virtual short SpeedInByte(int speedInRPM) => 0;
        public virtual short SpeedInByte(int speedInRPM, short spdFactor) => 0;
        public virtual short TorqueAsByte(double torque) => 0;
        public virtual int SpeedInRPM(short speed) => 0;
        public virtual int SpeedInRPM(short speed, short spdFactor) => 0;
        public abstract short UserMemoryPassMarksBytesToReadWrite { get; }
        public abstract byte UserMemoryPassMarksStartingOffsetHigh { get; }
        public abstract OperatingMode OpMode { get; set; }
        public abstract byte UserMemoryStartingOffsetLow { get; }
        public abstract byte UserMemoryStartingOffsetHigh { get; }
        public virtual TapState TapActive(MotorTap tapNo, int numTaps = 0) => default(TapState);
        public abstract OutputMode OutputState { get; set; }
        public virtual int SpeedInRpm(int speed) => 0;
        public virtual bool LowSpeedLimitFlag() => false;
        public virtual void LowSpeedLimitFlag(bool value) { }
        public virtual SlewRate SlewOff(MotorTap tapNo) => default(SlewRate);
        public virtual void SlewOff(MotorTap tapNo, SlewRate value) { }
        public virtual SlewRate SlewOn(MotorTap tapNo) => default(SlewRate);
        public virtual void SlewOn(MotorTap tapNo, SlewRate value) { }
        public abstract void Demand(MotorTap tapNo, double value);
        public abstract bool Checksums_OK();
        /// <summary>
        /// UpdateUserMemoryByOverrides calls this after copying values, so the stored checksum
        /// words match the new contents.
        /// </summary>
        public abstract void RecalculateStoredChecksums();

        /// <summary>
        /// Defaults to the text form of the voltage bits; a model can show a different string
        /// without changing what is stored.
        /// </summary>
        public virtual string DisplayExpectedVoltage { get { return this.ProgramExpectedVoltage; } }

        protected UserMemory() { }

        /// <summary>
        /// This and the following virtual members return neutral values (zero, false or empty text)
        /// and ignore writes; models that support the feature override them.
        /// </summary>
        public virtual double GetFullOutputTorque()
        {
            return 0.0;
        }

        public virtual short GetFullOutput()
        {
            return 0;
        }

        public virtual short GetFullOutputAirflow()
        {
            return 0;
        }

        protected virtual short GetAirflowDemandMax()
        {
            return 0;
        }

        public virtual short GetMinSpeed()
        {
            return 0;
        }

        public virtual bool OnDemandInterpolation
        {
            get { return false; }
            set { }
        }

        public virtual string GetMotorInfo()
        {
            return string.Empty;
        }

        public virtual int DelaySecondsToSetting(short seconds)
        {
            return 0;
        }

        public virtual int OnDelaySecondsToSetting(short seconds)
        {
            return 0;
        }

        public virtual int SlewRateSecondsToSetting(short seconds)
        {
            return 0;
        }

        public virtual string ProgramExpectedVoltage
        {
            get
            {
                // The top three bits of _nvMflg0 select the voltage. After the shift, 0 is 230V, 2
                // is 115V, 4 is 277V and 6 is 460V. Odd results such as 1 or 7 give "???".
                switch (this.GetByteValueAt("_nvMflg0") >> 5)
                {
                    case 0:
                        return "230V";
                    case 2:
                        return "115V";
                    case 4:
                        return "277V";
                    case 6:
                        return "460V";
                    default:
                        return "???";
                }

            }
            set
            {
                // Matching looks at the leading characters, so "115v" and "115V" both land here.
                // Every branch keeps the low five bits (& 31) and replaces only the top three.
                if (value.StartsWith("1"))
                {
                    // 64 puts 010 into the top bits, which the getter shifts down to 2, so it
                    // reads back as "115V".
                    UpdateByteValueAt("_nvMflg0", Convert.ToByte((GetByteValueAt("_nvMflg0") & 31) | 64));
                }
                else if (value.StartsWith("2") && !value.Contains("277"))
                {
                    // "230" clears the top bits to 000, which the getter reads as "230V". The
                    // earlier test excludes "277" because that text also starts with "2".
                    UpdateByteValueAt("_nvMflg0", Convert.ToByte(GetByteValueAt("_nvMflg0") & 31));

                }
                else if (value.Contains("277"))
                {
                    // 128 puts 100 into the top bits, which the getter shifts down to 4, so it
                    // reads back as "277V".
                    UpdateByteValueAt("_nvMflg0", Convert.ToByte((GetByteValueAt("_nvMflg0") & 31) | 128));
                }
                else if (value.StartsWith("4"))
                {
                    // On controller revision 20 with _nvMPT at 0 or 13, 460V is stored as zero
                    // voltage bits. MotorVoltage reads those zero bits as V460 for that revision,
                    // while this property's getter shows them as "230V".
                    if (this.ContRev() == 20)
                    {
                        if (Convert.ToBoolean(this.GetByteValueAt("_nvMPT") == 0 || this.GetByteValueAt("_nvMPT") == 13))
                        {
                            UpdateByteValueAt("_nvMflg0", Convert.ToByte(GetByteValueAt("_nvMflg0") & 31));
                            return;
                        }
                    }
                    // 192 puts 110 into the top bits, which the getter shifts down to 6, so it
                    // reads back as "460V".
                    UpdateByteValueAt("_nvMflg0", Convert.ToByte((GetByteValueAt("_nvMflg0") & 31) | 192));
                }
                else
                {
                    // Unrecognised text such as "???v" clears the voltage bits, the same as 230V.
                    UpdateByteValueAt("_nvMflg0", Convert.ToByte(GetByteValueAt("_nvMflg0") & 31));
                }
            }
        }



        /// <summary>
        ///     ManufacturedDate
        /// </summary>
        /// <returns>New Date</returns>
        public virtual string ControlManufacturedDate
        {
            get
            {
                // "N/A" is returned only when all three of the first date bytes are 0xFF.
                if (
                GetByteValueAt("_nvMfrDate0") == 255
                && GetByteValueAt("_nvMfrDate1") == 255
                &&
                        GetByteValueAt("_nvMfrDate2") == 255)
                    return "N/A";

                // Output order is byte 1, byte 2 and byte 0 separated by dashes, then bytes 3 and
                // 4 as a time, each as two digits. Byte 5 is appended as a third time field only
                // when it is not 0xFF.
                return GetByteValueAt("_nvMfrDate5") != 255
                        ? GetByteValueAt("_nvMfrDate1").ToString("00") + "-" + GetByteValueAt("_nvMfrDate2").ToString("00") + "-" +
                        GetByteValueAt("_nvMfrDate0").ToString("00") + " " + GetByteValueAt("_nvMfrDate3").ToString("00") + ":" +
                        GetByteValueAt("_nvMfrDate4").ToString("00") + ":" + GetByteValueAt("_nvMfrDate5").ToString("00")
                        : GetByteValueAt("_nvMfrDate1").ToString("00") + "-" + GetByteValueAt("_nvMfrDate2").ToString("00") + "-" +
                        GetByteValueAt("_nvMfrDate0").ToString("00") + " " + GetByteValueAt("_nvMfrDate3").ToString("00") + ":" +
                        GetByteValueAt("_nvMfrDate4").ToString("00");
            }
        }

        /// <summary>
        ///     Horsepower
        /// </summary>
        /// <returns>HorsePower</returns>
        public virtual HorsePower Horsepower
        {
            get
            {
                // Horsepower lives in the low five bits of _nvContType; the top three bits belong
                // to something else and are left alone.
                int mValue = GetByteValueAt("_nvContType") & 0x1F;

                // A five-bit value with no matching enum member reads as Unknown rather than as an
                // undefined cast.
                if (Enum.IsDefined(typeof(HorsePower), mValue))
                    return (HorsePower)mValue;

                return HorsePower.Unknown;
            }
            set
            {
                // & binds tighter than |, so the top three bits (0xE0) are kept and the enum value
                // is ORed in. The enum value must fit in five bits to leave those top bits
                // untouched.
                int mValue = GetByteValueAt("_nvContType") & 0xE0 | Convert.ToByte(value);
                UpdateByteValueAt("_nvContType", (byte)mValue);
            }
        }

        public virtual bool IsHorsepowerEquivalentTo(HorsePower hp)
        {
            return Horsepower == hp;
        }

        public virtual ControlVoltageLevel ProgramExpectedInputVoltage { get; set; }

        public virtual ControlVoltageLevel MotorInputsVoltage { get { return ControlVoltageLevel.Low; } }

        #region Preferences
        /// <summary>
        ///     Stores any preferences that the user may want in regard to how the user memory is handled by the system.
        /// </summary>
        public virtual bool AllowStoreOnDemand { get { return false; } }

        #endregion

        #region Field Properties

        public bool ParameterExist(string parameterName)
        {
            // Map.OffsetOfParameter returns -1 for names the loaded map does not define; every
            // by-name accessor relies on the same sentinel.
            return Map.OffsetOfParameter(parameterName) != -1;
        }


        public virtual void UpdateVEE(byte[] responseBuffer, short bytesToRead)
        {
            // Auto update is saved and turned off so that loading a memory read does not assign a
            // new GUID for every byte copied.
            var prevAutoUpdState = GuidAutoUpdateAllowed;
            var v = string.Empty;
            GuidAutoUpdateAllowed = false;

            // Copies into offsets 0 to bytesToRead - 1. The buffer must hold that many bytes, and
            // bytesToRead must not exceed the 2047-byte image.
            for (short i = 0; i < bytesToRead; i++)
                this.UpdateByteValueAt(i, responseBuffer[i]);

            // Writing the decoded voltage back through the setter rewrites the top bits of
            // _nvMflg0 in a fixed form. For example, on revision 20 with _nvMPT 0, zero bits
            // decode as V460 and are stored as zero again. With other _nvMPT values the same zero
            // bits become 0xC0. An Unknown pattern such as 0x20 is cleared to zero.
            switch (this.MotorVoltage)
            {
                case MotorVoltageType.V115:
                    this.ProgramExpectedVoltage = "115v";
                    break;
                case MotorVoltageType.V230:
                    this.ProgramExpectedVoltage = "230v";
                    break;
                case MotorVoltageType.V277:
                    this.ProgramExpectedVoltage = "277v";
                    break;
                case MotorVoltageType.V460:
                    this.ProgramExpectedVoltage = "460v";
                    break;
                case MotorVoltageType.Unknown:
                default:
                    this.ProgramExpectedVoltage = "???v";
                    break;
            }
            // MotorInputsVoltage returns Low unless a model overrides it.
            this.ProgramExpectedInputVoltage = this.MotorInputsVoltage;
            this.Firmware = v;
            // Restores the caller's setting rather than forcing it on, so a caller that had
            // disabled regeneration keeps it disabled.
            GuidAutoUpdateAllowed = prevAutoUpdState;
        }

        /// <summary>
        ///     All EEPROM locations except GUID
        /// </summary>
        /// <returns>Byte Array</returns>
        public IReadOnlyCollection<byte> VEE { get { return this.M_VEE; } }

        /// <summary>
        ///     Provides access to the secondary memory map data
        /// </summary>
        public SecondaryMemoryMap<SecondaryMemoryMapDefinitionBase<SecondaryMemoryMapDefinitionEntryBase, SecondaryMemoryMapMetaDataBase>, SecondaryMemoryMapDefinitionEntryBase, SecondaryMemoryMapMetaDataBase> SecondaryMemoryMap
        {
            // Null when no secondary memory has been assigned.
            get { return this.SecondaryUserMemory?.EEMap; }
        }

        /// <summary>
        ///     Holds secondaryUserMemory class instance
        /// </summary>
        public SecondaryUserMemory SecondaryUserMemory
        {
            get { return this._secondaryUserMemory; }
            protected set
            {
                // Assigning secondary memory is treated as an edit: with auto update on, the GUID
                // is replaced before the new instance is stored.
                if (this.GuidAutoUpdateAllowed)
                    this.GUID_EE = Guid.NewGuid();
                this._secondaryUserMemory = value;
            }
        }

        /// <summary>
        ///     Copies the data buffer into the VEE space at the destination offset.
        /// </summary>
        /// <param name="dataBuffer"></param>
        /// <param name="sourceOffset">The offset into <code>dataBuffer</code> to start writing from.</param>
        /// <param name="destinationOffset"></param>
        public virtual void UpdateVEE(byte[] dataBuffer, int sourceOffset, int destinationOffset)
        {
            // Only the destination end is checked, using the bytes after sourceOffset as the count.
            // The copy goes straight into M_VEE, so GUID_EE is never regenerated by it.
            if (destinationOffset + dataBuffer.Length - sourceOffset > this.M_VEE.Length)
                throw new ArgumentOutOfRangeException("Cannot write past end of M_VEE");

            Array.Copy(dataBuffer, sourceOffset, this.M_VEE, destinationOffset, dataBuffer.Length - sourceOffset);
        }

        public virtual void UpdateVEE(byte[] dataBuffer, int sourceOffset, int destinationOffset, int bytesToCopy)
        {
            // Example: copying 16 bytes to destination 2040 needs offsets up to 2055, past the
            // 2047-byte image, so it throws before anything is written.
            if (destinationOffset + bytesToCopy > this.M_VEE.Length)
                throw new ArgumentOutOfRangeException("Cannot write past end of M_VEE");

            Array.Copy(dataBuffer, sourceOffset, this.M_VEE, destinationOffset, bytesToCopy);
        }

        /// <summary>
        ///     Control Power Source
        /// </summary>
        /// <returns>ControlVoltage</returns>
        public ControlVoltage ControlPowerSource
        {
            // Bit 7 of _nvFlg1: set means DC control power, clear means AC. GetControlVoltage
            // reads the same bit, and SetControlVoltage writes it.
            get { return (this.GetByteValueAt("_nvFlg1") & 0x80) != 0 ? ControlVoltage.DC : ControlVoltage.AC; }
        }

        /// <summary>
        ///     GUID_EE
        /// </summary>
        /// <returns>GUID_EE</returns>
        public Guid GUID_EE
        {
            // Assembles GUID_0 through GUID_15 in the byte order the Guid(byte[]) constructor
            // expects, the same order ToByteArray produces in the setter, so a written Guid reads
            // back equal. GUID parameters missing from the map read as 0.
            get
            {
                var ee_GUID = new byte[16];

                for (var x = 0; x < ee_GUID.Length; x++)
                {
                    ee_GUID[x] = GetByteValueAt("GUID_" + x);
                }

                return new Guid(ee_GUID);
            }

            set
            {
                // The old value is captured before any byte changes, so the comparison below sees
                // what was stored on entry.
                var origGuid = GUID_EE;
                var origGUIDUpdateAllowed = GuidAutoUpdateAllowed;
                // Auto update must be off while the sixteen bytes are written. Otherwise each
                // UpdateByteValueAt call would run this setter again with a fresh Guid and recurse
                // without end.
                GuidAutoUpdateAllowed = false;
                var mGuid = value.ToByteArray();

                for (var x = 0; x < mGuid.Length; x++)
                    UpdateByteValueAt("GUID_" + x, mGuid[x]);

                GuidAutoUpdateAllowed = origGUIDUpdateAllowed;

                // Listeners are told only when the stored GUID actually differs from what was
                // there before.
                if (value == origGuid)
                    return;

                GuidValueChanged?.Invoke(this, null);
            }
        }

        /// <summary>
        ///     Taps
        /// </summary>
        /// <returns>short</returns>
        public abstract short Taps();

        /// <summary>
        /// When true, every UpdateByteValueAt call, and so every typed write, replaces GUID_EE with
        /// a fresh random Guid, tagging the image as modified. It starts false.
        /// </summary>
        public bool GuidAutoUpdateAllowed { get; set; }

        /// <summary>
        ///     Firmware
        /// </summary>
        /// <returns>string</returns>
        public string Firmware { get; set; }

        public abstract short NumTapsAllowed(ControlVoltageLevel appInputVoltage);

        /// <summary>
        ///     Gets/Sets
        /// </summary>
        /// <returns>MotorProductType</returns>
        public Common.ProductTypes MotorProductType { get; set; }

        /// <summary>
        ///     DiscreteModeAllowed
        /// </summary>
        /// <returns>Boolean</returns>
        public bool DiscreteModeAllowed { get { return (this.GetByteValueAt("_nvFeatureSet") & 2) == 0; } }

        /// <summary>
        ///     SerialInputModeAllowed
        /// </summary>
        /// <returns>Boolean</returns>
        public bool SerialInputModeAllowed { get { return (this.GetByteValueAt("_nvFeatureSet") & 4) == 0; } }

        /// <summary>
        /// These byte properties map one-to-one onto named parameters with no scaling. A name
        /// missing from the map reads as 0 and throws on write.
        /// </summary>
        public virtual byte SpeedLimitCutback
        {
            get { return GetByteValueAt("_nvCutoff"); }
            set { UpdateByteValueAt("_nvCutoff", value); }
        }

        public virtual byte NoLoadSpeed
        {
            get { return GetByteValueAt("_nvCutNL"); }
            set { UpdateByteValueAt("_nvCutNL", value); }
        }

        public virtual byte VspMin
        {
            get { return GetByteValueAt("_nvVspdMin"); }
            set { UpdateByteValueAt("_nvVspdMin", value); }
        }

        public virtual byte VspMax
        {
            get { return GetByteValueAt("_nvVspdMax"); }
            set { UpdateByteValueAt("_nvVspdMax", value); }
        }

        public virtual byte VspSlewRates
        {
            get { return GetByteValueAt("_nvSrVsp"); }
            set { UpdateByteValueAt("_nvSrVsp", value); }
        }

        public virtual byte VspAttributeFlags
        {
            get { return GetByteValueAt("_nvVspFlgs"); }
            set { UpdateByteValueAt("_nvVspFlgs", value); }
        }

        public virtual byte SpdLimitCutbackShape
        {
            get { return GetByteValueAt("_nvCutExp"); }
            set { UpdateByteValueAt("_nvCutExp", value); }
        }

        public virtual byte LowSpdLimit
        {
            get { return GetByteValueAt("_nvLospdLim"); }
            set { UpdateByteValueAt("_nvLospdLim", value); }
        }

        public virtual byte MaxOffDelay
        {
            get { return GetByteValueAt("_nvDelMax"); }
            set { UpdateByteValueAt("_nvDelMax", value); }
        }

        public virtual byte SpeedCutbackSlewRate
        {
            get { return GetByteValueAt("_nvCutSRoffSpd"); }
            set { UpdateByteValueAt("_nvCutSRoffSpd", value); }
        }

        public virtual byte CutbackZoneSlewRate
        {
            get { return GetByteValueAt("_nvCutSR"); }
            set { UpdateByteValueAt("_nvCutSR", value); }
        }

        public virtual byte Flags1
        {
            get { return GetByteValueAt("_nvFlg1"); }
            set { UpdateByteValueAt("_nvFlg1", value); }
        }

        public virtual byte Flags3
        {
            get { return GetByteValueAt("_nvFlg3"); }
            set { UpdateByteValueAt("_nvFlg3", value); }
        }

        public virtual byte Flags5
        {
            get { return GetByteValueAt("_nvFlg5"); }
            set { UpdateByteValueAt("_nvFlg5", value); }
        }

        public virtual byte Flags6
        {
            get { return GetByteValueAt("_nvFlg6"); }
            set { UpdateByteValueAt("_nvFlg6", value); }
        }

        public virtual byte VspdOnThreshold
        {
            get { return GetByteValueAt("_nvDf_on"); }
            set { UpdateByteValueAt("_nvDf_on", value); }
        }

        public virtual byte VspdOffThreshold
        {
            get { return GetByteValueAt("_nvDf_off"); }
            set { UpdateByteValueAt("_nvDf_off", value); }
        }

        /// <summary>
        /// The ...Allowed properties test single bits of this byte, where a clear bit means
        /// allowed: bit 0 PWM, bit 1 discrete, bit 2 serial, bit 3 constant CFM and bit 4 constant
        /// speed.
        /// </summary>
        public virtual byte FeatureSet
        {
            get { return GetByteValueAt("_nvFeatureSet"); }
            set { UpdateByteValueAt("_nvFeatureSet", value); }
        }

        public virtual byte FeatureSet2
        {
            get { return GetByteValueAt("_nvFeatureSet2"); }
            set { UpdateByteValueAt("_nvFeatureSet2", value); }
        }

        public virtual byte FeatureSet3
        {
            get { return GetByteValueAt("_nvFeatureSet3"); }
            set { UpdateByteValueAt("_nvFeatureSet3", value); }
        }

        /// <summary>
        /// A plain field kept outside the image; Taps and NumTapsAllowed compute tap counts per
        /// model.
        /// </summary>
        public virtual byte NumOfTaps { get; set; }

        /// <summary>
        ///     DemandUnits
        /// </summary>
        public UnitsType DemandUnits { get; set; }

        public Common.RotationDirection RotationDirection
        {
            // Reads and writes bit 0 of _nvVspFlgs, the same bit Rotation sets for T0 and T1
            // alongside their delay-flag bytes.
            get { return this.GetPWMRotation(); }
            set { this.SetPWMRotation(value); }
        }

        protected virtual bool DiscreteMode
        {
            get
            {
                // The low three bits of _nvFlg1 hold the input mode: 0 no-run, 1 PWM, 2 discrete,
                // 3 autoswitch and 4 serial, as the mode properties below read them. This getter
                // tests bit 1 only, so it is also true when autoswitch (3) is stored.
                return GetByteValueAt("_nvFlg1") == (GetByteValueAt("_nvFlg1") | Convert.ToByte(2));
            }
            set
            {
                // Setting first clears bits 0-2 with 248 (0xF8), so exactly one mode pattern
                // remains afterwards. Clearing with 253 removes only bit 1.
                if (value)
                {
                    // First turn off all mode bits
                    UpdateByteValueAt("_nvFlg1", (byte)(GetByteValueAt("_nvFlg1") & Convert.ToByte(248)));
                    // now turn on the mode bits to discrete
                    UpdateByteValueAt("_nvFlg1", (byte)(GetByteValueAt("_nvFlg1") | Convert.ToByte(2)));
                }
                else
                {
                    UpdateByteValueAt("_nvFlg1", (byte)(GetByteValueAt("_nvFlg1") & Convert.ToByte(253)));
                }
            }
        }

        protected virtual bool SerialInputMode
        {
            // Tests bit 2 only.
            get { return (GetByteValueAt("_nvFlg1") & Convert.ToByte(4)) == 4; }
            set
            {
                if (value)
                {
                    // First turn off all mode bits
                    UpdateByteValueAt("_nvFlg1", (byte)(GetByteValueAt("_nvFlg1") & Convert.ToByte(248)));
                    // now turn on the mode bit to serial
                    UpdateByteValueAt("_nvFlg1", (byte)(GetByteValueAt("_nvFlg1") | Convert.ToByte(4)));
                }
                else
                {
                    // 251 clears bit 2 and leaves the other mode bits as they were.
                    UpdateByteValueAt("_nvFlg1", (byte)(GetByteValueAt("_nvFlg1") & Convert.ToByte(251)));
                }
            }
        }

        protected virtual bool PWMMode
        {
            get
            {
                // PWM means bit 0 set and bit 1 clear, so autoswitch (both bits set) is not
                // reported as PWM.
                if ((GetByteValueAt("_nvFlg1") == (GetByteValueAt("_nvFlg1") | Convert.ToByte(1))) &&
                    (GetByteValueAt("_nvFlg1") != (GetByteValueAt("_nvFlg1") | Convert.ToByte(2))))
                {
                    return true;
                }
                return false;
            }
            set
            {
                if (value)
                {
                    // First turn off all mode bits
                    UpdateByteValueAt("_nvFlg1", (byte)(GetByteValueAt("_nvFlg1") & Convert.ToByte(248)));
                    // now turn on the mode bit to PWM
                    UpdateByteValueAt("_nvFlg1", (byte)(GetByteValueAt("_nvFlg1") | Convert.ToByte(1)));
                }
                else
                {
                    // 254 clears bit 0 only, so a stored autoswitch value of 3 would become
                    // discrete, 2.
                    UpdateByteValueAt("_nvFlg1", (byte)(GetByteValueAt("_nvFlg1") & Convert.ToByte(254)));
                }
            }
        }

        protected virtual bool PWM_0_10V_Mode
        {
            get
            {
                // The 0-10V flag is bit 0 of _nvFlg2, outside the _nvFlg1 mode bits.
                if (GetByteValueAt("_nvFlg2") == (GetByteValueAt("_nvFlg2") | Convert.ToByte(1)))
                {
                    return true;
                }
                return false;
            }
            set
            {
                if (value)
                {
                    // Turning it on clears all _nvFlg1 mode bits, leaving _nvFlg1 in the no-run
                    // pattern while bit 0 of _nvFlg2 is set.
                    UpdateByteValueAt("_nvFlg1", Convert.ToByte(GetByteValueAt("_nvFlg1") & (Convert.ToByte(248))));
                    UpdateByteValueAt("_nvFlg2", Convert.ToByte(GetByteValueAt("_nvFlg2") & (Convert.ToByte(254))));
                    // now turn on the mode bit to 0-10V
                    UpdateByteValueAt("_nvFlg2", Convert.ToByte(GetByteValueAt("_nvFlg2") | Convert.ToByte(1)));
                }
                else
                {
                    UpdateByteValueAt("_nvFlg2", Convert.ToByte(GetByteValueAt("_nvFlg2") & (Convert.ToByte(254))));
                }
            }
        }

        protected virtual bool PWM_4_20mA_Mode
        {
            get
            {
                // A BitArray built from a byte indexes bits from the least significant, so index 0
                // is bit 0. The mode needs _nvFlg1 bit 0 set and bit 1 clear (the PWM pattern),
                // plus _nvFlg5 bits 0 and 2 set and bit 3 clear.
                var source1 = new BitArray(new[] { GetByteValueAt("_nvFlg1") });
                var source2 = new BitArray(new[] { GetByteValueAt("_nvFlg5") });
                return (source1[0] && !source1[1] && source2[0] && source2[2] && !source2[3]);
            }
            // Assigning false changes nothing.
            set
            {
                if (value)
                {
                    var source1 = new BitArray(new[] { GetByteValueAt("_nvFlg1") });
                    var source2 = new BitArray(new[] { GetByteValueAt("_nvFlg5") });
                    // Both edited BitArrays are copied into a two-byte buffer, _nvFlg1 into index
                    // 0 and _nvFlg5 into index 1, and then written back. Bits not named here keep
                    // their values.
                    byte[] bb = new byte[2]; // DataBuffer
                    source1[1] = false;
                    source1[0] = true;
                    source1.CopyTo(bb, 0);
                    source2[3] = false;
                    source2[0] = true;
                    source2[2] = true;
                    source2.CopyTo(bb, 1);
                    UpdateByteValueAt("_nvFlg1", bb[0]);
                    UpdateByteValueAt("_nvFlg5", bb[1]);
                }
            }
        }
        #endregion
        #endregion

        public void UpdateUserMemoryByOverrides(UserMemory sourceUserMemory)
        {
            // Walks the source map's entries flagged Override and copies each by name, using the
            // accessor for its type. Values therefore land at whatever offset this instance's map
            // gives the same name. ToArray snapshots the list before any write.
            foreach (var item in sourceUserMemory.Map.MemoryMapDefinitions.Entries.Where(item => item.Override).ToArray())
            {
                var parameter = item.Parameter;

                switch (item.ParameterType)
                {
                    case MemoryDataType.Word:
                        this.UpdateWordValueAt(parameter, sourceUserMemory.GetWordValueAt(parameter));
                        break;
                    case MemoryDataType.LongWord:
                        this.UpdateLongWordValueAt(parameter, sourceUserMemory.GetLongWordValueAt(parameter));
                        break;
                    case MemoryDataType.Ascii:
                        this.UpdateAsciiValueAt(parameter, sourceUserMemory.GetAsciiValueAt(parameter));
                        break;
                    case MemoryDataType.Byte:
                    case MemoryDataType.Bit:
                    default:
                        UpdateByteValueAt(parameter, sourceUserMemory.GetByteValueAt(parameter));
                        break;
                }
            }
            // The copied values fall inside checksum sections, so the stored checksums are
            // recomputed once after all copies.
            RecalculateStoredChecksums();
        }

        public virtual float Demand(MotorTap tapNo)
        {
            return 0;
        }

        /// <summary>
        /// The base returns a new empty dictionary on each read.
        /// </summary>
        public virtual IDictionary<string, long> CustomerProgrammableFields { get { return new Dictionary<string, long>(); } }

        public virtual string RptOffDelay(MotorTap tapNo, UserMemory userMemory)
        {
            return string.Empty;
        }

        public virtual string RptOnDelay(MotorTap tapNo, UserMemory userMemory)
        {
            return string.Empty;
        }

        public virtual string RptSlewOn(MotorTap tapNo, UserMemory userMemory)
        {
            return string.Empty;
        }

        public virtual string RptSlewOff(MotorTap tapNo, UserMemory userMemory)
        {
            return string.Empty;
        }

        public virtual void SetControlVoltage(ControlVoltage value)
        {
            switch (value)
            {
                case ControlVoltage.AC:
                    // 0x7F clears bit 7 for AC; 0x80 sets it for DC.
                    UpdateByteValueAt("_nvFlg1", Convert.ToByte(GetByteValueAt("_nvFlg1") & 0x7f));
                    break;

                case ControlVoltage.DC:
                    UpdateByteValueAt("_nvFlg1", Convert.ToByte(GetByteValueAt("_nvFlg1") | 0x80));
                    break;
            }

            // Only DC needs the slot copies below; switching to AC just clears the bit.
            if (value != ControlVoltage.DC)
                return;

            // On DC, slots 4 and 5 take the speed, slew and delay-flag bytes of slot 2, and slots
            // 12-17 take those of slot 6. Rotation and OffDelay read T3 from slot 4 and T5 from
            // slot 12, so under DC those taps mirror T2 and T4.
            UpdateByteValueAt("_nvSpd4", GetByteValueAt("_nvSpd2"));
            UpdateByteValueAt("_nvSpd5", GetByteValueAt("_nvSpd2"));

            UpdateByteValueAt("_nvSr4", GetByteValueAt("_nvSr2"));
            UpdateByteValueAt("_nvSr5", GetByteValueAt("_nvSr2"));

            UpdateByteValueAt("_nvDelFlg4", GetByteValueAt("_nvDelFlg2"));
            UpdateByteValueAt("_nvDelFlg5", GetByteValueAt("_nvDelFlg2"));

            UpdateByteValueAt("_nvSpd12", GetByteValueAt("_nvSpd6"));
            UpdateByteValueAt("_nvSpd13", GetByteValueAt("_nvSpd6"));
            UpdateByteValueAt("_nvSpd14", GetByteValueAt("_nvSpd6"));
            UpdateByteValueAt("_nvSpd15", GetByteValueAt("_nvSpd6"));
            try
            {
                // Slots 16 and 17 may be absent from a map. A by-name byte write to an unknown
                // name indexes offset -1 and throws, and that exception is swallowed so the
                // remaining copies still run.
                UpdateByteValueAt("_nvSpd16", GetByteValueAt("_nvSpd6"));
                UpdateByteValueAt("_nvSpd17", GetByteValueAt("_nvSpd6"));
            }
            catch (Exception)
            {
            }

            UpdateByteValueAt("_nvSr12", GetByteValueAt("_nvSr6"));
            UpdateByteValueAt("_nvSr13", GetByteValueAt("_nvSr6"));
            UpdateByteValueAt("_nvSr14", GetByteValueAt("_nvSr6"));
            UpdateByteValueAt("_nvSr15", GetByteValueAt("_nvSr6"));
            try
            {
                UpdateByteValueAt("_nvSr16", GetByteValueAt("_nvSr6"));
                UpdateByteValueAt("_nvSr17", GetByteValueAt("_nvSr6"));
            }
            catch (Exception)
            {
            }

            UpdateByteValueAt("_nvDelFlg12", GetByteValueAt("_nvDelFlg6"));
            UpdateByteValueAt("_nvDelFlg13", GetByteValueAt("_nvDelFlg6"));
            UpdateByteValueAt("_nvDelFlg14", GetByteValueAt("_nvDelFlg6"));
            UpdateByteValueAt("_nvDelFlg15", GetByteValueAt("_nvDelFlg6"));
            try
            {
                UpdateByteValueAt("_nvDelFlg16", GetByteValueAt("_nvDelFlg6"));
                UpdateByteValueAt("_nvDelFlg17", GetByteValueAt("_nvDelFlg6"));
            }
            catch (Exception)
            {
            }
        } // SetControlVoltage

        public virtual float GetFullOutputTq(HorsePower thisHp, Common.ProductTypes mtp)
        {
            // MELVAVEL_DR products use their own table. Any horsepower not listed for the product type
            // returns 0.
            if (mtp == Common.ProductTypes.MELVAVEL_DR)
            {
                switch (thisHp)
                {
                    case HorsePower.One:
                        return 80.0f;
                    case HorsePower.ThreeQuarter:
                        return 66.0f;
                    case HorsePower.OneHalf:
                        return 42.0f;
                    case HorsePower.OneThird:
                        return 28.0f;
                    case HorsePower.OneThirdSpecial:
                        return 15.0f;
                    case HorsePower.ThreeQuarterSpecial:
                        return 64.0f;
                    case HorsePower.OneSpecial:
                        return 41.0f;
                    case HorsePower.OneExtraSpecial:
                        return 75.0f;
                    default:
                        return 0f;
                }
            }
            switch (thisHp)
            {
                case HorsePower.ThreePointSeven:
                    return 100.0f;
                case HorsePower.One:
                    return 80.0f;
                case HorsePower.ThreeQuarter:
                    return 60.0f;
                case HorsePower.OneHalf:
                    return 40.0f;
                case HorsePower.FiveEights:
                    return 50f;
                case HorsePower.OneThird:
                    return 27.0f;
                case HorsePower.OneFifteenth:
                    return 7.0f;
                case HorsePower.OneEighth:
                    return 10.75f;
                case HorsePower.OneEighthSpecial:
                    return 7.0f;
                case HorsePower.OneFifth:
                    return 16f;
                case HorsePower.OneFifthSpecial:
                    return 16f;
                case HorsePower.OneHalfSpecial:
                    return 40.0f;
                case HorsePower.OnePointEight:
                    return 0f;
                case HorsePower.OneQuarter:
                    return 22.0f;
                case HorsePower.OneSixth:
                    return 13.0f;
                case HorsePower.OneQuarterSpecial:
                    return 14.6f;
                case HorsePower.OneSpecial:
                    return 80.0f;
                case HorsePower.OneTenth:
                    return 8.0f;
                case HorsePower.OneThirdExtraSpecial:
                    return 27.0f;
                case HorsePower.OneThirdSpecial:
                    return 27.0f;
                case HorsePower.OneTwentieth:
                    return 4.0f;
                case HorsePower.ThreeQuarterExtraSpecial:
                    return 60.0f;
                case HorsePower.ThreeQuarterSpecial:
                    return 60.0f;
                default:
                    return 0f;
            }
        }

        public virtual int UserMemoryBytesToReadWrite()
        {
            // The VEE block length from the map metadata, the same span SaveToMotorolaHexFile
            // writes.
            return Map.MemoryMapDefinitions.MetaData.BlockVEELength;
        }

        public string RptOutputType()
        {
            switch (OutputState)
            {
                case OutputMode.T4Out_T5_12v:
                    return "T4 Out, T5 12v";
                case OutputMode.OutputOff:
                    return "None";
                default:
                    // Any other output mode yields null, not empty text.
                    return null;
            }
        }

        public string RptInputType()
        {
            switch (ControlPowerSource)
            {
                case ControlVoltage.AC:
                    return "AC";
                case ControlVoltage.DC:
                    return "DC";
                default:
                    return null;
            }
        }

        protected Common.RotationDirection GetPWMRotation()
        {
            // Bit 0 set means CCW.
            return (GetByteValueAt("_nvVspFlgs") & 1) != 0 ? Common.RotationDirection.CCW : Common.RotationDirection.CW;
        }

        protected void SetPWMRotation(Common.RotationDirection direction)
        {
            // Only bit 0 changes: 0x01 sets it for CCW, and 0xFE clears it for CW.
            UpdateByteValueAt("_nvVspFlgs", direction == Common.RotationDirection.CCW
                                       ? Convert.ToByte(GetByteValueAt("_nvVspFlgs") | 0x01)
                                       : Convert.ToByte(GetByteValueAt("_nvVspFlgs") & 0xfe));
        }

        public virtual Common.RotationDirection Rotation(MotorTap tapNo)
        {
            // Each tap reads bit 0 of its delay-flag byte: T0 to T2 use slots 0 to 2, T3 slot 4,
            // T4 slot 6 and T5 slot 12. Any other tap throws InvalidEnumArgumentException.
            switch (tapNo)
            {
                case MotorTap.T0:
                    return GetRotation(GetByteValueAt("_nvDelFlg0"));
                case MotorTap.T1:
                    return GetRotation(GetByteValueAt("_nvDelFlg1"));
                case MotorTap.T2:
                    return GetRotation(GetByteValueAt("_nvDelFlg2"));
                case MotorTap.T3:
                    return GetRotation(GetByteValueAt("_nvDelFlg4"));
                case MotorTap.T4:
                    return GetRotation(GetByteValueAt("_nvDelFlg6"));
                case MotorTap.T5:
                    return GetRotation(GetByteValueAt("_nvDelFlg12"));
            }
            throw new InvalidEnumArgumentException();
        }

        public virtual void Rotation(MotorTap tapNo, Common.RotationDirection direction)
        {
            // Writes keep every copy of a tap's flags consistent. T0 and T1 also set the PWM
            // rotation bit in _nvVspFlgs. T2 covers slots 2-3, plus 4-5 under DC. T3 writes 4-5
            // only under AC, since DC makes them follow T2. T4 covers 6-11, plus 12-17 under DC.
            switch (tapNo)
            {
                case MotorTap.T0:
                    UpdateByteValueAt("_nvDelFlg0", SetRotation(GetByteValueAt("_nvDelFlg0"), direction));
                    UpdateByteValueAt("_nvVspFlgs", SetRotation(GetByteValueAt("_nvVspFlgs"), direction));
                    break;
                case MotorTap.T1:
                    UpdateByteValueAt("_nvDelFlg1", SetRotation(GetByteValueAt("_nvDelFlg1"), direction));
                    UpdateByteValueAt("_nvVspFlgs", SetRotation(GetByteValueAt("_nvVspFlgs"), direction));
                    break;
                case MotorTap.T2:
                    UpdateByteValueAt("_nvDelFlg2", SetRotation(GetByteValueAt("_nvDelFlg2"), direction));
                    UpdateByteValueAt("_nvDelFlg3", SetRotation(GetByteValueAt("_nvDelFlg3"), direction));

                    if (ControlPowerSource == ControlVoltage.DC)
                    {
                        UpdateByteValueAt("_nvDelFlg4", SetRotation(GetByteValueAt("_nvDelFlg4"), direction));
                        UpdateByteValueAt("_nvDelFlg5", SetRotation(GetByteValueAt("_nvDelFlg5"), direction));
                    }
                    break;
                case MotorTap.T3:
                    if (ControlPowerSource != ControlVoltage.DC)
                    {
                        UpdateByteValueAt("_nvDelFlg4", SetRotation(GetByteValueAt("_nvDelFlg4"), direction));
                        UpdateByteValueAt("_nvDelFlg5", SetRotation(GetByteValueAt("_nvDelFlg5"), direction));
                    }
                    break;
                case MotorTap.T4:
                    UpdateByteValueAt("_nvDelFlg6", SetRotation(GetByteValueAt("_nvDelFlg6"), direction));
                    UpdateByteValueAt("_nvDelFlg7", SetRotation(GetByteValueAt("_nvDelFlg7"), direction));
                    UpdateByteValueAt("_nvDelFlg8", SetRotation(GetByteValueAt("_nvDelFlg8"), direction));
                    UpdateByteValueAt("_nvDelFlg9", SetRotation(GetByteValueAt("_nvDelFlg9"), direction));
                    UpdateByteValueAt("_nvDelFlg10", SetRotation(GetByteValueAt("_nvDelFlg10"), direction));
                    UpdateByteValueAt("_nvDelFlg11", SetRotation(GetByteValueAt("_nvDelFlg11"), direction));
                    if (ControlPowerSource == ControlVoltage.DC)
                    {
                        UpdateByteValueAt("_nvDelFlg12", SetRotation(GetByteValueAt("_nvDelFlg12"), direction));
                        UpdateByteValueAt("_nvDelFlg13", SetRotation(GetByteValueAt("_nvDelFlg13"), direction));
                        UpdateByteValueAt("_nvDelFlg14", SetRotation(GetByteValueAt("_nvDelFlg14"), direction));
                        UpdateByteValueAt("_nvDelFlg15", SetRotation(GetByteValueAt("_nvDelFlg15"), direction));
                        UpdateByteValueAt("_nvDelFlg16", SetRotation(GetByteValueAt("_nvDelFlg16"), direction));
                        UpdateByteValueAt("_nvDelFlg17", SetRotation(GetByteValueAt("_nvDelFlg17"), direction));
                    }
                    break;
                case MotorTap.T5:
                    // Under DC, T5's slots follow T4, so a T5 request is ignored.
                    if (ControlPowerSource == ControlVoltage.DC) return;
                    UpdateByteValueAt("_nvDelFlg12", SetRotation(GetByteValueAt("_nvDelFlg12"), direction));
                    UpdateByteValueAt("_nvDelFlg13", SetRotation(GetByteValueAt("_nvDelFlg13"), direction));
                    UpdateByteValueAt("_nvDelFlg14", SetRotation(GetByteValueAt("_nvDelFlg14"), direction));
                    UpdateByteValueAt("_nvDelFlg15", SetRotation(GetByteValueAt("_nvDelFlg15"), direction));
                    UpdateByteValueAt("_nvDelFlg16", SetRotation(GetByteValueAt("_nvDelFlg16"), direction));
                    UpdateByteValueAt("_nvDelFlg17", SetRotation(GetByteValueAt("_nvDelFlg17"), direction));
                    break;
            }
        }

        public virtual bool NeverProgrammed()
        {
            // True when the low five bits of _nvProgBy are 0, 1 or 2.
            return (GetByteValueAt("_nvProgBy") & 0x1f) < 3;
        }

        public bool GetLowSpeedLimitFlag()
        {
            // True only for the exact value 0x22, the code LowSpeedLimitFlag(400) stores.
            return GetByteValueAt("_nvLospdLim") == 0x22 ? true : false;
        }

        public int GetLowSpeedLimitFlag1()
        {
            return GetByteValueAt("_nvLospdLim");
        }

        public void LowSpeedLimitFlag(int value)
        {
            // 200, 400 and 600 store 0x11, 0x22 and 0x33; any other value leaves _nvLospdLim
            // unchanged.
            switch (value)
            {
                case 200:
                    UpdateByteValueAt("_nvLospdLim", 0x11);
                    break;

                case 400:
                    UpdateByteValueAt("_nvLospdLim", 0x22);
                    break;

                case 600:
                    UpdateByteValueAt("_nvLospdLim", 0x33);
                    break;
            }
        }

        public bool IsBrakingOn
        {
            get
            {
                // Bit 5 (0x20) of _nvFlg1, the bit BrakingOption sets and clears.
                return (GetByteValueAt("_nvFlg1") & 0x20) != 0;
            }
        }

        public ControlVoltage GetControlVoltage()
        {
            return (GetByteValueAt("_nvFlg1") & 0x80) != 0 ? ControlVoltage.DC : ControlVoltage.AC;
        }

        public byte ContRev()
        {
            // Checksum0_OK, the voltage setter, ValidateExpectedVoltage's caller values and
            // MotorVoltageTypeByValue all treat the revision value 20 as a special case.
            return GetByteValueAt("_nvContRev");
        }

        public MotorVoltageType MotorVoltage {
            // Decoded from the top three bits of _nvMflg0 by MotorVoltageTypeByValue, so the
            // result also depends on ContRev.
            get { return this.MotorVoltageTypeByValue(this.GetByteValueAt("_nvMflg0")); }
        }

        public byte GetByteValueAt(short mAddr)
        {
            // A raw indexed read with no range check; offsets outside 0-2046 throw
            // IndexOutOfRangeException.
            return M_VEE[mAddr];
        }

        public Half GetHalfValueAt(short mAddr)
        {
            // Reads a two-byte half-precision value starting at mAddr, using the System.Half
            // library's byte conversion.
            return Half.ToHalf(M_VEE, mAddr);
        }

        public void UpdateHalfValueAt(short mAddr, Half value)
        {
            var valBytes = Half.GetBytes(value);

            // Writes the two bytes from Half.GetBytes in array order, element 0 at mAddr and
            // element 1 after it.
            UpdateByteValueAt(mAddr, valBytes[0]);
            UpdateByteValueAt((short)(mAddr + 1), valBytes[1]);

            if (GuidAutoUpdateAllowed)
                GUID_EE = Guid.NewGuid();
        }

        public virtual short OffDelay(MotorTap tapNo)
        {
            // The off delay is the high nibble of the tap's delay-flag byte, giving 0-15; for
            // example, 0x53 gives 5. The slot used for each tap matches Rotation.
            switch (tapNo)
            {
                case MotorTap.T0:
                    return Convert.ToInt16(((Convert.ToInt16(GetByteValueAt("_nvDelFlg0")) >> 4) & 0x0f));
                case MotorTap.T1:
                    return Convert.ToInt16(((Convert.ToInt16(GetByteValueAt("_nvDelFlg1")) >> 4) & 0x0f));
                case MotorTap.T2:
                    return Convert.ToInt16(((Convert.ToInt16(GetByteValueAt("_nvDelFlg2")) >> 4) & 0x0f));
                case MotorTap.T3:
                    return Convert.ToInt16(((Convert.ToInt16(GetByteValueAt("_nvDelFlg4")) >> 4) & 0x0f));
                case MotorTap.T4:
                    return Convert.ToInt16(((Convert.ToInt16(GetByteValueAt("_nvDelFlg6")) >> 4) & 0x0f));
                case MotorTap.T5:
                    return Convert.ToInt16(((Convert.ToInt16(GetByteValueAt("_nvDelFlg12")) >> 4) & 0x0f));
            }
            throw new InvalidEnumArgumentException();
        }

        public virtual short OnDelay(MotorTap tapNo)
        {
            // The on delay is the low nibble of the tap's _nvOnDel_ byte, giving 0-15; for
            // example, 0x53 gives 3.
            switch (tapNo)
            {
                case MotorTap.T0:
                    return Convert.ToInt16(Convert.ToInt16(GetByteValueAt("_nvOnDel_0")) & 0x0f);
                case MotorTap.T1:
                    return Convert.ToInt16(Convert.ToInt16(GetByteValueAt("_nvOnDel_1")) & 0x0f);
                case MotorTap.T2:
                    return Convert.ToInt16(Convert.ToInt16(GetByteValueAt("_nvOnDel_2")) & 0x0f);
                case MotorTap.T3:
                    return Convert.ToInt16(Convert.ToInt16(GetByteValueAt("_nvOnDel_4")) & 0x0f);
                case MotorTap.T4:
                    return Convert.ToInt16(Convert.ToInt16(GetByteValueAt("_nvOnDel_6")) & 0x0f);
                case MotorTap.T5:
                    return Convert.ToInt16(Convert.ToInt16(GetByteValueAt("_nvOnDel_12")) & 0x0f);
            }
            throw new InvalidEnumArgumentException();
        }

        public string CustomerLetters
        {
            get
            {
                // Reads _nvLtr1 to _nvLtr5 and stops at the first name the map lacks; slots that
                // were not read stay 0. The ASCII text is then trimmed of surrounding whitespace.
                var custLetter = new byte[5];
                for (var x = 1; x <= 5; x++)
                {
                    if (Map.OffsetOfParameter(string.Format("_nvLtr{0}", x)) == -1)
                    {
                        break;
                    }
                    custLetter[x - 1] = Convert.ToByte(GetAsciiValueAt(string.Format("_nvLtr{0}", x)));
                }
                return System.Text.Encoding.ASCII.GetString(custLetter).Trim();
            }

            set
            {
                // Writes five letters, or three when the map has no _nvLtr4. The value is padded
                // with spaces to that length, and characters beyond it are dropped because the
                // loop stops at totalChars. Example: "AB" on a three-letter map writes 'A', 'B', '
                // '.
                var totalChars = 5;

                if (Map.OffsetOfParameter("_nvLtr4") == -1)
                {
                    totalChars = 3;
                }

                var array = value.PadRight(totalChars, ' ').ToCharArray();
                for (var x = 0; x < totalChars; x++)
                    UpdateAsciiValueAt("_nvLtr" + (x + 1), array[x]);
            }
        }

        public void BrakingOption(bool mode)
        {
            // 0x20 sets bit 5 and 0xDF clears it; the other bits of _nvFlg1 are left alone.
            UpdateByteValueAt("_nvFlg1",
                              mode
                                  ? Convert.ToByte(GetByteValueAt("_nvFlg1") | (0x20))
                                  : Convert.ToByte(GetByteValueAt("_nvFlg1") & (0xdF)));
        }

        public void UpdateByteValueAt(short mAddr, byte value)
        {
            // Every typed write ends here. When auto update is on, the GUID setter runs; that
            // setter turns the flag off while writing its own sixteen bytes, so this method does
            // not recurse.
            M_VEE[mAddr] = value;
            if (GuidAutoUpdateAllowed)
                GUID_EE = Guid.NewGuid();
        }

        public byte GetByteValueAt(string paramNameStr)
        {
            // Looks the name up twice; an unknown name returns 0 instead of throwing.
            return Map.OffsetOfParameter(paramNameStr) > -1 ? GetByteValueAt(Map.OffsetOfParameter(paramNameStr)) : default(byte);
        }

        public void UpdateByteValueAt(string paramNameStr, byte value)
        {
            // No existence check here, so an unknown name passes -1 and the array index throws.
            UpdateByteValueAt(Map.OffsetOfParameter(paramNameStr), value);
        }

        public int StoredChecksum0
        {
            get
            {
                return GetWordValueAt("_nvChecksum0");
            }
            set
            {
                // Storing a checksum is bookkeeping rather than an edit, so GUID regeneration is
                // suspended for the two byte writes and then restored. The other checksum setters
                // follow the same pattern.
                var origGUIDUpdateAllowed = GuidAutoUpdateAllowed;
                GuidAutoUpdateAllowed = false;
                UpdateWordValueAt("_nvChecksum0", value);
                GuidAutoUpdateAllowed = origGUIDUpdateAllowed;
            }
        }
        public int StoredChecksum1
        {
            get
            {
                return GetWordValueAt("_nvChecksum1");
            }
            set
            {
                var origGUIDUpdateAllowed = GuidAutoUpdateAllowed;
                GuidAutoUpdateAllowed = false;
                UpdateWordValueAt("_nvChecksum1", value);
                GuidAutoUpdateAllowed = origGUIDUpdateAllowed;
            }
        }
        public int StoredChecksum2
        {
            get
            {
                return GetWordValueAt("_nvChecksum2");
            }
            set
            {
                var origGUIDUpdateAllowed = GuidAutoUpdateAllowed;
                GuidAutoUpdateAllowed = false;
                UpdateWordValueAt("_nvChecksum2", value);
                GuidAutoUpdateAllowed = origGUIDUpdateAllowed;
            }
        }
        public int StoredChecksum3
        {
            get
            {
                return GetWordValueAt("_nvChecksum3");
            }
            set
            {
                var origGUIDUpdateAllowed = GuidAutoUpdateAllowed;
                GuidAutoUpdateAllowed = false;
                UpdateWordValueAt("_nvChecksum3", value);
                GuidAutoUpdateAllowed = origGUIDUpdateAllowed;
            }
        }
        public int StoredChecksum4
        {
            get
            {
                return GetWordValueAt("_nvChecksum4");
            }
            set
            {
                var origGUIDUpdateAllowed = GuidAutoUpdateAllowed;
                GuidAutoUpdateAllowed = false;
                UpdateWordValueAt("_nvChecksum4", value);
                GuidAutoUpdateAllowed = origGUIDUpdateAllowed;
            }
        }
        
        public int GetWordValueAt(string paramNameStr)
        {
            // An unknown name gives -1, which the short overload turns into 0.
            return GetWordValueAt(Map.OffsetOfParameter(paramNameStr));
        }

        public Half GetHalfValueAt(string paramNameStr)
        {
            return GetHalfValueAt(Map.OffsetOfParameter(paramNameStr));
        }

        public void UpdateWordValueAt(string paramNameStr, int value)
        {
            UpdateWordValueAt(Map.OffsetOfParameter(paramNameStr), value);
        }

        public void UpdateHalfValueAt(string paramNameStr, Half value)
        {
            UpdateHalfValueAt(Map.OffsetOfParameter(paramNameStr), value);
        }

        public int GetWordValueAt(short mAddr)
        {
            var value = 0;

            // Returns 0 for negative offsets (unknown parameters) and for offsets with no room for
            // a second byte, i.e. above 2045.
            if (mAddr < 0 || mAddr > M_VEE.GetUpperBound(0) - 1)
                return value;

            // Little-endian: the byte at mAddr is the low byte. Example: 0x34 followed by 0x12
            // gives 0x1234, which is 4660.
            value = (Convert.ToInt32(M_VEE[mAddr + 1]) << 8) +
                    Convert.ToInt32(M_VEE[mAddr]);
            return value;
        }

        /// <summary>
        ///     Description: Update two bytes of EEPROM beginning at the given address
        ///     with the value in M_VEE.
        /// </summary>
        /// <param name="mAddr">Memory Address</param>
        /// <param name="value">Value to be updated at address mentioned in the method</param>
        public void UpdateWordValueAt(short mAddr, int value)
        {
            // Out-of-range offsets, including -1 from an unknown name, are ignored silently. The
            // high byte goes to mAddr + 1 first, then the low byte to mAddr, and each write can
            // regenerate the GUID.
            if (mAddr < 0 || mAddr > (M_VEE.GetUpperBound(0) - 1))
                return;

            UpdateByteValueAt((Convert.ToInt16((mAddr + 1))),
                              (Convert.ToByte((value >> 8) & 0xFF)));
            UpdateByteValueAt((Convert.ToInt16(mAddr)),
                              (Convert.ToByte(value & 0x00FF)));
        }

        public bool Checksum0_OK()
        {
            // Checksum 0 gets a second comparison on controller revision 20. The voltage bits of
            // _nvMflg0 are cleared with GUID regeneration off, and the sum is recomputed. The
            // cleared bits stay cleared even if that comparison also fails. This matches the
            // voltage setter, which stores 460V as zero bits on that revision for some _nvMPT
            // values.
            if (StoredChecksum0 == this.CalculatedChecksum0())
                return true;

            if (ContRev() != 20)
                return false;

            var origGUIDUpdateAllowed = GuidAutoUpdateAllowed;
            GuidAutoUpdateAllowed = false;
            UpdateByteValueAt("_nvMflg0", Convert.ToByte(GetByteValueAt("_nvMflg0") & 0x1F)); // zero out voltage bits
            GuidAutoUpdateAllowed = origGUIDUpdateAllowed;
            return StoredChecksum0 == this.CalculatedChecksum0();
        }

        public bool Checksum1_OK()
        {
            return StoredChecksum1 == this.CalculatedChecksum1();
        }

        public bool Checksum2_OK()
        {
            return StoredChecksum2 == this.CalculatedChecksum2();
        }

        public bool Checksum3_OK()
        {
            return StoredChecksum3 == this.CalculatedChecksum3();
        }

        public bool Checksum4_OK()
        {
            return StoredChecksum4 == this.CalculatedChecksum4();
        }

        public int CalculatedChecksum0()
        {
            byte chkLow;
            byte chkHigh;
            // Begin and end offsets come from the map metadata and are inclusive. The out bytes
            // from Checksum are not used, because the returned word already holds them.
            var beginByte = Map.MemoryMapDefinitions.MetaData.ChksumSection0BeginInt;
            var endByte = Map.MemoryMapDefinitions.MetaData.ChksumSection0EndInt;

            return this.Checksum(beginByte, endByte, out chkLow, out chkHigh);
        }

        public int CalculatedChecksum1()
        {
            byte chkLow;
            byte chkHigh;
            var beginByte = Map.MemoryMapDefinitions.MetaData.ChksumSection1BeginInt;
            var endByte = Map.MemoryMapDefinitions.MetaData.ChksumSection1EndInt;

            return this.Checksum(beginByte, endByte, out chkLow, out chkHigh);
        }

        public int CalculatedChecksum2()
        {
            byte chkLow;
            byte chkHigh;
            var beginByte = Map.MemoryMapDefinitions.MetaData.ChksumSection2BeginInt;
            var endByte = Map.MemoryMapDefinitions.MetaData.ChksumSection2EndInt;

            return this.Checksum(beginByte, endByte, out chkLow, out chkHigh);
        }

        public int CalculatedChecksum3()
        {
            byte chkLow;
            byte chkHigh;
            var beginByte = Map.MemoryMapDefinitions.MetaData.ChksumSection3BeginInt;
            var endByte = Map.MemoryMapDefinitions.MetaData.ChksumSection3EndInt;
            return Checksum(beginByte, endByte, out chkLow, out chkHigh);
        }

        public int CalculatedChecksum4()
        {
            byte chkLow;
            byte chkHigh;
            var beginByte = Map.MemoryMapDefinitions.MetaData.ChksumSection4BeginInt;
            var endByte = Map.MemoryMapDefinitions.MetaData.ChksumSection4EndInt;
            return Checksum(beginByte, endByte, out chkLow, out chkHigh);
        }

        public int NumberOfChecksums()
        {
            return Map.MemoryMapDefinitions.MetaData.NumberCheckSumSection;
        }

        public string SerialNumberAsBase36
        {
            // The serial number shown as six base-36 characters.
            get { return HextoBase36(SerialNumber); }
        }

        public string HextoBase36(long hexval)
        {
            // Six base-36 digits, least significant first. The weights below are 256, 65536 and
            // 16777216 written in base 36, so each byte adds its multiple to each digit before
            // carries. For example, 256 is 7*36 + 4, which matches b2's weights 7 and 4. 65536 is
            // 1,14,20,16 and 16777216 is 9,35,21,13,28.
            var serCalc = new[] { 0, 0, 0, 0, 0, 0 };
            try
            {
                var base36 = "";
                // The top byte keeps bits 24-30 and adds 128 when the value is negative, so an
                // input of -1 yields a top byte of 255.
                var b4 = hexval < 0
                             ? Convert.ToByte(((hexval & 0x7f000000) / 0x1000000) + 128)
                             : Convert.ToByte((hexval & 0x7f000000) / 0x1000000);
                var b3 = Convert.ToByte((hexval & 0x00ff0000) / 0x10000);
                var b2 = Convert.ToByte((hexval & 0x00000FF00) / 0x100);
                var b1 = Convert.ToByte(hexval & 0x000000FF);

                serCalc[4] = b4 * 9;
                serCalc[3] = b4 * 35 + b3;
                serCalc[2] = b4 * 21 + b3 * 14;
                serCalc[1] = b4 * 13 + b3 * 20 + b2 * 7;
                serCalc[0] = b4 * 28 + b3 * 16 + b2 * 4 + b1;

                // Normalises digits 0-4: each keeps its remainder mod 36 and passes the quotient
                // up. Digit 5 receives the last carry and is not normalised.
                for (short i = 0; i <= 4; i++)
                {
                    var carry = Convert.ToByte(Convert.ToInt32(serCalc[i] / 36));
                    serCalc[i] = serCalc[i] % 36;
                    serCalc[i + 1] += carry;
                }

                // Emits from digit 5 down to digit 0, most significant first. Example: serial 36
                // puts 36 in digit 0, which carries 1 into digit 1 and gives "000010".
                for (var i = 5; i >= 0; i += -1)
                {
                    // Digits 0-9 become '0'-'9'. Values 10-35 land past '9', and the extra 7 moves
                    // them onto 'A'-'Z': 10 gives 0x3A + 7 = 0x41, which is 'A'.
                    var nextChar = Convert.ToByte(serCalc[i] + 0x30);
                    if (nextChar > 0x39) nextChar += Convert.ToByte(7);
                    base36 += Convert.ToChar(nextChar);
                }
                return base36;
            }
            catch (Exception)
            {
                // Any exception during conversion yields "000000".
                return "000000";
            }
        }

        public long SerialNumber
        {
            get
            {
                // A four-byte little-endian value at _nvSerNum.
                return GetLongWordValueAt("_nvSerNum");
            }
            set
            {
                UpdateLongWordValueAt("_nvSerNum", value);
            }
        }

        public long GetLongWordValueAt(short mAddr)
        {
            long value = 0;

            // Returns 0 for negative offsets, such as -1 from an unknown name.
            if (mAddr < 0 || mAddr > M_VEE.GetUpperBound(0) - 1)
                return value;

            // Little-endian over four bytes: bytes 0x78, 0x56, 0x34 and 0x12 give 0x12345678. Each
            // byte is widened to long before shifting, so the result is never negative.
            value = (Convert.ToInt64(M_VEE[mAddr + 3]) << 24) +
                       (Convert.ToInt64(M_VEE[mAddr + 2]) << 16) +
                       (Convert.ToInt64(M_VEE[mAddr + 1]) << 8) +
                      Convert.ToInt64(M_VEE[mAddr]);
            return value;
        }

        /// <summary>
        ///     Description: Update four bytes of EEPROM beginning at the given address
        ///     with the value in M_VEE.
        /// </summary>
        /// <param name="mAddr">Memory Address</param>
        /// <param name="value">Value to be updated at address mentioned in the method</param>
        public void UpdateLongWordValueAt(short mAddr, long value)
        {
            if (mAddr < 0 || mAddr > (M_VEE.GetUpperBound(0) - 1))
                return;

            // Writes the bytes from most to least significant, each through UpdateByteValueAt;
            // negative offsets are ignored.
            UpdateByteValueAt((Convert.ToInt16((mAddr + 3))),
                              (Convert.ToByte((value >> 24) & 0xFF)));
            UpdateByteValueAt((Convert.ToInt16((mAddr + 2))),
                              (Convert.ToByte((value >> 16) & 0xFF)));
            UpdateByteValueAt((Convert.ToInt16((mAddr + 1))),
                              (Convert.ToByte((value >> 8) & 0xFF)));
            UpdateByteValueAt((Convert.ToInt16(mAddr)),
                              (Convert.ToByte(value & 0xFF)));
        }

        public long GetLongWordValueAt(string paramNameStr)
        {
            return GetLongWordValueAt(Map.OffsetOfParameter(paramNameStr));
        }

        public void UpdateLongWordValueAt(string paramNameStr, long value)
        {
            UpdateLongWordValueAt(Map.OffsetOfParameter(paramNameStr), value);
        }

        public char GetAsciiValueAt(string paramNameStr)
        {
            return GetAsciiValueAt(Map.OffsetOfParameter(paramNameStr));
        }

        public void UpdateAsciiValueAt(string paramNameStr, char value)
        {
            UpdateAsciiValueAt(Map.OffsetOfParameter(paramNameStr), value);
        }

        public char GetAsciiValueAt(short mAddr)
        {
            var value = '\0';

            // Any offset from 0 to 2046 is readable; out-of-range offsets read as '\0'.
            if (mAddr < 0 || mAddr > M_VEE.GetUpperBound(0))
                return value;

            return (Convert.ToChar(M_VEE[mAddr]));
        }

        public void UpdateAsciiValueAt(short mAddr, char value)
        {
            if (mAddr < 0 || mAddr > M_VEE.GetUpperBound(0))
                return;

            // Convert.ToByte(char) requires the character code to be at most 255.
            UpdateByteValueAt(mAddr, Convert.ToByte(value));
        }

        /// <summary>
        /// Returns the value as a string from the given address based upon the data type of the parameter.
        /// </summary>
        /// <param name="address"></param>
        /// <returns></returns>
        public string GetValueAt(short address)
        {
            // First throws InvalidOperationException when no map entry starts exactly at this
            // offset, so an address inside a multi-byte parameter is not accepted.
            var param = Map.MemoryMapDefinitions.Entries.First(x => x.Offset_Dec == address);

            switch (param.ParameterType)
            {
                case MemoryDataType.Word:
                    return Convert.ToString(GetWordValueAt(address));
                case MemoryDataType.LongWord:
                    return Convert.ToString(GetLongWordValueAt(address));
                case MemoryDataType.Ascii:
                    return Convert.ToString(GetAsciiValueAt(address));
                case MemoryDataType.Byte:
                case MemoryDataType.Bit:
                default:
                    return Convert.ToString(GetByteValueAt(address));
            }
        }

        public void SaveToMotorolaHexFile(string strFilespec)
        {
            // File.Create replaces any existing file, and the stream overload closes the stream
            // when it finishes.
            SaveToMotorolaHexFile(System.IO.File.Create(strFilespec));
        }

        public void SaveToMotorolaHexFile(System.IO.Stream stream)
        {
            var CS = 0;
            using (var fileStream = new System.IO.StreamWriter(stream))
            {
                // The S0 header holds count 0x17, a zero three-byte address, twelve timestamp
                // digits taken as six hex bytes, the user name left-padded to twelve characters
                // and hex-encoded as UTF-8, and MemoryMapType as one byte. The loader reads that
                // last byte back from character 46.
                var strI = "S01700" + "0000" + DateTime.Now.ToString("MMddyyHHmmss") +
                           System.BitConverter.ToString(System.Text.Encoding.UTF8.GetBytes(Environment.UserName.PadLeft(12, ' ')))
                                   .Replace("-", "") + MemoryMapType.ToString("X2");

                // The record checksum sums every byte after the S type, count included, and stores
                // 0xFF minus the low byte of that sum. Example: a sum of 0x104 gives 0xFF - 0x04 =
                // 0xFB.
                for (var j = 2; j <= strI.Length - 2; j += 2)
                    CS += int.Parse(strI.Substring(j, 2), System.Globalization.NumberStyles.AllowHexSpecifier);

                CS = (0xff - (CS & 0xff));
                strI = strI + CS.ToString("X2");
                fileStream.WriteLine(strI);

                var intEEBegin = Map.MemoryMapDefinitions.MetaData.BlockVEEBegin;
                var intEELength = Map.MemoryMapDefinitions.MetaData.BlockVEELength;
                // Writes one S2 record per sixteen bytes, with count 0x14 (20) covering a
                // three-byte address, sixteen data bytes and the checksum. The address written is
                // the image offset plus BlockVEEBegin, while the data comes from the image at
                // offset j. With a begin of 0x100, the record for j = 16 carries address 000110.
                for (var j = 0; j <= intEELength - 1; j += 16)
                {
                    var strRec = "S214";
                    strRec = strRec + (j + intEEBegin).ToString("X6");
                    // The checksum starts with the count byte and the three address bytes found at
                    // characters 2-9.
                    CS = int.Parse(strRec.Substring(2, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
                    CS += int.Parse(strRec.Substring(4, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
                    CS += int.Parse(strRec.Substring(6, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
                    CS += int.Parse(strRec.Substring(8, 2), System.Globalization.NumberStyles.AllowHexSpecifier);

                    for (var k = 0; k <= 15; k++)
                    {
                        var returnValue = GetByteValueAt(Convert.ToInt16(j + k));
                        strRec += returnValue.ToString("X2");
                        CS += returnValue;
                    }

                    CS = 0xff - (CS & 0xff);
                    strRec = strRec + CS.ToString("X2");
                    fileStream.WriteLine(strRec);
                }
                // Terminating S8 record: count 4, address 000000 and checksum 0xFF - 0x04 = 0xFB.
                // This is the exact line the loader requires.
                fileStream.WriteLine("S804000000FB");
                // Closing the writer also closes the underlying stream.
                fileStream.Close();
            }
        }

        /// <summary>
        /// Written into the S0 header on save, and set from it on load before the map's begin
        /// offset is read.
        /// </summary>
        public virtual int MemoryMapType { get; set; }

        /// <summary>
        ///     PwmModeAllowed
        /// </summary>
        /// <returns>Boolean</returns>
        public bool PwmModeAllowed { get { return (this.GetByteValueAt("_nvFeatureSet") & 1) == 0; } }

        /// <summary>
        ///     ConstantCfmModeAllowed
        /// </summary>
        /// <returns>Boolean</returns>
        public bool ConstantCfmModeAllowed { get { return (this.GetByteValueAt("_nvFeatureSet") & 8) == 0; } }

        /// <summary>
        ///     ConstantSpeedModeAllowed
        /// </summary>
        /// <returns>Boolean</returns>
        public bool ConstantSpeedModeAllowed { get { return (this.GetByteValueAt("_nvFeatureSet") & 16) == 0; } }

        public bool ValidateExpectedVoltage(MotorVoltageType objComparisonVoltage, Common.ProductTypes objComparisonMpt, byte bytComparisonContRev)
        {
            // Matches when the voltages are equal. It also accepts V230 for an MELVAVEL_DC product on
            // controller revision 20.
            return (objComparisonVoltage == MotorVoltage) ||
                (objComparisonMpt == Common.ProductTypes.MELVAVEL_DC && bytComparisonContRev == 20 &&
                 objComparisonVoltage == MotorVoltageType.V230);
        }

        public void LoadFromMotorolaHexFile(string strFilespec, out bool isEmpty)
        {
            int recordCnt = 0, ei = 0, intEEBegin = 0;

            // A missing file is reported before the try block, so it is not wrapped as a corrupted
            // file.
            if (!System.IO.File.Exists(strFilespec))
            {
                var fileExp = new System.IO.FileNotFoundException();
                throw new Exceptions.MotorCommunicationException("Recovery file not found", fileExp);
            }

            // GUID regeneration is off during the load and restored in finally, so loading changes
            // GUID_EE only through GUID bytes the file itself contains.
            var autoUpdate = this.GuidAutoUpdateAllowed;
            this.GuidAutoUpdateAllowed = false;
            System.IO.StreamReader fileStream = null;

            try
            {
                fileStream = new System.IO.StreamReader(strFilespec);
                string strLine;

                do
                {
                    try
                    {
                        strLine = fileStream.ReadLine();
                        // recordCnt also counts the final read that returns null. A file with no
                        // lines therefore ends with 1 and reports isEmpty true, while one line
                        // gives 2.
                        recordCnt++;
                        if (strLine == null)
                            break;
                    }
                    catch (Exception ex)
                    {
                        throw new Exceptions.MotorCommunicationException("Error reading line " + recordCnt.ToString() + " from recovery file", ex);
                    }
                    // Lines of eight characters or fewer are skipped, as are record types other
                    // than S0, S1, S2 and S8.
                    if ((strLine != null) & (strLine.Length > 8))
                    {
                        var recordType = strLine.Substring(0, 2);
                        switch (recordType)
                        {
                            case "S0":
                                {
                                    int checkSumRead = 0;
                                    // The checksum covers every hex pair from character 2 up to,
                                    // but not including, the last pair, which holds the stored
                                    // checksum.
                                    for (short j = 2; j <= Convert.ToInt16(strLine.Length - 4); j += 2)
                                    {
                                        checkSumRead += int.Parse(strLine.Substring(j, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
                                    }
                                    checkSumRead = 0xff - (Convert.ToByte(checkSumRead & 0xff));
                                    if (byte.Parse(strLine.Substring(strLine.Length - 2, 2), System.Globalization.NumberStyles.AllowHexSpecifier) != checkSumRead)
                                        throw new Exceptions.MotorCommunicationException("Checksum Error");

                                    // The map type is set first, then BlockVEEBegin is read. Data
                                    // records that come before an S0 line use a begin of 0.
                                    this.MemoryMapType = int.Parse(strLine.Substring(46, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
                                    intEEBegin = Map.MemoryMapDefinitions.MetaData.BlockVEEBegin;
                                }
                                break;
                            case "S1":
                                {
                                    int checkSumRead = 0;
                                    for (short j = 2; j <= Convert.ToInt16(strLine.Length - 4); j += 2)
                                    {
                                        checkSumRead += int.Parse(strLine.Substring(j, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
                                    }
                                    checkSumRead = 0xff - (Convert.ToByte(checkSumRead & 0xff));
                                    if (byte.Parse(strLine.Substring(strLine.Length - 2, 2), System.Globalization.NumberStyles.AllowHexSpecifier) != checkSumRead)
                                        throw new Exceptions.MotorCommunicationException("Checksum error in recovery file");

                                    // S1 records carry a 16-bit address at characters 4-7 and data
                                    // from character 8. The address is made relative to
                                    // BlockVEEBegin, and records outside 0 to SZ_EE are skipped.
                                    ei = int.Parse(strLine.Substring(4, 4), System.Globalization.NumberStyles.AllowHexSpecifier);
                                    ei -= intEEBegin;
                                    if (!((ei >= 0) & (ei < SZ_EE)))
                                        break;
                                    var nb = int.Parse(strLine.Substring(2, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
                                    // The count includes two address bytes and one checksum byte,
                                    // so nb - 3 data bytes are copied; for example, a count of
                                    // 0x13 (19) carries 16 data bytes.
                                    var nd = new byte[nb - 2];
                                    for (var j = 0; j <= nb - 4; j++)
                                    {
                                        nd[j] = byte.Parse(strLine.Substring((j * 2) + 8, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
                                    }
                                    for (short j = 0; j <= Convert.ToInt16(nb - 4); j++)
                                    {
                                        try
                                        {
                                            UpdateByteValueAt(Convert.ToInt16(ei + j), nd[j]);
                                        }
                                        catch (Exception)
                                        {
                                            // A failed write becomes a
                                            // MotorCommunicationException, which the outer catch
                                            // wraps again as a corrupted-file error.
                                            throw new Exceptions.MotorCommunicationException("Memory address not in valid user memory");
                                        }
                                    }
                                }
                                break;
                            case "S2":
                                {
                                    int checkSumRead = 0;
                                    for (short j = 2; j <= Convert.ToInt16(strLine.Length - 4); j += 2)
                                    {
                                        checkSumRead += int.Parse(strLine.Substring(j, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
                                    }
                                    checkSumRead = 0xff - (Convert.ToByte(checkSumRead & 0xff));
                                    if (byte.Parse(strLine.Substring(strLine.Length - 2, 2), System.Globalization.NumberStyles.AllowHexSpecifier) != checkSumRead)
                                        throw new Exceptions.MotorCommunicationException("Checksum error");

                                    // S2 records use a 24-bit address at characters 4-9 and data
                                    // from character 10. The count covers three address bytes and
                                    // the checksum, so nb - 4 bytes are written; 0x14 gives 16,
                                    // matching the saver.
                                    ei = int.Parse(strLine.Substring(4, 6), System.Globalization.NumberStyles.AllowHexSpecifier);
                                    ei -= intEEBegin;
                                    if (!((ei >= 0) & (ei <= SZ_EE)))
                                        break;
                                    var nb = int.Parse(strLine.Substring(2, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
                                    var nd = new byte[nb - 3];
                                    for (short j = 0; j <= Convert.ToInt16(nb - 5); j++)
                                    {
                                        nd[j] = byte.Parse(strLine.Substring(j * 2 + 10, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
                                    }
                                    for (short j = 0; j <= Convert.ToInt16(nb - 5); j++)
                                    {
                                        try
                                        {
                                            UpdateByteValueAt(Convert.ToInt16(ei + j), nd[j]);
                                        }
                                        catch (Exception ex)
                                        {
                                            throw new Exceptions.MotorCommunicationException("Memory address not in valid user memory", ex);
                                        }
                                    }
                                }
                                break;
                            case "S8":
                                {
                                    // The end record must match the saver's terminator character
                                    // for character.
                                    if (strLine != "S804000000FB")
                                        throw new Exceptions.MotorCommunicationException("Badly formatted EOF Record");
                                }
                                break;
                        }
                    }
                } while (strLine != null);

                fileStream.Close();
                isEmpty = (recordCnt <= 1) ? true : false;
                this.GuidAutoUpdateAllowed = autoUpdate;
            }
            catch (Exception ex)
            {
                // Every failure inside, including checksum, address and format errors, surfaces as
                // "Corrupted motor recovery file" with the specific error as the inner exception.
                throw new Exceptions.MotorCommunicationException("Corrupted motor recovery file", ex);
            }
            finally
            {
                fileStream?.Dispose();
                this.GuidAutoUpdateAllowed = autoUpdate;
            }
        }

        public RegulationMode RegMode
        {
            get
            {
                // Bits 3-4 of _nvFlg1 (mask 0x18) hold the regulation mode: 8 means Cfm and 16
                // means Speed. Both 0 and 24 read as Torque.
                switch (GetByteValueAt("_nvFlg1") & 0x18)
                {
                    case 8:
                        return RegulationMode.Cfm;
                    case 16:
                        return RegulationMode.Speed;
                    default:
                        return RegulationMode.Torque;
                }
            }
            set
            {
                switch (value)
                {
                    case RegulationMode.Cfm:
                        // 0xE7 clears bits 3 and 4 before the new pattern is ORed in; Torque
                        // leaves both bits clear.
                        UpdateByteValueAt("_nvFlg1", (byte)((GetByteValueAt("_nvFlg1") & 0xe7) | 0x08));
                        break;
                    case RegulationMode.Speed:
                        UpdateByteValueAt("_nvFlg1", (byte)((GetByteValueAt("_nvFlg1") & 0xe7) | 0x10));
                        break;
                    default:
                        UpdateByteValueAt("_nvFlg1", (byte)(GetByteValueAt("_nvFlg1") & 0xe7));
                        break;
                }
            }
        }

        #region Override support

        public bool Override(string parameterName)
        {
            // Override flags live in the map entries, not in the image. They mark the parameters
            // that UpdateUserMemoryByOverrides copies and ModelOverrides reports.
            return this.Map.Override(parameterName);
        }

        public void Override(string parameterName, bool overridden)
        {
            this.Map.Override(parameterName, overridden);
        }

        public bool Override(short parameterOffset)
        {
            return this.Map.Override(parameterOffset);
        }

        public void Override(short parameterOffset, bool overridden)
        {
            this.Map.Override(parameterOffset, overridden);
        }

        public void Override(string parameterName, string value, bool overridden = true)
        {
            // Looks the name up as given, then with an "_nv" prefix, so "Flg1" finds "_nvFlg1". A
            // name found neither way is logged as a warning and ignored.
            var param = this.Map.ParameterByName(parameterName);
            if (param == null)
            {
                param = Map.ParameterByName("_nv" + parameterName);
                if (param == null)
                {
                    Logger.Warn(Utilities.Logging.LogTypes.FileAndInternalBuffer, ModuleName, "Override " + parameterName + " is not recognized and it will be ignored.");
                    return;
                }
            }

            // The text is parsed to the parameter's width. Text that does not parse leaves memory
            // unchanged, but the override flag is still set below. ASCII and other types fall to
            // the byte branch and take a decimal number.
            switch (param.ParameterType)
            {
                case MemoryDataType.Word:
                    int wordValue;
                    if (Int32.TryParse(value, out wordValue))
                    {
                        UpdateWordValueAt(param.Offset_Dec, wordValue);
                    }
                    break;

                case MemoryDataType.LongWord:
                    long longValue;
                    if (long.TryParse(value, out longValue))
                    {
                        UpdateLongWordValueAt(param.Offset_Dec, longValue);
                    }
                    break;

                case MemoryDataType.Byte:
                case MemoryDataType.Bit:
                default:
                    byte byteValue;
                    if (byte.TryParse(value, out byteValue))
                    {
                        UpdateByteValueAt(param.Offset_Dec, byteValue);
                    }
                    break;
            }
            this.Override(param.Offset_Dec, overridden);
        }

        public static SlewRate GetSlewRate(string slewRateStr)
        {
            // Accepts only the decimal strings 0 to 15; anything else, including padded text,
            // throws InvalidEnumArgumentException.
            switch (slewRateStr.ToLower())
            {
                case "0":
                    return SlewRate.S0;
                case "1":
                    return SlewRate.S1;
                case "2":
                    return SlewRate.S2;
                case "3":
                    return SlewRate.S3;
                case "4":
                    return SlewRate.S4;
                case "5":
                    return SlewRate.S5;
                case "6":
                    return SlewRate.S6;
                case "7":
                    return SlewRate.S7;
                case "8":
                    return SlewRate.S8;
                case "9":
                    return SlewRate.S9;
                case "10":
                    return SlewRate.S10;
                case "11":
                    return SlewRate.S11;
                case "12":
                    return SlewRate.S12;
                case "13":
                    return SlewRate.S13;
                case "14":
                    return SlewRate.S14;
                case "15":
                    return SlewRate.S15;
                default:
                    throw new InvalidEnumArgumentException();
            }
        }

        #endregion

        public short PwmTurnOffPoint
        {
            // Same byte as VspdOffThreshold. The setter's Convert.ToByte throws OverflowException
            // for values outside 0-255.
            get { return Convert.ToInt16(GetByteValueAt("_nvDf_off")); }
            set
            {
                UpdateByteValueAt("_nvDf_off", Convert.ToByte(value));
            }
        }

        public short PwmTurnOnPoint
        {
            // Same byte as VspdOnThreshold, with the same 0-255 limit on writes.
            get { return Convert.ToInt16(GetByteValueAt("_nvDf_on")); }
            set
            {
                UpdateByteValueAt("_nvDf_on", Convert.ToByte(value));
            }
        }

        public short PwmDemand(PWMDemandLevel demandLevel)
        {
            // Min and Max map to the same bytes as VspMin and VspMax; any other level throws
            // InvalidDataException.
            return GetPwmDemand(demandLevel);
        }

        public void PwmDemand(PWMDemandLevel demandLevel, short value)
        {
            SetPwmDemand(demandLevel, value);
        }

        public Hashtable ModelOverrides
        {
            get
            {
                // Builds a new table on each read, keyed by parameter name, holding the current
                // value of every entry flagged Override. ASCII and other types are read as a
                // single byte.
                var overriddenElements = new Hashtable();

                foreach (var element in Map.MemoryMapDefinitions.Entries.Where(e => e.Override))
                {
                    int elementValue;
                    switch (element.ParameterType)
                    {
                        case MemoryDataType.Word:
                            elementValue = GetWordValueAt(element.Offset_Dec);
                            break;
                        case MemoryDataType.LongWord:
                            elementValue = Convert.ToInt32(GetLongWordValueAt(element.Offset_Dec));
                            break;
                        default:
                            elementValue = GetByteValueAt(element.Offset_Dec);
                            break;
                    }
                    // Hashtable.Add throws ArgumentException if two flagged entries share a
                    // parameter name.
                    overriddenElements.Add(element.Parameter, elementValue);
                }
                return overriddenElements;
            }
        }

        public static void XMLLine(ref string strXML, string pName, string pValue, short indentSpaces = 0)
        {
            // Appends indentSpaces spaces and then one element line to strXML. pName and pValue
            // are inserted as given, without escaping.
            for (short i = 0; i < indentSpaces; i++)
            {
                strXML += " ";
            }
            strXML = strXML + "<" + pName + ">" + pValue + "</" + pName + ">" + Environment.NewLine;
        }

        public static string Encode(string s)
        {
            // Base64 of the UTF-8 bytes. Decode reverses it and throws FormatException on text
            // that is not valid Base64.
            return Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(s));
        }

        public static string Decode(string s)
        {
            var plainTextBytes = Convert.FromBase64String(s);
            return System.Text.Encoding.UTF8.GetString(plainTextBytes);
        }

        public static bool GetBit(byte byteValue, short bitToGet)
        {
            // Bit 0 is the least significant, and bit indexes run 0-7. Example: GetBit(0x09, 3) is
            // true.
            var bitMask = (byte)(0x01 << bitToGet);
            return ((byteValue & bitMask)) == bitMask;
        }

        public static byte SetBit(byte byteValue, short bitToSet)
        {
            // Example: SetBit(0x01, 3) gives 0x09.
            var bitMask = Convert.ToByte(Math.Pow(2, bitToSet));
            return (byte)(byteValue | bitMask);
        }

        public static byte ClearBit(byte byteValue, short bitToSet)
        {
            // The mask is the bit's value XORed with 0xFF. Example: ClearBit(0x0F, 1) uses mask
            // 0xFD and gives 0x0D.
            var bitMask = Convert.ToByte((int)Math.Pow(2, bitToSet) ^ 0xFF);
            return (byte)(byteValue & bitMask);
        }

        public MotorVoltageType MotorVoltageTypeByValue(byte value)
        {
            // Only the top three bits count. All zero means V230, or V460 on controller revision
            // 20. 0x40, 0x80 and 0xC0 map to V115, V277 and V460, while 0x20, 0x60, 0xA0 and 0xE0
            // are Unknown.
            switch (value & 0xE0)
            {
                case 0: // 0x00
                    return (ContRev() != 20) ? MotorVoltageType.V230 : MotorVoltageType.V460;

                case 2*32: // 0x40
                    return MotorVoltageType.V115;

                case 2*2*32: // 0x80
                    return MotorVoltageType.V277;

                case 6*32: // 0xC0
                    return MotorVoltageType.V460;

                default:
                    return MotorVoltageType.Unknown;
            }
        }

        public static double GetIntersection(double x1, double y1, double x2, double y2, double x3)
        {
            // Evaluates the line through (x1, y1) and (x2, y2) at x3. Example: (0, 0) and (10, 20)
            // at x3 = 5 give slope 2, intercept 0 and result 10. Equal x values make the slope
            // divide by zero, which yields an infinite or NaN double rather than an exception.
            var b = GetYAxisIntercept(x1, y1, x2, y2);
            var m = GetSlope(x1, y1, x2, y2);

            return m * x3 + b;
        }

        public static double GetYAxisIntercept(double x1, double y1, double x2, double y2)
        {
            var m = GetSlope(x1, y1, x2, y2);
            // The intercept is b = y2 - m * x2; for the example line it is 20 - 2 * 10 = 0.
            return y2 - m * x2;
        }

        public static double GetYIntercept(double x1, double x2, double y2)
        {
            // Scales along the line from the origin through (x2, y2). Example: x1 = 5, x2 = 10 and
            // y2 = 20 give 10.
            return (y2 / x2) * x1;
        }

        public static double GetXAxisIntercept(double x1, double y1, double x2, double y2, double y3)
        {
            var m = GetSlope(x1, y1, x2, y2);

            // Returns (y3 - y1) / m, the horizontal distance from x1 to where the line reaches y3;
            // it equals the x coordinate only when x1 is 0. Example: (0, 0), (10, 20) and y3 = 10
            // give 5.
            return (y3 - y1) / m;
        }

        public static double GetSlope(double x1, double y1, double x2, double y2)
        {
            var delta1 = y2 - y1;
            var delta2 = x2 - x1;
            var m = delta1 / delta2;

            return m;
        }

        protected void InitDefaults()
        {
            try
            {
                // Writes each map entry's default into the image; entries without a size are
                // skipped.
                foreach (var entry in Map.MemoryMapDefinitions.Entries)
                {
                    // Negative offsets become -1. Word and long word writes then do nothing, while
                    // byte writes throw and stop the loop.
                    var offset = (entry.Offset_Dec) >= 0 ? entry.Offset_Dec : (short)-1;
                    var dfltValStr = entry.Parameter_Default ?? string.Empty;
                    if (entry.Parameter_Size != null)
                        switch (entry.ParameterType)
                        {
                            case MemoryDataType.Word:
                                // Word defaults are masked to 16 bits, so "-1" stores 0xFFFF.
                                UpdateWordValueAt(offset, int.Parse(dfltValStr) & 0xFFFF);
                                break;
                            case MemoryDataType.LongWord:
                                UpdateLongWordValueAt(offset, long.Parse(dfltValStr));
                                break;
                            case MemoryDataType.Byte:
                            case MemoryDataType.Ascii:
                            case MemoryDataType.Bit:
                            default:
                                // Byte, ASCII and bit defaults are parsed as numbers and masked to
                                // 8 bits, so "300" stores 44 (300 & 255) and "-1" stores 0xFF.
                                UpdateByteValueAt(offset, Convert.ToByte((short.Parse(dfltValStr)) & 0xFF));
                                break;
                        }
                }
            }
            catch (Exception ex)
            {
                // A parse or write failure stops the remaining defaults and is rethrown; entries
                // already written keep their defaults.
                throw new Exceptions.MotorCommunicationException("Unable to initialize User Memory from Defaults.", ex);
            }
        }

        protected virtual Common.RotationDirection GetRotation(byte offDelay)
        {
            // Bit 0 of the given flag byte: clear means CW, set means CCW.
            return !Convert.ToBoolean(offDelay & 0x01) ? Common.RotationDirection.CW : Common.RotationDirection.CCW;
        }

        protected virtual byte SetRotation(byte startingByteValue, Common.RotationDirection direction)
        {
            switch (direction)
            {
                case Common.RotationDirection.CW:
                    // Only bit 0 changes: 0xFE clears it for CW, and 0x01 then sets it again for
                    // CCW. Any other direction value throws.
                    return Convert.ToByte(startingByteValue & 0xfe);
                case Common.RotationDirection.CCW:
                    return Convert.ToByte((startingByteValue & 0xfe) | 0x01);
            }
            throw new InvalidEnumArgumentException();
        }

        /// <summary>
        ///    Description: This method calculates and sets the Pass Mark Values based upon the parameters selected for pass mark.
        ///    To set the Pass Mark, you must view the values in the Pass Marks Section of the EEPROM Map
        ///    to find the corresponding offset in Decimal
        ///    Each parameter determines how many bit positions must be shifted to set the value one or zero.
        /// </summary>
        public virtual bool DeterminePassMarks()
        {
            
                try
                {
                    // Rebuilds _nvPassmarksNew from scratch. It is zeroed, then bit k takes the
                    // low bit of the k-th word parameter in the order listed, from _NFBurnin at
                    // bit 0 to _NFMTHipot at bit 7. Unknown names read as 0 and leave their bit
                    // clear. Example: with only _NPCTInitial and _NPBurnin odd, the byte is 0x42.
                    this.UpdateByteValueAt("_nvPassmarksNew", 0);
                    this.UpdateByteValueAt("_nvPassmarksNew", (byte)(this.GetByteValueAt("_nvPassmarksNew") | (byte)((this.GetWordValueAt("_NFBurnin") & 0x01) * Math.Pow(2, 0))));
                    this.UpdateByteValueAt("_nvPassmarksNew", (byte)(this.GetByteValueAt("_nvPassmarksNew") | (byte)((this.GetWordValueAt("_NPCTInitial") & 0x01) * Math.Pow(2, 1))));
                    this.UpdateByteValueAt("_nvPassmarksNew", (byte)(this.GetByteValueAt("_nvPassmarksNew") | (byte)((this.GetWordValueAt("_NFCTHipot") & 0x01) * Math.Pow(2, 2))));
                    this.UpdateByteValueAt("_nvPassmarksNew", (byte)(this.GetByteValueAt("_nvPassmarksNew") | (byte)((this.GetWordValueAt("_NPMTinitial") & 0x01) * Math.Pow(2, 3))));
                    this.UpdateByteValueAt("_nvPassmarksNew", (byte)(this.GetByteValueAt("_nvPassmarksNew") | (byte)((this.GetWordValueAt("_NPMTPostBI") & 0x01) * Math.Pow(2, 4))));
                    this.UpdateByteValueAt("_nvPassmarksNew", (byte)(this.GetByteValueAt("_nvPassmarksNew") | (byte)((this.GetWordValueAt("_NPCustInitial") & 0x01) * Math.Pow(2, 5))));
                    this.UpdateByteValueAt("_nvPassmarksNew", (byte)(this.GetByteValueAt("_nvPassmarksNew") | (byte)((this.GetWordValueAt("_NPBurnin") & 0x01) * Math.Pow(2, 6))));
                    this.UpdateByteValueAt("_nvPassmarksNew", (byte)(this.GetByteValueAt("_nvPassmarksNew") | (byte)((this.GetWordValueAt("_NFMTHipot") & 0x01) * Math.Pow(2, 7))));
                }
                catch
                {
                    // A failure returns false, and any bits already written stay in place.
                    return false;
                }

                return true;

        }

        /// <summary>
        /// Determines if it is completely valid based upon model specific conditions.
        /// </summary>
        /// <returns></returns>
        public virtual bool IsFWReportingItAsValid(Shared.Communication.SerialBox.Interfaces.ICommManager commManager, out string failedSections)
        {
            // Asks the controller to verify sections 1 to 3. The comm manager fills
            // failedSections, and only Success counts as valid.
            var results = commManager.RequestMotorMemoryChecksumVerification(new[]
            {Shared.Communication.SerialBox.MemorySectionNumber.Section1, Shared.Communication.SerialBox.MemorySectionNumber.Section2, Shared.Communication.SerialBox.MemorySectionNumber.Section3}, out failedSections);
            return results == Common.CommManagerCode.Success;
        }


        /// <summary>
        /// True only when each of the first three checksum sections holds at least one byte that is
        /// neither 0x00 nor 0xFF.
        /// </summary>
        protected bool MemoryContentsAreValid { get { return MemorySectOneIsValid && MemorySectTwoIsValid && MemorySectThreeIsValid; } }
        private bool MemorySectOneIsValid { get { return SectionIsValid(0, Map.OffsetOfParameter("_nvChecksum0") - 1); } }
        /// <summary>
        /// Sections lie between the checksum words. Section one ends just before _nvChecksum0, and
        /// each later section starts two bytes after the previous checksum word, so the word itself
        /// is skipped.
        /// </summary>
        private bool MemorySectTwoIsValid { get { return SectionIsValid(Map.OffsetOfParameter("_nvChecksum0") + 2, Map.OffsetOfParameter("_nvChecksum1") - 1); } }
        private bool MemorySectThreeIsValid { get { return SectionIsValid(Map.OffsetOfParameter("_nvChecksum1") + 2, Map.OffsetOfParameter("_nvChecksum2") - 1); } }
        private bool SectionIsValid(int startOffset, int endOffset)
        {
            for (var x = startOffset; x <= endOffset; x++)
            {
                // A section made only of 0x00 and 0xFF bytes counts as blank, so it is not valid.
                if (M_VEE[x] != 0x00 && M_VEE[x] != 0xFF)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Sums modulo 255 over the inclusive range: tmpLow adds each byte, and tmpHigh adds the
        /// running tmpLow values. The two check bytes are derived from those sums. Example: bytes
        /// 1, 2 give tmpLow 3 and tmpHigh 4. Then chkLow is 255 - 7 = 248 and chkHigh is 255 - (3 +
        /// 248) % 255 = 4, so the result is 0x04F8.
        /// </summary>
        private int Checksum(int shtStartingOffset, int intEndingOffset, out byte chkLow, out byte chkHigh)
        {
            var tmpLow = 0;
            var tmpHigh = 0;

            for (var x = shtStartingOffset; x <= intEndingOffset; x++)
            {
                tmpLow = (tmpLow + M_VEE[x]) % 0xFF;
                tmpHigh = (tmpLow + tmpHigh) % 0xFF;
            }

            chkLow = Convert.ToByte(0xFF - (tmpLow + tmpHigh) % 0xFF);
            chkHigh = Convert.ToByte(0xFF - (tmpLow + Convert.ToInt16(chkLow)) % 0xFF);

            return Convert.ToInt32(chkHigh) << 8 | Convert.ToInt32(chkLow);
        }

        /// <summary>
        /// Defaults to true; a model sets it false when it has no secondary memory.
        /// </summary>
        public virtual bool HasSecondaryMemory { get; protected set; } = true;

        private short GetPwmDemand(PWMDemandLevel demandLevel)
        {
            return Convert.ToInt16(GetByteValueAt(LookupPwmDemandTag(demandLevel)));
        }

        private void SetPwmDemand(PWMDemandLevel demandLevel, short value)
        {
            UpdateByteValueAt(LookupPwmDemandTag(demandLevel), Convert.ToByte(value));
        }

        private string LookupPwmDemandTag(PWMDemandLevel demandLevel)
        {
            switch (demandLevel)
            {
                case PWMDemandLevel.Min:
                    return "_nvVspdMin";
                case PWMDemandLevel.Max:
                    return "_nvVspdMax";
                default:
                    throw new System.IO.InvalidDataException("Invalid combination of demand level");
            }
        }

        private Utilities.IntegrityVerification.IIntegrityVerification IntegrityVerification
        {
            get
            {
                // Resolved from the service locator on first use and then cached per instance.
                return _integrityVerification ?? (_integrityVerification = Microsoft.Practices.ServiceLocation.ServiceLocator.Current.GetInstance<Utilities.IntegrityVerification.IIntegrityVerification>());
            }
        }

        private Utilities.Logging.Interfaces.IAppLogger Logger
        {
            get
            {
                // Cached in the static _logger, so later instances reuse the first logger
                // resolved.
                return _logger ?? (_logger = Microsoft.Practices.ServiceLocation.ServiceLocator.Current.GetInstance<Utilities.Logging.Interfaces.IAppLogger>());
            }
        }

        protected virtual bool NoRun_Mode
        {
            get
            {
                // True when bits 0-2 of _nvFlg1 are all clear. Setting false changes nothing.
                return GetByteValueAt("_nvFlg1") == (GetByteValueAt("_nvFlg1") & Convert.ToByte(248));
            }
            set
            {
                if (value)
                {
                    // First turn off all mode bits
                    UpdateByteValueAt("_nvFlg1", (byte)(GetByteValueAt("_nvFlg1") & Convert.ToByte(248)));

                }
            }
        }

        protected virtual bool Autoswitch_Mode
        {
            get
            {
                // Autoswitch means bits 0 and 1 are both set. Setting clears bits 0-2 first, and
                // clearing with 252 removes bits 0 and 1.
                return GetByteValueAt("_nvFlg1") == (GetByteValueAt("_nvFlg1") | Convert.ToByte(3));
            }
            set
            {
                if (value)
                {
                    // First turn off all mode bits
                    UpdateByteValueAt("_nvFlg1", (byte)(GetByteValueAt("_nvFlg1") & Convert.ToByte(248)));
                    // now turn on Autoswitch mode bits
                    UpdateByteValueAt("_nvFlg1", (byte)(GetByteValueAt("_nvFlg1") | Convert.ToByte(3)));
                }
                else
                {
                    UpdateByteValueAt("_nvFlg1", (byte)(GetByteValueAt("_nvFlg1") & Convert.ToByte(252)));
                }
            }
        }

        #region Events

        /// <summary>
        /// Raised by the GUID_EE setter only when the stored value actually changes, with null
        /// event arguments.
        /// </summary>
        public event EventHandler GuidValueChanged;

        #endregion
    }
}
