/*
 * Describes a change in application folder content by current name, previous name and a System.IO
 * WatcherChangeTypes action such as Created or Renamed.
 */
using System.IO;

namespace DorsaTra.Shared.ModulesCommunication.Events.Args
{
    public class ApplicationFolderContentChangedEventArgs : CommunicationEventArgsBase
    {
        #region Properties
        public string ApplicationName { get; set; }
        public string ApplicationOldName { get; set; }
        public WatcherChangeTypes Action { get; set; }
        #endregion
    }
}
