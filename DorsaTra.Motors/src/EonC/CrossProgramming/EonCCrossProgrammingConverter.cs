/*
 * Defines EonC's cross-programming converter. It sets the module name and reports MELVAVEL_6 as the one
 * other motor type whose programs EonC accepts.
 */
using DorsaTra.Modules.MotorProgram.CrossProgramming;
using DorsaTra.Motors.EonC.BusinessLogic;
using DorsaTra.Motors.EonC.Infrastructure.Models;
using System.Collections.Generic;

namespace DorsaTra.Motors.EonC.CrossProgramming
{
    public class EonCCrossProgrammingConverter : CrossProgrammingConverterBase, IEonCCrossProgrammingConverter
    {
        /// <summary>
        /// Returns a new array on each read, which the program module copies into its supported
        /// lists.
        /// </summary>
        public override IList<int> CrossProgrammingTypesSupported
        {
            get { return new[] { (int)BlakBoxMotorTypes.MELVAVEL_6 }; }
        }

        public EonCCrossProgrammingConverter()
        {
            ModuleName = "EonC Cross Programming";
        }
    }
}
