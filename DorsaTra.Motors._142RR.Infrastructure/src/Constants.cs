/*
 * Gathers in one static class the values that tie the 142RR motor to its module, memory map and
 * definition files, so other code reads them by name.
 */
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.Infrastructure.Enums;

namespace DorsaTra.Motors._142RR.Infrastructure
{
    public static class Constants
    {
        public const string ModuleName = "142RRMotorProgramModule";
        public const ProductTypes MotorTypeIdentifier = ProductTypes.Motor_142RR;
        /// <summary>
        /// Unlike the two const values above, which are fixed when code is compiled, these static
        /// fields are read at run time and can be reassigned.
        /// </summary>
        public static int MOTOR_TYPE_MEMORY_MAP_TYPE = 5;
        public static string MOTOR_TYPE_DEFINITION_FILE = "vEE_MPT42_Def.bin1";
        public static string MOTOR_TYPE_SECONDARY_DEFINITION_FILE = "sEE_Type4_142RR_Def.bin1";
        public static BlakBoxType BlakBoxType = BlakBoxType.VariableSpeed;
        public static string MOTOR_PROGRAM_EXPECTED_VOLTAGE = "240V";
        public static string MOTOR_SPEED_TAP_DEFINITION_FILE = "Eonk_speedTap_nvSpd_Def.xml";
    }
}
