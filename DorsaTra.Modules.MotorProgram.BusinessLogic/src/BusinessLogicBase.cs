/*
 * Abstract root for business-logic classes that holds one logger for subclasses. The constructor
 * rejects null, so AppLogger is never null once an instance exists.
 */
using System;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Utilities.Logging.Interfaces;

namespace DorsaTra.Modules.MotorProgram.BusinessLogic
{
    public abstract class BusinessLogicBase : IBusinessLogic
    {
        protected IAppLogger AppLogger { get; private set; }

        protected BusinessLogicBase(IAppLogger appLogger)
        {
            if (appLogger == null)
            {
                throw new ArgumentNullException("appLogger");
            }

            AppLogger = appLogger;
        }
    }

}
