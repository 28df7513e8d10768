using Prism.Interactivity.InteractionRequest;

namespace MELVAVEL.Shared.Shell.Notifications
{
    /// <inheritdoc />
    public class OpenAboutNotification : Confirmation
    {
    }
}
