/*
 * Passes the item selected in the application list as an untyped object, so each subscriber must
 * cast it to the model type it handles and cope with null.
 */
namespace DorsaTra.Shared.ModulesCommunication.Events.Args
{
    public class ApplicationListSelectedItemChangedEventArgs : CommunicationEventArgsBase
    {
        #region Constructors
        public ApplicationListSelectedItemChangedEventArgs()
        {
        }

        public ApplicationListSelectedItemChangedEventArgs(object selectedModel)
        {
            SelectedModel = selectedModel;
        }
        #endregion

        #region Properties
        public object SelectedModel { get; set; }
        #endregion
    }
}
