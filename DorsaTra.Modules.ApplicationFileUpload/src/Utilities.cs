/*
 * Added (missing): lists the local application files that FileUploadNavigationMenuItemViewModel
 * shows in the local tree. Each entry gives the file path, the motor group (the description of the
 * file's MotorProductType, the same grouping the remote list uses) and the file's customer. It
 * sits in the module's root namespace, where the view model's plain "Utilities" reaches it before
 * the DorsaTra.Utilities namespace.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using DorsaTra.Common;
using DorsaTra.Common.Helpers;

namespace DorsaTra.Modules.ApplicationFileUpload
{
    public static class Utilities
    {
        public const string APPLICATION_FILE_EXTENSION = ".MELVAVEL_Application";

        public static List<Tuple<string, string, string>> GetLocalApplications(string applicationFolder)
        {
            var applications = new List<Tuple<string, string, string>>();
            if (string.IsNullOrEmpty(applicationFolder) || !Directory.Exists(applicationFolder))
            {
                return applications;
            }

            foreach (var file in Directory.GetFiles(applicationFolder, "*" + APPLICATION_FILE_EXTENSION))
            {
                XElement application;
                try
                {
                    application = XElement.Load(file);
                }
                catch (XmlException)
                {
                    // Not an application file; it is left out of the list.
                    continue;
                }

                // A file without MotorProductType counts as type 7, as the program reads such files (Helper.ExtractApplication).
                var productType = (int?)application.Element("MotorProductType") ?? 7;
                applications.Add(Tuple.Create(
                    file,
                    EnumUtils<ProductTypes>.GetDescription((ProductTypes)productType),
                    (string)application.Element("customer")));
            }

            return applications;
        }
    }
}
