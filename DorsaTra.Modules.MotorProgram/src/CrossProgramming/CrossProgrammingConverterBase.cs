/*
 * Reads a saved motor application XML file and pulls out a named program's horsepower, notes and
 * factory label so they can be carried to another hardware type, and offers helpers for value
 * encoding, temp file names and converting FCTime and cut-off bytes between hardware types. Each
 * reader loads the file, finds the program under the motorPrograms element by case-insensitive
 * name, and returns a success flag with a fallback value instead of throwing when the program is
 * missing. Logging, legacy label conversion and licensing services are resolved from the service
 * locator on first use and cached. Convert, GetVoltage and CrossProgrammingTypesSupported are
 * virtual defaults that report no conversion, no voltage and no types.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using System.IO;
using System.Collections.Generic;
using DorsaTra.Modules.MotorProgram.Interfaces;
using DorsaTra.Utilities.Logging;
using DorsaTra.Utilities.Logging.Interfaces;
using DorsaTra.Utilities.LegacyLabelConverter;
using System.Text;
using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using Microsoft.Practices.ServiceLocation;
using DorsaTra.Shared.Licensing.Interfaces;
using System.Runtime.InteropServices;
using DorsaTra.Common;

namespace DorsaTra.Modules.MotorProgram.CrossProgramming
{
    public class CrossProgrammingConverterBase : ICrossProgrammingConverter
    {
        #region Class members
        private IAppLogger _appLogger;
        private ILegacyLabelConverter _legacyLabelConverter;
        private ILicenseProvider _licenseProvider;

        #endregion

        #region Properties
        protected string FCTimeNodeName => "FCTime";

        protected string CutSROffSpeed = "CutSRoffSpd";
        protected string FCTimeMmapEntryName = "_nvFCTime";
        protected string CutOffMmapEntryName = "_nvCutOff";
        protected string DelMaxMmapEntryName = "_nvDelMax";
        protected string SrVspNodeName = "SrVsp";
        protected string SrNodeName = "Sr";
        protected string Flg2NodeName = "Flg2";
        protected string Flg3NodeName = "Flg3";

        protected string DelMaxAttributeName => "DelMax";

        /// <summary>
        /// Resolved from the service locator on first access and cached in the field afterwards;
        /// LabelConverter and LicenseProvider work the same way.
        /// </summary>
        protected IAppLogger Logger => _appLogger ?? (_appLogger = ServiceLocator.Current.GetInstance<IAppLogger>());

        protected static string CannotCrossProgram => "Cannot cross-program the selected application.";

        protected ILegacyLabelConverter LabelConverter => _legacyLabelConverter ?? (_legacyLabelConverter = ServiceLocator.Current.GetInstance<ILegacyLabelConverter>());

        protected string ModuleName { get; set; }

        protected ILicenseProvider LicenseProvider => _licenseProvider ?? (_licenseProvider = ServiceLocator.Current.GetInstance<ILicenseProvider>());

        #endregion
        
        #region Interface members
        /// <summary>
        /// The base version always reports that no conversion is needed with an empty message;
        /// types that do convert override it.
        /// </summary>
        public virtual (CrossProgrammingConverterCode CrossProgrammingConversionCode, string CrossProgrammingErrorMessage) Convert(string fullFilename, string programName)
        {
            return (CrossProgrammingConverterCode.XProgrammingConversionNotRequired, string.Empty);
        }

        /// <summary>
        /// Getter-only auto-property with no initializer, so the base type returns null.
        /// </summary>
        public virtual IList<int> CrossProgrammingTypesSupported { get; }
        
        #endregion

        #region Virtual methods
        /// <summary>
        /// Returns DEFAULT with false when the program is not found or its horsepower text does not
        /// parse; parsing ignores case, so "hp_1" and "HP_1" give the same value.
        /// </summary>
        public virtual (bool Success, HorsePower horsepower) GetHorsepower(string fullFilename, string programName)
        {
            ValidateArgs(fullFilename, programName);

            var sourceProgram = GetSourceProgram(fullFilename, programName);
            if (sourceProgram == null)
            {
                return (false, HorsePower.Unknown);
            }

            HorsePower sourceProgramHorsepower;
            return Enum.TryParse(sourceProgram.Element("horsepower").Value, true, out sourceProgramHorsepower) 
                ? (true, sourceProgramHorsepower) 
                : (false, HorsePower.Unknown);
        }

        /// <summary>
        /// Loads the application file, requires an integer SchemaVer element, then decodes the
        /// program's label and converts it into the current serialized label format.
        /// </summary>
        public virtual (bool Success, string SerializedFactoryLabel) GetSerializedFactoryLabel(string fullFilename, string programName)
        {
            ValidateArgs(fullFilename, programName);

            // Returns failure when the application root has no child elements at all, before the
            // program lookup loads the file a second time.
            var applicationElements = XDocument.Load(fullFilename).Element("application").Elements();
            if (!applicationElements.Any())
            {
                return (false, string.Empty);
            }

            var sourceProgram = GetSourceProgram(fullFilename, programName);
            if (sourceProgram == null)
            {
                return (false, string.Empty);
            }

            int schemaVer;
            // The schema version must parse as an integer or the method logs a warning and returns
            // failure; beyond this check the value is not used.
            if (!int.TryParse(applicationElements.FirstOrDefault(x => x.Name.ToString().CompareIgnoreCase("SchemaVer"))?.Value, out schemaVer))
            {
                Logger.Log(LogTypes.Local, LogLevels.Warning, ModuleName, CannotCrossProgram + " Could not obtain the schema version from the program file.");

                return (false, string.Empty);
            }

            // A PrintLabelType of 0 reads the labelDesign element and any other value reads
            // labelDistDesign; both are base64-decoded by DecodeLabel before RecodeLabel runs.
            var labelDesign = ServiceLocator.Current.GetInstance<IApplicationSettingsServiceBase>().Printing.PrintLabelType == 0
                ? RecodeLabel(DecodeLabel(sourceProgram.Element("labelDesign").Value))
                : RecodeLabel(DecodeLabel(sourceProgram.Element("labelDistDesign").Value));

            return (true, labelDesign);
        }

        public virtual (bool Success, string Voltage) GetVoltage(string fullFilename, string programName)
        {
            return (false, string.Empty);
        }

        /// <summary>
        /// Returns the text of the program's notes element, or failure with an empty string when
        /// the program is not found; arguments are checked inside GetSourceProgram.
        /// </summary>
        public virtual (bool Success, string Notes) GetProgramNotes(string fullFilename, string programName)
        {
            var sourceProgram = GetSourceProgram(fullFilename, programName);
            return sourceProgram == null ? (false, string.Empty) : (true, sourceProgram.Element("notes").Value);
        }
        #endregion

        #region Helper methods
        /// <summary>
        /// Finds, ignoring case, the motorPrograms child of the application root, then the first
        /// program whose name attribute equals programName; returns null when the root is empty or
        /// no program matches.
        /// </summary>
        protected virtual XElement GetSourceProgram(string fullFilename, string programName)
        {
            ValidateArgs(fullFilename, programName);

            var applicationElements = XDocument.Load(fullFilename).Element("application").Elements();
            if (!applicationElements.Any())
            {
                return null;
            }

            return applicationElements
                .FirstOrDefault(mp => mp.Name.ToString().CompareIgnoreCase("motorPrograms"))
                ?.Elements()
                .FirstOrDefault(p => p.Attribute("name")?.Value.CompareIgnoreCase(programName) == true);
        }

        /// <summary>
        /// Throws ArgumentException for a null or empty file name or program name; whitespace-only
        /// values pass.
        /// </summary>
        protected virtual void ValidateArgs(string fullFilename, string programName)
        {
            if (string.IsNullOrEmpty(fullFilename))
            {
                throw new ArgumentException("fullFilename cannot be null or empty");
            }

            if (string.IsNullOrEmpty(programName))
            {
                throw new ArgumentException("programName cannot be null or empty");
            }
        }

        /// <summary>
        /// Turns a label into the current format: base64 text is decoded again as UTF-8, text
        /// containing "DrawablePicture" is returned as is, and anything else goes through the
        /// legacy label converter.
        /// </summary>
        protected virtual string RecodeLabel(string serializedLabel)
        {
            if (string.IsNullOrEmpty(serializedLabel))
            {
                return serializedLabel;
            }

            if (serializedLabel.IsBase64String())
            {
                serializedLabel = Encoding.UTF8.GetString(System.Convert.FromBase64String(serializedLabel));
            }

            return serializedLabel.Contains("DrawablePicture")
                ? serializedLabel
                : LabelConverter.GetLabel(serializedLabel);
        }

        /// <summary>
        /// From schema version 7 upward values are stored as base64 of UTF-8 text and are decoded
        /// here; older versions and null or empty values come back unchanged.
        /// </summary>
        protected virtual string DecodeValue(string value, int schemaVer)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }

            return schemaVer >= 7 
                ? Encoding.UTF8.GetString(System.Convert.FromBase64String(value))
                : value;
        }

        /// <summary>
        /// Always base64-decodes to UTF-8 regardless of schema version; null or empty input is
        /// returned as is.
        /// </summary>
        protected virtual string DecodeLabel(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }

            return Encoding.UTF8.GetString(System.Convert.FromBase64String(value));
        }

        /// <summary>
        /// Mirrors DecodeValue: from schema version 7 upward the value's UTF-8 bytes are
        /// base64-encoded, below that the value is returned unchanged.
        /// </summary>
        protected virtual string EncodeValue(string value, int schemaVer)
        {
            var bytes = Encoding.UTF8.GetBytes(value);

            return schemaVer >= 7 
                ? System.Convert.ToBase64String(bytes)
                : value;
        }

        /// <summary>
        /// Builds a unique path with a GUID name and the .MELVAVEL_Application extension inside a
        /// tmp_app folder under the temp path for dirName, creating that folder if needed; the file
        /// itself is not created.
        /// </summary>
        protected string GenerateFilename(string dirName)
        {
            var filename = $"{Guid.NewGuid()}.MELVAVEL_Application";
            var path = Path.Combine(DorsaTra.Common.Utilities.GetTempPath(dirName), "tmp_app");

            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            return Path.Combine(path, filename);
        }

        /// <summary>
        /// Rescales an FCTime value only for the hardware pairs listed below; every other source
        /// and target pair, including identical types, returns the value rounded to a byte.
        /// </summary>
        protected virtual byte ComputeFCTime(double fcTimeVal, int sourceMPT, int targetMPT)
        {
            switch (sourceMPT)
            {
                case (int)Hardware.MELVAVEL_8040GM500_20:
                    if (targetMPT == (int)Hardware.MELVAVEL_8040GM400_20)
                    {
                        // Example: fcTimeVal 100 gives 100 * 256 / 562.5 * 17.5747 / 64 = about
                        // 12.50, which Convert.ToByte rounds to 12; results outside 0 to 255 throw
                        // OverflowException.
                        return System.Convert.ToByte(fcTimeVal * 256.0 / 562.5 * 17.5747 / 64.0);
                    }
                    else if (targetMPT == (int)Hardware.MELVAVEL_8141GM75_20)
                    {
                        return System.Convert.ToByte(fcTimeVal * 256.0 / 562.5 * 18.0 / 64.0);
                    }
                    break;
                case (int)Hardware.MELVAVEL_8141GM75_20:
                    if (targetMPT == (int)Hardware.MELVAVEL_8040GM400_20)
                    {
                        return System.Convert.ToByte(fcTimeVal * 64.0 / 18.0 * 17.5747 / 64.0);
                    }
                    break;
            }

            return System.Convert.ToByte(fcTimeVal);
        }

        /// <summary>
        ///  MELVAVEL_8040GM500_20 (7) and MELVAVEL_8141GM75_20 (26) as the source MPs
        /// </summary>
        protected virtual byte ComputeCutSR(double cutSRVal, int sourceMPT, int targetMPT, byte byteCutSRoffSpd, byte byteCutOff)
        {
            // Only MELVAVEL_8040GM500_20 and MELVAVEL_8141GM75_20 sources with the targets checked below
            // recompute the value from the cut-off bytes; every other pair returns cutSRVal
            // rounded to a byte.
            switch (sourceMPT)
            {
                case (int)Hardware.MELVAVEL_8040GM500_20:
                    if (targetMPT == (int)Hardware.MELVAVEL_8040GM400_20 ||
                        targetMPT == (int)Hardware.MELVAVEL_8141GM75_20)
                    {
                        // Scaling by 256/22 and back by 22/256 returns byteCutSRoffSpd after
                        // rounding; for byteCutSRoffSpd 44 and byteCutOff 200 the result is 200 -
                        // 44 = 156.
                        double cutValueTemp = (((double)byteCutSRoffSpd * 256) / 22);

                        // return _nvCutOff - streamer->Track->byteCutSRoffSpd * 256 / 22 * 22 / 256
                        return (byte)(byteCutOff - System.Convert.ToByte(cutValueTemp * 22d / 256d));
                    }
                    break;
                case (int)Hardware.MELVAVEL_8141GM75_20:
                    if (targetMPT == (int)Hardware.MELVAVEL_8040GM400_20)
                    {
                        // Here the difference is scaled and subtracted again: with byteCutOff 200
                        // and byteCutSRoffSpd 44, (200 - 44) gives 156 after rounding, so the
                        // result is 200 - 156 = 44.
                        double cutValueTemp = (((double)(byteCutOff - byteCutSRoffSpd) * 256) / 22);

                        // return _nvCutOff - (_nvCutOff - streamer->Track->byteCutSRoffSpd) * 256 / 22 * 22 / 256
                        return (byte)(byteCutOff - System.Convert.ToByte(cutValueTemp * 22d / 256d));
                    }
                    break;
            }

            // Convert.ToByte rounds halves to even and throws OverflowException for values outside
            // 0 to 255.
            return System.Convert.ToByte(cutSRVal);
        }
        #endregion 
    }
}
