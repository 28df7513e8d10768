/*
 * Keeps one FileSystemWatcher per filter pattern on a folder and republishes their file events as
 * ApplicationFolderContentChangedEvent, through the ICommunicationService resolved from
 * ServiceLocator. The constructor starts watching at once. Start does nothing while a watcher list
 * exists, so Restart has to Stop first, which unhooks handlers, disables events and clears the
 * list. Created, changed and deleted events share one publisher, while renames use another that
 * also sends the old name.
 */
using SystemThread = System.Threading.Thread;

using SystemIo = System.IO;
using System.Collections.Generic;
using Microsoft.Practices.ServiceLocation;
using DorsaTra.Shared.ModulesCommunication.Events;
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using DorsaTra.Shared.ModulesCommunication.Interfaces;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;

namespace DorsaTra.Modules.MotorProgram.BusinessLogic
{
	public class ApplicationFilesWatcher : IApplicationFilesWatcher
	{
		#region Private Members

		/// <summary>
		/// Null means stopped and non-null means watching, and Start relies on this to avoid
		/// creating duplicate watchers.
		/// </summary>
		private IList<SystemIo.FileSystemWatcher> _applicationFileWatcher;
		#endregion

		#region Constructor

		public ApplicationFilesWatcher(string applicationsFilesPath, string filter)
		{
			Start(applicationsFilesPath, filter);
		}

		#endregion

		#region Public Methods

		public void Start(string directoryPath, string filter)
		{
			if (_applicationFileWatcher != null)
			{
				return;
			}

			// A missing folder is created first, because the FileSystemWatcher constructor rejects
			// a directory that does not exist.
			if (!SystemIo.Directory.Exists(directoryPath))
			{
				SystemIo.Directory.CreateDirectory(directoryPath);
			}

			_applicationFileWatcher = new List<SystemIo.FileSystemWatcher>();

			// A null or empty filter gives a single watcher on every file, using "*.*".
			if (string.IsNullOrEmpty(filter))
			{
				_applicationFileWatcher.Add(new SystemIo.FileSystemWatcher(directoryPath, "*.*"));
			}
			else
			{
				// Patterns are separated by "|", so "*.app||*.bak" gives two watchers and the
				// empty entry is dropped; a filter made only of separators gives no watchers but
				// still counts as started.
				string[] filters = filter.Split(new[] { "|" }, System.StringSplitOptions.RemoveEmptyEntries);
				foreach (var flt in filters)
				{
					_applicationFileWatcher.Add(new SystemIo.FileSystemWatcher(directoryPath, flt));
				}
			}

			foreach (var watcher in _applicationFileWatcher)
			{
				watcher.Changed += _applicationFileWatcher_Changed;
				watcher.Deleted += _applicationFileWatcher_Deleted;
				watcher.Created += _applicationFileWatcher_Created;
				watcher.Renamed += _applicationFileWatcher_Renamed;
				// Events are enabled only after all four handlers are attached.
				watcher.EnableRaisingEvents = true;
			}
		}

		public void Restart(string directoryPath, string filter)
		{
			Stop();
			Start(directoryPath, filter);
		}

		public void Stop()
		{
			if (_applicationFileWatcher == null)
			{
				return;
			}

			foreach (var watcher in _applicationFileWatcher)
			{
				watcher.Changed -= _applicationFileWatcher_Changed;
				watcher.Deleted -= _applicationFileWatcher_Deleted;
				watcher.Created -= _applicationFileWatcher_Created;
				watcher.Renamed -= _applicationFileWatcher_Renamed;
				// Handlers are removed and raising is turned off before the list is dropped, so no
				// further events reach the publishers.
				watcher.EnableRaisingEvents = false;
			}

			_applicationFileWatcher = null;
		}

		#endregion
		#region EventsHandling
		private void _applicationFileWatcher_Renamed(object sender, SystemIo.RenamedEventArgs e)
		{
			OnApplicationFileRenamed(sender, e);
		}

		private void _applicationFileWatcher_Created(object sender, SystemIo.FileSystemEventArgs e)
		{
			OnApplicationFileModifiedOrDeleted(sender, e);
		}

		private void _applicationFileWatcher_Deleted(object sender, SystemIo.FileSystemEventArgs e)
		{
			OnApplicationFileModifiedOrDeleted(sender, e);
		}

		private void _applicationFileWatcher_Changed(object sender, SystemIo.FileSystemEventArgs e)
		{
			OnApplicationFileModifiedOrDeleted(sender, e);
		}
		#endregion EventsHandling

		#region EventPublishers
		private void OnApplicationFileModifiedOrDeleted(object sender, SystemIo.FileSystemEventArgs e)
		{
			// Each created, changed or deleted notification waits 200 ms on the watcher's callback
			// thread before it is published.
			SystemThread.Sleep(200);

			var communicationService = ServiceLocator.Current.GetInstance<ICommunicationService>();

			// Name is the path relative to the watched folder, and Action carries the change type,
			// so subscribers can tell created, changed and deleted apart.
			communicationService.PublishEvent<ApplicationFolderContentChangedEvent, ApplicationFolderContentChangedEventArgs>(
				new ApplicationFolderContentChangedEventArgs
				{
					ApplicationName = e.Name,
					Action = e.ChangeType
				});
		}

		private void OnApplicationFileRenamed(object sender, SystemIo.RenamedEventArgs e)
		{
			var communicationService = ServiceLocator.Current.GetInstance<ICommunicationService>();

			// Renames are published without the pause and also carry the previous name.
			communicationService.PublishEvent<ApplicationFolderContentChangedEvent, ApplicationFolderContentChangedEventArgs>(
				new ApplicationFolderContentChangedEventArgs
				{
					ApplicationName = e.Name,
					ApplicationOldName = e.OldName,
					Action = e.ChangeType
				});
		}
		#endregion
	}
}
