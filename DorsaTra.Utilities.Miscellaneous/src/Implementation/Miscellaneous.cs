/*
 * Builds the three kinds of operation by subscribing the caller's handlers to their events, and
 * returns them unstarted, so the caller decides when to call Start. Shutting down first publishes
 * an event that other modules can react to. It then clears the main window and ends the WPF
 * application. Restarting launches a new process from the application's resource assembly file and
 * then shuts down the current one.
 */
using System;
using System.Diagnostics;
using System.Windows;
using DorsaTra.Shared.ModulesCommunication.Events;
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using DorsaTra.Shared.ModulesCommunication.Interfaces;
using DorsaTra.Utilities.Miscellaneous.Interfaces;

namespace DorsaTra.Utilities.Miscellaneous.Implementation
{
    public class Miscellaneous : IMiscellaneous
    {
        private readonly ICommunicationService _communicationService;

        /// <summary>
        /// A null service is rejected here because shutdown relies on it to notify the other
        /// modules.
        /// </summary>
        public Miscellaneous(ICommunicationService communicationService)
        {
            if (communicationService == null)
                throw new ArgumentNullException("communicationService");
            _communicationService = communicationService;
        }

        public IAsyncUIOperation AsyncUIOperation(EventHandler<OperationEventArgs> onStarted,
            EventHandler<OperationEventArgs> onCompleted = null,
            EventHandler<OperationEventArgs> onAborted = null,
            System.Collections.Generic.IDictionary<string, object> parameters = null)
        {
            var operation = new AsyncUIOperation();
            // Passing null handlers is harmless: the event is simply left with no subscriber for
            // that stage.
            operation.Started += onStarted;
            operation.Completed += onCompleted;
            operation.Aborted += onAborted;

            return operation;
        }

        public IAsyncOperation AsyncOperation(EventHandler<OperationEventArgs> onStarted,
            EventHandler<OperationEventArgs> onCompleted = null,
            EventHandler<OperationEventArgs> onAborted = null,
            System.Collections.Generic.IDictionary<string, object> parameters = null)
        {
            var operation = new AsyncOperation();
            operation.Started += onStarted;
            operation.Completed += onCompleted;
            operation.Aborted += onAborted;

            return operation;
        }

        public IOperation Operation(EventHandler<OperationEventArgs> onStarted,
            EventHandler<OperationEventArgs> onCompleted = null,
            EventHandler<OperationEventArgs> onAborted = null,
            System.Collections.Generic.IDictionary<string, object> parameters = null)
        {
            var operation = new Operation();
            operation.Started += onStarted;
            operation.Completed += onCompleted;
            operation.Aborted += onAborted;

            return operation;
        }

        public void ShutdownApplication()
        {
            // The event is published before Shutdown, so subscribers run while the application is
            // still alive.
            _communicationService.PublishEvent<ApplicationShutdownEvent>(new CommunicationEventArgsBase());

            Application.Current.MainWindow = null;
            Application.Current.Shutdown();
        }

        public void RestartApplication()
        {
            // The new process starts before this one shuts down, so for a short time both
            // instances run together.
            Process.Start(Application.ResourceAssembly.Location);
            ShutdownApplication();
        }
    }
}
