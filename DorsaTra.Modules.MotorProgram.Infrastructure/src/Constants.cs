/*
 * Holds the fixed strings shared across the motor program module: XML element and attribute names
 * for the serializable models, keys for validation messages and UI settings, label editor tool
 * names, an image file filter and barcode defaults. ApplicationDataModelBase,
 * ProgramConfigurationModelGeneric and MetadataConfiguration name their XML elements through these
 * values, so changing a value changes the file format they read and write. Every member except
 * APPLICATION_LIST_TOOLBAR_REGION is const, so its value is copied into each referencing assembly
 * at compile time, and those assemblies must be rebuilt after a change.
 */
namespace DorsaTra.Modules.MotorProgram.Infrastructure
{
    /// <summary>
    /// Defines Application Level Constants
    /// </summary>
    public class Constants
    {
        #region Variables
        /// <summary>
        /// Element names for program settings such as direction, demand limits, voltage, modes and
        /// horsepower. Renaming a constant is harmless, but changing its value changes the tag
        /// text.
        /// </summary>
        public const string SERIALIZATION_DIRECTION_ELEMENT = "VSpdRotDir";
        public const string SR_VSPD_MAX_DEMAND = "VSpdMaxDemand";
        public const string SR_VSPD_MIN_DEMAND = "VSpdMinDemand";
        public const string SERIALIZATION_VOLTAGE_ELEMENT = "pgmvolts";
        public const string SERIALIZATION_OPERATING_MODE_ELEMENT = "operatingMode";
        public const string SERIALIZATION_REGULATION_MODE_ELEMENT = "controlMode";
        public const string SERIALIZATION_HORSE_POWER_ELEMENT = "horsepower";
        //application scope
        public const string APPLICATION_SERIALIZATION_TAG = "Application";
        /// <summary>
        /// Root of an application document, applied through XmlRoot on ApplicationDataModel and its
        /// base. The constants down to APPLICATION_MOTOR_PRODUCT_TYPE_ELEMENT name that root's
        /// child elements. XmlSerializer ignores elements it does not recognise, so after a value
        /// change older files still load, but the affected properties stay at their defaults.
        /// </summary>
        public const string APPLICATION_ROOT_ELEMENT = "application";
        public const string APPLICATION_FILTER_ELEMENT = "filter";
        public const string APPLICATION_VERSION_ELEMENT = "TBVer";
        public const string APPLICATION_NOTES_ELEMENT = "appNotes";
        public const string APPLICATION_SCHEMAVERSION_ELEMENT = "SchemaVer";
        public const string APPLICATION_CUSTOMER_ELEMENT = "customer";
        public const string APPLICATION_RPM_ELEMENT = "RMP";
        public const string APPLICATION_MOTOR_PRODUCT_TYPE_ELEMENT = "MotorProductType";
        /// <summary>
        /// Wrapper element for the program list. Each entry inside it uses SR_MOTOR_ROOT_ELEMENT,
        /// which is also the XmlRoot of ProgramConfigurationModelGeneric, so a program has the same
        /// element name whether it is stored alone or inside an application.
        /// </summary>
        public const string APPLICATION_MOTOR_PROGRAMS_ELEMENT = "motorPrograms";
        public const string SR_MOTOR_ROOT_ELEMENT = "motorProgram";
        //program scope
        public const string PROGRAM_ID_ATTRIBUTE = "ui_id";
        public const string PROGRAM_NAME_ATTRIBUTE = "name";
        public const string PROGRAM_GUID_ELEMENT = "guid";
        public const string PROGRAM_NOTES_ELEMENT = "notes";
        public const string PROGRAM_STATUS_ELEMENT = "publicationStatus";
        public const string PROGRAM_EDITED_BY_ELEMENT = "editedBy";
        public const string PROGRAM_EDITED_LAST_ELEMENT = "lastEdited";
        public const string PROGRAM_FACTORY_LABEL_ELEMENT = "labelDesign";
        public const string PROGRAM_DISTRIBUTOR_LABELELEMENT = "labelDistDesign";

        public const string PROGRAM_PART_NUMBER_ELEMENT = "oemprtnbr";
        public const string PROGRAM_REGAL_PART_NUMBER_ELEMENT = "rpnbr";
        public const string PROGRAM_OVERRIDES_ROOT_ELEMENT = "overrides";
        public const string PROGRAM_OVERRIDE_ROOT_ELEMENT = "override";
        public const string PROGRAM_OVERRIDE_ATTRIBUTE_NAME_ELEMENT = "attribName";
        public const string PROGRAM_OVERRIDE_ATTRIBUTE_VALUE_ELEMENT = "attribValue";

