/*
 * The MPT51's cross-programming converter, as the MPT51 program service resolves it
 * (IMPT51CrossProgrammingConverter) and the module hands it to the programming job. No other
 * family's programs convert to MPT51 (no supported types): an MPT51 application needs no
 * conversion and is used as it is; an application of another product is refused.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.CrossProgramming;
using DorsaTra.Motors.MPT51.BusinessLogic;
using DorsaTra.Utilities.Logging;

namespace DorsaTra.Motors.MPT51.CrossProgramming
{
    public class MPT51CrossProgrammingConverter : CrossProgrammingConverterBase, IMPT51CrossProgrammingConverter
    {
        public MPT51CrossProgrammingConverter()
        {
            ModuleName = "MPT51 Cross Programming";
        }

        public override IList<int> CrossProgrammingTypesSupported => new List<int>();

        public override (CrossProgrammingConverterCode CrossProgrammingConversionCode, string CrossProgrammingErrorMessage) Convert(string fullFilename, string programName)
        {
            ValidateArgs(fullFilename, programName);

            var productType = XDocument.Load(fullFilename).Element("application").Elements()
                .FirstOrDefault(x => x.Name.ToString().CompareIgnoreCase("MotorProductType"))?.Value;
            if (int.TryParse(productType, out var mpt) && mpt == (int)ProductTypes.MPT51)
            {
                return (CrossProgrammingConverterCode.NoConversion, string.Empty);
            }

            Logger.Log(LogTypes.Error, LogLevels.High, ModuleName, CannotCrossProgram + " MPT51 can only program MPT51 files.");
            return (CrossProgrammingConverterCode.CannotConvert, string.Empty);
        }
    }
}
