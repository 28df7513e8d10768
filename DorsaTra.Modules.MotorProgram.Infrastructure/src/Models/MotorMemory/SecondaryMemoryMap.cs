/*
 * Loads an encrypted, XML-shaped memory map file and answers lookups against its entries.
 * Initialize must run first: it decrypts the file into MemoryMapDefinitions, and every lookup
 * except GetParameterForOffset reads that property without a null check. Name and id lookups scan
 * Entries in file order and return the first match. The typed accessors convert an entry's text
 * fields into numbers or flags, falling back to 0, -1, false or null when a value is missing.
 * GetParameterForOffset works the other way round, finding which entry's byte span covers a given
 * offset.
 */
using DorsaTra.Utilities.Logging.Interfaces;
using Microsoft.Practices.ServiceLocation;
using System.Collections.Generic;
using System.Xml.Serialization;
using DorsaTra.Modules.MotorProgram.Infrastructure.Exceptions;
using DorsaTra.Modules.MotorProgram.Infrastructure.Helpers;
using DorsaTra.Utilities.Logging;
using System.IO;
using System;
using System.Linq;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.Models.MotorMemory;

namespace DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory
{
    /// <summary>
    /// T1 is the deserialized file root, T2 its entry type and T3 its metadata type, so derived
    /// maps can add fields while reusing these lookups.
    /// </summary>
    public class SecondaryMemoryMap<T1, T2, T3> where T1 : SecondaryMemoryMapDefinitionBase<T2, T3>
                                                    where T2 : SecondaryMemoryMapDefinitionEntryBase
                                                    where T3 : SecondaryMemoryMapMetaDataBase
    {
        #region Private Members
        /// <summary>
        /// Returned by OffsetOfParameter when the name is unknown; a real offset from the file is
        /// never expected to be negative.
        /// </summary>
        private const short DEFAULT_PARAMETER_OFFSET = -1;
        /// <summary>
        /// Flag fields count as set only when they equal this after upper-casing, so "y" passes but
        /// "Yes" does not.
        /// </summary>
        private const string PARAMETER_YES_VALUE = "Y";

        private DorsaTra.Utilities.Logging.Interfaces.IAppLogger _logger;
        #endregion Private Members

        #region Public Functions
        /// <summary>
        /// fileName is resolved against the application's base directory, not the current working
        /// directory. A missing file is logged and then raised as a MotorCommunicationException.
        /// MemoryMapDefinitions is only assigned if decryption succeeds.
        /// </summary>
        public void Initialize(string fileName)
        {
            // Prepend application path
            string fullFilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, fileName);

            if (!File.Exists(fullFilePath))
            {
                Logger.Error(LogTypes.None, "Secondary Memory Helper", $"Could not find file {fullFilePath}.", null);

                throw new MotorCommunicationException("Secondary Memory Map File not found", new FileNotFoundException());
            }

            try
            {
                // Read in memory map file and decrypt it
                MemoryMapDefinitions = MemoryMapHelper.DecryptedMemoryMapFile<T1>(fullFilePath);

                // Each description is scanned once and every "(%3C" is replaced with "(<".
                foreach (T2 curDefinition in MemoryMapDefinitions.Entries)
                {
                    curDefinition.Parameter_Description = curDefinition.Parameter_Description.Replace("(%3C", "(<");
                }
            }
            catch (Exception ex)
            {
                throw new MotorCommunicationException("Unable to decrypt Secondary Memory Map Definition File", ex);
            }
        }

        #endregion Public Functions

        #region Public Properties
        public T1 MemoryMapDefinitions { get; set; }

        /// <summary>
        /// Matching is ordinal and ignores case, so "speed" finds "SPEED". Returns null when no
        /// entry matches or Entries is null.
        /// </summary>
        public T2 ParameterByName(string parameterName)
        {
            return (MemoryMapDefinitions.Entries?.FirstOrDefault(x => x.Parameter.Equals(parameterName,
                StringComparison.OrdinalIgnoreCase)));
        }



        public T2 ParameterById(int parameterId)
        {
            return (MemoryMapDefinitions.Entries?.FirstOrDefault(x => x.Id == parameterId));
        }

