/*
 * Holds the placeholder port name that a new serial port wrapper carries until a real COM port is
 * assigned.
 */
namespace MELVAVEL.Shared.Communication.Base
{
    /// <summary>
    /// Class of common constants used globally.
    /// </summary>
    internal static class Constants
    {
        #region Constants & Static Fields

        public const string COM_PORT_AUTO_DETECT = "Auto-Detect";

        #endregion
    }
}
