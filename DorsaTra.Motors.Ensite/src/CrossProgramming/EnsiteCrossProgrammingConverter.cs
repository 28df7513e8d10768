/*
 * Converts one named motor program from an Endura, EnduraPro or X13 application file into a new
 * Ensite application file in the same directory. Convert checks the arguments, then
 * CrossProgrammingConvert reads the product type and schema version and rejects programs whose
 * mode, horsepower, voltage, input or overrides Ensite cannot take. It then hands off to
 * ConvertProgram, which builds an application shell and fills one motorProgram with taps, delays
 * and flags. The source override elements are rewritten in place and copied into that program. The
 * result is saved with all programs encrypted into the text of motorPrograms, and every check must
 * pass before any conversion starts.
 */
using DorsaTra.Common;
using MotorProductTypes = DorsaTra.Common.ProductTypes;
using DorsaTra.Modules.MotorProgram.CrossProgramming;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Modules.MotorProgram.Interfaces;
using DorsaTra.Motors.Ensite.BusinessLogic;
using DorsaTra.Utilities.Logging;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Xml.Linq;
using DorsaTra.Motors.EnduraBase.Infrastructure;
using DorsaTra.Motors.Endura.Infrastructure.Models.MotorMemory;
using DorsaTra.Motors.EnduraPro.Infrastructure.Models.MotorMemory;

namespace DorsaTra.Motors.Ensite.CrossProgramming
{
	/// <summary>
	/// Subclasses can change the checks and value conversions through the virtual methods, while
	/// the private helpers IsFlg3OverrideValid, ConvertOverrides and ComputeSlewRate stay fixed.
	/// </summary>
	public class EnsiteCrossProgrammingConverter : CrossProgrammingConverterBase, IEnsiteCrossProgrammingConverter
	{
		/// <summary>
		/// Overrides that AreOverridesAllowed accepts but that are dropped from the output.
		/// ConvertOverrides treats an override as a match when an entry here contains its decoded
		/// name, ignoring case, so FCtime matches _nvFCtime.
		/// </summary>
		protected readonly IList<string> OverridesIgnored = new List<string>() { "_nvFCtime", "_nvIrefLimSlp", "_nvIrefLimOfs" };

		/// <summary>
		/// Exact, case-sensitive whitelist: AreOverridesAllowed prefixes each decoded override name
		/// with _nv and rejects the whole program if the result is not listed here. The three
		/// ignored names are listed too, so they pass this check and are removed later.
		/// </summary>
		protected readonly IList<string> OverridesAllowed = new List<string>()
		{
			"_nvDf_on", "_nvDf_off",
			"_nvSpd0", "_nvSr0", "_nvDelFlg0",
			"_nvSpd1", "_nvSr1", "_nvDelFlg1",
			"_nvSpd2", "_nvSr2", "_nvDelFlg2",
			"_nvSpd3", "_nvSr3", "_nvDelFlg3",
			"_nvSpd4", "_nvSr4", "_nvDelFlg4",
			"_nvSpd5", "_nvSr5", "_nvDelFlg5",
			"_nvSpd6", "_nvSr6", "_nvDelFlg6",
			"_nvSpd7", "_nvSr7", "_nvDelFlg7",
			"_nvSpd8", "_nvSr8", "_nvDelFlg8",
			"_nvSpd9", "_nvSr9", "_nvDelFlg9",
			"_nvSpd10", "_nvSr10", "_nvDelFlg10",
			"_nvSpd11", "_nvSr11", "_nvDelFlg11",
			"_nvSpd12", "_nvSr12", "_nvDelFlg12",
			"_nvSpd13", "_nvSr13", "_nvDelFlg13",
			"_nvSpd14", "_nvSr14", "_nvDelFlg14",
			"_nvSpd15", "_nvSr15", "_nvDelFlg15",
			"_nvSpd16", "_nvSr16", "_nvDelFlg16",
			"_nvSpd17", "_nvSr17", "_nvDelFlg17",
			"_nvVspdMin", "_nvVspdMax", "_nvSrVsp", "_nvVspFlgs",
			"_nvLospdLim", "_nvDelMax", "_nvFlg1", "_nvFlg2", "_nvFlg3", "_nvFCtime", "_nvCutSRoffSpd",
			"_nvLtr1", "_nvLtr2", "_nvLtr3", "_nvLtr4", "_nvLtr5", "_nvIrefLimSlp", "_nvIrefLimOfs", "_nvCutNL", "_nvCutoff"
		};

