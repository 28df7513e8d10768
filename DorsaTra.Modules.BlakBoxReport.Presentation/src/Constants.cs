/*
 * Holds fixed strings: a serialization tag, the CSV import dialog's extension, its filter in label
 * and pattern form, its title, and a visibility property name.
 */
namespace DorsaTra.Modules.BlakBoxReport.Presentation
{
    internal static class Constants
    {
        public const string BLAK_BOX_SERIALIZATION_TAG = "BlakBoxReport";
        public const string BLAK_BOX_IMPORT_FILE_DEFAULT_EXT = "csv";
        public const string BLAK_BOX_IMPORT_FILE_FILTER = "MELVAVEL BlaKBox Diagnostic File|*.csv";
        public const string BLAK_BOX_IMPORT_FILE_TITLE = "Open MELVAVEL BlaKBox Diagnostic File";
        public const string VISIBILITY_PROPERTY_NAME = "IsVisible";
    }
}
