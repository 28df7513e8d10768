/*
 * Backs the archived-installer picker dialog that Prism opens for an InteractionRequest. Setting
 * Notification copies the raw version strings into Versions and builds a parallel display list
 * prefixed with "Version:  ", so the selected index maps straight back to a raw version. OK marks
 * the notification confirmed and writes that raw version into its Content, or an empty string when
 * nothing is selected. Cancel only clears Confirmed. Both then call FinishInteraction, which Prism
 * supplies, to close the dialog and hand the notification back to the requester.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using DorsaTra.Modules.MiscModules.Presentation.Notifications;
using DorsaTra.Shared.MVVM.Commands;
using DorsaTra.Shared.MVVM.ViewModels;
using Prism.Interactivity.InteractionRequest;

namespace DorsaTra.Modules.MiscModules.Presentation.ViewModels
{
    /// <annotation keyId="2.1.MIS.VAN.DIA"/>
    public class ArchivedInstallersModel : ViewModelBase, IInteractionRequestAware
    {
        /// <summary>
        /// The OpenArchiveNotification.
        /// </summary>
        private OpenArchiveNotification _notification;

        public ArchivedInstallersModel()
        {
            OkButtonCommand = new Command(AcceptInteraction);
            CancelButtonCommand = new Command(CancelInteraction);
        }

        /// <summary>
        /// Display strings kept in the same order as Versions. The Notification setter builds a new
        /// list each time and then announces it with one OnPropertyChanged, rather than changing
        /// items one by one.
        /// </summary>
        public IList<string> InstallerVersions { get; set; }

        /// <summary>Gets the installer versions.</summary>
        /// <value>The installer versions.</value>
        private IList<string> Versions { get; set; }

        public ICommand OkButtonCommand { get; private set; }

        public ICommand CancelButtonCommand { get; private set; }

        /// <summary>
        /// Gets or sets the notification.
        /// </summary>
        /// <value>
        /// The notification.
        /// </value>
        public INotification Notification
        {
            get { return _notification; }
            set
            {
                _notification = value as OpenArchiveNotification;
                OnPropertyChanged(() => Notification);
                Versions = _notification.InstallerVersions;
                InstallerVersions = new List<string>();
                foreach (var version in _notification.InstallerVersions)
                {
                    InstallerVersions.Add("Version:  " + version);
                }
                OnPropertyChanged(() => InstallerVersions);
            }
        }

        /// <summary>
        /// Accepts the interaction.
        /// </summary>
        public void AcceptInteraction()
        {
            if (_notification != null)
            {
                _notification.Confirmed = true;

                // Check if the installer is selected
                if (SelectedInstaller != -1)
                {
                    _notification.Content = Versions[SelectedInstaller];
                }
                else
                {
                    // Confirmed stays true here with empty Content; the requester treats an empty
                    // string as no choice.
                    _notification.Content = string.Empty;
                }
            }

            FinishInteraction();
        }

        /// <summary>
        /// Cancels the interaction.
        /// </summary>
        public void CancelInteraction()
        {
            if (_notification != null)
            {
                _notification.Confirmed = false;
            }

            FinishInteraction();
        }

        /// <summary>
        /// Index into both version lists; -1 stands for no selection.
        /// </summary>
        public int SelectedInstaller { get; set; }

        /// <summary>Finishes interaction request</summary>
        public Action FinishInteraction { get; set; }
    }
}
