/*
 * Holds this family's module name, the definition file names MemoryMapHelper loads, and the map
 * type that UserMemoryMELVAVEL30 records. The file names are read only once, when MemoryMapHelper is
 * first used.
 */
namespace DorsaTra.Motors.MELVAVEL30.Infrastructure
{
  public class Constants
  {
    public static string MODULE_NAME = "MELVAVEL30MotorProgramModule";
    public static string MOTOR_TYPE_DEFINITION_FILE = "vEE3P0Def.bin1";
    public static string MOTOR_TYPE_SECONDARY_DEFINITION_FILE = "sEE_Type0_3P0_Def.bin1";
    public static int MOTOR_TYPE_MEMORY_MAP_TYPE = 0;
  }
}
