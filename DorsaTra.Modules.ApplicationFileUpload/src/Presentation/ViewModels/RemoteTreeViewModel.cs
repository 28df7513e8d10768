/*
 * Holds the remote files tree. A FileUploadRemoteApplicationFilesEvent replaces the tree wholesale
 * and logs the count, while a FileUploadNewFileUploadEvent adds a single file under its motor.
 * Children here are the raw values from the event, which are file-name strings in the lists that
 * FileUploadNavigationMenuItemViewModel publishes, not ApplicationTreeItemModel objects.
 */
using System.Collections.ObjectModel;
using System.Linq;
using DorsaTra.Modules.ApplicationFileUpload.Presentation.Models;
using DorsaTra.Shared.ModulesCommunication;
using DorsaTra.Shared.ModulesCommunication.Events;
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using DorsaTra.Shared.ModulesCommunication.Interfaces;
using DorsaTra.Shared.MVVM.ViewModels;
using DorsaTra.Utilities.Logging;
using DorsaTra.Utilities.Logging.Interfaces;
using Microsoft.Practices.ServiceLocation;

namespace DorsaTra.Modules.ApplicationFileUpload.Presentation.ViewModels
{
    public class RemoteTreeViewModel : ViewModelBase
    {
        private FileUploadTreeSource _fileUploadSource;
        private ObservableCollection<string> _applicationNames;

        public RemoteTreeViewModel(ICommunicationService commService)
        {
            ApplicationNames = new ObservableCollection<string>();

            FileUploadSource = new FileUploadTreeSource();

            commService.SubscribeToEvent<FileUploadRemoteApplicationFilesEvent, FileUploadRemoteApplicationFilesEventArgs>(
                args =>
                {
                    var count = 0;
                    // Clearing first also drops any files that earlier upload events had added.
                    FileUploadSource.Motors.Clear();
                    foreach (var i in args.Applications)
                    {
                        var item = new ObservableCollection<object>();
                        // Distinct collapses repeated names, so count is the number of unique
                        // files: a motor list of "a", "a", "b" gives two children and adds 2 to
                        // count.
                        foreach (var temp in i.Value.Distinct())
                        {
                            item.Add(temp);
                            count++;
                        }
                        // Each key gets its own node in dictionary order, even a key whose list is
                        // empty.
                        FileUploadSource.Motors.Add(new MotorTreeItemModel(i.Key) { Children = item });
                    }
                    if (count > 0)
                    {
                        ServiceLocator.Current.GetInstance<IAppLogger>().Info(
                            LogTypes.Database,
                            "Remote Files",
                            $"There are '{count}' remote files.");
                    }
                });

            commService.SubscribeToEvent<FileUploadNewFileUploadEvent, FileUploadNewFileUploadEventArgs>(
                args =>
                {
                    // Adds the uploaded file under its motor and creates the node when the motor
                    // is new. For an existing motor, a name that is already present is not added
                    // twice.
                    var item = FileUploadSource.Motors.FirstOrDefault(x => x.Name == args.Motor);
                    if (item == null)
                    {
                        var temp = new MotorTreeItemModel(args.Motor);

                        FileUploadSource.Motors.Add(temp);

                        temp.Children.Add(args.ApplicationFilename);
                    }
                    else
                    {
                        if (!item.Children.Contains(args.ApplicationFilename))
                        {
                            item.Children.Add(args.ApplicationFilename);
                        }
                    }
                });
        }

        public string Title { get; set; }

        public FileUploadTreeSource FileUploadSource
        {
            get { return _fileUploadSource; }
            set { SetProperty(ref _fileUploadSource, value); }
        }

        public ObservableCollection<string> ApplicationNames
        {
            get { return _applicationNames; }
            set { SetProperty(ref _applicationNames, value); }
        }
    }
}
