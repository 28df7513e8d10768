/*
 * Drives application file upload end to end. Two application files go into a fresh distributor
 * folder, and the menu item, upload dialog and both tree view models are joined over one
 * CommunicationService, with FakeServices serving the file service. The menu command runs once to
 * fill the local tree. The selected files are then uploaded, and the command runs again so the
 * remote tree lists what was stored for the customer.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using DorsaTra.Modules.ApplicationFileUpload.BusinessLogic;
using DorsaTra.Modules.ApplicationFileUpload.Presentation.Models;
using DorsaTra.Modules.ApplicationFileUpload.Presentation.ViewModels;
using DorsaTra.Shared.ApplicationSettings;
using DorsaTra.Shared.Interactivity.Interfaces;
using DorsaTra.Shared.ModulesCommunication;
using DorsaTra.Shared.ModulesCommunication.Interfaces;
using DorsaTra.Utilities.Logging.Interfaces;
using DorsaTra.Utilities.Miscellaneous.Interfaces;
using Microsoft.Practices.ServiceLocation;
using Microsoft.Practices.Unity;
using Prism.Events;
using Prism.Unity;
using Xunit;

namespace Updater.Tests
{
    public class ApplicationFileUploadTests
    {
        /// <summary>The selected local application files are uploaded for the licensed customer and
        /// the Dealer Toolbox then lists them back for that customer, grouped by motor type.</summary>
        [Fact]
        public async Task UploadedApplicationFilesAreListedBackForTheCustomer()
        {
            TestHome.Ensure();
            // A new folder for each run, so the local tree holds only these two files, as the
            // count of 2 below needs.
            var folder = Directory.CreateDirectory(Path.Combine(TestHome.Folder, "Distributor-" + Guid.NewGuid().ToString("N"))).FullName;
            // The MotorProductType values 0 and 3 decide the motor group each file is listed under
            // in the remote tree.
            File.WriteAllText(Path.Combine(folder, "Pump.MELVAVEL_Application"),
                "<application><customer>Acme</customer><MotorProductType>0</MotorProductType><motorPrograms /></application>");
            File.WriteAllText(Path.Combine(folder, "Fan.MELVAVEL_Application"),
                "<application><customer>Acme</customer><MotorProductType>3</MotorProductType><motorPrograms /></application>");

            var interactivity = new FakeInteractivityService();
            var logger = new MemoryLogger();
            var container = new UnityContainer();
            container.RegisterInstance<IMiscellaneous>(new InlineMiscellaneous());
            container.RegisterInstance<IAppLogger>(logger);
            // The locator is process-wide and other tests point it elsewhere, so it is set here
            // before any module object is built.
            ServiceLocator.SetLocatorProvider(() => new UnityServiceLocatorAdapter(container));

            var settings = new ApplicationSettingsService();
            settings.FileUploadFileUpload.DistributorApplicationFilePath = folder;
            // The upload is made for this customer ID, and files are listed back for it.
            var licence = new LicenseProviderDouble("acme01");
            ICommunicationService communication = new CommunicationService(new EventAggregator());

            // As the module and the upload dialog join them.
            var localTree = new LocalTreeViewModel(communication);
            var remoteTree = new RemoteTreeViewModel(communication);
            var menuItem = new FileUploadNavigationMenuItemViewModel(settings, communication, interactivity, licence);
            var dialog = new FileUploadViewModel(new ApplicationFileUploadService(settings, logger, licence), communication, interactivity, localTree, remoteTree);

            // The fake services run only for both runs of the command and the upload; the remote
            // tree keeps its filled state after they stop.
            using (new FakeServices())
            {
                await RunFileUpload(menuItem, interactivity, logger);
                // The fake services start with an empty data folder of their own, so nothing is
                // stored yet.
                Assert.Empty(remoteTree.FileUploadSource.Motors);
                // The local tree fills in the background; SpinUntil polls for up to 10 s until
                // both files are listed.
                Assert.True(SpinWait.SpinUntil(() => localTree.FileUploadSource.Motors.Sum(m => m.Children.Count) == 2, 10000));

                // Selects every file in the local tree, which means both files.
                localTree.SelectedItems.AddRange(localTree.FileUploadSource.Motors.SelectMany(m => m.Children).Cast<ApplicationTreeItemModel>());
                await dialog.UploadSelectedFilesAsync();
                Assert.Empty(interactivity.Errors);

                // The service lists them back when the file list is fetched again.
                await RunFileUpload(menuItem, interactivity, logger);
            }

            // Joins each group's children with commas; each group is expected to hold one file, so
            // the joined text is that file's name alone.
            var remote = remoteTree.FileUploadSource.Motors.ToDictionary(m => m.Name, m => string.Join(",", m.Children));
            Assert.Equal("Pump.MELVAVEL_Application", remote["MELVAVEL_5_0"]);
            Assert.Equal("Fan.MELVAVEL_Application", remote["MELVAVEL_2_3"]);
            // Rules out any extra group.
            Assert.Equal(2, remote.Count);
        }

        /// <summary>Runs the tools-menu command and waits until it opens the upload dialog.</summary>
        private static async Task RunFileUpload(FileUploadNavigationMenuItemViewModel menuItem, FakeInteractivityService interactivity, MemoryLogger logger)
        {
            // The dialog request completes the task; an error dialog faults it, with the logged
            // entries added to the message. TrySet ignores whichever signal comes second.
            var opened = new TaskCompletionSource<bool>();
            EventHandler<Prism.Interactivity.InteractionRequest.InteractionRequestedEventArgs> onRaised = (s, e) => opened.TrySetResult(true);
            Action<string> onError = message => opened.TrySetException(new Exception(message + " " + string.Join(" | ", logger.Entries)));
            menuItem.OpenFileUploadRequest.Raised += onRaised;
            interactivity.ErrorShown += onError;
            try
            {
                menuItem.RunFileUploadCommand.Execute(null);
                // If the 20-second delay wins, Assert.Same fails; otherwise the await below
                // rethrows the error if the task faulted.
                Assert.Same(opened.Task, await Task.WhenAny(opened.Task, Task.Delay(20000)));
                await opened.Task;
            }
            finally
            {
                // Removed so that the next run with the same menu item and service starts with
                // only its own handlers.
                menuItem.OpenFileUploadRequest.Raised -= onRaised;
                interactivity.ErrorShown -= onError;
            }
        }
    }
}
