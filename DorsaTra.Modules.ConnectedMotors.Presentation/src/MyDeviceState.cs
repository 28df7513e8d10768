/*
 * Connection states for the device panels; NO_CONNECTION comes first, so it is the default value.
 */
namespace DorsaTra.Modules.ConnectedMotors
{
    /// <summary>
    /// MyDevice states
    /// </summary>
    public enum MyDeviceState
     {NO_CONNECTION,
      MOTOR_CONNECTION,
      SERIAL_BOX_CONNECTION,
      ALDAZA_CONNECTION,
      FEIG_CONNECTION,
      TAG_IN_PROXIMITY
     };
}
