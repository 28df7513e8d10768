/*
 * Signals a change to properties panel visibility, optionally naming a program; ProgramName is set
 * only by assignment, because neither constructor takes it.
 */
namespace DorsaTra.Shared.ModulesCommunication.Events.Args
{
    public class PropertiesVisibilityChangingEventArgs : CommunicationEventArgsBase
    {
        #region Constructors        

        public PropertiesVisibilityChangingEventArgs()
        {
        }

        public PropertiesVisibilityChangingEventArgs(bool isVisible)
        {
            IsVisible = isVisible;
        }

        #endregion

        #region Properties        

        public bool IsVisible { get; set; }

        public string ProgramName { get; set; }

        #endregion
    }
}
