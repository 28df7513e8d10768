/*
 * Describes an output of motor memory: product type, output medium, list of files, message title,
 * primary and secondary memory types, and a notification id.
 */
using System.Collections.Generic;
using DorsaTra.Common;

namespace DorsaTra.Shared.ModulesCommunication.Events.Args
{
    public class OutputMotorMemoryEventArgs : CommunicationEventArgsBase
    {
        #region Properties

        public ProductTypes MotorProductType { get; set; }

        public OutputMotorMemoryMedium Medium { get; set; }

        public IList<string> Files { get; set; }

        public string MessageTitle { get; set; }

        public int PrimaryMemoryType { get; set; }

        public int SecondaryMemoryType { get; set; }

        public int NotificationID { get; set; }

        #endregion

    }
}
