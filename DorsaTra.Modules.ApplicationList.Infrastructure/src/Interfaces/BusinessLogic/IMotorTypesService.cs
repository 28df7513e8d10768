/*
 * Declares the business contract for loading all motor applications, listing application files,
 * returning one motor's preserved applications and clearing what was loaded.
 */
using DorsaTra.Common;
using System;
using System.Collections.Generic;
using System.IO;

namespace DorsaTra.Modules.ApplicationList.Infrastructure.Interfaces.BusinessLogic
{
    public interface IMotorTypesService : IDisposable
    {
        List<MotorApplicationInformation> GetPreservedApplications(MotorType motor);

        void LoadAllApplications(out List<string> corruptedApplicationFiles);

        IList<FileInfo> GetApplicationsFiles();

        void ClearLoadedApplications();
    }
}
