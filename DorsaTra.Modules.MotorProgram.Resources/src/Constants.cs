/*
 * Holds compile-time values shared across the motor programming module: error data file names,
 * keys for validation messages, label-editor tool names and colour keys, barcode settings, save
 * markers, print preview size and a cable-testing delay. Each member is a const, so its value is
 * copied into every caller at build time. Changing one therefore needs a rebuild of every assembly
 * that reads it.
 */
namespace DorsaTra.Modules.MotorProgram
{
    /// <summary>
    /// Handle all the constant values.
    /// </summary>
    public static class Constants
    {
        #region public Constants
        /// <summary>
        /// Error messages file name
        /// </summary>
        public const string ERROR_MESSAGES_FILE_NAME = @"MELVAVELErrorData.xml";

        /// <summary>
        ///  Error messages file name Spanish
        /// </summary>
        public const string ERROR_MESSAGES_SPANISH_FILE_NAME = @"MELVAVELErrorData.es-MX.xml";
        /// <summary>
        /// Each of these strings is a key that names a validation message, not the text shown. It
        /// must match the entry name exactly, character for character.
        /// </summary>
        public const string APPLICATION_NAME_REQUIRED_VALIDATION_MESSAGE = "ApplicationNameRequiredValidationMessage";
        public const string APPLICATION_NAME_CHARACTERS_VALIDATION_MESSAGE = "ApplicationNameCharactersValidationMessage";
        public const string PROGRAM_NAME_REQUIRED_VALIDATION_MESSAGE = "ProgramNameRequiredValidationMessage";
        public const string PROGRAM_NAME_UNIQUE_VALIDATION_MESSAGE = "ProgramNameAlreadyExistsValidationMessage";
        public const string PART_NUMBER_REQUIRED_VALIDATION_MESSAGE = "PartNumberRequiredValidationMessage";
        public const string PART_NUMBER_MUST_BE_NUMBER_VALIDATION_MESSAGE = "PartNumbeNumbersOnlyValidationMessage";
        public const string REGAL_PART_NUMBER_MUST_BE_NUMBER_VALIDATION_MESSAGE = "RegalPartNumbeNumbersOnlyValidationMessage";
        public const string PROGRAM_NAME_CHARACTERS_VALIDATION_MESSAGE = "ProgramNameCharactersValidationMessage";
        public const string APPLICATION_NAME_LENGHT_VALIDATION_MESSAGE = "ApplicationNameLengthValidationMessage";
        public const string LABEL_EDITOR_PROPERTIES_HEADER = "Properties";
        /// <summary>
        /// These are display names for the label editor's tools, so any comparison against them
        /// needs the exact spelling, spaces included.
        /// </summary>
        public const string POINTER_TOOL_NAME = "Pointer Tool";
        public const string LINE_TOOL_NAME = "Connection Tool";
        public const string TEXT_TOOL_NAME = "Text Tool";
        public const string IMAGE_TOOL_NAME = "Custom Image Tool";
        public const string RECTANGLE_TOOL_NAME = "Custom Rectangle Tool";
        public const string ELLIPSE_TOOL_NAME = "Custom Ellipse Tool";
        public const string BARCODE_TOOL_NAME = "Custom Barcode Tool";
        /// <summary>
        /// Uses the Windows file dialog filter format, alternating description and pattern
        /// separated by pipes, with several patterns joined by semicolons. That gives three
        /// choices: all supported (jpg, jpeg, png), JPEG only and PNG only.
        /// </summary>
        public const string BROWSE_DIALOG_IMAGE_FILTER = "All supported graphics|*.jpg;*.jpeg;*.png|JPEG (*.jpg;*.jpeg)|*.jpg;*.jpeg|Portable Network Graphic (*.png)|*.png";
        /// <summary>
        /// These are keys naming colour resources, not colour values themselves.
        /// </summary>
        public const string DIAGRAM_SHAPE_BORDER_COLOR = "DiagramShapeBorderColor";
        public const string RECTANGLE_DIAGRAM_SHAPE_BORDER_COLOR = "RectangleDiagramShapeBackground";
        public const string DEFAULT_BARCODE = "ABC 123456789";
        public const string BARCODE_LICENSE_OWNER = "<BARCODE_LICENSE_OWNER>";
        public const string BARCODE_LICENSE_KEY = "<BARCODE_LICENSE_KEY>";
        /// <summary>
        /// A padding of 0.0 leaves no extra space around a barcode by default.
        /// </summary>
        public const double BARCODE_DEFAULT_PADDING = 0.0;
        public const string GROUP_NAME_LENGHT_VALIDATION_MESSAGE = "GroupNameLengthValidationMessage";
        public const string GROUP_NAME_CHARACTERS_VALIDATION_MESSAGE = "GroupNameCharactersValidationMessage";
        public const string GROUP_NAME_REQUIRED_VALIDATION_MESSAGE = "GroupNameRequiredValidationMessage";
        public const string SERIAL_NUMBER_LENGHT_VALIDATION_MESSAGE = "SerialNumberLengthValidationMessage";
        public const string SERIAL_NUMBER_CHARACTERS_VALIDATION_MESSAGE = "SerialNumberCharactersValidationMessage";
        public const string SERIAL_NUMBER_REQUIRED_VALIDATION_MESSAGE = "SerialNumberRequiredValidationMessage";
        public const string SERIALIZATION_SOURCE = "NewMELVAVELTool";
        public const string LAB_EDITOR_REQUIRED_VALIDATION_MESSAGE = "LabEditor_Required_ValidationMessage";
        public const string LAB_EDITOR_INVALID_VALIDATION_MESSAGE = "LabEditor_InValid_ValidationMessage";
        public const string PROPERTIES_VIEW_SERIALIZATION_TAG = "Properties";
        /// <summary>
        /// A single asterisk used as the marker for unsaved changes.
        /// </summary>
        public const string NOT_SAVED_SAYMBOL = "*";

        /// <summary>
        /// With the height below, the preview is 800 by 600, a 4:3 ratio.
        /// </summary>
        public const int PRINT_PREVIEW_SCREEN_WIDTH = 800;

        public const int PRINT_PREVIEW_SCREEN_HIEGHT = 600;
        /// <summary>
        /// If passed to Thread.Sleep, the int is read as milliseconds, so 300 gives a pause of 0.3
        /// seconds.
        /// </summary>
        public const int START_CABLE_TESTING_THREAD_SLEEP = 300;

        #endregion
    }
}
