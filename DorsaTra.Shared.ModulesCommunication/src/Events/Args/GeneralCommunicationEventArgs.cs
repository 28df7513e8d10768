/*
 * Generic payload made of an event name and a string-keyed dictionary of untyped values, for
 * messages that have no dedicated args class.
 */
using System.Collections.Generic;

namespace DorsaTra.Shared.ModulesCommunication.Events.Args
{
    public class GeneralCommunicationEventArgs: CommunicationEventArgsBase
    {
        #region Constructors
        public GeneralCommunicationEventArgs() { }

        public GeneralCommunicationEventArgs(string eventName, Dictionary<string, object> eventParameters)
        {
            EventName = eventName;
            // The dictionary is stored as passed, so the publisher and all subscribers share one
            // instance.
            EventParameters = eventParameters;
        }
        #endregion

        #region Properties
        public string EventName { get; set; }

        public Dictionary<string, object> EventParameters { get; set; }
        #endregion

    }
}