        public short OffsetOfParameter(string parameterName)
        {
            // A missing entry leaves offset null, which is distinct from a real offset of 0.
            short? offset = ParameterByName(parameterName)?.Offset_Dec;

            if (offset == null)
            {
                Logger.Log(LogTypes.None, LogLevels.Emergency, "Secondary Memory Map", $"Could not find offset for parameter '{parameterName}'.", null, "");
            }

            // For example, an unknown name logs an emergency entry and yields -1, so callers must
            // check for it before addressing memory.
            return offset ?? DEFAULT_PARAMETER_OFFSET;
        }

        public short ParameterDefault(string parameterName)
        {
            var parameter = (SecondaryMemoryMapDefinitionEntryBase)ParameterByName(parameterName);
            // TryParse sets the out value to 0 on failure, so a missing entry, a null default or
            // text such as "0x10" all return 0.
            short.TryParse(parameter?.Parameter_Default, out short defaultValue);
            return defaultValue;
        }

        /// <summary>
        /// Returns the minimum parameter value allowed as a Short
        /// </summary>
        public short ParameterValidMinShort(string parameterName)
        {
            // The long is narrowed without a range check; in the default unchecked context 40000
            // becomes -25536. A missing entry or an unparsable minimum returns 0.
            var minValue = ((SecondaryMemoryMapDefinitionEntryBase)ParameterByName(parameterName))?.ParameterMinValue;
            return minValue == null ? (short)0 : (short)(long)minValue;
        }

        /// <summary>
        /// Returns the minimum parameter value allowed as a Word
        /// </summary>
        public int ParameterValidMinWord(string parameterName)
        {
            // Same null handling as the short form; values fit whenever they are within the int
            // range.
            var maxValue = ((SecondaryMemoryMapDefinitionEntryBase)ParameterByName(parameterName))?.ParameterMinValue;
            return maxValue == null ? 0 : (int)(long)maxValue;
        }

        /// <summary>
        /// Returns the parsed value unchanged, with 0 standing in for a missing entry or unparsable
        /// text, so 0 cannot be told apart from "no minimum".
        /// </summary>
        public long ParameterValidMinLWord(string parameterName)
        {
            var minValue = ((SecondaryMemoryMapDefinitionEntryBase)ParameterByName(parameterName))?.ParameterMinValue;
            return minValue ?? 0;
        }

        public string ParameterValidMinText(string parameterName)
        {
            return ((SecondaryMemoryMapDefinitionEntryBase)ParameterByName(parameterName))?.Parameter_Min_Text;
        }

        /// <summary>
        /// Returns the maximum parameter value allowed as a Short
        /// </summary>
        public short ParameterValidMaxShort(string parameterName)
        {
            // Same narrowing as the minimum: a maximum of 70000 becomes 4464 as a short.
            var maxValue = ((SecondaryMemoryMapDefinitionEntryBase)ParameterByName(parameterName))?.ParameterMaxValue;
            return maxValue == null ? (short)0 : (short)(long)maxValue;
        }

        /// <summary>
        /// Returns the maximum parameter value allowed as a Word
        /// </summary>
        public int ParameterValidMaxWord(string parameterName)
        {
            var maxValue = ((SecondaryMemoryMapDefinitionEntryBase)ParameterByName(parameterName))?.ParameterMaxValue;
            return maxValue == null ? 0 : (int)(long)maxValue;
        }

        public long ParameterValidMaxLWord(string parameterName)
        {
            var maxValue = ((SecondaryMemoryMapDefinitionEntryBase)ParameterByName(parameterName))?.ParameterMaxValue;
            return maxValue ?? 0;
        }

        public string ParameterValidMaxText(string parameterName)
        {
            return ((SecondaryMemoryMapDefinitionEntryBase)ParameterByName(parameterName))?.Parameter_Max_Text;
        }

        public string ParameterHelpText(string parameterName)
        {
            return ((SecondaryMemoryMapDefinitionEntryBase)ParameterByName(parameterName))?.Parameter_Help;
        }

