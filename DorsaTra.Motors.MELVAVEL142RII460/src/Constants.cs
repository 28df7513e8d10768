/*
 * Names, numbers and file names that the motor module reads by field name; most are compile-time
 * constants, while the image path is computed once when the class is first used.
 */
using System.Linq;
using System.IO;
using System.Reflection;

namespace DorsaTra.Motors.MELVAVEL142RII460
{
    internal static class Constants
    {
        public const string MODULE_NAME = "MELVAVEL142RII460MotorProgramModule";
        /// <summary>
        /// Const values are copied into calling code at compile time, so changing one means
        /// rebuilding every assembly that uses it.
        /// </summary>
        public const int Outdoor460_SCHEMA_VERSION = 31;
        public const int MOTOR_TYPE_IDENTIFIER = 53;                // Value as of schema version 31...
        public const string MOTOR_TYPE_MULTIPLE_SPEEDS_ITEM_TEMPLATE_KEY = "Outdoor460MotorTypeTreeNodeMultiple";

        /// <summary>
        /// Application and program keys share the same three forms: 5 speeds, 9 speeds and unsized.
        /// </summary>
        public const string NEW_APPLICATION_5_SPEEDS = "NewApp5Speeds";
        public const string NEW_APPLICATION_9_SPEEDS = "NewApp9Speeds";
        public const string NEW_APPLICATION = "NewApp";
        public const string NEW_PROGRAM_5_SPEEDS = "NewProg5Speeds";
        public const string NEW_PROGRAM_9_SPEEDS = "NewProg9Speeds";
        public const string NEW_PROGRAM = "NewProg";

        /// <summary>
        /// Unlike the const values, static fields are read at run time.
        /// </summary>
        public static string MOTOR_TYPE_MENU_REGION = "MotorTypeMenuRegion";
        public static string APPLICATION_MENU_REGION = "ApplicationMenuRegion";

        /// <summary>
        /// Built from the folder holding this assembly, so the image must sit in an Images
        /// subfolder beside it.
        /// </summary>
        public static string AC_Image_PATH =
            Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location),
                         "Images\\AC_Image.png");

        public static string MOTOR_TYPE_DEFINITION_FILE = "vEE_MPT50_Def.bin1";                         // For motor family/type initialization.
        public static string MOTOR_TYPE_SECONDARY_DEFINITION_FILE = "sEE_Type6_Def.bin1";               // For secondary motor family/type initialization.
        public static int MOTOR_TYPE_MEMORY_MAP_TYPE = 11;
        public static byte BLAK_BOX_TYPE = 6;

        public static uint SPEED_CALCULATION_FACTOR = 1;     // Constant for calculating motor speed from frequency.
    }
}
