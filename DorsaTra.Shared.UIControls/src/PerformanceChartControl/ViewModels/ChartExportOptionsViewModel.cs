/*
 * Holds the choices a user makes before printing or exporting a chart: whether to include the
 * chart image, the date and time and the legend, up to 100 characters of notes, and edit-mode and
 * cancelled flags. Every setter goes through SetProperty from ViewModelBase. The constructor turns
 * image output and date/time on, so a new instance starts with both enabled even though their
 * fields start false. CancelCommand runs CancelCommandExecut, which only sets IsOperationCancled;
 * a caller reads that flag after the options screen closes to learn that the user backed out.
 */
using System.Windows.Input;

using DorsaTra.Common;
using DorsaTra.Shared.MVVM.Commands;
using DorsaTra.Shared.MVVM.ViewModels;
using DorsaTra.Shared.UIControls.PerformanceChartControl.Models;

namespace DorsaTra.Shared.UIControls.PerformanceChartControl.ViewModels
{
    /// <summary>
    /// This class represents the view model implementation of the ChartExportOptionsView control.
    /// </summary>
    public class ChartExportOptionsViewModel : ViewModelBase
	{
		#region Private Member Variable Declarations
		private bool _allowImageOutput = false;
		private string _printingNotes;
        private bool _showDateTime = false;
        private bool _showLegend = false;
        private bool _isEditMode = false;
        private bool _isOperationCancled = false;
		#endregion

		#region Construction
		/// <summary>
		/// Initializes a new instance of the ChartExportOptionsViewModel class.
		/// </summary>
		public ChartExportOptionsViewModel()
        {
            this.AllowImageOutput = true;
            ShowDateTime = true;
            this.CancelCommand = new Command(this.CancelCommandExecut);
        }
        #endregion

        #region Data Properties
        /// <summary>
        /// Gets or sets a value indicating whether an image chart will
        /// be generated in the printout.
        /// </summary>
        public bool AllowImageOutput
		{
			get
			{ 
				return this._allowImageOutput; 
			}
			set               
			{
				this.SetProperty<bool>(ref this._allowImageOutput, value, "AllowImageOutput");
			}
		}

        /// <summary>
        /// Gets or sets the text representing the notes that will print with the chart.
        /// </summary>
        public string PrintingNotes
        {
            get
            {
                return this._printingNotes;
            }

            set
            {
                // Text longer than 100 characters is dropped without notice, and the previous
                // notes stay. Because the check reads Length, the setter expects a non-null
                // string.
                if (value.Length > 100)
                    return;
                this.SetProperty<string>(ref this._printingNotes, value, "PrintingNotes");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to print the date and time.
        /// </summary>
        public bool ShowDateTime
        {
            get
            {
                return this._showDateTime;
            }
            set
            {
                this.SetProperty<bool>(ref this._showDateTime, value, "ShowDateTime");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to print the legend.
        /// </summary>
        public bool ShowLegend
        {
            get
            {
                return this._showLegend;
            }
            set
            {
                this.SetProperty<bool>(ref this._showLegend, value, "ShowLegend");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether in edit mode.
        /// </summary>
        public bool IsEditMode
        {
            get
            {
                return this._isEditMode;
            }
            set
            {
                this.SetProperty<bool>(ref this._isEditMode, value, "IsEditMode");
            }
        }

        /// <summary>
        /// Gets or sets a flag to indicate the user has cancelled from the options screen
        /// </summary>
        public bool IsOperationCancled
        {
            get
            {
                return this._isOperationCancled;
            }
            set
            {
                // Nothing in this class sets the flag back to false, so an instance that is reused
                // keeps an earlier cancel.
                this.SetProperty<bool>(ref this._isOperationCancled, value, "IsOperationCancled");
            }
        }
        #endregion

        #region Commands
        public ICommand CancelCommand { get; set; }
        public void CancelCommandExecut()
        {
            IsOperationCancled = true;
        }
        #endregion
    }

}
