/*
 * Exports the connected motor's memory in the background. It opens the motor link, asks for the
 * motor type through a published event, reads the primary and secondary memory map types, and then
 * publishes an output event that asks for a condensed clipboard copy. A progress notification
 * appears once the link is open. Its ID travels in the output event args and is read back
 * afterwards, so the handler can take it over. The finally block closes the link if it was opened
 * and hides any notification still held, on every exit path.
 */
using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
using DorsaTra.Common;
using DorsaTra.Shared.Communication.SerialBox;
using DorsaTra.Shared.Communication.SerialBox.Interfaces;
using DorsaTra.Shared.Interactivity.Interfaces;
using DorsaTra.Shared.ModulesCommunication.Events;
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using DorsaTra.Shared.ModulesCommunication.Interfaces;
using DorsaTra.Utilities.Logging;
using DorsaTra.Utilities.Logging.Interfaces;
using Microsoft.Practices.ServiceLocation;
using System;
using System.Threading.Tasks;

namespace DorsaTra.Modules.MiscModules.Presentation.OutputMemory
{
    internal class OutputMotorMemorySerialBox : IOutputMotorMemory
    {
        public void Output()
        {
            // Services are resolved on the calling thread. The work itself runs inside Task.Run,
            // so Output returns before the export finishes.
            var interactivityService = ServiceLocator.Current.GetInstance<IInteractivityService>();
            var commManager = ServiceLocator.Current.GetInstance<ICommManager>();
            var commService = ServiceLocator.Current.GetInstance<ICommunicationService>();
            var logger = ServiceLocator.Current.GetInstance<IAppLogger>();

            Task.Run(()=>
            {
                // -1 means no notification is currently held. The finally block hides only IDs
                // other than -1.
                int notificationID = -1;
                // Set only after OpenCommunication succeeds, so the finally block never closes a
                // link that did not open.
                bool commEstablished = false;

                try
                {
                    if (!commManager.OpenCommunication())
                    {
                        logger.Log(LogTypes.Error, LogLevels.MajorError, "Output Motor Memory", "Could not establish communication with the motor.");

                        interactivityService.ErrorDialog($"Could not output motor memory data. Could not establish communication with the motor.", "Output Motor Memory Failure");
                        return;
                    }
                    commEstablished = true;

                    notificationID = interactivityService.ShowNotification(CommonResource.Msg_GeneratingMemoryOutput);

                    // First determine the motor type
                    var motorTypeArgs = new DetermineConnectedMotorTypeEventArgs();
                    commService.PublishEvent<DetermineConnectedMotorTypeEvent, DetermineConnectedMotorTypeEventArgs>(motorTypeArgs);
                    // -1 means no handler identified the motor type, so export stops here.
                    if (motorTypeArgs.MotorType == -1)
                    {
                        interactivityService.HideNotification(notificationID);
                        // Cleared after hiding so the finally block does not hide the same
                        // notification a second time.
                        notificationID = -1;
                        logger.Log(LogTypes.Error, LogLevels.MajorError, "Output Motor Memory", "Could not determine the motor product type. Is there a motor connected?");

                        string msg = $"Could not output motor memory data. Could not determine the motor product type.{Environment.NewLine}" +
                            $"{Environment.NewLine}Please check the motor connection and try again.";
                        interactivityService.ErrorDialog(msg, "Output Motor Memory Failure");
                        return;
                    }

                    // -1 and 255 stay in place if RequestMemoryMapType leaves either value
                    // untouched.
                    int primaryMemoryType = -1;
                    byte secondaryMemoryType = 255;

                    commManager.RequestMemoryMapType(ref primaryMemoryType, ref secondaryMemoryType);


                    var outputMemoryArgs = new OutputMotorMemoryEventArgs()
                    {
                        MotorProductType = (ProductTypes)motorTypeArgs.MotorType,
                        Medium = OutputMotorMemoryMedium.ClipboardCondensed,
                        NotificationID = notificationID,
                        PrimaryMemoryType = primaryMemoryType,
                        SecondaryMemoryType = secondaryMemoryType
                    };
                    commService.PublishEvent<OutputMotorMemoryEvent, OutputMotorMemoryEventArgs>(outputMemoryArgs);
                    // Read back because the output handler may replace or clear the ID. If it sets
                    // -1, the finally block leaves the notification alone.
                    notificationID = outputMemoryArgs.NotificationID;
                }
                finally
                {
                    // Runs on the early returns, on normal completion and when an exception is
                    // thrown.
                    if (commEstablished)
                        commManager.CloseCommunication();

                    if (notificationID != -1)
                    {
                        interactivityService.HideNotification(notificationID);
                    }
                }
            });
        }
    }
}