		/// <summary>
		/// Sixteen rows, indexed by the source slew value 0 to 15. Column 0 is read for X13 and
		/// EnduraPro sources and column 1 for Endura. Column 2 falls from row to row and is
		/// searched for the row whose index becomes the Ensite value.
		/// </summary>
		private IList<IList<float>> SlewRateLookup = new List<IList<float>>
		{
			new List<float> { 2.179f, 2.432f, 2.550f },
			new List<float> { 0.632f, 0.706f, 2.01f },
			new List<float> { 0.316f, 0.353f, 1.59f },
			new List<float> { 0.231f, 0.257f, 1.25f },
			new List<float> { 0.179f, 0.200f, 0.99f },
			new List<float> { 0.154f, 0.172f, 0.78f },
			new List<float> { 0.137f, 0.153f, 0.61f },
			new List<float> { 0.120f, 0.134f, 0.48f },
			new List<float> { 0.103f, 0.114f, 0.38f },
			new List<float> { 0.094f, 0.105f, 0.30f },
			new List<float> { 0.085f, 0.095f, 0.24f },
			new List<float> { 0.077f, 0.086f, 0.19f },
			new List<float> { 0.068f, 0.076f, 0.15f },
			new List<float> { 0.060f, 0.067f, 0.11f },
			new List<float> { 0.051f, 0.057f, 0.09f },
			new List<float> { 0.043f, 0.048f, 0.07f }
		};

		public EnsiteCrossProgrammingConverter()
		{
			// ModuleName tags every Logger.Log entry this converter writes.
			ModuleName = "Ensite Cross Programming";
		}

		#region IEnsiteCrossProgrammingConverter Members

		/// <summary>
		/// The motor product types supported.
		/// </summary>
		public override IList<int> CrossProgrammingTypesSupported => new List<int> { (int)MotorProductTypes.Endura, (int)MotorProductTypes.EnduraPro, (int)MotorProductTypes.X13 };

		/// <summary>
		/// Converts the given file to an Ensite Motor Program format file.
		/// </summary>
		/// <param name="fullFilename">The full path and filename of the motor program file.</param>
		/// <param name="programName">The name of the motor program contained in the file.  This will be
		/// used to validate that the correct program is contained in the file.</param>
		/// <returns></returns>
		public override (CrossProgrammingConverterCode CrossProgrammingConversionCode, string CrossProgrammingErrorMessage) Convert(string fullFilename, string programName)
		{
			// Arguments are checked before the file is opened; all conversion work and its result
			// codes come from CrossProgrammingConvert.
			ValidateArgs(fullFilename, programName);
			return CrossProgrammingConvert(fullFilename, programName);
		}

		#endregion

		#region Overridden Methods

		/// <summary>
		/// Scales a DelMax override by dividing by the source factor and multiplying by 0.1.
		/// Convert.ToByte rounds to the nearest integer, midpoints to even, and throws
		/// OverflowException above 255. Example for Endura: 50 / 0.10017 ≈ 499.15, times 0.1 ≈
		/// 49.9, stored as 50. Other source types pass through unchanged.
		/// </summary>
		protected virtual byte ComputeDelMax(double val, int sourceMPT)
		{
			switch (sourceMPT)
			{
				case (int)MotorProductTypes.Endura:
					return System.Convert.ToByte((val / 0.10017) * 0.1); // round down since Ensite's delay time units is 10x slower than Endura's
				case (int)MotorProductTypes.X13:
				case (int)MotorProductTypes.EnduraPro:
					return System.Convert.ToByte((val / 0.100035) * 0.1); // round down since Ensite's delay time units is 10x slower than Endura's
			}

			return System.Convert.ToByte(val);
		}

