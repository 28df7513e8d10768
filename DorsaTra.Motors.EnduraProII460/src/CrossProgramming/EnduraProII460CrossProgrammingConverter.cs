/*
 * Converts an older application file into a new application for this motor.
 * CrossProgrammingConvert loads the XML, reads the product type and rejects unsupported products
 * before reading the schema version; it then runs IsProgramSupported and the base override check
 * on the chosen program, and only if both pass calls ConvertProgram, which builds a new
 * application shell, copies the program into it and saves it beside the source file. Every path
 * returns a result code with the saved file name, or an empty string when nothing was written.
 */
using DorsaTra.Modules.MotorProgram.CrossProgramming;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Modules.MotorProgram.Interfaces;
using DorsaTra.Motors.Ensite.CrossProgramming;
using DorsaTra.Utilities.Logging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using DorsaTra.Common;

namespace DorsaTra.Motors.EnduraProII460.CrossProgramming
{
    public class EnduraProII460CrossProgrammingConverter : EnsiteCrossProgrammingConverter, ICrossProgrammingConverter
    {
        #region Constructors

        public EnduraProII460CrossProgrammingConverter()
            : base()
        {
            // Used as the source name on every log entry this converter writes.
            this.ModuleName = "Endura Pro II 460 Cross Programming";
        }

        #endregion

        #region Properties

