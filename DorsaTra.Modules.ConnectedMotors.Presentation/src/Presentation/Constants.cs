namespace DorsaTra.Modules.ConnectedMotors.Presentation
{
    /// <summary>
    /// Internal used constants
    /// </summary>
    internal static class Constants
    {
        /// <summary>
        /// An interval in milliseconds to probe the current motor busy purpose.
        /// </summary>
        public const int MOTOR_BUSY_RECHECK_INTERVAL = 100;
    }
}
