/*
 * Holds the label printing options: the printer name, the horizontal and vertical print offsets,
 * and the list of installed printers read through SystemHelper. An empty printer name is replaced
 * with the system default printer. A command lets the user pick a folder with a Windows Forms
 * dialog, and the chosen folder path becomes the LabelPrinter value.
 */
using System.Collections.Generic;
using DorsaTra.Shared.MVVM.Commands;
using DorsaTra.Shared.MVVM.ViewModels;
using DorsaTra.Utilities.Miscellaneous.Helpers;
using Prism.Mvvm;

namespace DorsaTra.ViewModels.SettingViewModelUserControls
{
    public class PrintingViewModel : ViewModelBase
    {
        #region Fields

        private string labelPrinter;

        #endregion Fields

        #region Properties

        public string LabelPrinter
        {
            get
            {
                return this.labelPrinter;
            }

            set
            {
                // A null or empty value, such as an unset saved setting, falls back to the system
                // default printer, so the property holds that name instead of staying empty.
                if (string.IsNullOrEmpty(value))
                {
                   this.SetProperty(ref this.labelPrinter, SystemHelper.GetDefaultPrinter());
                }
                else
                {
                    SetProperty(ref this.labelPrinter, value);
                }
            }
        }

        private int _printLabelHorizontalShift;

        /// <summary>
        /// Offsets are stored as given, negative values included. No range check is made and
        /// IsDirty is not set.
        /// </summary>
        public int PrintLabelHorizontalShift
        {
            get
            {
                return this._printLabelHorizontalShift;
            }

            set
            {
                this.SetProperty(ref this._printLabelHorizontalShift, value);
            }
        }

        private int _printLabelVerticalShift;

        public int PrintLabelVerticalShift
        {
            get
            {
                return this._printLabelVerticalShift;
            }

            set
            {
                this.SetProperty(ref this._printLabelVerticalShift, value);
            }
        }

        public List<string> SystemPrinters
        {
            // The printer list is fetched again on every read.
            get
            {
                return SystemHelper.GetSystemPrinters();
            }
        }

        public Command OpenFolderCommand { get; set; }

        #endregion Properties

        #region Constructor

        public PrintingViewModel()
        {
            this.OpenFolderCommand = new Command(this.OpenFolder);
        }

        #endregion Constructor

        #region Methods

        public void OpenFolder()
        {
            // The using block disposes the dialog. A cancel or a blank path leaves LabelPrinter
            // unchanged.
            using (System.Windows.Forms.FolderBrowserDialog folderBrowser = new System.Windows.Forms.FolderBrowserDialog())
            {
                System.Windows.Forms.DialogResult result = folderBrowser.ShowDialog();

                if (result == System.Windows.Forms.DialogResult.OK && !string.IsNullOrWhiteSpace(folderBrowser.SelectedPath))
                {
                    this.LabelPrinter = folderBrowser.SelectedPath;
                }
            }
        }

        #endregion Methods
    }
}
