/*
 * Keeps the chosen interface as a CommInterfaceEnum value and shows it to the list as its
 * description string, converting both ways through EnumUtils. The constructor fills the list once
 * from all enum descriptions. Setting the interface or the silence flag writes the setting
 * property, raises change notification and marks the page dirty.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MELVAVEL.Shared.ApplicationSettings.Base.Enums;
using DorsaTra.Common.Helpers;
using DorsaTra.Shared.MVVM.ViewModels;

namespace MELVAVEL.Shared.ApplicationSettings.Base.Presentation.ViewModels
{
    public class CommInterfaceViewModel : ViewModelBase
    {
        /// <summary>
        /// Holds the real choice. Setting it directly raises no change notification for
        /// SelectedCommInterface.
        /// </summary>
        public CommInterfaceEnum SelectedCommInterfaceType { get; set; }
        public bool SilenceSerialBoxOldFirmwareNotificationSetting { get; set; }

        public CommInterfaceViewModel()
        {
            CommInterfaces = EnumUtils<CommInterfaceEnum>.GetAllEnumDescriptionList();
            // Starts unmodified, so only later user changes mark it dirty.
            IsDirty = false;
        }

        private string _commInterface;

        public string SelectedCommInterface
        {
            get
            {
                // Read from the enum value, never from _commInterface.
                return EnumUtils<CommInterfaceEnum>.GetDescription(SelectedCommInterfaceType);
            }
            set
            {
                SelectedCommInterfaceType = EnumUtils<CommInterfaceEnum>.FromDescription(value);
                SetProperty(ref _commInterface, value);
                // Runs on every set, even when the same item is chosen again.
                IsDirty = true;
            }
        }

        private List<string> _commInterfaces;

        public List<string> CommInterfaces
        {
            get { return _commInterfaces; }
            set { SetProperty(ref _commInterfaces, value); }
        }

        private bool _silenceSerialBoxOldFirmwareNotification;
        public bool SilenceSerialBoxOldFirmwareNotification
        {
            get
            {
                // Reads the setting property. The setter writes the same value to the backing
                // field.
                return SilenceSerialBoxOldFirmwareNotificationSetting;
            }
            set
            {
                SilenceSerialBoxOldFirmwareNotificationSetting = value;
                SetProperty(ref _silenceSerialBoxOldFirmwareNotification, value);
                IsDirty = true;
            }
        }

        public string SerialBoxImagePath
        {
            get
            {
                // Resolves against the application's base directory, so the picture must sit in an
                // Images folder there.
                return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Images\serialBox.png");
            }
        }

        public string AldazaImagePath
        {
            get
            {
                return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Images\aldaza.png");
            }
        }

        public string FeigImagePath
        {
            get
            {
                return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Images\FEIG-PR101&CPR30+.png");
            }
        }

        public string CPR30PlusImagePath
        {
            get
            {
                return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Images\CPR30plus.png");
            }
        }
    }
}
