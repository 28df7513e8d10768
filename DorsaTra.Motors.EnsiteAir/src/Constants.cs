/*
 * Holds fixed values for one motor model, such as identity numbers, lookup keys, definition file
 * names and a picture path. The const values are built into the code that reads them, and the
 * static fields are set once, when the class is first used.
 */
using System.Reflection;
using DorsaTra.Motors.EnsiteAir.BusinessLogic;

namespace DorsaTra.Motors.EnsiteAir
{
    /// <summary>
    /// Defines shared constants 
    /// </summary>
    internal static class Constants
    {
        /// <summary>
        /// Name string under which this module is known; changing it changes every reader after a
        /// rebuild.
        /// </summary>
        public const string MODULE_NAME = "EnsiteAirMotorProgramModule";

        /// <summary>
        /// Latest Ensite schema version supported by this module
        /// </summary>
        public const int ENSITE_SCHEMA_VERSION = 30;

        /// <summary>
        /// Motor type identifier used by Communication DLL to download or read this motor type
        /// </summary>
        public const int MOTOR_TYPE_IDENTIFIER = 41;

        /// <summary>
        /// Identifies template key which is used to display this motortype on selector dialog
        /// </summary>
        public const string MOTOR_TYPE_MULTIPLE_SPEEDS_ITEM_TEMPLATE_KEY = "EnsiteMotorTypeTreeNodeMultiple";

        /// <summary>
        /// eE applications newly created based on eE motor type 41 data definition (5 dropdowns)
        /// </summary>
        public const string NEW_APPLICATION_5_SPEEDS = "NewApp5Speeds";

        /// <summary>
        /// eE applications newly created based on eE motor type 41 data definition (9 dropdowns)
        /// </summary>
        public const string NEW_APPLICATION_9_SPEEDS = "NewApp9Speeds";

        /// <summary>
        /// eE applications newly created based on eE motor type 41 data definition
        /// </summary>
        public const string NEW_APPLICATION = "NewApp";

        /// <summary>
        /// eE programs newly created based on eE motor type 41 definition
        /// </summary>
        public const string NEW_PROGRAM = "NewProg";

        /// <summary>
        /// Joins the executing assembly's folder with a relative path, so a folder C:\App gives
        /// C:\App\Images\AC_Image.png.
        /// </summary>
        public static string AC_Image_PATH = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), @"Images\AC_Image.png");

        /// <summary>
        /// Both definition names are bare file names with no folder part.
        /// </summary>
        public static string MOTOR_TYPE_DEFINITION_FILE = "vEE_MPT41_Def.bin1";
        public static string MOTOR_TYPE_SECONDARY_DEFINITION_FILE = "sEE_Type4_Ensite_Def.bin1";

        /// <summary>
        /// Stored as a byte, so any value here must lie in 0 to 255.
        /// </summary>
        public static byte BLAK_BOX_TYPE = 0x04;
    }
}
