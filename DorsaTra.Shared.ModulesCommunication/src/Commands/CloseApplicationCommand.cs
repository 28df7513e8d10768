/*
 * Composite command for closing the application; it adds nothing to its base class.
 */
namespace DorsaTra.Shared.ModulesCommunication.Commands
{
    using MVVM.Commands;

    public class CloseApplicationCommand : CompositeCommandBase
    {
        public CloseApplicationCommand()
        {
        }
    }
}
