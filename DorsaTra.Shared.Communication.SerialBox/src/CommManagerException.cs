/*
 * Exception derived from ExceptionBase whose three constructors only pass their message and inner
 * exception on to the base.
 */
using DorsaTra.Utilities.ExceptionHandling;

namespace DorsaTra.Shared.Communication.SerialBox
{
	public class CommManagerException : ExceptionBase
	{
		public CommManagerException()
		{
		}


		public CommManagerException( string message ) : base( message )
		{

		}


		public CommManagerException( string message, System.Exception innerException ) : base( message, innerException )
		{

		}
	}
}
