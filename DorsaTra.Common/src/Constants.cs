/*
 * Shared string constants: the current and legacy application file extensions, folder and profile
 * file names for program data and updates, and fixed UI texts and a template key.
 */
namespace DorsaTra.Common
{
    public class Constants
    {
        public const string APPLICATION_FILE_EXTENSION = "MELVAVEL_Application";
        public const string LEGACY_APPLICATION_FILE_EXTENSION = "X13_Application";
        public const string TOOLBOX_PROGRAM_DATA_SUBFOLDER = "Regal Telderia";
        /// <summary>
        /// FilePaths joins this to the common documents folder to form the updates root.
        /// </summary>
        public const string TOOLBOX_UPDATES_SUBFOLDER = @"Regal-Telderia Corporation\ENR-G-RITER™";
        public const string TOOLBOX_PROFILE_FILENAME = "ToolboxProfile.xml";

        public const string ApplicationListModuleName                   = "Application List";
        public const string PrintToFileText                             = "*Print to Text File*";
        public const string DEFAULT_MOTOR_TYPE_ITEM_TEMPLATE_KEY        = "MotorTypeTreeNode";
    }
}
