/*
 * Declares TorqueTestException, a public ExceptionBase subclass whose three constructors pass
 * message and inner exception to the base without adding state.
 */
namespace DorsaTra.Shared.Communication.SerialBox.Exceptions
{
	using DorsaTra.Utilities.ExceptionHandling;
	using System;

	public class TorqueTestException : ExceptionBase
	{
		public TorqueTestException()
		{
		}

		public TorqueTestException( string message ) 
			: base( message )
		{
		}

		public TorqueTestException( string message, Exception innerException )
			: base( message, innerException )
		{
		}
	}
}
