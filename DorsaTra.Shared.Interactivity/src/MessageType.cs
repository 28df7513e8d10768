/*
 * Kind of a message dialog, which picks its icon. The values are those of the WPF message box
 * images, so a stored icon number (for example an error entry's errIcon) casts straight to it.
 */
namespace DorsaTra.Shared.Interactivity
{
    public enum MessageType
    {
        None = 0,
        Error = 16,
        Warning = 48,
        Information = 64
    }
}
