using DorsaTra.Shared.MVVM.Commands;




namespace DorsaTra.Shared.ModulesCommunication
{
    /// <summary>
    /// Commands that are shared among multiple types and modules
    /// </summary>
    public static class GlobalCommands
    {
        /// <summary>
        /// CloseApplicationCommand shutdown the application
        /// </summary>
        public static CompositeCommandBase CloseApplicationCommand { get; } = new CompositeCommandBase();



        /// <summary>
        /// PreviewCloseApplicationCommand invoked in current state and can be canceled
        /// </summary>
        public static CompositeCommandBase PreviewCloseApplicationCommand { get; } = new CompositeCommandBase();


    }
}
