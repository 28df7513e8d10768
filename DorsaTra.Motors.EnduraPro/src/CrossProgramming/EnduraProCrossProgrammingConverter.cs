/*
 * Converts one named motor program from an ENDURA application XML file into an ENDURA_PRO
 * application file. Convert checks the arguments and runs CrossProgrammingConvert. That method
 * reads the schema version and product type, rejects unsupported types and refuses programs whose
 * overrides fall outside OverridesAllowed. ConvertProgram then builds a new application shell,
 * rewrites the chosen source program in place, moves it into the shell and writes the shell to a
 * new file in the source folder. GetHorsepower reads only the source program's horsepower element.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.CrossProgramming;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Motors.Endura.BusinessLogic;
using DorsaTra.Motors.EnduraPro.Infrastructure.Models.MotorMemory;
using DorsaTra.Utilities.Logging;

namespace DorsaTra.Motors.EnduraPro.CrossProgramming
{
    public class EnduraProCrossProgrammingConverter : CrossProgrammingConverterBase, IEnduraCrossProgrammingConverter
    {
        /// <summary>
        /// Override names a source program may carry. AreOverridesAllowed puts "_nv" before each
        /// decoded attribName before looking it up, so a stored name "Spd3" matches "_nvSpd3".
        /// List.Contains uses the default string comparer, so the match is case-sensitive.
        /// </summary>
        protected readonly IList<string> OverridesAllowed = new List<string>
        {
            "_nvDf_on",
            "_nvDf_off",
            "_nvSpd0",
            "_nvSr0",
            "_nvDelFlg0",
            "_nvSpd1",
            "_nvSr1",
            "_nvDelFlg1",
            "_nvSpd2",
            "_nvSr2",
            "_nvDelFlg2",
            "_nvSpd3",
            "_nvSr3",
            "_nvDelFlg3",
            "_nvSpd4",
            "_nvSr4",
            "_nvDelFlg4",
            "_nvSpd5",
            "_nvSr5",
            "_nvDelFlg5",
            "_nvSpd6",
            "_nvSr6",
            "_nvDelFlg6",
            "_nvSpd7",
            "_nvSr7",
            "_nvDelFlg7",
            "_nvSpd8",
            "_nvSr8",
            "_nvDelFlg8",
            "_nvSpd9",
            "_nvSr9",
            "_nvDelFlg9",
            "_nvSpd10",
            "_nvSr10",
            "_nvDelFlg10",
            "_nvSpd11",
            "_nvSr11",
            "_nvDelFlg11",
            "_nvSpd12",
            "_nvSr12",
            "_nvDelFlg12",
            "_nvSpd13",
            "_nvSr13",
            "_nvDelFlg13",
            "_nvSpd14",
            "_nvSr14",
            "_nvDelFlg14",
            "_nvSpd15",
            "_nvSr15",
            "_nvDelFlg15",
            "_nvSpd16",
            "_nvSr16",
            "_nvDelFlg16",
            "_nvSpd17",
            "_nvSr17",
            "_nvDelFlg17",
            "_nvVspdMin",
            "_nvVspdMax",
            "_nvSrVsp",
            "_nvVspFlgs",
            "_nvLospdLim",
            "_nvDelMax",
            "_nvFlg1",
            "_nvFlg2",
            "_nvFlg3",
            "_nvFCtime",
            "_nvCutSRoffSpd",
            "_nvLtr1",
            "_nvLtr2",
            "_nvLtr3",
            "_nvLtr4",
            "_nvLtr5",
            "_nvIrefLimSlp",
            "_nvCutNL",
            "_nvCutoff"
        };

        /// <summary>
        /// The converted shell always gets this schema version, whatever version the source file
        /// had.
        /// </summary>
        private const int DEFAULT_SCHEMA_VERSION = 15;

        public EnduraProCrossProgrammingConverter()
        {
            // Every log entry this converter writes is tagged with this name.
            ModuleName = "Endura Pro Cross Programming";
        }

        /// <summary>
        /// ENDURA is the only accepted source type. A new array is built each time this property is
        /// read.
        /// </summary>
        public override IList<int> CrossProgrammingTypesSupported => new[] { (int)ProductTypes.ENDURA };

        #region Implemented Methods

        /// <summary>
        /// Returns a result code and the path of the written file. The path is empty for every code
        /// except Success.
        /// </summary>
        public override (CrossProgrammingConverterCode, string) Convert(string fullFilename, string programName)
        {
            ValidateArgs(fullFilename, programName);

            return CrossProgrammingConvert(fullFilename, programName);
        }

        /// <summary>
        /// The horsepower element is parsed case-insensitively into HorsePower. A missing program
        /// or text that does not parse yields (false, HorsePower.Unknown).
        /// </summary>
        public override (bool, HorsePower) GetHorsepower(string fullFilename, string programName)
        {
            ValidateArgs(fullFilename, programName);

            var program = GetSourceProgram(fullFilename, programName);

            if (program == null)
                return (false, HorsePower.Unknown);

            var conversionSucessful = Enum.TryParse(program.Element("horsepower").Value, true, out HorsePower hp);

            return conversionSucessful ? (true, hp) : (false, HorsePower.Unknown);
        }

        #endregion

        #region CrossProgramming
        /// <summary>
        /// Returns Unable when the schema version is not an integer or the product type is
        /// unsupported. It returns None when the file is already ENDURA_PRO and Skipped when an
        /// override is not allowed. Otherwise it returns whatever ConvertProgram returns.
        /// </summary>
        private (CrossProgrammingConverterCode, string) CrossProgrammingConvert(string fullFilename, string programName)
        {
            var doc = XDocument.Load(fullFilename);
            var app = doc.Element("application");
            var eleArray = app.Elements();

            // SchemaVer is looked up among the root's direct children with CompareIgnoreCase. Its
            // number is passed to every DecodeValue and EncodeValue call later in the conversion.
            if (!int.TryParse(eleArray.FirstOrDefault(x => x.Name.ToString().CompareIgnoreCase("SchemaVer")).Value,
                out var schemaVer))
            {
                Logger.Log(LogTypes.File, LogLevels.Error, ModuleName,
                    CannotCrossProgram + " Could not obtain the schema version from the program file.");
                return (CrossProgrammingConverterCode.Unable, string.Empty);
            }

            var mptEle =
                eleArray.FirstOrDefault(x => x.Name.ToString().CompareIgnoreCase("MotorProductType"));

            //If MotorProductType element comes back a null in an older file,
            //set the element to be the MPT for an X13
            if ((mptEle?.Value == null || mptEle.Value.Length == 0) && schemaVer < 5)
            {
                // For files older than schema 5 that have no product type, only a file whose
                // extension compares equal to X13_Application gets the ENDURA type here.
                if (Path.GetExtension(fullFilename).Equals("X13_Application", StringComparison.InvariantCultureIgnoreCase))
                {
                    mptEle = new XElement("mpt") { Value = ((int)ProductTypes.ENDURA).ToString() };
                }
            }
            // Any file still without a product type, whatever its schema version, is treated as
            // ENDURA, so a missing element never blocks conversion by itself.
            if ((mptEle?.Value == null || mptEle.Value.Length == 0))
            {
                mptEle = new XElement("MotorProductType", (int)ProductTypes.ENDURA);
            }

            // When the text is not a number, TryParse leaves mptVal at 0, and 0 is then checked
            // like any other value.
            int.TryParse(mptEle.Value, out var mptVal);

            if (!CrossProgrammingTypesSupported.Contains(mptVal))
            {
                // An ENDURA_PRO file needs no conversion, so None is returned without logging.
                if (mptVal == (int)ProductTypes.ENDURA_PRO)
                {
                    return (CrossProgrammingConverterCode.None, string.Empty);
                }

                Logger.Log(LogTypes.File, LogLevels.Error, ModuleName,
                    CannotCrossProgram + " Endura Pro can only cross-program X13 files.");
                return (CrossProgrammingConverterCode.Unable, string.Empty);
            }
            //Check for Overrides
            if (!AreOverridesAllowed(eleArray, programName, schemaVer))
                return (CrossProgrammingConverterCode.Skipped, string.Empty);

            // The overrides check runs before anything is edited, so a Skipped program leaves the
            // loaded document unchanged.
            var (result, fileName) = ConvertProgram(eleArray, schemaVer, fullFilename, programName, mptVal);

            return (result, fileName);
        }

        /// <summary>
        /// Builds the output shell, moves the converted program into it and writes it beside the
        /// source file, returning Success with the new path.
        /// </summary>
        private (CrossProgrammingConverterCode, string) ConvertProgram(IEnumerable<XElement> enduraProApp, int schemaVer, string fullFilename, string programName, int mptVal)
        {
            //Create a basic app shell.
            var ensiteApp = CreateAppShell(enduraProApp, schemaVer);
            //Do our crossprogramming
            if (!ConvertEnduraFile(enduraProApp, ensiteApp, programName, schemaVer, mptVal))
                return (CrossProgrammingConverterCode.Unable, string.Empty);

            //Save it as a file in our directory
            var folderLocation = Path.GetDirectoryName(fullFilename);
            // The output name comes from GenerateFilename, which receives only the folder and not
            // the source file name.
            var fileName = GenerateFilename(folderLocation);

            // XElement.ToString writes the XML without a declaration. File.WriteAllText replaces
            // any existing file at that path.
            File.WriteAllText(fileName, ensiteApp.ToString());

            return (CrossProgrammingConverterCode.Success, fileName);
        }

        /// <summary>
        /// Copies filter, appNotes, customer and RMP from the source root, each empty when absent.
        /// Only customer passes through DecodeValue; the others are copied as stored. SchemaVer
        /// becomes DEFAULT_SCHEMA_VERSION and MotorProductType becomes ENDURA_PRO, TBVer is left
        /// empty, and motorPrograms starts empty for ConvertEnduraFile to fill.
        /// </summary>
        private XElement CreateAppShell(IEnumerable<XElement> enduraApp, int schemaVer)
        {
            var filter = enduraApp.FirstOrDefault(x => x.Name.ToString().CompareIgnoreCase("filter")) != null
                ? enduraApp.FirstOrDefault(x => x.Name.ToString().CompareIgnoreCase("filter"))?.Value
                : string.Empty;
            var appNotes = enduraApp.FirstOrDefault(x => x.Name.ToString().CompareIgnoreCase("appNotes")) != null
                ? enduraApp.FirstOrDefault(x => x.Name.ToString().CompareIgnoreCase("appNotes")).Value
                : string.Empty;
            var enduraSchemaVer = DEFAULT_SCHEMA_VERSION; ;
            var customer = enduraApp.FirstOrDefault(x => x.Name.ToString().CompareIgnoreCase("customer")) != null
                ? DecodeValue(enduraApp.FirstOrDefault(x => x.Name.ToString().CompareIgnoreCase("customer"))?.Value,
                    schemaVer)
                : string.Empty;
            var rmp = enduraApp.FirstOrDefault(x => x.Name.ToString().CompareIgnoreCase("RMP")) != null
                ? enduraApp.FirstOrDefault(x => x.Name.ToString().CompareIgnoreCase("RMP"))?.Value
                : string.Empty;
            var mpt = (int)ProductTypes.ENDURA_PRO;
            var motorPrograms = new XElement("motorPrograms");

            return new XElement("application", new object[]
            {
                new XElement("TBVer"),
                new XElement("filter", filter),
                new XElement("appNotes", appNotes),
                new XElement("SchemaVer",enduraSchemaVer),
                new XElement("customer", customer),
                new XElement("RMP", rmp),
                new XElement("MotorProductType", mpt),
                motorPrograms
            });
        }

        /// <summary>
        /// Rewrites the named source program in place. It sets VSpdRotDir, fills in braking and
        /// lsFlag when they are missing, rescales existing overrides, and adds fcTime, cutSR and
        /// max-off-delay overrides only where the program lacks them. Last, it attaches the program
        /// to the output shell.
        /// </summary>
        private bool ConvertEnduraFile(IEnumerable<XElement> enduraAppElements, XElement ensiteApp, string programName,
            int schemaVer, int mptVal)
        {
            //Get the program
            var enduraMotorProgs = enduraAppElements.FirstOrDefault(mp => mp.Name.ToString().CompareIgnoreCase("motorPrograms")).Elements();
            // The program is picked by its name attribute with CompareIgnoreCase. If names repeat,
            // the first match wins.
            var enProgram = enduraMotorProgs.FirstOrDefault(p => p.Attribute("name").Value.CompareIgnoreCase(programName));

            //See what value should be passed for Direction of Rotation
            var dirOfRotation = new XElement("VSpdRotDir");

            // VSpdRotDir is used first, then t1RotDir, and each is passed through DecodeValue.
            // When neither exists, the value is the Base64 text of "NotSupported" from the
            // one-argument EncodeValue.
            if (enProgram.Element("VSpdRotDir") != null)
            {
                dirOfRotation.Value = DecodeValue(enProgram.Element("VSpdRotDir").Value, schemaVer);
            }
            else if (enProgram.Element("t1RotDir") != null)
            {
                dirOfRotation.Value = DecodeValue(enProgram.Element("t1RotDir").Value, schemaVer);
            }
            else
            {
                dirOfRotation.Value = EncodeValue(RotationDirection.NotSupported.ToString());
            }

            // An existing VSpdRotDir is updated rather than duplicated. A program that had only
            // t1RotDir gains a VSpdRotDir and keeps its t1RotDir.
            var currentDir = enProgram.Elements().FirstOrDefault(x => x.Name == dirOfRotation.Name);

            if (currentDir != null)
            {
                currentDir.SetValue(dirOfRotation.Value);
            }
            else
            {
                enProgram.Add(dirOfRotation);
            }

            //If braking element is missing, add it in there
            if (schemaVer < 4 && enProgram.Element("braking") == null)
            {
                // A program older than schema 4 without braking gets the text "True".
                enProgram.Add(new XElement("braking", true.ToString()));
            }

            //If lsFlag is missing or empty, set it from the license
            if (enProgram.Element("lsFlag") == null ||
                string.IsNullOrEmpty(enProgram.Element("lsFlag").Value))
            {
                // The value is the licence's lower-speed support for ENDURA_PRO, written as "True"
                // or "False".
                enProgram.Add(new XElement("lsFlag", LicenseProvider.IsLowerSpeedSupported(ProductTypes.ENDURA_PRO).ToString()));
            }

            //Convert/Add overrides
            ConvertOverrides(enduraAppElements, programName, schemaVer, mptVal);

            // These flags record which defaults the program already carries, so each default below
            // is added at most once. This scan runs after ConvertOverrides, so fcTime and cutSR
            // already hold converted values.
            var fcTimeSet = false;
            var cutSRSet = false;
            var maxOffDelaySet = false;
            double fcTime = 0;
            double cutSR = 0;
            // Override names match by case-insensitive substring, so any decoded name that
            // contains a key counts as that key.
            foreach (var over in enProgram.Element("overrides").Elements())
            {
                var attribName = DecodeValue(over.Element("attribName").Value, schemaVer);

                if (attribName.ToLowerInvariant().Contains(FCTimeNodeName.ToLowerInvariant()))
                {
                    fcTimeSet = true;
                    // Double.Parse uses the current culture and throws on text that is not a
                    // number.
                    fcTime = Double.Parse(DecodeValue(over.Element("attribValue").Value, schemaVer));
                }
                if (attribName.ToLowerInvariant().Contains(CutSROffSpeed.ToLowerInvariant()))
                {
                    cutSRSet = true;
                    cutSR = Double.Parse(DecodeValue(over.Element("attribValue").Value, schemaVer));
                }
                if (attribName.ToLowerInvariant().Contains(DelMaxAttributeName.ToLowerInvariant()))
                {
                    maxOffDelaySet = true;
                }
            }
            // A non-empty maxOffDelay element also counts, so no DelMax override is added beside
            // it.
            if (enProgram.Element("maxOffDelay") != null &&
                (!string.IsNullOrEmpty(enProgram.Element("maxOffDelay").Value)))
            {
                maxOffDelaySet = true;
            }

            // Check for fcTime before adding an override
            if (!fcTimeSet)
            {
                //If the MPT is an X13, use the default for an X13
                if (mptVal == (int)ProductTypes.ENDURA)
                {
                    // For an ENDURA source, the fcTime fed to ComputeFCTime is 242. For any other
                    // type it stays 0.
                    fcTime = 242f;
                }
                var overrideEle = enProgram.Element("overrides");
                // The computed default is mapped from the source type to ENDURA_PRO and then
                // encoded for this schema version with the two-argument EncodeValue.
                var fcPair = new XElement("override",
                    new XElement("attribName", FCTimeNodeName),
                    new XElement("attribValue",
                        EncodeValue(
                            ComputeFCTime(fcTime, mptVal, (int)ProductTypes.ENDURA_PRO).ToString(),
                            schemaVer)));
                overrideEle.Add(fcPair);
            }

            //Check for cutSRoffSpeed
            if (!cutSRSet)
            {
                var overrideEle = enProgram.Element("overrides");
                // cutSR is still 0 here, because no cutSR override was seen. It goes to
                // ComputeCutSR together with the source and ENDURA_PRO types and the two byte
                // arguments.
                var otherPair = new XElement("override",
                    new XElement("attribName", CutSROffSpeed),
                    new XElement("attribValue",
                        ComputeCutSR(cutSR, mptVal, (int)ProductTypes.ENDURA_PRO, 0x51, 0x5A)));
                overrideEle.Add(otherPair);
            }

            //Check for max off delay
            if (!maxOffDelaySet)
            {
                var overrideEle = enProgram.Element("overrides");
                // Added only when there is neither a DelMax override nor a maxOffDelay value. The
                // value 205 is written as plain text.
                var delMaxPair = new XElement("override",
                    new XElement("attribName", DelMaxAttributeName),
                    new XElement("attribValue", 205));
                overrideEle.Add(delMaxPair);
            }

            //Add the program to our output
            ensiteApp.Element("motorPrograms").Add(enProgram);

            return true;
        }

        /// <summary>
        /// Returns false at the first override whose decoded name, with "_nv" in front, is not in
        /// OverridesAllowed, and logs that name. A program with no overrides element, or an empty
        /// one, passes.
        /// </summary>
        private bool AreOverridesAllowed(IEnumerable<XElement> app, string progName, int schemaVer)
        {
            var enMotorProgEle = app.FirstOrDefault(mp => mp.Name.ToString().CompareIgnoreCase("motorPrograms")).Elements();
            var enProgram = enMotorProgEle.FirstOrDefault(p => p.Attribute("name").Value.CompareIgnoreCase(progName));
            var overrideEle = enProgram.Element("overrides");

            // If our overrides element has children, make sure those overrides are allowed for Endura Pro
            if (overrideEle != null && overrideEle.HasElements)
            {
                foreach (var over in enProgram.Element("overrides").Elements())
                {
                    var strVal = DecodeValue(over.Element("attribName").Value, schemaVer);
                    if (!OverridesAllowed.Contains("_nv" + strVal))
                    {
                        Logger.Log(LogTypes.File, LogLevels.Error, ModuleName,
                            $"Override '{strVal}' is not part of the allowed overrides for Endura.");
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Rescales override values in place on the source program before ConvertEnduraFile scans
        /// them. fcTime goes through ComputeFCTime with ENDURA and MAGNUM as the types, and cutSR
        /// becomes a byte offset from the CutOffMmapEntryName byte of UserMemoryEnduraPro. Other
        /// overrides keep their stored values, but every attribValue must still parse as a double.
        /// </summary>
        private void ConvertOverrides(IEnumerable<XElement> app, string progName, int schemaVer, int mptVal)
        {
            var enMotorProgEle = app.FirstOrDefault(mp => mp.Name.ToString().CompareIgnoreCase("motorPrograms")).Elements();
            var enProgram = enMotorProgEle.FirstOrDefault(p => p.Attribute("name").Value.CompareIgnoreCase(progName));
            var overrideEle = enProgram.Element("overrides");

            // If our overrides element has children, we need to convert the overrides
            if (overrideEle != null && overrideEle.HasElements)
            {
                foreach (var over in enProgram.Element("overrides").Elements())
                {
                    var attribName = DecodeValue(over.Element("attribName").Value, schemaVer);
                    var attribValue = Double.Parse(DecodeValue(over.Element("attribValue").Value, schemaVer));

                    if (attribName.ToLowerInvariant().Contains(FCTimeNodeName.ToLowerInvariant()))
                    {
                        over.Element("attribValue").SetValue(EncodeValue(ComputeFCTime(attribValue, (int)ProductTypes.ENDURA, (int)ProductTypes.MAGNUM).ToString(), schemaVer));
                    }
                    else if (attribName.ToLowerInvariant().Contains(CutSROffSpeed.ToLowerInvariant()))
                    {
                        double cutSR;
                        var mem = new UserMemoryEnduraPro();
                        //if X13, just need to reverse compute back into the CutSR using yt resolution
                        if (mptVal == (int)ProductTypes.ENDURA)
                        {
                            // For an ENDURA source the stored value is scaled by 256/22. For
                            // example, 11 gives 128, which the next step turns back into 11.
                            cutSR = attribValue * 256 / 22;
                        }
                        else
                        {
                            // Other types store an offset, so the value is first subtracted from
                            // the default byte. With a default of 100 and a value of 89, (100 -
                            // 89) * 256 / 22 = 128.
                            cutSR = (System.Convert.ToDouble(mem.GetByteValueAt(CutOffMmapEntryName) - attribValue) * 256 / 22);
                        }
                        // Convert.ToByte rounds to the nearest whole number, with ties going to
                        // even, and throws OverflowException outside the byte range. The stored
                        // result is the default byte minus that byte: 128 * 22 / 256 = 11, so 100
                        // - 11 = 89.
                        var modVal = mem.GetByteValueAt(CutOffMmapEntryName) - System.Convert.ToByte(cutSR * 22 / 256);
                        over.Element("attribValue").SetValue(EncodeValue(modVal.ToString(), schemaVer));
                    }
                }
            }
        }

        /// <summary>
        /// Returns the Base64 text of the value's UTF-8 bytes, whatever the schema version. The
        /// two-argument EncodeValue called elsewhere is a separate overload.
        /// </summary>
        private static string EncodeValue(string value)
        {
            var plainTextBytes = Encoding.UTF8.GetBytes(value);
            return System.Convert.ToBase64String(plainTextBytes);
        }
        #endregion
    }
}
