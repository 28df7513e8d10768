/*
 * Where a motor memory output goes: a file, the clipboard in condensed form, or an HTML page.
 */
namespace DorsaTra.Shared.ModulesCommunication.Events.Args
{
    public enum OutputMotorMemoryMedium
    {
        File,
        ClipboardCondensed,
        Html
    }
}
