/*
 * Converts a label design kept in the legacy format (text that contains "DefaultLabelDesign")
 * into the current label design text. The Bootstrapper registers the implementation.
 */
namespace DorsaTra.Utilities.LegacyLabelConverter
{
    public interface ILegacyLabelConverter
    {
        string GetLabel(string legacyLabel);
    }
}