        /// <summary>
        /// List of products that can be converted.
        /// </summary>
        public override IList<int> CrossProgrammingTypesSupported
        {
            get { return new List<int>(); }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Converts an Endura, Endura Pro or X13 application to an EnduraProII460.
        /// </summary>
        /// <param name="fullFilename">The file to be converted to EnduraProII460.</param>
        /// <param name="programName">The program to use for the conversion.</param>
        /// <returns>A code indicating the result of the conversion and the name of the converted file.</returns>
        protected override (CrossProgrammingConverterCode,string) CrossProgrammingConvert(string fullFilename, string programName)
        {
            // The root element must be named application; its direct children hold the product
            // type, schema version and program list searched below. Load throws if the file is
            // missing or not well-formed XML.
            var app = XDocument.Load(fullFilename).Element("application").Elements();

            // Get the MotorProductType and ensure that it is supported
            var prodName = app.FirstOrDefault(x => x.Name.ToString().CompareIgnoreCase("MotorProductType"));

            // A missing or empty product type is treated as an Endura Motor 460 by building a new
            // element holding that product's numeric value, which is later cast to an int as well.
            if (prodName == null || prodName.Value == null || prodName.Value.Length == 0)
            {
                // Older Endura applications did not list the motor product - it was always an Endura
                prodName = new XElement("MotorProductType", ((int)ProductTypes.EnduraMotor460));
            }

            int productType;
            // A value that is not an integer leaves productType at 0.
            int.TryParse(prodName.Value, out productType);

            // Ensite Air 460 files get their own NoRunFileIssue code and no log entry here; every
            // other unsupported product is logged and returns FileIssues.
            if (!this.CrossProgrammingTypesSupported.Contains(productType))
            {
                // Specifically test for an Ensite Air 460 - a No-Run app cannot be converted to EnduraProII460
                // This is a legacy issue - an Ensite Air 460 NoRun did not have a mode selected, so the mode
                // was dropped by the Endura Pro and never sent to the motor - therefore it still behaved as No-Run
                // Also - we have no idea if the original file is even an Endura Pro - it can't be opened, so we
                // cannot compare the operating mode to NoRun!
                if(productType != (int)ProductTypes.EnsiteAir460)
                {
                    this.Logger.Log(LogTypes.File, LogLevels.Error, this.ModuleName, CrossProgrammingConverterBase.CannotCrossProgram +
                        " EnduraPro II 460 can only cross-program Endura, Endura Pro, or X13 files.");

                    return (CrossProgrammingConverterCode.FileIssues, string.Empty);
                }
                else
                {
                    return (CrossProgrammingConverterCode.NoRunFileIssue, string.Empty);
                }
            }

            // We obtained a valid supported application file. Find the schema version and the program information
            int schemaVer;
            // SchemaVer is read from the application's children and passed to every later decode,
            // so values are read according to that schema version.
            if (!int.TryParse(app.FirstOrDefault(x => x.Name.ToString().CompareIgnoreCase("SchemaVer")).Value, out schemaVer))
            {
                // Should NEVER get here.
                this.Logger.Log(LogTypes.File, LogLevels.Error, this.ModuleName, CrossProgrammingConverterBase.CannotCrossProgram +
                    " Could not obtain the schema version from the program file.");

                return (CrossProgrammingConverterCode.FileIssues, string.Empty);
            }

            // Do we support the selected program?
            if (!this.IsProgramSupported(app, programName, schemaVer))
            {
                return (CrossProgrammingConverterCode.FileIssues, string.Empty);
            }

            if(!AreOverridesAllowed(app, programName, schemaVer))
            {
                // Override problems get a separate code from file problems so the caller can tell
                // them apart.
                return (CrossProgrammingConverterCode.OverrideIssue, string.Empty);
            }

            // The explicit XElement to int cast parses the element text; for an old file without a
            // product type this gives the Endura Motor 460 value, which is passed as the source
            // product.
            return this.ConvertProgram(app, schemaVer, fullFilename, programName, (int)prodName, (int)ProductTypes.EnduraProII460);
        }

        /// <summary>
        /// Verifies that the program is supported.
        /// </summary>
        /// <param name="app">The Endura app.</param>
        /// <param name="progName">The program name to be converted.</param>
        /// <param name="schemaVer">The app schema version.</param>
        /// <returns>True if the program is supported.</returns>
        protected override bool IsProgramSupported(IEnumerable<XElement> app, string progName, int schemaVer)
        {
            // Find the program
            var prog = app.FirstOrDefault(mp => mp.Name.ToString().CompareIgnoreCase("motorPrograms")).Elements().FirstOrDefault(p => p.Attribute("name").Value.CompareIgnoreCase(progName));

            // The program is the child of motorPrograms whose name attribute matches progName; its
            // operatingMode is decoded with the schema version before being compared.
            string operatingMode = this.DecodeValue(prog.Element("operatingMode").Value, schemaVer);

            // Test if supported modes
            if (!operatingMode.CompareIgnoreCase("TSTAT") && !operatingMode.CompareIgnoreCase("PWM") && !operatingMode.CompareIgnoreCase("NoRun"))
            {
                // Only TSTAT, PWM and NoRun modes pass; any other decoded mode is logged and
                // rejects the program.
                this.Logger.Log(LogTypes.File, LogLevels.Error, this.ModuleName, CrossProgrammingConverterBase.CannotCrossProgram +
                    " EnduraProII460 only supports variable or discrete speeds operating modes.");
                return false;
            }

            HorsePower horsePower;
            // Parsed ignoring case; a numeric string also parses to an enum value, which the next
            // check then filters.
            if (!Enum.TryParse(prog.Element("horsepower").Value, true, out horsePower))
            {
                this.Logger.Log(LogTypes.File, LogLevels.Error, this.ModuleName, CrossProgrammingConverterBase.CannotCrossProgram +
                    " The horsepower value in the application file is not recognized.");
                return false;
            }

            // Only the 1/3, 1/2 and 3/4 horsepower ratings are accepted.
            if (horsePower != HorsePower.OneThird && horsePower != HorsePower.OneHalf && horsePower != HorsePower.ThreeQuarter)
            {
                this.Logger.Log(LogTypes.File, LogLevels.Error, this.ModuleName, string.Format(
                    "{0} The horsepower value in the application file [{1}] is not supported by Ensite Air.",
                    CrossProgrammingConverterBase.CannotCrossProgram, horsePower));
                return false;
            }

            // The voltage text only has to begin with 460, so 460 passes and 230 fails.
            if (!prog.Element("pgmvolts").Value.StartsWith("460"))
            {
                this.Logger.Log(LogTypes.File, LogLevels.Error, this.ModuleName, CrossProgrammingConverterBase.CannotCrossProgram + " Voltage not supported.");
                return false;
            }

            // The input element is optional: a program without one passes, and one that has it
            // must decode to AC.
            if (prog.Element("input") != null && !this.DecodeValue(prog.Element("input").Value, schemaVer).CompareIgnoreCase("AC"))
            {
                this.Logger.Log(LogTypes.File, LogLevels.Error, this.ModuleName, CrossProgrammingConverterBase.CannotCrossProgram +
                    " EnduraProII460 applications only support AC input.");
                return false;
            }

            // The checks run in order and the first failure logs its reason and stops, so a
            // program reaching here passed all five.
            return true;
        }

        /// <summary>
        /// Creates a new EnduraProII460 application and saves it to file.
        /// </summary>
        /// <param name="enduraApp">The Endura application.</param>
        /// <param name="schemaVer">The schema version.</param>
        /// <param name="fullFilename">The original filename.</param>
        /// <param name="programName">The program name.</param>
        /// <param name="mpt">The Endura Product type.</param>
        /// <param name="targetMpt">The product type to be converted to.</param>
        /// <returns>A code indicating success or failure and the name of the saved file.</returns>
        protected override (CrossProgrammingConverterCode,string) ConvertProgram(IEnumerable<XElement> enduraApp, int schemaVer, string fullFilename,
            string programName, int mpt, int targetMpt)
        {
            // The shell is created for the target product type before the program is copied into
            // it.
            var app = this.CreateAppShell(enduraApp, schemaVer, targetMpt);

            // On a failed copy nothing is written to disk.
            bool success = ConvertEnduraFile(enduraApp, app, schemaVer, programName, mpt);
            if(!success)
            {
                return (CrossProgrammingConverterCode.FileIssues, string.Empty);
            }

            // Passed. Save to disk.
            string appFileName = this.GenerateFilename(Path.GetDirectoryName(fullFilename));
            EnsiteCrossProgrammingConverter.SaveTempEnsiteApplication(app, appFileName);

            return (CrossProgrammingConverterCode.Success, appFileName);
        }
        #endregion
    }
}
