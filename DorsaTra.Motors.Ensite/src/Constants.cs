/*
 * Fixed file names and numbers the Ensite module and its screens use: the user and secondary
 * memory-map definition files, the BlaKBox type and the picture printed on program reports.
 */
using System.IO;
using System.Reflection;

namespace DorsaTra.Motors.Ensite
{
    public static class Constants
    {
        public static string MOTOR_TYPE_DEFINITION_FILE = "vEE_MPT34_Def.bin1";
        public static string MOTOR_TYPE_SECONDARY_DEFINITION_FILE = "sEE_Type4_Ensite_Def.bin1";
        public static byte BLAK_BOX_TYPE = 4; // Type4
        public static string AC_Image_PATH = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "Images\\AC_Image.png");
    }
}
