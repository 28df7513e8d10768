/*
 * Fixed values of the 142R motor type: the definition files MemoryMapHelper loads for the main and
 * secondary maps, and the memory map type UserMemory142R records. The secondary definition is the
 * type-0 layout the 142R service names (vEE_sEE_Type0_Def.bin1).
 */
namespace DorsaTra.Motors._142R.Infrastructure
{
    public static class Constants
    {
        public static string MOTOR_TYPE_DEFINITION_FILE = "vEE142RDef.bin1";
        public static string MOTOR_TYPE_SECONDARY_DEFINITION_FILE = "sEE_Type0_142R_Def.bin1";
        public static int MOTOR_TYPE_MEMORY_MAP_TYPE = 0;
    }
}
