/*
 * Carries miscellaneous settings: the automatic cable check test flag and the transparent mode
 * flag.
 */
namespace DorsaTra.Shared.ModulesCommunication.Events.Args
{
    public class MiscellaneousSettingsChangedEventArgs : CommunicationEventArgsBase
    {
        #region Constructors

        public MiscellaneousSettingsChangedEventArgs()
        { }

        /// <summary>
        /// Sets only the cable check flag; TransparentModeEnabled stays false unless assigned in an
        /// object initializer.
        /// </summary>
        public MiscellaneousSettingsChangedEventArgs(bool automaticCableCheckTest)
        {
            AutomaticCableCheckTest = automaticCableCheckTest;
        }

        #endregion

        #region Properties

        public bool AutomaticCableCheckTest { get; set; }

        public bool TransparentModeEnabled { get; set; }

        #endregion
    }
}
