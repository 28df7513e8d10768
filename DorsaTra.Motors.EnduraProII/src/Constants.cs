/*
 * Fixed settings for the EnduraProII motor module: its name, keys for new items, schema and type
 * codes, definition file names, and an image path found once beside the running assembly.
 */
using System.IO;
using System.Reflection;

namespace DorsaTra.Motors.EnduraProII
{
    internal static class Constants
    {
        #region Fields

        public const string MODULE_NAME = "EnduraProIIMotorProgramModule";
        public const string NEW_APPLICATION = "NewApp";
        public const string NEW_APPLICATION_5_SPEEDS = "NewApp5Speeds";
        public const string NEW_APPLICATION_9_SPEEDS = "NewApp9Speeds";
        public const string NEW_PROGRAM = "NewProg";
        public const string MOTOR_TYPE_MULTIPLE_SPEEDS_ITEM_TEMPLATE_KEY = "EnsiteMotorTypeTreeNodeMultiple";
        public const int ENSITE_SCHEMA_VERSION = 0x1E;
        public const int MOTOR_TYPE_IDENTIFIER = 0x36;
        // The motor type title the module shows (the product type's friendly name).
        public const string MOTOR_TYPE_TITLE = "Endura Pro II";
        /// <summary>
        /// This path is worked out on first use of the class from the executing assembly's folder,
        /// so the image must sit in an Images subfolder next to that assembly.
        /// </summary>
        public static string AC_Image_PATH = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "Images\\AC_Image.png");
        /// <summary>
        /// These are bare file names with no folder part.
        /// </summary>
        public static string MOTOR_TYPE_DEFINITION_FILE = "vEE_MPT41_Def.bin1";
        public static string MOTOR_TYPE_SECONDARY_DEFINITION_FILE = "sEE_Type4_Ensite_Def.bin1";
        public static byte BLAK_BOX_TYPE = 0x04;

        #endregion Fields
    }
}
