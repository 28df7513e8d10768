/*
 * Holds the selected connection hardware and the serial box old-firmware notice switch, both kept
 * in Settings.Default. The hardware type is stored as an integer and cast both ways; the setters
 * change memory only and do not save.
 */
namespace DorsaTra.Shared.ApplicationSettings.Models
{
    #region Using Statements
    using MELVAVEL.Shared.ApplicationSettings.Base.Enums;
    using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
    using Properties;
    #endregion

    public class CommInterface : ICommInterface
    {
        #region Public Properties
        /// <summary>
        /// Gets or sets the connection hardware used to reach the motor.
        /// </summary>
        public CommInterfaceEnum SelectedCommInterfaceType
        {
            get
            {
                return (CommInterfaceEnum)Settings.Default.SelectedCommInterfaceType;
            }
            set
            {
                Settings.Default.SelectedCommInterfaceType = (int)value;
            }
        }

        /// <summary>
        /// Gets or sets whether the notice about old serial box firmware stays hidden.
        /// </summary>
        public bool SilenceSerialBoxOldFirmwareNotification
        {
            get
            {
                return Settings.Default.SilenceSerialBoxOldFirmwareNotification;
            }
            set
            {
                Settings.Default.SilenceSerialBoxOldFirmwareNotification = value;
            }
        }
        #endregion
    }
}
