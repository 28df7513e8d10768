/*
 * Carries the names of the motor types that should be shown, as an ObservableCollection of
 * strings.
 */
using System.Collections.ObjectModel;

namespace DorsaTra.Shared.ModulesCommunication.Events.Args
{
    public class AppearanceMotorTypeEventArgs : CommunicationEventArgsBase
    {
        #region Constructors
        public AppearanceMotorTypeEventArgs() { }

        public AppearanceMotorTypeEventArgs(ObservableCollection<string> supportedMotorTypesToBeView)
        {
            // Keeps the caller's collection, so the publisher and subscribers see the same
            // instance and its changes.
            SupportedMotorTypesToBeView = supportedMotorTypesToBeView;
        }
        #endregion

        #region Properties
        public ObservableCollection<string> SupportedMotorTypesToBeView { get; set; }
        #endregion
    }
}
