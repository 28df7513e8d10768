/*
 * Outputs motor memory over NFC on a thread-pool task, so Output returns at once. The task shows a
 * progress notification and asks subscribers of DetermineConnectedMotorTypeEvent to fill in the
 * motor type. If a type is known, it publishes OutputMotorMemoryEvent with that type, the File
 * medium and the notification ID. The finally block hides the notification unless its ID has been
 * reset to -1.
 */
using System.Threading.Tasks;
using DorsaTra.Common;
using DorsaTra.Shared.Interactivity.Interfaces;
using DorsaTra.Shared.ModulesCommunication.Events;
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using DorsaTra.Shared.ModulesCommunication.Interfaces;
using DorsaTra.Utilities.Logging;
using DorsaTra.Utilities.Logging.Interfaces;
using Microsoft.Practices.ServiceLocation;

namespace DorsaTra.Modules.MiscModules.Presentation.OutputMemory
{
    internal class OutputMotorMemoryNfc : IOutputMotorMemory
    {
        public void Output()
        {
            var interactiveService = ServiceLocator.Current.GetInstance<IInteractivityService>();
            var commService = ServiceLocator.Current.GetInstance<ICommunicationService>();
            var logger = ServiceLocator.Current.GetInstance<IAppLogger>();

            Task.Run(() =>
            {
                // -1 means "no notification to hide", and the finally block relies on it.
                int notificationId = -1;
                try
                {
                    notificationId = interactiveService.ShowNotification(
                        CommonResource.Msg_GeneratingMemoryOutput);

                    var request = new DetermineConnectedMotorTypeEventArgs();
                    commService.PublishEvent<DetermineConnectedMotorTypeEvent, DetermineConnectedMotorTypeEventArgs>(request);
                    // The type is read from the same args object right after publishing, so a
                    // subscriber must set it during PublishEvent; -1 means no type was found.
                    int motorType = request.MotorType;
                    if (motorType == -1)
                    {
                        interactiveService.HideNotification(notificationId);
                        // Reset so that the finally block does not hide this notification a second
                        // time.
                        notificationId = -1;

                        string message = "Could not determine the motor product type. Is there an NFC device connected and a motor in its proximity?";
                        logger.Log(LogTypes.Tracking, LogLevels.Error, "Output Motor Memory", message, null, string.Empty);
                        interactiveService.ErrorDialog(message, "Output Motor Memory Failure");
                        return;
                    }

                    var args = new OutputMotorMemoryEventArgs
                    {
                        MotorProductType = (ProductTypes)motorType,
                        Medium = OutputMotorMemoryMedium.File,
                        NotificationID = notificationId
                    };

                    commService.PublishEvent<OutputMotorMemoryEvent, OutputMotorMemoryEventArgs>(args);
                    // A subscriber may take over or replace the notification; whatever ID it
                    // leaves is hidden below, unless that ID is -1.
                    notificationId = args.NotificationID;
                }
                finally
                {
                    // Runs on success, on the early return and on an exception. The exception
                    // itself is not caught, and because the Task is not kept, it never reaches the
                    // caller of Output.
                    if (notificationId != -1)
                    {
                        interactiveService.HideNotification(notificationId);
                    }
                }
            });
        }
    }
}
