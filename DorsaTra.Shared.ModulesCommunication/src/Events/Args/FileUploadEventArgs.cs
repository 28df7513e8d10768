/*
 * Holds two file-upload payloads: one names a motor and an application file, the other maps names
 * to lists of untyped objects.
 */
using System.Collections.Generic;

namespace DorsaTra.Shared.ModulesCommunication.Events.Args
{
    public class FileUploadNewFileUploadEventArgs : CommunicationEventArgsBase
    {
        #region Properties

        public string Motor { get; set; }
        public string ApplicationFilename { get; set; }
        #endregion
    }


    public class FileUploadRemoteApplicationFilesEventArgs : CommunicationEventArgsBase
    {
        #region Properties

        /// <summary>
        /// The list entries are objects, so subscribers must cast each one.
        /// </summary>
        public Dictionary<string, List<object>> Applications { get; set; }

        #endregion
    }
}
