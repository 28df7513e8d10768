/*
 * Gathers the fixed settings for one blower motor model in a single static class: module and
 * template names, schema version, motor type ID, definition files, memory map type, speed scaling
 * and new-item keys. Most are compile-time constants, while the rest are static fields whose
 * values are set when the class is initialized.
 */
using System.IO;
using System.Reflection;

namespace DorsaTra.Motors.EnduraProII460
{
    static class Constants
    {
        #region Fields
        public const string MODULE_NAME = "EnduraProII460MotorProgramModule";

        public const int ENSITEAIR460_SCHEMA_VERSION = 30;

        /// <summary>
        /// ODK Beta 1.3.5 or later should be using an updated DorsaTra.Utilities.HexFileConverter library
        /// to compile the correct version of this number into the configuration byte within the Hex file.
        /// The real ID number for the 1HP motor type is 52 decimal.
        /// Analyzing the maintenance code output of a motor pre-programmed with the the legacy tool version 5.3.2,
        /// we found the configuration byte to be 154 decimal.
        /// This means that the legacy tool's programmed hex file contained the existing CPoly settings.
        /// </summary>
        public const int MOTOR_TYPE_IDENTIFIER = 52;
        // The product type the module registers and checks licences for (value 52, as above).
        public const DorsaTra.Common.ProductTypes PRODUCT_TYPE = DorsaTra.Common.ProductTypes.EnduraProII460;
        /// <summary>
        /// Only bare file names are given, with no directory, so the code that opens these
        /// definitions decides where they are looked up.
        /// </summary>
        public static string MOTOR_TYPE_DEFINITION_FILE = "vEE_MPT49_Def.bin1";
        public static string MOTOR_TYPE_SECONDARY_DEFINITION_FILE = "sEE_Type6_Def.bin1";
        public static int MOTOR_TYPE_MEMORY_MAP_TYPE = 11;
        public const string MOTOR_TYPE_MULTIPLE_SPEEDS_ITEM_TEMPLATE_KEY = "EnsiteAir460MotorTypeTreeNodeMultiple";

        public static byte BLAK_BOX_TYPE = 6;

        /// <summary>
        /// Speed = Hex Value * FACTOR;
        /// </summary>
        public static uint SPEED_CALCULATION_FACTOR = 1;

        public const string NEW_APPLICATION_5_SPEEDS = "NewApp5Speeds";
        public const string NEW_APPLICATION_9_SPEEDS = "NewApp9Speeds";
        public const string NEW_APPLICATION = "NewApp";
        public const string NEW_PROGRAM = "NewProg";
        /// <summary>
        /// Built once during class initialization from the folder of the executing assembly, so the
        /// image must sit in an Images subfolder beside this module's assembly.
        /// </summary>
        public static string AC_Image_PATH = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), @"Images\AC_Image.png");
        #endregion
    }
}
