/*
 * Carries the newly selected motor as a string, null with the parameterless constructor.
 */
using Prism.Mvvm;

namespace DorsaTra.Shared.ModulesCommunication.Events.Args
{
    public class SelectedMotorChangedEventArgs : CommunicationEventArgsBase
    {
        #region Constructors
        public SelectedMotorChangedEventArgs()
        {
        }

        public SelectedMotorChangedEventArgs(string motor)
        {
            Motor = motor;
        }
        #endregion

        #region Properties
        public string Motor { get; set; }
        #endregion

    }
}