		/// <summary>
		/// Only Endura sources have their Flg2 override converted; for every other source
		/// ConvertOverrides logs the override and drops it.
		/// </summary>
		protected virtual bool ShouldConvertFlg2Override(int sourceMPT)
		{
			switch (sourceMPT)
			{
				case (int)MotorProductTypes.Endura:
					return true;
			}
			return false;
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// The main method that does all the conversion.
		/// </summary>
		/// <param name="fullFilename">The full path and filename of the motor program file.</param>
		/// <param name="programName">The name of the motor program contained in the file.  This will be
		/// used to validate that the correct program is contained in the file.</param>
		/// <returns></returns>
		protected virtual (CrossProgrammingConverterCode result, string filename) CrossProgrammingConvert(string fullFilename, string programName)
		{
			// The root element must be named application, since Element returns null for any other
			// name and the chained Elements call then throws.
			var motorAppElements = XDocument.Load(fullFilename).Element("application").Elements();

			var motorProductType = motorAppElements.FirstOrDefault(x => x.Name.ToString().CompareIgnoreCase("MotorProductType"));

			// A missing or empty MotorProductType is treated as X13.
			if (motorProductType == null || motorProductType.Value == null || motorProductType.Value.Length == 0 )
			{
				motorProductType = new XElement("MotorProductType", (int)MotorProductTypes.X13);
			}

			int mpt;

			// An unparsable value leaves mpt at 0, and since the TryParse result is not checked,
			// that 0 simply goes through the supported-type test below.
			int.TryParse(motorProductType.Value, out mpt);

			if (!CrossProgrammingTypesSupported.Contains(mpt))
			{
				// A file already in Ensite format is reported with its own code rather than as a
				// failure, and nothing is written.
				if (mpt == (int)MotorProductTypes.Ensite)
				{
					return (CrossProgrammingConverterCode.ProgramAlreadyInMptFormat, string.Empty);
				}

				Logger.Log(LogTypes.Error, LogLevels.High, ModuleName, CannotCrossProgram + " Ensite can only cross-program Endura, Endura Pro, or X13 files.");
				return (CrossProgrammingConverterCode.CannotConvert, string.Empty);
			}

			int schemaVer;

			// SchemaVer drives every later DecodeValue and EncodeValue call. The element must
			// exist, because Value is read straight from the FirstOrDefault result.
			if (!int.TryParse(motorAppElements.FirstOrDefault(x => x.Name.ToString().CompareIgnoreCase("SchemaVer")).Value, out schemaVer))
			{
				Logger.Log(LogTypes.Error, LogLevels.High, ModuleName, CannotCrossProgram + " Could not obtain the schema version from the program file.");
				return (CrossProgrammingConverterCode.CannotConvert, string.Empty);
			}

			// determine if the file and its contents are able to be converted
			if (!IsProgramSupported(motorAppElements, programName, schemaVer))
			{
				return (CrossProgrammingConverterCode.CannotConvert, string.Empty);
			}

			// Product checks run before override checks, so a program that fails both is reported
			// as CannotConvert, not UnsupportedOverrides.
			if (!AreOverridesAllowed(motorAppElements, programName, schemaVer))
			{
				return (CrossProgrammingConverterCode.UnsupportedOverrides, string.Empty);
			}

			// convert the Endura/X13 program to Ensite
			return ConvertProgram(motorAppElements, schemaVer, fullFilename, programName, mpt, (int)MotorProductTypes.Ensite);
		}

		/// <summary>
		/// Logs the first reason the named program cannot run on Ensite and returns false. A true
		/// result means mode, horsepower, voltage and input all passed.
		/// </summary>
		protected virtual bool IsProgramSupported(IEnumerable<XElement> app, string progName, int schemaVer)
		{
			// This lookup, repeated in the other methods, needs a motorPrograms element holding a
			// program whose name attribute matches progName, ignoring case; otherwise the chained
			// calls throw. The first match is used.
			var program = app
							.FirstOrDefault(mp => mp.Name.ToString().CompareIgnoreCase("motorPrograms"))
							.Elements()
							.FirstOrDefault(p => p.Attribute("name").Value.CompareIgnoreCase(progName));

			// only support variable and discrete speeds and off for now
			var mode = DecodeValue(program.Element("operatingMode").Value, schemaVer);
			// The operating mode is decoded with the schema version and compared ignoring case;
			// only TSTAT, PWM and NoRun pass.
			if (!mode.CompareIgnoreCase("TSTAT") 
				&& !mode.CompareIgnoreCase("PWM") 
				&& !mode.CompareIgnoreCase("NoRun"))
			{
				Logger.Log(LogTypes.Error, LogLevels.High, ModuleName, CannotCrossProgram + " Ensite only supports variable or discrete speeds operating modes.");

				return false;
			}

			HorsePower hp;
			// Parsing ignores case. A numeric string also parses into HorsePower and is then
			// judged by the member test below.
			if (!Enum.TryParse(program.Element("horsepower").Value, true, out hp))
			{
				Logger.Log(LogTypes.Error, LogLevels.High, ModuleName, CannotCrossProgram + " The horsepower value in the application file is not recognized.");

				return false;
			}

			// Only these four HorsePower members can be converted; any other recognized value is
			// logged by name.
			if (hp != HorsePower.Twelve && hp != HorsePower.Sixteen && hp != HorsePower.Twenty0 && hp != HorsePower.EightThirtySeven)
			{
				Logger.Log(LogTypes.Error, LogLevels.High, ModuleName, string.Format("{0} The horsepower value in the application file [{1}] is not supported by Ensite.", CannotCrossProgram, hp));

				return false;
			}

			// The raw, undecoded pgmvolts text must begin with 115. The same text is copied
			// unchanged into the output program.
			if (!program.Element("pgmvolts").Value.StartsWith("115"))
			{
				Logger.Log(LogTypes.Error, LogLevels.High, ModuleName, CannotCrossProgram + " Ensite supports 115V applications, only.");

				return false;
			}

			// A missing input element passes; when one is present, its decoded value must equal
			// AC, ignoring case.
			if (program.Element("input") != null)
			{
				if (!DecodeValue(program.Element("input").Value, schemaVer).CompareIgnoreCase("AC"))
				{
					Logger.Log(LogTypes.Error, LogLevels.High, ModuleName, CannotCrossProgram + " Ensite applications only support AC input.");

					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// For Endura sources the mask 0xF8 clears the low three bits, so 47 (0x2F) becomes 40
		/// (0x28); other sources keep their value. Convert.ToByte throws OverflowException outside
		/// 0 to 255.
		/// </summary>
		protected virtual byte ComputeFlg2(int flg2, int source)
		{
			if (source == (int) MotorProductTypes.Endura)
			{
				return System.Convert.ToByte(flg2 & 0xF8);
			}

			return System.Convert.ToByte(flg2);
		}

		/// <summary>
		/// Builds the Ensite Flg3 byte from three parts: the low nibble if it is 0, 1 or 3
		/// (otherwise 0), bit 5 (32) always set, and bit 7 (128) copied from the source. Bits 4 and
		/// 6 and anything above bit 7 are dropped. Example: 147 (0x93) has nibble 3 and bit 7,
		/// giving 3 | 32 | 128 = 163 (0xA3).
		/// </summary>
		protected virtual byte ComputeFlg3(int flg3, int source)
		{
			int bFlg3 = 0;
			switch (source)
			{
				case (int)MotorProductTypes.X13:
				case (int)MotorProductTypes.Endura:
				case (int)MotorProductTypes.EnduraPro:
					var lsn = flg3 & 0xF;
					if (lsn == 0 || lsn == 1 || lsn == 3)
					{
						bFlg3 = lsn;
					}
					bFlg3 |= 32;
					bFlg3 |= flg3 & 128;
					break;
				default:
					return System.Convert.ToByte(flg3);
			}

			return System.Convert.ToByte(bFlg3);
		}

		/// <summary>
		/// Applies the same nibble test as ComputeFlg3, but as a hard rule: any other low nibble is
		/// logged and makes ConvertOverrides abort the whole conversion. Sources outside the three
		/// listed types always pass.
		/// </summary>
		private bool IsFlg3OverrideValid(int flg3, int source)
		{
			switch (source)
			{
				case (int)MotorProductTypes.X13:
				case (int)MotorProductTypes.Endura:
				case (int)MotorProductTypes.EnduraPro:
					var lsn = flg3 & 0xF;
					var valid = lsn == 0 || lsn == 1 || lsn == 3;

					if (!valid)
					{
						Logger.Log(LogTypes.Error, LogLevels.High, ModuleName, CannotCrossProgram + " The low 4 bits of Flg3 override contain an invalid value.");
					}

					return valid;
				default:
					return true;
			}
		}

		/// <summary>
		/// filter, appNotes and RMP are copied as raw text, customer is decoded, and any missing
		/// source element becomes an empty string. MotorProductType takes productType, and
		/// motorPrograms starts empty for ConvertEnduraFile to fill.
		/// </summary>
		protected virtual XElement CreateAppShell(IEnumerable<XElement> enduraApp, int schemaVer, int productType)
		{
			// this is an approximation of what is in every Ensite application
			var appShell = new XElement("application",
				new XElement("TBVer"),
				new XElement("filter", enduraApp.FirstOrDefault(x => x.Name.ToString().CompareIgnoreCase("filter")) != null ? enduraApp.FirstOrDefault(x => x.Name.ToString().CompareIgnoreCase("filter")).Value : string.Empty),
				new XElement("appNotes", enduraApp.FirstOrDefault(x => x.Name.ToString().CompareIgnoreCase("appNotes")) != null ? enduraApp.FirstOrDefault(x => x.Name.ToString().CompareIgnoreCase("appNotes")).Value : string.Empty),
				new XElement("SchemaVer", 30), // hard-coded to value used in last released version of X13
				new XElement("customer", enduraApp.FirstOrDefault(x => x.Name.ToString().CompareIgnoreCase("customer")) != null ? DecodeValue(enduraApp.FirstOrDefault(x => x.Name.ToString().CompareIgnoreCase("customer")).Value, schemaVer) : string.Empty),
				new XElement("RMP", enduraApp.FirstOrDefault(x => x.Name.ToString().CompareIgnoreCase("RMP")) != null ? enduraApp.FirstOrDefault(x => x.Name.ToString().CompareIgnoreCase("RMP")).Value : string.Empty),
				new XElement("MotorProductType", productType),
				new XElement("motorPrograms"));// empty so we can add programs later

			return appShell;
		}

		/// <summary>
		/// Nothing is written when ConvertEnduraFile fails. On success the file goes into the
		/// source file's directory under the name GenerateFilename returns, and that name is
		/// returned with the success code.
		/// </summary>
		protected virtual (CrossProgrammingConverterCode result, string filename) ConvertProgram(IEnumerable<XElement> enduraApp, int schemaVer, string fullFilename, string programName, int mpt, int targetMpt)
		{
			var ensiteApp = CreateAppShell(enduraApp, schemaVer, targetMpt);

			if (!ConvertEnduraFile(enduraApp, ensiteApp, schemaVer, programName, mpt))
			{
				return (CrossProgrammingConverterCode.CannotConvert, string.Empty);
			}

			var fileName = GenerateFilename(Path.GetDirectoryName(fullFilename));

			SaveTempEnsiteApplication(ensiteApp, fileName);

			return (CrossProgrammingConverterCode.ProgramConvertedSuccessfully, fileName);
		}

		protected bool ConvertEnduraFile(IEnumerable<XElement> enduraAppElements, XElement ensiteApp, int schemaVer, string programName, int mpt)
		{
			var enduraMotorProgram = enduraAppElements
										.FirstOrDefault(mp => mp.Name.ToString().CompareIgnoreCase("motorPrograms"))
										.Elements()
										.FirstOrDefault(p => p.Attribute("name").Value.CompareIgnoreCase(programName));

			// The rotation direction comes from VSpdRotDir, else from t1RotDir, else CCW. Values
			// found in the source are decoded, while the CCW default is passed through
			// EncodeValue.
			XElement vSpdDir = new XElement("VSpdRotDir");
			if (enduraMotorProgram.Element("VSpdRotDir") != null)
			{
				vSpdDir.Value = DecodeValue(enduraMotorProgram.Element("VSpdRotDir").Value, schemaVer);
			}
			else if (enduraMotorProgram.Element("t1RotDir") != null)
			{
				vSpdDir.Value = DecodeValue(enduraMotorProgram.Element("t1RotDir").Value, schemaVer);
			}
			else
			{
				vSpdDir.Value = EncodeValue(RotationDirection.CCW.ToString(), schemaVer);
			}

			// A missing lsFlag becomes False passed through EncodeValue; a present one is decoded.
			XElement lsFlag = new XElement("lsFlag");
			if (enduraMotorProgram.Element("lsFlag") == null)
			{
				lsFlag.Value = EncodeValue(false.ToString(), schemaVer);
			}
			else
			{
				lsFlag.Value = DecodeValue(enduraMotorProgram.Element("lsFlag").Value, schemaVer);
			}

			// The default DelMax comes from the source product's own memory map and is used only
			// when the program has no maxOffDelay element. For X13 the entry's Parameter_Default
			// text is parsed as a byte, so the entry must exist and hold a value from 0 to 255.
			byte programDelMax;
			if (mpt == (int)MotorProductTypes.X13)
			{
				programDelMax = byte.Parse(X13MemoryMapHelper.GetUserMemoryMap().MemoryMapDefinitions.Entries
												.FirstOrDefault(x => string.Equals(x.Parameter, DelMaxMmapEntryName)).Parameter_Default);
			}
			else if (mpt == (int)MotorProductTypes.EnduraPro)
			{
				programDelMax = new UserMemoryEnduraPro().GetByteValueAt(DelMaxMmapEntryName);
			}
			else
			{
				programDelMax = new UserMemoryEndura().GetByteValueAt(DelMaxMmapEntryName);
			}

			// guid, editedBy, notes, labelDesign, publicationStatus, pgmvolts, horsepower,
			// operatingMode and input must exist in the source. Optional elements become empty or
			// take the defaults shown, with braking defaulting to True. A fresh ui_id is generated
			// on every conversion, and enduraEmulation is always true.
			var ensMotorProgram = new XElement("motorProgram",
													new XAttribute("ui_id", Guid.NewGuid()),
													new XAttribute("name", enduraMotorProgram.Attribute("name").Value),
													new XElement("guid", enduraMotorProgram.Element("guid").Value),
													new XElement("publicationStatus", GetPublicationStatus(enduraMotorProgram.Element("publicationStatus").Value)),   // default ones will all be unpublished
													new XElement("editedBy", enduraMotorProgram.Element("editedBy").Value),
													new XElement("notes", enduraMotorProgram.Element("notes").Value),
													new XElement("labelDesign", RecodeLabel(DecodeLabel(enduraMotorProgram.Element("labelDesign").Value))),
													new XElement("labelDistDesign", enduraMotorProgram.Element("labelDistDesign") != null ? RecodeLabel(DecodeLabel(enduraMotorProgram.Element("labelDistDesign").Value)) : null),
													new XElement("oemprtnbr", enduraMotorProgram.Element("oemprtnbr") != null ? enduraMotorProgram.Element("oemprtnbr").Value : null),
													new XElement("rpnbr", enduraMotorProgram.Element("rpnbr") == null ? string.Empty : enduraMotorProgram.Element("rpnbr").Value),
													new XElement("overrides"),
													new XElement("pgmvolts", enduraMotorProgram.Element("pgmvolts").Value),
													new XElement("maxOffDelay", enduraMotorProgram.Element("maxOffDelay") != null ? DecodeValue(enduraMotorProgram.Element("maxOffDelay").Value, schemaVer) : EncodeValue(programDelMax.ToString(), schemaVer)), 
													vSpdDir,
													new XElement("horsepower", enduraMotorProgram.Element("horsepower").Value),
													new XElement("operatingMode", DecodeValue(enduraMotorProgram.Element("operatingMode").Value, schemaVer)),
													new XElement("input", DecodeValue(enduraMotorProgram.Element("input").Value, schemaVer)),
													new XElement("VSpdMinDemand", enduraMotorProgram.Element("VSpdMinDemand") != null ? DecodeValue(enduraMotorProgram.Element("VSpdMinDemand").Value, schemaVer) : null), // t1Min/t1Max
													new XElement("VSpdMaxDemand", enduraMotorProgram.Element("VSpdMaxDemand") != null ? DecodeValue(enduraMotorProgram.Element("VSpdMaxDemand").Value, schemaVer) : null),
													new XElement("braking", enduraMotorProgram.Element("braking") != null ? DecodeValue(enduraMotorProgram.Element("braking").Value, schemaVer) : true.ToString()), // default is true
													lsFlag,
													new XElement("enduraEmulation", true) );

			// <t#on, t#off, t#demand, t#torque>
			var taps = new List<XElement>();
			// All five taps are read from t#Demand when t1Demand exists, otherwise from t#Torque.
			// Whichever kind is chosen, every t1 to t5 element of that kind must be present.
			var demand = enduraMotorProgram.Element("t1Demand") != null ? "Demand" : "Torque";

			// Tap numbers run from 1 to 5. Each demand is rescaled by demand × 2047 / 255 and
			// rounded to a whole number, midpoints to even, so 255 gives 2047 and 100 gives 802.7,
			// stored as 803. Off and on delays are copied decoded and left out when absent.
			Enumerable.Range(1, 5).ForEach((idx, tap) =>
			{
				// With AllowDecimalPoint, float.Parse accepts only digits and the current
				// culture's decimal separator; a sign or a thousands separator throws
				// FormatException.
				var demandVal = float.Parse(DecodeValue(enduraMotorProgram.Element($"t{tap}{demand}").Value, schemaVer), NumberStyles.AllowDecimalPoint);

				// Endura's demand is 0x00 to 0xFF and X13 0x0D05 to 0x1E0D
				// Ensite's demand is 0x00 to 0x7FF.
				taps.Add(new XElement("Tap",
											new XAttribute("MotorTap", tap),
											enduraMotorProgram.Element($"t{tap}OffDelay") == null ? null : new XElement("OffDelay", DecodeValue(enduraMotorProgram.Element($"t{tap}OffDelay").Value, schemaVer)),
											enduraMotorProgram.Element($"t{tap}OnDelay") == null ? null : new XElement("OnDelay", DecodeValue(enduraMotorProgram.Element($"t{tap}OnDelay").Value, schemaVer)),
											new XElement("Demand", Math.Round(demandVal * 2047d / 255d, 0)))
				);
			});
			ensMotorProgram.Add(new XElement("Taps", taps));
			// maxSTATSpds matches the five taps just added.
			ensMotorProgram.Add(new XElement("maxSTATSpds", 5));

			// Overrides are converted last. If a Flg3 override fails its check, the program is
			// never added to ensiteApp, and the false result makes ConvertProgram report
			// CannotConvert.
			if (!ConvertOverrides(enduraAppElements, ensMotorProgram, programName, schemaVer, mpt))
			{
				return false;
			}
			ensiteApp.Element("motorPrograms").Add(ensMotorProgram);

			return true;
		}

		/// <summary>
		/// Edits the source program's override elements in place: each name is replaced by its
		/// decoded form and each value by its Ensite equivalent. Ignored overrides are removed, and
		/// the edited overrides element is then added to ensiteProgram. Later reads of the source
		/// tree therefore see plain, converted values.
		/// </summary>
		private bool ConvertOverrides(IEnumerable<XElement> app, XElement ensiteProgram, string progName, int schemaVer, int mptVal)
		{
			var program = app
							.FirstOrDefault(mp => mp.Name.ToString().CompareIgnoreCase("motorPrograms"))
							.Elements()
							.FirstOrDefault(p => p.Attribute("name").Value.CompareIgnoreCase(progName));

			var overrides = program.Element("overrides");
			var ignoredOverrides = new List<XElement>();

			if (overrides != null && overrides.HasElements)
			{
				foreach (var ovrde in program.Element("overrides").Elements())
				{
					var overrideName = DecodeValue(ovrde.Element("attribName").Value, schemaVer);
					// Values are parsed with the current culture and later truncated by the int
					// casts, so 3.9 becomes 3.
					var overrideValue = double.Parse(DecodeValue(ovrde.Element("attribValue").Value, schemaVer));

					// check list of ignored independently from those allowed/not-allowed
					var shouldIgnore = false;
					// An override matches when the ignored entry contains its name, ignoring case.
					// Ignored overrides skip every conversion branch below.
					foreach (var ignore in OverridesIgnored)
					{
						if (ignore.ToLowerInvariant().Contains(overrideName.ToLowerInvariant()))
						{
							ignoredOverrides.Add(ovrde);
							shouldIgnore = true;
						}
					}

					// The branches are tested in order and the first match wins: slew rates (a
					// name containing SrVspNodeName or starting with SrNodeName), then DelMax,
					// Flg2 and Flg3. Any other override keeps its parsed number.
					if (!shouldIgnore)
					{
						// check for Sr_Vsp
						if (overrideName.ToLowerInvariant().Contains(SrVspNodeName.ToLowerInvariant())
							|| overrideName.ToLowerInvariant().StartsWith(SrNodeName.ToLowerInvariant()))
						{
							// must convert, but careful not to convert non-SrVsp node

							// straight-up approximation
							var slewRate = ComputeSlewRate((int) overrideValue, mptVal);

							// The stored value is the Ensite slew row index returned by
							// ComputeSlewRate, not a rate.
							ovrde.Element("attribValue").SetValue(slewRate.ToString());
						}
						else if (overrideName.ToLowerInvariant().Contains(DelMaxAttributeName.ToLowerInvariant()))
						{
							// must convert the value
							var delmax = ComputeDelMax((int) overrideValue, mptVal);

							ovrde.Element("attribValue").SetValue(delmax.ToString());
						}
						else if (overrideName.ToLowerInvariant().Contains(Flg2NodeName.ToLowerInvariant()))
						{
							// not all bits are available to Ensite, set any accordingly
							if (ShouldConvertFlg2Override(mptVal))
							{
								var flg2 = ComputeFlg2((int) overrideValue, mptVal);
								ovrde.Element("attribValue").SetValue(flg2.ToString());
							}
							else
							{
								Logger.Log(LogTypes.Info, LogLevels.High, ModuleName, "Flg2 override ignored. Flg2 override only supported when cross-programming Ensite with an Endura program");
								ignoredOverrides.Add(ovrde);
							}
						}
						else if (overrideName.ToLowerInvariant().Contains(Flg3NodeName.ToLowerInvariant()))
						{
							// not all bits are available to Ensite, set any accordingly
							if (!IsFlg3OverrideValid((int) overrideValue, mptVal))
							{
								// An invalid Flg3 stops the whole conversion, leaving earlier
								// overrides already rewritten in the source tree.
								return false;
							}

							var flg3 = ComputeFlg3((int) overrideValue, mptVal);
							ovrde.Element("attribValue").SetValue(flg3.ToString());
						}
						else
						{
							// SetValue writes a double through XmlConvert in invariant form, so
							// 2.5 stays 2.5 whatever the culture.
							ovrde.Element("attribValue").SetValue(overrideValue);
						}

						// The decoded name is stored, so the output carries plain names rather
						// than the source encoding.
						ovrde.Element("attribName").SetValue(overrideName);
					}
				}

				// Removal waits until the loop ends, because removing siblings while enumerating
				// Elements() would disturb the iteration.
				foreach (var ovrde in ignoredOverrides)
				{
					ovrde.Remove();
				}

				// overrides still belongs to the source tree, so LINQ to XML adds a copy of it to
				// ensiteProgram.
				ensiteProgram.Add(overrides);
			}

			return true;
		}

		/// <summary>
		/// Serializes every motorProgram under the first motorPrograms element into one
		/// concatenated string and encrypts it. The ciphertext becomes the text of motorPrograms,
		/// which goes back in as the last child of the application. The file is overwritten with
		/// element.ToString(), so it carries no XML declaration. With no programs, motorPrograms is
		/// written empty and nothing is encrypted.
		/// </summary>
		protected static void SaveTempEnsiteApplication(XElement element, string fileName)
		{
			// need to encrypt mpts
			var mptsElem = element.Descendants("motorPrograms").FirstOrDefault();
			// mpts is a lazy query over mptsElem and stays valid after mptsElem is detached. The
			// nodes list captures every program before any is removed, so the removals cannot
			// disturb the enumeration.
			var mpts = mptsElem.Descendants("motorProgram");
			mptsElem.Remove();

			var encryptedPrograms = string.Empty;
			var nodes = new List<XElement>();
			mpts.ForEach((idx, node) =>
			{
				encryptedPrograms += node.ToString();
				nodes.Add(node);
			});

			if (!string.IsNullOrEmpty(encryptedPrograms))
			{
				encryptedPrograms = Encryption.EncryptString(encryptedPrograms);
			}

			foreach (var node in nodes)
			{
				node.Remove();
			}

			// Setting Value replaces all remaining content of motorPrograms with a single text
			// node holding the ciphertext.
			mptsElem.Value = encryptedPrograms;
			element.Add(mptsElem);

			File.WriteAllText(fileName, element.ToString());
		}

		/// <summary>
		/// Returns false at the first decoded override name that is not in OverridesAllowed after
		/// the _nv prefix is added. The comparison is exact and case-sensitive, so a name that
		/// differs only in case is rejected.
		/// </summary>
		protected virtual bool AreOverridesAllowed(IEnumerable<XElement> app, string progName, int schemaVer)
		{
			var program = app
							.FirstOrDefault(mp => mp.Name.ToString().CompareIgnoreCase("motorPrograms"))
							.Elements()
							.FirstOrDefault(p => p.Attribute("name").Value.CompareIgnoreCase(progName));

			var overrides = program.Element("overrides");

			if (overrides != null && overrides.HasElements)
			{
				foreach (var ovrde in program.Element("overrides").Elements())
				{
					var overrideName = DecodeValue(ovrde.Element("attribName").Value, schemaVer);

					// see if the override is in the allowed list; if not, abort
					if (!OverridesAllowed.Contains("_nv" + overrideName))
					{
						Logger.Log(LogTypes.Error, LogLevels.High, ModuleName, "Override '" + overrideName + "' is not part of the allowed overrides for Ensite.");

						return false;
					}
				}
			}

			// all overrides are allowed, or there are no overrides
			return true;
		}

		#endregion

		#region Static

		/// <summary>
		/// Current, compared ignoring case, becomes Unpublished; every other status is copied as
		/// is.
		/// </summary>
		private static string GetPublicationStatus(string status)
		{
			if (!status.CompareIgnoreCase("Current"))
			{
				return status;
			}

			return "Unpublished";
		}

		#endregion

		#region Non-Overridden Private Members

		/// <summary>
		/// Takes a rate from the source product's column, then scans column 2 from row 0 for the
		/// first value not above that rate. It compares that row with the previous one and returns the
		/// closer index. Example for Endura, value 2: the rate is 0.353; rows 0 to 8 are above it,
		/// and row 9 holds 0.30. Since |0.30 − 0.353| = 0.053 is greater than |0.38 − 0.353| =
		/// 0.027, 8 is returned.
		/// </summary>
		private byte ComputeSlewRate(int val, int sourceMPT)
		{
			// Values above 15 return 15 directly, before any lookup. val must not be negative,
			// because it indexes the table.
			if (val > 15)
			{
				Logger.Log(LogTypes.Error, LogLevels.High, ModuleName, "The slew rate in the source file exceeds 15. Coercing value to 15.");
				return 15;
			}

			// For source types other than the three listed, the rate stays 0, no row matches, and
			// 15 is returned after the loop.
			float slewRate = 0;
			switch (sourceMPT)
			{
				case (int)MotorProductTypes.X13:
				case (int)MotorProductTypes.EnduraPro:
					slewRate = SlewRateLookup[val][0];
					break;
				case (int)MotorProductTypes.Endura:
					slewRate = SlewRateLookup[val][1];
					break;
			}

			for (int row = 0; row < SlewRateLookup.Count; row ++)
			{
				if (slewRate >= SlewRateLookup[row][2])
				{
					// The first row has no row above it to compare with, so its index is returned
					// as is.
					if (row == 0)
					{
						return (byte) row;
					}

					if (Math.Abs(SlewRateLookup[row][2] - slewRate) > Math.Abs(SlewRateLookup[row-1][2] - slewRate))
					{
						return (byte) (row - 1);
					}

					return (byte) row;
				}
			}

			return 15;
		}
		#endregion
	}
}
