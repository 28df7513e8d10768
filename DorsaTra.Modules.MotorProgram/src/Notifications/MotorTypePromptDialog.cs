/*
 * An empty Confirmation subclass giving this dialog notification its own type.
 */
using Prism.Interactivity.InteractionRequest;

namespace DorsaTra.Modules.MotorProgram.Notifications
{
    public class MotorTypePromptDialog : Confirmation
    {
    }
}
