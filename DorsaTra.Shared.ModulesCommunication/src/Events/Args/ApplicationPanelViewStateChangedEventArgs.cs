/*
 * Reports that an application panel view opened or closed. The view is identified by its
 * System.Type, so a subscriber can compare it with typeof of a view class. The parameterless
 * constructor leaves ViewType null and IsClosed false.
 */
using System;

namespace DorsaTra.Shared.ModulesCommunication.Events.Args
{
     public class ApplicationPanelViewStateChangedEventArgs : CommunicationEventArgsBase
    {
        #region Properties

        public bool IsClosed { get; set; }

        public Type ViewType { get; set; }
        #endregion

        #region Contructors

        public ApplicationPanelViewStateChangedEventArgs() { }

        public ApplicationPanelViewStateChangedEventArgs(bool isClosed, Type viewType)
        {
            IsClosed = isClosed;
            ViewType = viewType;
        }

        #endregion
    }
}
