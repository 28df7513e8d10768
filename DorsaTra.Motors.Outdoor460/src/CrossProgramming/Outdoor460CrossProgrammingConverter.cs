/*
 * Cross-programming converter of the Outdoor460 family (the module's converter type and the
 * IOutdoor460CrossProgrammingConverter the program services resolve). It takes no other motor
 * type's program: a file already of the Outdoor460 type needs no conversion, any other type is
 * refused. Reading horsepower, notes and the factory label from a file comes from the Ensite
 * converter it derives from.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.CrossProgramming;
using DorsaTra.Motors.Ensite.CrossProgramming;
using DorsaTra.Motors.Outdoor460.BusinessLogic;
using DorsaTra.Utilities.Logging;

namespace DorsaTra.Motors.Outdoor460.CrossProgramming
{
    public class Outdoor460CrossProgrammingConverter : EnsiteCrossProgrammingConverter, IOutdoor460CrossProgrammingConverter
    {
        public Outdoor460CrossProgrammingConverter()
        {
            ModuleName = "Outdoor460 Cross Programming";
        }

        public override IList<int> CrossProgrammingTypesSupported => new List<int>();

        protected override (CrossProgrammingConverterCode result, string filename) CrossProgrammingConvert(string fullFilename, string programName)
        {
            var motorProductType = XDocument.Load(fullFilename).Element("application")?.Elements()
                .FirstOrDefault(x => x.Name.ToString().CompareIgnoreCase("MotorProductType"));
            int.TryParse(motorProductType?.Value, out int mpt);

            if (mpt == (int)ProductTypes.Outdoor)
            {
                return (CrossProgrammingConverterCode.ProgramAlreadyInMptFormat, string.Empty);
            }

            Logger.Log(LogTypes.Error, LogLevels.High, ModuleName, CannotCrossProgram + " Outdoor460 does not cross-program other motor types.");
            return (CrossProgrammingConverterCode.CannotConvert, string.Empty);
        }
    }
}
