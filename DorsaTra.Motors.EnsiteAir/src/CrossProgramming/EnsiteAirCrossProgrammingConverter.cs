/*
 * Decides whether one program of an older motor's XML application file can become an Ensite Air
 * application, and performs the conversion. CrossProgrammingConvert reads the product type and
 * schema version and returns NotRequired for files already of an accepted Ensite Air type.
 * Otherwise it runs a chain of checks, where the first failure returns Unsupported or
 * OverridesNotAllowed with an empty path. IsProgramSupported checks the named program's mode,
 * horsepower, voltage and input. ConvertProgram fills an Ensite Air shell from the source and
 * saves it to a temporary file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.CrossProgramming;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Motors.Ensite.CrossProgramming;
using DorsaTra.Motors.EnsiteAir.BusinessLogic;
using DorsaTra.Utilities.Logging;

namespace DorsaTra.Motors.EnsiteAir.CrossProgramming
{
    /// <summary>
    /// Converts an Endura, Endura Pro, or X13 application file to an Ensite air application file.
    /// </summary>
    public class EnsiteAirCrossProgrammingConverter : EnsiteCrossProgrammingConverter, IEnsiteAirCrossProgrammingConverter
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="EnsiteAirCrossProgrammingConverter"/> class.
        /// </summary>
        public EnsiteAirCrossProgrammingConverter()
        {
            // Same reason as in the base constructor. Must manually override this.
            ModuleName = "EnsiteAir Cross Programming";
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Cross-programs a program of an application file to an Ensite Air application file.
        /// </summary>
        /// <param name="fullFilename">The full path of the application file.</param>
        /// <param name="programName">The name of the program being cross programmed.</param>
        /// <returns>The conversion code and the temporary file holding the converted application.</returns>
        protected override (CrossProgrammingConverterCode result, string filename) CrossProgrammingConvert(
            string fullFilename,
            string programName)
        {
            // Only the direct children of the root application element are kept. Later lookups
            // search this sequence by name ignoring case, and each search enumerates it again.
            IEnumerable<XElement> app = XDocument.Load(fullFilename).Element("application").Elements();

            // Files without a product type are treated as product type 7.
            XElement productTypeElement =
                app.FirstOrDefault(x => x.Name.ToString().CompareIgnoreCase("MotorProductType"));
            // A missing element and one with an empty value are both treated as absent.
            if (string.IsNullOrEmpty(productTypeElement?.Value))
            {
                // The substitute is never added to the document; it only feeds the parse below and
                // the int conversion passed to ConvertProgram.
                productTypeElement = new XElement("MotorProductType", 7);
            }

            // A non-numeric value leaves productType at 0. That matches no Ensite Air type and is
            // not in CrossProgrammingTypesSupported, so the file ends as Unsupported.
            int.TryParse(productTypeElement.Value, out int productType);

            // Files of the target product type need no conversion.
            if (productType == (int)ProductTypes.EnsiteAirMotor ||
                (productType == (int)ProductTypes.EnsiteAir115VMotor &&
                 LicenseProvider.Is115VSupported(ProductTypes.EnsiteAirMotor)) ||
                (productType == (int)ProductTypes.EnsiteAirAppMotor &&
                 LicenseProvider.IsAppAndProgramFunctionsSupported(ProductTypes.EnsiteAirAppMotor)))
            {
                // The 115V and App types count as already converted only when licensed; otherwise
                // they fall through to the two refusals below. The 115V license check asks about
                // EnsiteAirMotor, not about the 115V type.
                return (CrossProgrammingConverterCode.NotRequired, string.Empty);
            }

            // Reached only by a 115V file whose license check failed above, which is refused
            // rather than converted.
            if (productType == (int)ProductTypes.EnsiteAir115VMotor &&
                !LicenseProvider.Is115VSupported(ProductTypes.EnsiteAirMotor))
            {
                Logger.Log(LogTypes.Low, LogLevels.Normal, ModuleName,
                    CrossProgrammingConverterBase.CannotCrossProgram +
                    " EnsiteAir does not support this application.");
                return (CrossProgrammingConverterCode.Unsupported, string.Empty);
            }

            if (productType == (int)ProductTypes.EnsiteAirAppMotor &&
                !LicenseProvider.IsAppAndProgramFunctionsSupported(ProductTypes.EnsiteAirAppMotor))
            {
                Logger.Log(LogTypes.Low, LogLevels.Normal, ModuleName,
                    CrossProgrammingConverterBase.CannotCrossProgram +
                    " EnsiteAir does not support this application.");
                return (CrossProgrammingConverterCode.Unsupported, string.Empty);
            }

            // Only source types 22, 26 and 7 are converted. Type 7 also covers files that had no
            // product type, because of the default applied above.
            if (!CrossProgrammingTypesSupported.Contains(productType))
            {
                Logger.Log(LogTypes.Low, LogLevels.Normal, ModuleName,
                    CrossProgrammingConverterBase.CannotCrossProgram +
                    " EnsiteAir can only cross-program Endura, Endura Pro, or X13 files.");
                return (CrossProgrammingConverterCode.Unsupported, string.Empty);
            }

            // Every decoding step below needs the schema version. A missing SchemaVer element
            // yields null, which TryParse rejects.
            if (!int.TryParse(app.FirstOrDefault(x => x.Name.ToString().CompareIgnoreCase("SchemaVer"))?.Value,
                out int schemaVer))
            {
                Logger.Log(LogTypes.Low, LogLevels.Normal, ModuleName,
                    CrossProgrammingConverterBase.CannotCrossProgram +
                    " Could not obtain the schema version from the program file.");
                return (CrossProgrammingConverterCode.Unsupported, string.Empty);
            }

            if (!IsProgramSupported(app, programName, schemaVer))
            {
                return (CrossProgrammingConverterCode.Unsupported, string.Empty);
            }

            // Override rules have their own result code, which callers can tell apart from an
            // unsupported program. Nothing is logged at this level.
            if (!AreOverridesAllowed(app, programName, schemaVer))
            {
                return (CrossProgrammingConverterCode.OverridesNotAllowed, string.Empty);
            }

            // By this point the product type is known to parse as 22, 26 or 7, so the explicit
            // conversion of the element to int succeeds. The target is always plain
            // EnsiteAirMotor.
            return ConvertProgram(app, schemaVer, fullFilename, programName, (int)productTypeElement,
                (int)ProductTypes.EnsiteAirMotor);
        }

        /// <summary>
        /// Gets whether or not a program is supported for cross programming.
        /// </summary>
        /// <param name="app">The application from where the program resides.</param>
        /// <param name="progName">The name of the program being cross programmed.</param>
        /// <param name="schemaVer">The schema version of the file.</param>
        /// <returns>True if the program is supported for cross programming; false otherwise.</returns>
        protected override bool IsProgramSupported(IEnumerable<XElement> app, string progName, int schemaVer)
        {
            // Finds motorPrograms, then the first child whose name attribute matches progName
            // ignoring case. A later program with the same name is never examined.
            XElement mprog = app.FirstOrDefault(mp => mp.Name.ToString().CompareIgnoreCase("motorPrograms"))
                .Elements().FirstOrDefault(p =>
                    p.Attribute("name").Value.CompareIgnoreCase(progName));

            // The mode is decoded using the file's schema version before it is compared.
            string operatingMode = DecodeValue(mprog.Element("operatingMode").Value, schemaVer);
            // Only TSTAT, PWM and NoRun pass, in any letter case.
            if (!operatingMode.CompareIgnoreCase("TSTAT") && !operatingMode.CompareIgnoreCase("PWM") && 
                !operatingMode.CompareIgnoreCase("NoRun"))
            {
                Logger.Log(LogTypes.Low, LogLevels.Normal, ModuleName,
                    CrossProgrammingConverterBase.CannotCrossProgram +
                    " EnsiteAir only supports variable or discrete speeds operating modes.");
                return false;
            }

            // The parsed horsepower is not used afterwards. The parse only checks that the text
            // names a HorsePower value, ignoring case.
            if (!Enum.TryParse(mprog.Element("horsepower").Value, true, out HorsePower horsepower))
            {
                Logger.Log(LogTypes.Low, LogLevels.Normal, ModuleName,
                    CrossProgrammingConverterBase.CannotCrossProgram +
                    " The horsepower value in the application file is not recognized.");
                return false;
            }

            // Only the first character is tested: for example, "115" and "230" pass while "460"
            // fails. Unlike mode and input, the voltage is not decoded.
            if (!mprog.Element("pgmvolts").Value.StartsWith("1") && !mprog.Element("pgmvolts").Value.StartsWith("2"))
            {
                Logger.Log(LogTypes.Low, LogLevels.Normal, ModuleName,
                    CrossProgrammingConverterBase.CannotCrossProgram + " Voltage not supported.");
                return false;
            }

            // A program with no input element passes; one that has it must decode to AC.
            if (mprog.Element("input") != null &&
                !DecodeValue(mprog.Element("input").Value, schemaVer).CompareIgnoreCase("AC"))
            {
                Logger.Log(LogTypes.Low, LogLevels.Normal, ModuleName,
                    CrossProgrammingConverterBase.CannotCrossProgram + " EnsiteAir applications only support AC input.");
                return false;
            }

            return true;
        }

        protected override (CrossProgrammingConverterCode result, string filename) ConvertProgram(
            IEnumerable<XElement> enduraApp,
            int                   schemaVer,
            string                fullFilename,
            string                programName,
            int                   mpt,
            int                   targetMpt)
        {
            // Create a shell Ensite Air application file.
            XElement ensiteApp = CreateAppShell(enduraApp, schemaVer, targetMpt);

            // Cross-program the Endura file to the Ensite Air shell file.
            if (!ConvertEnduraFile(enduraApp, ensiteApp, schemaVer, programName, mpt))
            {
                // A failed conversion logs nothing here, and no temporary file is written.
                return (CrossProgrammingConverterCode.Unsupported, string.Empty);
            }

            // The temporary file goes in the source file's directory, under a name chosen by
            // GenerateFilename.
            string tempFile = GenerateFilename(Path.GetDirectoryName(fullFilename));
            SaveTempEnsiteApplication(ensiteApp, tempFile);

            // Nothing here deletes the temporary file; its path is handed back to the caller.
            return (CrossProgrammingConverterCode.Success, tempFile);
        }

        #endregion

        #region Override Properties

        /// <summary>
        /// The supported cross programming types.
        /// </summary>
        public override IList<int> CrossProgrammingTypesSupported => new[] { 22, 26, 7 };

        #endregion
    }
}
