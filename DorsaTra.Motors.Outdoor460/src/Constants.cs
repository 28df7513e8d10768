namespace DorsaTra.Motors.Outdoor460
{
    using System.IO;
    using System.Reflection;

    /// <summary>
    /// Contains the constants used by the Outdoor 460 motor.
    /// </summary>
    internal static class Constants
    {
        /// <summary>
        /// The name of the module.
        /// </summary>
        public const string MODULE_NAME = "Outdoor460MotorProgramModule";

        /// <summary>
        /// The log category of the program screen's errors.
        /// </summary>
        public const DorsaTra.Utilities.Logging.LogTypes LoggingCategory = DorsaTra.Utilities.Logging.LogTypes.MotorProgram;

        /// <summary>
        /// Sets the program, and metadata, schema version.
        /// </summary>
        public const int Outdoor460_SCHEMA_VERSION = 30;

        /// <summary>
        /// The motor type identifier.
        /// </summary>
        public const int MOTOR_TYPE_IDENTIFIER = 50;
        
        /// <summary>
        /// Constant of DevelopmentUnitAndAnalyzer navigation menu order index list, This order is fixed 
        /// in accordance to the business rules.use to get/set the value of property DevelopmentUnitAndAnalyzer.MenuItemOrderIndex
        /// </summary>
        public const float DEVELOPMENT_UNIT_ANALYZER_NAVIGATION_MENU_ITEM_ORDER_INDEX = 30;

        /// <summary>
        /// Constant of DevelopmentUnitAndAnalyzer Serialization Tag, used to set the value of serialization tag for DevelopmentUnitAndAnalyzer object
        /// </summary>
        public const string DEVELOPMENT_UNIT_ANALYZER_SERIALIZATION_TAG = "DevelopmentUnitAndAnalyzer";  


        #region Chart specific

        /// <summary>
        /// Height of the container that holds the charts, kept as a double so it can be handed
        /// straight to WPF size properties.
        /// </summary>
        public const double CHARTS_CONTAINER_HEIGHT = 400.0;
        /// <summary>
        /// Default end value for the chart's horizontal zoom range.
        /// </summary>
        public const double HORIZONTAL_ZOOM_RANGE_END_DEFAULT = 1.0;
        public const int POINTS_TO_BE_DISPLAYED = 50;

        public const string TAB_DELIM = "\t";
        /// <summary>
        /// Three placeholders: a label, then the sample rate and the grid width, both in
        /// milliseconds; string.Format(RATE_TEXT_FORMAT, "Speed", 100, 500) gives "Speed - Sample
        /// rate: 100 ms; Grid width: 500 ms".
        /// </summary>
        public const string RATE_TEXT_FORMAT = "{0} - Sample rate: {1} ms; Grid width: {2} ms";

        /// <summary>
        /// Default file name offered when saving chart data; its extension matches
        /// SAVE_DATA_FILE_EXTENSION.
        /// </summary>
        public const string SAVE_DATA_FILE_NAME = "RunMELVAVEL Performance Data.csv";
        public const string SAVE_DATA_FILE_EXTENSION = ".csv";
        /// <summary>
        /// File dialog filter written as description|pattern pairs joined by bars; CSV is listed
        /// first, so it is the selection a dialog shows with its default filter index.
        /// </summary>
        public const string SAVE_DATA_FILE_FILTER = "CSV files (*.csv)|*.csv|Text files (*.txt)|*.txt|All files (*.*)|*.*";

        /// <summary>
        /// Image counterparts of the data-saving values above, with JPG as the first and default
        /// filter.
        /// </summary>
        public const string SAVE_GRAPH_FILE_NAME = "MELVAVEL Performance Graph.jpg";
        public const string SAVE_GRAPH_FILE_EXTENSION = ".jpg";
        public const string SAVE_GRAPH_FILE_FILTER = "JPG files (*.jpg)|*.jpg|All files (*.*)|*.*";

        public const string DEV_UNIT_CHART_BUFFER_LENGTH = "DevUnitChartBufferLength";
        public const string DEV_UNIT_CHART_BUFFER_ADJUST = "DevUnitChartBufferAdjust";

        #endregion

        /// <summary>
        /// Name for motor type grid view.
        /// </summary>
        public static string MOTOR_TYPE_MENU_REGION = "MotorTypeMenuRegion";

        /// <summary>
        /// Name for ecp grid view.
        /// </summary>
        public static string APPLICATION_MENU_REGION = "ApplicationMenuRegion";

        /// <summary>
        /// The motor type AC spec image.
        /// </summary>
        public static string AC_Image_PATH = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "Images\\AC_Image.png");

        /// <summary>
        /// The name of the motor type definition file.
        /// </summary>
        public static string MOTOR_TYPE_DEFINITION_FILE = "vEE_MPT50_Def.bin1";

        /// <summary>
        /// Second definition file name, kept beside MOTOR_TYPE_DEFINITION_FILE above.
        /// </summary>
        public static string MOTOR_TYPE_SECONDARY_DEFINITION_FILE = "sEE_Type6_Def.bin1";

        /// <summary>
        /// The Memory Map type that defines a motor type.
        /// </summary>
        public static int MOTOR_TYPE_MEMORY_MAP_TYPE = 11;

        /// <summary>
        /// Declared as byte, so comparing it with a single raw byte needs no cast.
        /// </summary>
        public static byte BLAK_BOX_TYPE = 0x06;

        /// <summary>
        /// Multiplying factor for calculating speed from speed per motor.
        /// </summary>
        public static uint SPEED_CALCULATION_FACTOR = 1;

        /// <summary>
        /// The string used to identify the multiple speed motor type node in the menu.
        /// </summary>
        public const string MOTOR_TYPE_MULTIPLE_SPEEDS_ITEM_TEMPLATE_KEY = "Outdoor460MotorTypeTreeNodeMultiple";
        #region Demarcation

        /// <summary>
        /// The string used for new motor application with 5 speed levels.
        /// </summary>
        public const string NEW_APPLICATION_5_SPEEDS = "NewApp5Speeds";
        /// <summary>
        /// The string used for new motor application with 9 speed levels.
        /// </summary>
        public const string NEW_APPLICATION_9_SPEEDS = "NewApp9Speeds";

        /// <summary>
        /// The string used for new motor application.
        /// </summary>
        public const string NEW_APPLICATION = "NewApp";


        /// <summary>
        /// The string used for new motor program with 5 speed levels.
        /// </summary>
        public const string NEW_PROGRAM_5_SPEEDS = "NewProg5Speeds";
        /// <summary>
        /// The string used for new motor program with 9 speed levels.
        /// </summary>
        public const string NEW_PROGRAM_9_SPEEDS = "NewProg9Speeds";

        /// <summary>
        /// The string used for new motor program.
        /// </summary>
        public const string NEW_PROGRAM = "NewProg";
        #endregion
    }
}
