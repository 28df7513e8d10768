/*
 * Resolves parameters of a motor controller's user memory map, which Initialize loads from a file
 * beside the application, either as plain XML or through the decrypt path. Every name-based method
 * goes through ParameterByName and every offset-based method through ParameterAtOffset, so they
 * all read the same first matching entry. Initialize must run first because the lookups only
 * null-check Entries, not MemoryMapDefinitions itself. Lookups that miss fall back to the
 * constants below, log an error, or return false, depending on the method.
 */
using System;
using System.IO;
using System.Linq;
using DorsaTra.Modules.MotorProgram.Infrastructure.Exceptions;
using DorsaTra.Utilities.Logging;
using DorsaTra.Utilities.Logging.Interfaces;
using DorsaTra.Utilities.Miscellaneous.Helpers;
using Microsoft.Practices.ServiceLocation;

namespace DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory
{
    /// <summary>
    /// Memory map definition in their application
    /// </summary>
    public class UserMemoryMap<T1, T2, T3> where T1 : MemoryMapDefinitionBase<T2, T3> where T2 : MemoryMapDefinitionEntryBase where T3 : MemoryMapMetaDataBase
    {
        #region Declared Variables

        /// <summary>
        /// Returned by OffsetOfParameter in place of a real offset when the name is not found;
        /// being negative, it also fails the Offset_Dec &gt;= 0 check in OffsetOfParameterHex.
        /// </summary>
        private const int DEFAULT_PARAMETER_OFFSET = -1;
        private const string DEFAULT_PARAMETER_OFFSET_HEX = "-1";
        /// <summary>
        /// Size code returned by SizeOfParameter only for names absent from the map.
        /// </summary>
        private const string DEFAULT_PARAMETER_SIZE = "B";

        /// <summary>
        /// Stays null until the Logger property first resolves it, so the service locator is only
        /// consulted when a miss is actually logged.
        /// </summary>
        private IAppLogger _logger;

        #endregion Declared Variables

        #region Properties

        /// <summary>
        /// User memory map definitions object
        /// </summary>
        public T1 MemoryMapDefinitions { get; set; }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Returns offset of parameter by name
        /// </summary>
        /// <param name="parameterName"></param>
        /// <returns></returns>
        public short OffsetOfParameter(string parameterName)
        {
            // The null-conditional yields null both when no entry matches and when Entries is
            // null, and both cases fall through to the logged default.
            short? offset = ParameterByName(parameterName)?.Offset_Dec;

            if (offset.HasValue)
            {
                return offset.Value;
            }

            // Only this lookup logs a miss; the hex and size variants return their defaults
            // silently.
            Logger.Log(LogTypes.API, LogLevels.Error, "Memory Map", $"Parameter = '{parameterName}' not found");
            return DEFAULT_PARAMETER_OFFSET;
        }

        /// <summary>
        /// Returns parameter information with offset
        /// </summary>
        /// <param name="offset"></param>
        /// <returns></returns>
        public MemoryMapDefinitionEntryBase ParameterAtOffset(short offset)
        {
            // List Find returns the first entry with this decimal offset, or null when none
            // matches or Entries is null.
            return MemoryMapDefinitions.Entries?.Find(x => x.Offset_Dec == offset);
        }

        /// <summary>
        /// Returns parameter information with parameter name
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public MemoryMapDefinitionEntryBase ParameterByName(string name)
        {
            // We need to use FirstOrDefault because the XML based user memory map can contain multiple entries
            // with the same parameter name but unique byte offsets and sizes
            return MemoryMapDefinitions.Entries?.FirstOrDefault(x => x.Parameter.Equals(name, StringComparison.InvariantCultureIgnoreCase));
        }

        /// <summary>
        /// Returns hex offset of parameter by name
        /// </summary>
        /// <param name="parameterName"></param>
        /// <returns></returns>
        public string OffsetOfParameterHex(string parameterName)
        {
            var parameterInfo = ParameterByName(parameterName);

            // return default offset value if the parameter name does not exist in the user memory map
            if (parameterInfo == null)
            {
                return DEFAULT_PARAMETER_OFFSET_HEX;
            }

            // Offset_Hex text is preferred as written; otherwise Offset_Dec is formatted as
            // uppercase hex, so 300 becomes "12C", and a negative decimal offset throws instead of
            // producing text.
            string parameterOffsetHex = !string.IsNullOrEmpty(parameterInfo.Offset_Hex)
                ? parameterInfo.Offset_Hex                                                                           // use Offset_Hex property value if its not empty
                : parameterInfo.Offset_Dec >= 0                                                                      // otherwise convert Offset_Dec property value to a hex string
                    ? Convert.ToInt16(parameterInfo.Offset_Dec).ToString("X")                                        // but make sure its non-default
                    : throw new MotorCommunicationException("Offset parameter not found in memory map.");            // or complain that we don't have either

            //Remove Semi-Colons Comments, ';', and trailing h, same as Method found in [UserMemoryMap]SetOffsetBuffersFromFile
            parameterOffsetHex = parameterOffsetHex.Replace("; ", "");
            // Removes every lowercase h, so "12Ch" becomes "12C"; text produced by ToString("X")
            // is uppercase and never contains one.
            parameterOffsetHex = parameterOffsetHex.Replace("h", "");
            // A colon goes before the last two characters: "12C" becomes "1:2C" and "1A2B" becomes
            // "1A:2B", while "2C" or shorter stays unchanged.
            if (parameterOffsetHex.Length > 2)             //Need to insert ':' command before the last two characters in the string
            {
                parameterOffsetHex = parameterOffsetHex.Insert(parameterOffsetHex.Length - 2, ":");  //Insert at index        
            }
            return parameterOffsetHex;
        }

