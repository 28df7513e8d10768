/*
 * Decides whether a program file written for another motor family can be taken by this motor and,
 * if so, converts it. CrossProgrammingConvert reads the file's product type and compares it with
 * the supported list. It then needs a schema version and passes the named program through
 * IsProgramSupported and AreOverridesAllowed. Finally it calls ConvertProgram, which builds a new
 * application, fills it from the source and saves it beside the original under a generated name.
 * Each failed step returns a code with an empty name, and problems with the file's content are
 * logged under ModuleName.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram;
using DorsaTra.Modules.MotorProgram.CrossProgramming;
using DorsaTra.Modules.MotorProgram.Interfaces;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Motors.Ensite.CrossProgramming;
using DorsaTra.Utilities.Logging;

namespace DorsaTra.Motors.MELVAVEL142RII460.CrossProgramming
{
    public class MELVAVEL142RII460CrossProgrammingConverter : EnsiteCrossProgrammingConverter, ICrossProgrammingConverter
    {
        #region Constructor

        public MELVAVEL142RII460CrossProgrammingConverter() :
            base()
        {
            // The name every log entry from this converter is filed under.
            ModuleName = "MELVAVEL 142R II Cross Programming";
        }

        #endregion

        #region Public

        /// <summary>
        /// A new empty list is returned on each read.
        /// </summary>
        public override IList<int> CrossProgrammingTypesSupported
        {
            get
            {
                // Not currently supported.
                return new List<int>();
            }
        }

        #endregion

        #region Protected

        protected override (CrossProgrammingConverterCode result, string filename) CrossProgrammingConvert(string fullFilename, string programName)
        {
            // XDocument.Load throws if the file is missing or is not well-formed XML, and nothing
            // here catches that.
            var xDoc = XDocument.Load(fullFilename);
            var enduraApp = xDoc.Element("application").Elements();
            var app = enduraApp.FirstOrDefault(x => x.Name.ToString().CompareIgnoreCase("MotorProductType"));
            // A missing or empty product type is replaced by an element holding 7, which is then
            // parsed like a value read from the file.
            if (app?.Value == null || app.Value.Length == 0)
            {
                app = new XElement("MotorProductType", 7);
            }

            // When the text is not an integer, TryParse leaves mpt at 0.
            int.TryParse(app.Value, out int mpt);

            // With an empty supported list this branch runs for every file: a file already of type
            // MELVAVEL142R returns NotNecessary, and any other type returns Fail.
            if(!CrossProgrammingTypesSupported.Contains(mpt))
            {
                if (mpt != (int)ProductTypes.MELVAVEL142R)
                {
                    Logger.Log(LogTypes.Error, LogLevels.Debug, ModuleName, CrossProgrammingConverterBase.CannotCrossProgram + " 142R II 460V can only cross-program Endura, Endura Pro, or X13 files.");
                    return (CrossProgrammingConverterCode.Fail, string.Empty);
                }
                else
                {
                    return (CrossProgrammingConverterCode.NotNecessary, string.Empty);
                }
            }

            // A missing SchemaVer element gives null, which TryParse rejects, so the file fails.
            if (!int.TryParse(enduraApp.FirstOrDefault(x => x.Name.ToString().CompareIgnoreCase("SchemaVer"))?.Value, out int schemaVer))
            {
                Logger.Log(LogTypes.Error, LogLevels.Debug, ModuleName, CrossProgrammingConverterBase.CannotCrossProgram + " Could not obtain the schema version from the program file.");
                return (CrossProgrammingConverterCode.Fail, string.Empty);
            }

            // A program that fails the motor checks returns Fail, while one whose overrides are
            // not allowed returns the separate CannotOverride code.
            if (!IsProgramSupported(enduraApp, programName, schemaVer))
                return (CrossProgrammingConverterCode.Fail, string.Empty);

            // Check for programming overrides allowed.
            if (!AreOverridesAllowed(enduraApp, programName, schemaVer))
                return (CrossProgrammingConverterCode.CannotOverride, string.Empty);

            // The explicit XElement-to-int conversion parses the product type text again, giving
            // the same value as mpt whenever that text is an integer.
            return ConvertProgram(enduraApp, schemaVer, fullFilename, programName, (int)app, (int)ProductTypes.MELVAVEL142R);

        }

        protected override bool IsProgramSupported(IEnumerable<XElement> app, string progName, int schemaVer)
        {
            // Takes the first child of motorPrograms whose name attribute matches progName,
            // ignoring case.
            var program = app.FirstOrDefault(mp => mp.Name.ToString().CompareIgnoreCase("motorPrograms"))
                             .Elements().FirstOrDefault(p => p.Attribute("name").Value.CompareIgnoreCase(progName));

            // The stored mode is first decoded by schema version; only TSTAT, PWM and NoRun pass,
            // in any letter case.
            var operatingMode = DecodeValue(program.Element("operatingMode").Value, schemaVer);
            if (!operatingMode.CompareIgnoreCase("TSTAT") &&
                !operatingMode.CompareIgnoreCase("PWM") &&
                !operatingMode.CompareIgnoreCase("NoRun"))
            {
                Logger.Log(LogTypes.Error, LogLevels.Debug, ModuleName,
                    CrossProgrammingConverterBase.CannotCrossProgram + " 142R II 460V only supports variable or discrete speeds operating modes.");
                return false;
            }

            // Case is ignored, and as with any Enum.TryParse a plain numeric string also parses.
            if (!Enum.TryParse(program.Element("horsepower").Value, true, out HorsePower hp))
            {
                Logger.Log(LogTypes.Error, LogLevels.Debug, ModuleName,
                    CrossProgrammingConverterBase.CannotCrossProgram + " The horsepower value in the application file is not recognized.");
                return false;
            }

            // Only these four members pass; any other parsed value is logged by name and rejected.
            if (hp != HorsePower.TwoAndHalf && hp != HorsePower.Two && hp != HorsePower.OneAndHalf)
            {
                Logger.Log(LogTypes.Error, LogLevels.Debug, ModuleName,
                    $"{CrossProgrammingConverterBase.CannotCrossProgram} The horsepower value in the application file [{hp}] is not supported by 142R II 460V.");
                return false;
            }

            var volts = program.Element("pgmvolts").Value;
            // Only the leading characters are checked, so "460" or "460V" passes and "230" fails.
            var inputVoltRangeHigh = volts.StartsWith("460");
            if (!inputVoltRangeHigh)
            {
                Logger.Log(LogTypes.Error, LogLevels.Debug, ModuleName,
                    CrossProgrammingConverterBase.CannotCrossProgram + " Voltage not supported.");
                return false;
            }

            // MELVAVEL 142 II 460V motors can only be AC.
            if (program.Element("input") != null && !DecodeValue(program.Element("input").Value, schemaVer).CompareIgnoreCase("AC"))
            {
                Logger.Log(LogTypes.Error, LogLevels.Debug, ModuleName,
                    CrossProgrammingConverterBase.CannotCrossProgram + " 142R II 460V applications only support AC input.");
                return false;
            }

            // Reached only when mode, horsepower, voltage and input all pass.
            return true;
        }

        /// <summary>
        /// Builds a 460x60 Application structure from a Endura File. Returns the newly created XML structure with the new name.
        /// </summary>
        /// <param name="enduraApp">Endura Application structure</param> 
        protected override (CrossProgrammingConverterCode result, string filename) ConvertProgram(IEnumerable<XElement> enduraApp, int schemaVer, string fullFilename, string programName, int mpt, int targetMpt)
        {
            // Build the 460x60 Motor Program.
            var physicalApp = CreateAppShell(enduraApp, schemaVer, targetMpt);

            // A false result returns Fail before any filename is generated or anything is saved.
            if (!ConvertEnduraFile(enduraApp, physicalApp, schemaVer, programName, mpt))
                return (CrossProgrammingConverterCode.Fail, string.Empty);

            // The new file goes in the same directory as the source file.
            var filename = GenerateFilename(Path.GetDirectoryName(fullFilename));
            SaveTempEnsiteApplication(physicalApp, filename);

            // The second tuple element carries the generated filename, not the program name.
            return (CrossProgrammingConverterCode.Success, filename);
        }

        #endregion
    }
}
