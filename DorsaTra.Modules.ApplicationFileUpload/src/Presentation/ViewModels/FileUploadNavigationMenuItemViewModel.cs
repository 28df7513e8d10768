/*
 * Drives the tools-menu File Upload button. Its command starts two background tasks: one loads the
 * local application list and the other loads the remote list. Each task groups its files by motor
 * type into a dictionary of lists and publishes it as an event, which LocalTreeViewModel and
 * RemoteTreeViewModel turn into trees. Only the remote path opens the upload dialog, after its
 * list has been published; any failure there shows an error dialog instead. IsChecked follows
 * ToolsNavigationStateEvent and is cleared whenever the remote load fails or the dialog closes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Web.Services.Protocols;
using System.Windows.Input;
using DorsaTra.Common;
using DorsaTra.Common.Helpers;
using DorsaTra.Modules.ApplicationFileUpload.BusinessLogic;
using DorsaTra.Modules.ApplicationFileUpload.Presentation.Models;
using DorsaTra.Shared.ApplicationSettings;
using DorsaTra.Shared.Interactivity.Interfaces;
using DorsaTra.Shared.Licensing.Interfaces;
using DorsaTra.Shared.ModulesCommunication;
using DorsaTra.Shared.ModulesCommunication.Events;
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using DorsaTra.Shared.ModulesCommunication.Interfaces;
using DorsaTra.Shared.MVVM.Commands;
using DorsaTra.Shared.MVVM.ViewModels;
using DorsaTra.Shared.Navigation;
using DorsaTra.Shared.Navigation.Interfaces;
using DorsaTra.Shared.WebServicesProxy;
using DorsaTra.Utilities.Logging;
using DorsaTra.Utilities.Logging.Interfaces;
using DorsaTra.Utilities.Miscellaneous;
using DorsaTra.Utilities.Miscellaneous.Interfaces;
using Microsoft.Practices.ServiceLocation;
using Prism.Interactivity.InteractionRequest;

namespace DorsaTra.Modules.ApplicationFileUpload.Presentation.ViewModels
{
    public class FileUploadNavigationMenuItemViewModel : ViewModelBase, IOrder
    {
        private readonly IApplicationSettingsService _settingsService;
        private readonly IInteractivityService _interactivityService;
        private readonly ILicenseProvider _licenseProvider;
        private readonly ICommunicationService _communicationService;

        /// <summary>
        /// Backs IsChecked, the toggled state of the menu button.
        /// </summary>
        private bool _isChecked;

        public FileUploadNavigationMenuItemViewModel(
            IApplicationSettingsService settingsService, 
            ICommunicationService communicationService, 
            IInteractivityService interactivityService, 
            ILicenseProvider licenseProvider)
        {
            _settingsService = settingsService;
            _communicationService = communicationService;
            _interactivityService = interactivityService;
            _licenseProvider = licenseProvider;

            RunFileUploadCommand = new Command(OnRunFileUploadCommand);

            communicationService.SubscribeToEvent<ToolsNavigationStateEvent, ToolsNavigationStateEventArgs>(
                arg =>
                {
                    // Checked only while the FileUpload tools menu is reported active; any other
                    // menu, or an inactive state, unchecks it.
                    IsChecked = arg.ToolsMenu == ToolsMenu.FileUpload && arg.IsActive;
                });

            OpenFileUploadRequest = new InteractionRequest<Confirmation>();
        }

        /// <summary>
        /// Raised only by DisplayFileUploadDialog, with an OpenFileUploadNotification.
        /// </summary>
        public InteractionRequest<Confirmation> OpenFileUploadRequest { get; }

        public bool IsChecked
        {
            get { return _isChecked; }
            set { SetProperty(ref _isChecked, value); }
        }

        public ICommand RunFileUploadCommand { get; }

        /// <summary>
        /// Position of this button among the tools buttons, taken from ButtonsOrder.
        /// </summary>
        public float OrderIndex => ButtonsOrder.Tools.FileUpload;

        /// <summary>
        /// Starts both loads and returns at once. Each runs on its own task, so neither waits for
        /// the other, and the local tree may fill before or after the remote one.
        /// </summary>
        private void OnRunFileUploadCommand()
        {
            LoadLocalFiles();

            LoadRemoteFiles();
        }

        private void LoadLocalFiles()
        {
            Task.Run(() =>
            {
                // Each tuple gives the file name in Item1, the motor group in Item2 and the
                // customer in Item3, as used below.
                var temp = Utilities.GetLocalApplications(_settingsService.FileUploadFileUpload.DistributorApplicationFilePath);
                var applications = new Dictionary<string, List<object>>();

                // Groups the files by motor: two files with Item2 "M1" and one with "M2" give a
                // dictionary with lists of two and one ApplicationTreeItemModel.
                foreach (var application in temp)
                {
                    if (!applications.ContainsKey(application.Item2))
                    {
                        applications[application.Item2] = new List<object>();
                    }

                    applications[application.Item2].Add(new ApplicationTreeItemModel(application.Item1)
                    {
                        Customer = application.Item3
                    });
                }

                // LocalTreeViewModel subscribes to this event with the same args type and reads
                // the lists as ApplicationTreeItemModel items.
                _communicationService.PublishEvent<FileUploadLocalApplicationFilesEvent, FileUploadRemoteApplicationFilesEventArgs>(
                        new FileUploadRemoteApplicationFilesEventArgs
                        {
                            Applications = applications
                        });
            });
        }

        /// <summary>
        /// Fetches the remote list from the dealer web service, groups it by product type,
        /// publishes it and then opens the upload dialog. On a null result or an exception it hides
        /// the wait notification, shows an error and unchecks the button instead.
        /// </summary>
        private void LoadRemoteFiles()
        {
            Task.Run(() =>
            {
                // Holds the id that ShowNotification returns, so the later paths can hide that
                // same notification.
                var popupID = 0;
                ServiceLocator.Current.GetInstance<IMiscellaneous>().AsyncUIOperation((sender, args) =>
                {
                    popupID = _interactivityService.ShowNotification("Please wait while retrieving the remote files list...");
                }).Start();

                try
                {
                    // The customer ID is upper-cased once, so the key and the request both use the
                    // same case.
                    var cid =
                        _licenseProvider.CustomerID.ToUpperInvariant();
                    var key = Encryption.ComputeHash("Toolbox" + cid, "MD5",
                        Encoding.UTF8.GetBytes(cid));
                    // The validation key depends only on constant inputs, so it is the same for
                    // every customer.
                    var validateKey =
                        Encryption.ComputeHash("Toolbox", "SHA1", Encoding.UTF8.GetBytes("<VALIDATION_SALT>"));

                    var op = new FileOperations();
                    var result = op.GetFilesByOEMCode("Toolbox", key, validateKey, cid);

                    // A null result counts as a failure, and the dialog is not opened.
                    if (result == null)
                    {
                        _interactivityService.HideNotification(popupID);

                        _interactivityService.ErrorDialog(
                            "There was problem retrieving the remote files list from the Dealer Toolbox.  If this problem persist, please contact your Contoso representative for support.",
                            "Error Retrieving Files List");

                        IsChecked = false;

                        return;
                    }

                    var applications = new Dictionary<string, List<object>>();
                    foreach (var pm in result)
                    {
                        // The MPTID is cast to ProductTypes, and that member's description becomes
                        // the motor group name shown in the remote tree.
                        var temp = EnumUtils<ProductTypes>.GetDescription((ProductTypes)pm.MPTID).ToString();

                        if (!applications.ContainsKey(temp))
                        {
                            applications[temp] = new List<object>();
                        }
                        // Appends the extension to the bare name: FileName "abc" becomes
                        // "abc.MELVAVEL_Application".
                        applications[temp].Add(pm.FileName + ".MELVAVEL_Application");
                    }

                    // This step is reached only when the list was retrieved and grouped without
                    // error.
                    ServiceLocator.Current.GetInstance<IMiscellaneous>().AsyncUIOperation((sender, args) =>
                    {
                        _communicationService.PublishEvent<FileUploadRemoteApplicationFilesEvent, FileUploadRemoteApplicationFilesEventArgs>(
                            new FileUploadRemoteApplicationFilesEventArgs
                            {
                                Applications = applications
                            });

                        System.Threading.Thread.Sleep(100);

                        DisplayFileUploadDialog(popupID);
                    }).BeginStart();
                }
                catch (SoapException se)
                {
                    ServiceLocator.Current.GetInstance<IAppLogger>().Error(
                        LogTypes.Database,
                        "File Upload",
                        $"A SOAP exception occured while retrieving the names of remote app files. Ex:{se.Message}");

                    _interactivityService.HideNotification(popupID);

                    _interactivityService.ErrorDialog(
                        "An exception was encountered while retrieving the remote files list from the Dealer Toolbox.  If this problem persist, please contact your Contoso representative for support.",
                        "Error Retriving Files List");

                    IsChecked = false;
                }
                catch (Exception e)
                {
                    ServiceLocator.Current.GetInstance<IAppLogger>().Error(
                        LogTypes.Database,
                        "File Upload",
                        $"An exception occured while retrieving the names of remote app files. Ex:{e.Message}");

                    _interactivityService.HideNotification(popupID);

                    _interactivityService.ErrorDialog(
                        "An exception was encountered while retrieving the remote files list from the Dealer Toolbox.  If this problem persist, please contact your Contoso representative for support.",
                        "Error Retriving Files List");

                    IsChecked = false;
                }
            });
        }

        /// <summary>
        /// Hides the wait notification and raises OpenFileUploadRequest; the callback unchecks the
        /// menu button once the dialog is closed.
        /// </summary>
        private void DisplayFileUploadDialog(int popupID)
        {
            ServiceLocator.Current.GetInstance<IMiscellaneous>().AsyncUIOperation((s, args) =>
            {
                _interactivityService.HideNotification(popupID);

                OpenFileUploadRequest.Raise(new OpenFileUploadNotification
                {
                    Title = "Dealer Toolbox Upload"
                }, Notification =>
                {
                    IsChecked = false;
                });
            }).Start();
        }
    }
}
