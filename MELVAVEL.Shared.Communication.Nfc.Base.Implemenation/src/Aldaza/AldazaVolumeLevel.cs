/*
 * Lists beep volume levels, numbered from loudest at zero to mute at two.
 */
namespace MELVAVEL.Shared.Comm.Nfc.Aldaza.Implementation
{
    public enum AldazaVolumeLevel { VOLUME_HIGH = 0, VOLUME_LOW = 1, VOLUME_MUTE = 2 }
}
