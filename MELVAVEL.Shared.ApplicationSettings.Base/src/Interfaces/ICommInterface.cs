/*
 * Declares the selected connection hardware and whether to silence the old-firmware notice for the
 * serial box.
 */
using MELVAVEL.Shared.ApplicationSettings.Base.Enums;

namespace MELVAVEL.Shared.ApplicationSettings.Base.Interfaces
{
    public interface ICommInterface
    {
        #region Properties
        CommInterfaceEnum SelectedCommInterfaceType { get; set; }
        bool SilenceSerialBoxOldFirmwareNotification { get; set;}
        #endregion
    }
}