        //Error code in SR
        public const string APPLICATION_NAME_REQUIRED_VALIDATION_MESSAGE = "ApplicationNameRequiredValidationMessage";
        /// <summary>
        /// Consumers receive the string value, not the constant name, and the two differ in places:
        /// PROGRAM_NAME_UNIQUE_VALIDATION_MESSAGE holds ProgramNameAlreadyExistsValidationMessage.
        /// Any lookup must therefore match the value exactly.
        /// </summary>
        public const string APPLICATION_NAME_CHARACTERS_VALIDATION_MESSAGE = "ApplicationNameCharactersValidationMessage";
        public const string PROGRAM_NAME_REQUIRED_VALIDATION_MESSAGE = "ProgramNameRequiredValidationMessage";
        public const string PROGRAM_NAME_UNIQUE_VALIDATION_MESSAGE = "ProgramNameAlreadyExistsValidationMessage";
        public const string PART_NUMBER_REQUIRED_VALIDATION_MESSAGE = "PartNumberRequiredValidationMessage";
        public const string PART_NUMBER_MUST_BE_NUMBER_VALIDATION_MESSAGE = "PartNumbeNumbersOnlyValidationMessage";
        public const string REGAL_PART_NUMBER_MUST_BE_NUMBER_VALIDATION_MESSAGE = "RegalPartNumbeNumbersOnlyValidationMessage";
        public const string PROGRAM_NAME_CHARACTERS_VALIDATION_MESSAGE = "ProgramNameCharactersValidationMessage";
        public const string APPLICATION_NAME_LENGHT_VALIDATION_MESSAGE = "ApplicationNameLengthValidationMessage";
        /// <summary>
        /// This is a static field, not a const, so it is read at run time instead of being copied
        /// into callers, and it can be reassigned.
        /// </summary>
        public static string APPLICATION_LIST_TOOLBAR_REGION = "ApplicationListToolBarRegion";

        public const string LABEL_EDITOR_PROPERTIES_HEADER = "Properties";

        //Toolbox
        public const string POINTER_TOOL_NAME = "Pointer Tool";
        public const string LINE_TOOL_NAME = "Connection Tool";
        public const string TEXT_TOOL_NAME = "Text Tool";
        public const string IMAGE_TOOL_NAME = "Custom Image Tool";
        public const string RECTANGLE_TOOL_NAME = "Custom Rectangle Tool";
        public const string ELLIPSE_TOOL_NAME = "Custom Ellipse Tool";
        public const string BARCODE_TOOL_NAME = "Custom Barcode Tool";
        public const string CTEXT_TOOL_NAME = "Custom Text Tool";


        //browse
        public const string BROWSE_DIALOG_IMAGE_FILTER = "All supported graphics|*.jpg;*.jpeg;*.png|JPEG (*.jpg;*.jpeg)|*.jpg;*.jpeg|Portable Network Graphic (*.png)|*.png";

        //Line Tool

        public const string DIAGRAM_SHAPE_BORDER_COLOR = "DiagramShapeBorderColor";

        public const string RECTANGLE_DIAGRAM_SHAPE_BORDER_COLOR = "RectangleDiagramShapeBackground";

        //Barcode
        public const string DEFAULT_BARCODE = "ABC 123456789";
        public const string DEFAULT_TEXTCODE = "ABC 123456789";
        public const string BARCODE_LICENSE_OWNER = "YOUR_BARCODE_LICENSE_OWNER";
        public const string BARCODE_LICENSE_KEY = "YOUR_BARCODE_LICENSE_KEY";
        public const double BARCODE_DEFAULT_PADDING = 0;

        public const string GROUP_NAME_LENGHT_VALIDATION_MESSAGE = "GroupNameLengthValidationMessage";
        public const string GROUP_NAME_CHARACTERS_VALIDATION_MESSAGE = "GroupNameCharactersValidationMessage";
        public const string GROUP_NAME_REQUIRED_VALIDATION_MESSAGE = "GroupNameRequiredValidationMessage";

        public const string SERIAL_NUMBER_LENGHT_VALIDATION_MESSAGE = "SerialNumberLengthValidationMessage";
        public const string SERIAL_NUMBER_CHARACTERS_VALIDATION_MESSAGE = "SerialNumberCharactersValidationMessage";
        public const string SERIAL_NUMBER_REQUIRED_VALIDATION_MESSAGE = "SerialNumberRequiredValidationMessage";

        /// <summary>
        /// Must match the root element of a metadata file. MetadataConfiguration is bound to it
        /// through XmlRoot, and XmlSerializer throws when the document root differs.
        /// </summary>
        public const string META_DATA_CONFIGURATION_XML_TAG = "metadataConfiguration";
        public const string MODULE_NAME = "EnsiteMotorProgramModule";
        public const string SERIALIZATION_SOURCE = "NewMELVAVELTool";
        public const string LAB_EDITOR_REQUIRED_VALIDATION_MESSAGE = "LabEditor_Required_ValidationMessage";
        public const string LAB_EDITOR_INVALID_VALIDATION_MESSAGE = "LabEditor_InValid_ValidationMessage";
        public const string PROPERTIES_VIEW_SERIALIZATION_TAG = "Properties";
        public const string NOT_SAVED_SYMBOL = "*";
        #endregion
    }
}
