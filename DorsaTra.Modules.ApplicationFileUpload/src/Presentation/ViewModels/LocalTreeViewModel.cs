/*
 * Holds the local files tree. On each FileUploadLocalApplicationFilesEvent it rebuilds
 * FileUploadSource from the motor-keyed dictionary, making one MotorTreeItemModel per key and one
 * ApplicationTreeItemModel child per file. It then logs the file count. SelectedItems is filled by
 * the tree view's selection handler, not by this class.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DorsaTra.Modules.ApplicationFileUpload.Presentation.Models;
using DorsaTra.Shared.ModulesCommunication;
using DorsaTra.Shared.ModulesCommunication.Events;
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using DorsaTra.Shared.ModulesCommunication.Interfaces;
using DorsaTra.Shared.MVVM.ViewModels;
using DorsaTra.Utilities.Logging;
using DorsaTra.Utilities.Logging.Interfaces;
using DorsaTra.Utilities.Miscellaneous;
using DorsaTra.Utilities.Miscellaneous.Interfaces;
using Microsoft.Practices.ServiceLocation;

namespace DorsaTra.Modules.ApplicationFileUpload.Presentation.ViewModels
{
    public class LocalTreeViewModel : ViewModelBase
    {
        private FileUploadTreeSource _fileUploadSource;

        public LocalTreeViewModel(ICommunicationService communicationService)
        {
            FileUploadSource = new FileUploadTreeSource();

            SelectedItems = new List<ApplicationTreeItemModel>();

            communicationService.SubscribeToEvent<FileUploadLocalApplicationFilesEvent, FileUploadRemoteApplicationFilesEventArgs>(
                arg =>
                {
                    ServiceLocator.Current.GetInstance<IMiscellaneous>().AsyncUIOperation((e, x) =>
                    {
                        // Clears the whole tree first, so each event replaces the previous listing
                        // instead of adding to it.
                        FileUploadSource.Motors.Clear();

                        var count = 0;
                        foreach (var motor in arg.Applications)
                        {
                            // The cast expects every value in the list to be an
                            // ApplicationTreeItemModel, which is how LoadLocalFiles builds them;
                            // any other type would throw InvalidCastException.
                            foreach (ApplicationTreeItemModel application in motor.Value)
                            {
                                // Looks up the motor node by name, so the first file of a motor
                                // creates the node and later files append to it. Example: key "M1"
                                // with "C:\apps\a.MELVAVEL_Application" and "b.MELVAVEL_Application" yields
                                // one node M1 with children a.MELVAVEL_Application and
                                // b.MELVAVEL_Application, and count ends at 2.
                                var item = FileUploadSource.Motors.FirstOrDefault(m => m.Name == motor.Key);
                                if (item == null)
                                {
                                    var result = new MotorTreeItemModel(motor.Key);

                                    // The new item keeps only the file-name part of the path and
                                    // copies Customer; the incoming item itself is not placed in
                                    // the tree.
                                    result.Children.Add(new ApplicationTreeItemModel(Path.GetFileName(application.Name))
                                    {
                                        Customer = application.Customer
                                    });

                                    FileUploadSource.Motors.Add(result);
                                }
                                else
                                {
                                    item.Children.Add(new ApplicationTreeItemModel(Path.GetFileName(application.Name))
                                    {
                                        Customer = application.Customer
                                    });
                                }
                                count++;
                            }
                        }

                        // Nothing is logged for an empty listing.
                        if (count > 0)
                        {
                            ServiceLocator.Current.GetInstance<IAppLogger>().Info(
                                LogTypes.Database,
                                "Local Files",
                                $"There are '{count}' local files.");
                        }
                    }).BeginStart();
                });
        }

        public FileUploadTreeSource FileUploadSource
        {
            get { return _fileUploadSource; }
            set { SetProperty(ref _fileUploadSource, value); }
        }

        public string Title { get; set; }

        public List<ApplicationTreeItemModel> SelectedItems { get; set; }
    }
}
