/*
 * Version of the running program (the entry assembly, else this one) for titles, logs, reports
 * and the update check.
 */
using System;
using System.Reflection;

namespace DorsaTra.Common.Helpers
{
    public static class AssemblyHelper
    {
        public static AssemblyName AssemblyName
        {
            get { return (Assembly.GetEntryAssembly() ?? typeof(AssemblyHelper).Assembly).GetName(); }
        }

        public static Version GetAdjustedVersion()
        {
            return AssemblyName.Version;
        }

        /// <summary>
        /// Major, Minor, Build and Revision, in that order.
        /// </summary>
        public static int[] GetApplicationVersion()
        {
            var version = GetAdjustedVersion();
            return new[] { version.Major, version.Minor, version.Build, version.Revision };
        }

        /// <summary>
        /// Major.Minor.Build, with .Revision added only when it is not zero.
        /// </summary>
        public static string GetVersionString(Version version)
        {
            return version.Revision > 0 ? version.ToString(4) : version.ToString(3);
        }
    }
}