        public bool ShowInCustomerDiagnosticGUI(int parameterId)
        {
            // True only when the entry exists and its customer GUI field is "Y" in any letter
            // case.
            string showInGui = ((SecondaryMemoryMapDefinitionEntryBase)ParameterById(parameterId))?.GUI_Customer?.ToUpper();
            return showInGui == PARAMETER_YES_VALUE;
        }

        public bool ShowInLabDiagnosticGUI(int parameterId)
        {
            // True for any non-empty value of this field, whatever its text.
            string showInLabGui = ((SecondaryMemoryMapDefinitionEntryBase)ParameterById(parameterId))?.GUI_Customer;
            return !string.IsNullOrEmpty(showInLabGui);
        }

        public bool AllowCustomerReset(int parameterId)
        {
            // Uses the same rule as the GUI flag: only "Y", in any case, grants the reset.
            string allowCustomerReset =
                ((SecondaryMemoryMapDefinitionEntryBase)ParameterById(parameterId))?.Reset_Customer?.ToUpper();

            return allowCustomerReset == PARAMETER_YES_VALUE;
        }

        public bool AllowLabReset(int parameterId)
        {
            string allowLabReset =
                ((SecondaryMemoryMapDefinitionEntryBase)ParameterById(parameterId))?.Reset_Lab?.ToUpper();

            return allowLabReset == PARAMETER_YES_VALUE;
        }

        /// <summary>
        /// Entries are scanned in file order and the first entry whose span covers offset wins.
        /// Returns null when the map is not loaded or no entry covers the offset.
        /// </summary>
        public string GetParameterForOffset(short offset)
        {
            if (((SecondaryMemoryMapDefinitionBase<T2, T3>)MemoryMapDefinitions)?.Entries == null) { return null; }

            for (int i = 0; i <= (MemoryMapDefinitions.Entries.Count - 1); i++)
            {
                T2 curParameter = MemoryMapDefinitions.Entries[i];

                short defaultOffset = curParameter.Offset_Dec;

                // Span widths by type: a Byte at offset 10 covers only 10, a Word at 10 covers 10
                // and 11, and a LongWord at 20 covers 20 through 23. The sums are computed as int,
                // so they cannot wrap near short.MaxValue.
                switch (curParameter.ParameterType)
                {
                    case MemoryDataType.Byte:
                        if (offset == defaultOffset) { return curParameter.Parameter; }
                        break;
                    case MemoryDataType.Word:
                        if (offset == defaultOffset) { return curParameter.Parameter; }
                        if (offset == defaultOffset + 1) { return curParameter.Parameter; }
                        break;
                    case MemoryDataType.LongWord:
                        if (offset == defaultOffset) { return curParameter.Parameter; }
                        if (offset == defaultOffset + 1) { return curParameter.Parameter; }
                        if (offset == defaultOffset + 2) { return curParameter.Parameter; }
                        if (offset == defaultOffset + 3) { return curParameter.Parameter; }
                        break;
                    // Any other type is matched on its start offset alone.
                    default:
                        if (offset == defaultOffset) { return curParameter.Parameter; }
                        break;
                }
            }

            return null;
        }

        /// <summary>
        /// parameterId must match an entry; the result of ParameterById is dereferenced directly.
        /// </summary>
        public string GetParameterForId(int parameterId)
        {
            return ParameterById(parameterId).Parameter;
        }

        /// <summary>
        /// parameterName must match an entry, compared the same case-insensitive way as
        /// ParameterByName.
        /// </summary>
        public int GetIdForParameter(string parameterName)
        {
            return ParameterByName(parameterName).Id;
        }
        #endregion Public Properties

