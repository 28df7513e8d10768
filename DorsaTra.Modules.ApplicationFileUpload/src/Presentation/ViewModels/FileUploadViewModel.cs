/*
 * Added (missing; FileUploadView resolves it): the Dealer Toolbox upload dialog. It shows the
 * local tree and the remote tree (the one instance of each that the module makes, so both already
 * hold the lists the menu command published) and uploads the local files selected in the local
 * tree through ApplicationFileUploadService. Each file the service accepts is announced with
 * FileUploadNewFileUploadEvent under its motor, which adds it to the remote tree. The progress bar
 * follows UploadProgress; files that fail are named in one error dialog at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using DorsaTra.Modules.ApplicationFileUpload.BusinessLogic;
using DorsaTra.Modules.ApplicationFileUpload.Presentation.Models;
using DorsaTra.Shared.Interactivity.Interfaces;
using DorsaTra.Shared.ModulesCommunication.Events;
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using DorsaTra.Shared.ModulesCommunication.Interfaces;
using DorsaTra.Shared.MVVM.Commands;
using DorsaTra.Shared.MVVM.ViewModels;
using DorsaTra.Utilities.Logging;
using DorsaTra.Utilities.Logging.Interfaces;
using DorsaTra.Utilities.Miscellaneous.Interfaces;
using Microsoft.Practices.ServiceLocation;
using Prism.Interactivity.InteractionRequest;

namespace DorsaTra.Modules.ApplicationFileUpload.Presentation.ViewModels
{
    /// <summary>
    /// Implements IInteractionRequestAware so the dialog host can set Notification and
    /// FinishInteraction; CloseCommand ends the dialog by invoking FinishInteraction.
    /// </summary>
    public class FileUploadViewModel : ViewModelBase, IInteractionRequestAware
    {
        private readonly ApplicationFileUploadService _uploadService;
        private readonly ICommunicationService _communicationService;
        private readonly IInteractivityService _interactivityService;
        private bool _isUploading;
        private int _uploadProgress;

        public FileUploadViewModel(
            ApplicationFileUploadService uploadService,
            ICommunicationService communicationService,
            IInteractivityService interactivityService,
            LocalTreeViewModel localTree,
            RemoteTreeViewModel remoteTree)
        {
            _uploadService = uploadService;
            _communicationService = communicationService;
            _interactivityService = interactivityService;
            LocalTree = localTree;
            RemoteTree = remoteTree;

            // Both commands can run only while no upload is in progress; the IsUploading setter
            // re-queries them whenever that flag changes.
            UploadCommand = new Command(OnUploadCommand, () => !IsUploading);
            // If the host has not set FinishInteraction, closing does nothing.
            CloseCommand = new Command(() => FinishInteraction?.Invoke(), () => !IsUploading);
        }

        public LocalTreeViewModel LocalTree { get; }

        public RemoteTreeViewModel RemoteTree { get; }

        public ICommand UploadCommand { get; }

        public ICommand CloseCommand { get; }

        public bool IsUploading
        {
            get { return _isUploading; }
            set
            {
                // The value is stored before CanExecuteChanged is raised, so the commands read the
                // new state when they are re-queried.
                SetProperty(ref _isUploading, value);
                ((Command)UploadCommand).RaiseCanExecuteChanged();
                ((Command)CloseCommand).RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Ranges from 0 to 100, the percentage of selected files processed so far, counting both
        /// uploaded and failed files.
        /// </summary>
        public int UploadProgress
        {
            get { return _uploadProgress; }
            set { SetProperty(ref _uploadProgress, value); }
        }

        public INotification Notification { get; set; }

        public Action FinishInteraction { get; set; }

        /// <summary>
        /// Command runs a void action, so the awaited task is wrapped here; callers that need to
        /// wait can call UploadSelectedFilesAsync directly.
        /// </summary>
        private async void OnUploadCommand()
        {
            await UploadSelectedFilesAsync();
        }

        /// <summary>
        /// Uploads the selected local files one after the other on a background task.
        /// </summary>
        public async Task UploadSelectedFilesAsync()
        {
            // The selection is copied first, so changes to the tree selection during the upload do
            // not affect the loop.
            var applications = LocalTree.SelectedItems.ToList();
            // With nothing selected it returns before touching IsUploading or UploadProgress, and
            // no dialog appears.
            if (!applications.Any())
            {
                return;
            }

            IsUploading = true;
            UploadProgress = 0;

            // Filled by the background task and read only after the await, once every file has
            // been processed.
            var failed = new List<string>();
            // The service calls run one file at a time on a thread-pool thread, which keeps the
            // dialog responsive.
            await Task.Run(() =>
            {
                var uploaded = 0;
                foreach (var application in applications)
                {
                    // Finds the motor node whose Children holds this item; if none does, the
                    // event's Motor is null.
                    var motor = LocalTree.FileUploadSource.Motors.FirstOrDefault(m => m.Children.Contains(application))?.Name;
                    try
                    {
                        // A false result counts as a failure, but unlike an exception it is not
                        // logged.
                        if (_uploadService.UploadApplicationFile(application.Name))
                        {
                            // The event goes through IMiscellaneous.AsyncUIOperation instead of
                            // being published from the pool thread; motor and application are
                            // per-iteration variables, so each closure publishes its own file.
                            ServiceLocator.Current.GetInstance<IMiscellaneous>().AsyncUIOperation((s, e) =>
                            {
                                _communicationService.PublishEvent<FileUploadNewFileUploadEvent, FileUploadNewFileUploadEventArgs>(
                                    new FileUploadNewFileUploadEventArgs
                                    {
                                        Motor = motor,
                                        ApplicationFilename = application.Name
                                    });
                            }).Start();
                        }
                        else
                        {
                            failed.Add(application.Name);
                        }
                    }
                    catch (Exception ex)
                    {
                        // An exception is logged and the file counted as failed; the loop goes on
                        // to the next file.
                        ServiceLocator.Current.GetInstance<IAppLogger>().Error(
                            LogTypes.Database,
                            "File Upload",
                            $"An exception occured while uploading '{application.Name}'. Ex:{ex.Message}");
                        failed.Add(application.Name);
                    }

                    // Integer arithmetic: with 3 files, progress steps through 1*100/3 = 33, 66,
                    // then 3*100/3 = 100.
                    UploadProgress = ++uploaded * 100 / applications.Count;
                }
            });

            // Runs after the background work ends, enabling the commands again before any error
            // dialog appears.
            IsUploading = false;

            // Every failed name is listed on its own line in one dialog.
            if (failed.Any())
            {
                _interactivityService.ErrorDialog(
                    "The following files could not be uploaded to the Dealer Toolbox:" + Environment.NewLine + string.Join(Environment.NewLine, failed),
                    "Error Uploading Files");
            }
        }
    }
}
