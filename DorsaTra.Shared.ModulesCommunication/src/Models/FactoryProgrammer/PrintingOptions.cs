/*
 * Selects how a label request is handled: a normal label, an error label, or a preview.
 */
namespace DorsaTra.Shared.ModulesCommunication.Models.FactoryProgrammer
{
    public enum PrintingOptions
    {
        /// <summary>
        /// Zero, so an unset PrintingOptions value means PrintLabel.
        /// </summary>
        PrintLabel = 0,

        /// <summary>
        /// Error occurred during the program process
        /// </summary>
        PrintErrorLabel = 1,

        /// <summary>
        /// Shows the label in the WPF pop up window
        /// </summary>
        PrintPreview = 2
    }
}
