/*
 * Raised (and logged) by the torque controller when the comm manager reports a failed torque test.
 */
using System;

namespace DorsaTra.Modules.TorqueController.Presentation.Exceptions
{
    [Serializable]
    public class TorqueControllerException : Exception
    {
        public TorqueControllerException(string message)
            : base(message)
        {
        }
    }
}