        #region Private Properties
        /// <summary>
        /// Resolved from the service locator on first use and cached, so the locator must be
        /// configured before the first failure is logged.
        /// </summary>
        private IAppLogger Logger => _logger ?? (_logger = ServiceLocator.Current.GetInstance<IAppLogger>());
        #endregion Private Properties
    }

    /// <summary>
    /// The root element is "dataroot" and carries a "generated" attribute, repeated "sEEdef"
    /// elements and one "sEEmetadata" element.
    /// </summary>
    [Serializable]
    [XmlRoot("dataroot")]
    public class SecondaryMemoryMapDefinitionBase<T1, T2> where T1 : SecondaryMemoryMapDefinitionEntryBase
                                                          where T2 : SecondaryMemoryMapMetaDataBase
    {
        #region Constructor
        public SecondaryMemoryMapDefinitionBase()
        {
            // Starts as an empty list that the XML serializer appends to, so a file with no
            // "sEEdef" elements yields an empty list rather than null.
            Entries = new List<T1>();
        }
        #endregion Constructor

        #region Properties
        [XmlAttribute("generated")]
        public string Generated { get; set; }

        /// <summary>
        /// Without a wrapping element, each "sEEdef" element directly under the root becomes one
        /// list item, in document order.
        /// </summary>
        [XmlElement("sEEdef")]
        public List<T1> Entries { get; set; }

        [XmlElement("sEEmetadata")]
        public T2 MetaData { get; set; }
        #endregion Properties
    }

    [Serializable]
    public class SecondaryMemoryMapDefinitionEntryBase : ISecondaryMemoryMapDefinitionEntry
    {
        #region Properties
        [XmlElement("ID")]
        public int Id { get; set; }

        public string Parameter { get; set; }

        public string Parameter_Size { get; set; }

        public string Parameter_Default { get; set; }

        public string Parameter_Default_Hex { get; set; }

        /// <summary>
        /// Signed 16-bit start offset, compared against offsets by GetParameterForOffset.
        /// </summary>
        public short Offset_Dec { get; set; }

        public string Offset_Hex { get; set; }

        public string Parameter_Description { get; set; }

        public string Parameter_Formula { get; set; }

        /// <summary>
        /// These three flag fields are compared by the map after upper-casing, against "Y".
        /// </summary>
        public string GUI_Customer { get; set; }

        public string Reset_Customer { get; set; }

        public string Reset_Lab { get; set; }

        public string Parameter_Min { get; set; }

        public string Parameter_Max { get; set; }

        public string Parameter_Min_Text { get; set; }

        public string Parameter_Max_Text { get; set; }

        public string Parameter_Help { get; set; }

        public bool Override { get; set; }

        /// <summary>
        /// Marks the map's own metadata entries and its checksum (CRC) entries, which the raw
        /// diagnostic view leaves out.
        /// </summary>
        public bool IsMetaData { get; set; }

        public bool IsCrcData { get; set; }

        // What the MPT51 service's raw diagnostic reader filters by: the definition's kind
        // (MemoryMapDefinition.HostReport for host-report entries), its data type, byte offset and size.
        public string DefinitionType { get; set; }

        [XmlIgnore]
        public Models.MemoryDataType Type => ParameterType;

        [XmlIgnore]
        public int? Parameter_ByteOffsetInt => string.IsNullOrEmpty(Offset_Hex) ? (int?)null : Offset_Dec;

        public int Parameter_GetSizeInBytes() => ParameterType == Models.MemoryDataType.LongWord ? 4 : ParameterType == Models.MemoryDataType.Word ? 2 : 1;

        /// <summary>
        /// Returns null when Parameter_Min is null or not an integer, for example "1.5" or "0x10".
        /// </summary>
        [XmlIgnore]
        public long? ParameterMinValue
        {
            get
            {
                if (!long.TryParse(Parameter_Min, out long parameterMinValue)) { return null; }

                return parameterMinValue;
            }
        }

        /// <summary>
        /// Returns null under the same rules as ParameterMinValue, applied to Parameter_Max.
        /// </summary>
        [XmlIgnore]
        public long? ParameterMaxValue
        {
            get
            {
                if (!long.TryParse(Parameter_Max, out long parameterMaxValue)) { return null; }

                return parameterMaxValue;
            }
        }

        /// <summary>
        /// Recomputed from Parameter_Size on every read and never serialized; GetParameterForOffset
        /// uses it to decide how many bytes an entry spans.
        /// </summary>
        [XmlIgnore]
        public MemoryDataType ParameterType => MotorMemoryHelper.ParameterSizeToMemoryDataType(Parameter_Size);
        #endregion Properties
    }
}
