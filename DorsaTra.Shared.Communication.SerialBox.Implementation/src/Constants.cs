/*
 * Holds the fixed serial timeouts, baud rates, reboot delay and reserved read-speed values for the
 * serial box code. PORT_READ_TIMEOUT is CommHelper's default rxDelay, which is replaced by a
 * length-based value for replies over 50 bytes. At 4800 baud a 10-bit character takes 10/4800 s,
 * about 2.08 ms, the per-byte figure CommHelper uses.
 */
namespace DorsaTra.Shared.Communication.SerialBox.Implementation
{
	/// <summary>
	/// Internal project for serial read/write- Avoid magic numbers!  All constants for Serial Box V2 Implementation
	/// </summary>
	internal static class Constants
	{
		/// <summary>
		/// Milliseconds before returning with only ReadOnlyFirstByte count of bytes.
		/// </summary>
		//Increased the port read timeout from 60 to 200 to avoid reading timeout when communicating with the box v2.
		public const int PORT_READ_TIMEOUT = 200;
		/// <summary>
		/// Milliseconds before giving up on the write command.
		/// </summary>
		//Increased the port write timeout from 60 to 200 to avoid writing timeout when communicating with the box v2.
		public const int PORT_WRITE_TIMEOUT = 200;
        /// <summary>
        /// The serial box runs the serial base communications at 2400 baud 
        /// </summary>
        public const int SERIAL_BOX_COMM_BAUD_RATE = 2400;
        /// <summary>
        /// The serial box then runs the motor communications at 4800 baud 
        /// </summary>
        public const int MOTOR_COMM_BAUD_RATE = 4800;
        /// <summary>
        /// Time delay after controller has been rebooted and waiting to recieve data.
        /// </summary>
        //Increased the delay after controller reboot from 630 to 700 to avoid reading timeout when communicating with the box v2.
        public const int DELAY_AFTER_CONTROLLER_REBOOT = 700;

		public const int READ_SPEED_TIMEOUT = 65535;

		/// <summary>
		/// READ_SPEED_ERROR_RESPONSE is one below READ_SPEED_TIMEOUT, so the two are distinct and a
		/// check for one does not catch the other.
		/// </summary>
		public const int READ_SPEED_ERROR_RESPONSE = 65534;
	}

}
