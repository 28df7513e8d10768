/*
 * Declares the data-access contract that reads a single application file into a
 * MotorApplicationInformation and is disposable.
 */
using DorsaTra.Common;
using System;
using System.IO;

namespace DorsaTra.Modules.ApplicationList.Infrastructure.Interfaces.DataAccess
{
    public interface IMotorTypeRepository : IDisposable
    {
        MotorApplicationInformation ReadApplicationInformation(FileInfo applicationFile);
    }
}