        /// <summary>
        /// Returns size of parameter from parameter name
        /// </summary>
        /// <param name="parameterName"></param>
        /// <returns></returns>
        public string SizeOfParameter(string parameterName)
        {
            var parameterInfo = ParameterByName(parameterName);

            // return default size value if the parameter name does not exist in the user memory map
            if (parameterInfo == null)
            {
                return DEFAULT_PARAMETER_SIZE;
            }

            // The stored size is returned as is, even if empty; the default applies only when no
            // entry is found.
            return parameterInfo.Parameter_Size;
        }

        /// <summary>
        /// Returns whether the parameter is eligible for password override based upon its name
        /// </summary>
        /// <param name="parameterName"></param>
        /// <returns></returns>
        public bool Override(string parameterName)
        {
            var ParmentInfo = ParameterByName(parameterName);
            // An unknown name reads as not eligible.
            return ParmentInfo != null && ParmentInfo.Override;
        }

        /// <summary>
        /// Sets the override override flag of the parameter based upon its name
        /// </summary>
        /// <param name="parameterName"></param>
        /// <param name="overridden"></param>
        public void Override(string parameterName, bool overridden)
        {
            var ParmentInfo = ParameterByName(parameterName);

            // An unknown name is ignored. Only the first entry with that name changes, and because
            // the entry object is shared, later reads by name or by offset both see the new flag.
            if (ParmentInfo != null)
            {
                ParmentInfo.Override = overridden;
            }
        }

        /// <summary>
        /// Returns whether the parameter is eligible for pass wor doverride based on its offset
        /// </summary>
        /// <param name="parameterOffset"></param>
        /// <returns></returns>
        public bool Override(short parameterOffset)
        {
            // Reads the first entry at this offset, which may differ from the entry the name-based
            // overload flags when several entries share a name.
            var ParmentInfo = ParameterAtOffset(parameterOffset);
            return ParmentInfo != null && ParmentInfo.Override;
        }

        /// <summary>
        /// Sets the override flag based on the its offset from the UMM
        /// </summary>
        /// <param name="parameterOffset"></param>
        /// <param name="overridden"></param>
        public void Override(short parameterOffset, bool overridden)
        {
            var ParmentInfo = ParameterAtOffset(parameterOffset);

            if (ParmentInfo != null)
            {
                ParmentInfo.Override = overridden;
            }
        }

        /// <summary>
        /// Locate and decrypt the User Memory Map definition file
        /// </summary>
        public void Initialize(string fileName)
        {
            //Locate File
            string filePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, fileName);
            // The file name is resolved against the application base directory, and a missing file
            // fails here before any parsing starts.
            if (!File.Exists(filePath)) { throw new MotorCommunicationException("User Memory Map File not found", new FileNotFoundException()); }
            //Deserialize
            try
            {
                // The extension test is case-insensitive because of ToLower, and every non-.xml
                // file goes to the decrypt path. Assigning a new definitions object drops any
                // Override flags set earlier. On failure the new exception carries the caught
                // exception itself as its inner exception.
                MemoryMapDefinitions = filePath.ToLower().EndsWith(".xml") ? Helpers.MemoryMapHelper.DeserializeMemoryMapFile<T1>(filePath) : Helpers.MemoryMapHelper.DecryptedMemoryMapFile<T1>(filePath);
            }
            catch (Exception ex) { throw new MotorCommunicationException("Unable to decrypt User Memory Map Definition File", ex); }
        }

        #endregion Methods

        #region Service Locator Properties

        private IAppLogger Logger
        {
            get
            {
                // Resolved lazily on first access, so ServiceLocator.Current only needs to be
                // configured by the time a missing offset is logged.
                if (_logger == null) { _logger = ServiceLocator.Current.GetInstance<IAppLogger>(); }
                return _logger;
            }
        }

        #endregion Service Locator Properties
    }
}
