/*
 * Holds the appearance options shown on a settings page, each a bool that raises change
 * notification, plus the selected motor types. Most options share one IsDirty flag, which is
 * raised on a real change and stays raised until SetDefaults clears it, even if the value is
 * changed back. The deleted and archived program options each keep their own dirty flag,
 * recomputed on every assignment, so they can be told apart from the general flag. SetDefaults
 * clears the flags only and leaves option values untouched.
 */
using System.Collections.ObjectModel;
using DorsaTra.Shared.MVVM.ViewModels;


namespace DorsaTra.ViewModels.SettingViewModelUserControls
{
    public class AppearanceViewModel : ViewModelBase
    {        
        #region Private Members
        
        private bool _showMotorImageInApplicationsTreeTab;
        private bool _showMotorImageInApplicationsEditForm;


        private bool _showProgramDetailsOnProgramsTreeMouseHover;
        /// <summary>
        /// Every option here except the deleted and archived ones feeds the shared IsDirty flag.
        /// </summary>
        private bool _showProgramStatusInProgramTree;        private bool _showDeletedProgramsInProgramsTree;        private bool _showArchivedProgramsInProgramsTree;        private bool _showOnScreenHelpMessage;

        private ObservableCollection<string> _selectedSupportedMotorTypes;

        public ObservableCollection<string> SelectedSupportedMotorTypes
        {
            get { return _selectedSupportedMotorTypes; }
            set
            {
                // Compared by reference: replacing the collection notifies, while adding or
                // removing items goes through the collection's own events. Changes here never
                // touch IsDirty.
                if (_selectedSupportedMotorTypes != value)
                {
                    _selectedSupportedMotorTypes = value;
                    OnPropertyChanged(() => SelectedSupportedMotorTypes);
                }
            }
        }

        #endregion

        #region Public Properties

        public bool IsDirty { get; set; }
        public bool ShowDeletedProgramsInProgramsTreeIsDirty { get; set; }
        public bool ShowArchivedProgramsInProgramsTreeIsDirty { get; set; }
        public bool ShowMotorImageInApplicationsTreeTab
        {
            get { return _showMotorImageInApplicationsTreeTab; }
            set
            {
                // Checked before SetProperty so the comparison still sees the old value; assigning
                // the same value leaves IsDirty as it was.
                if (_showMotorImageInApplicationsTreeTab != value)
                {
                    IsDirty = true;
                }
                SetProperty(ref _showMotorImageInApplicationsTreeTab, value);
            }
        }
        public bool ShowMotorImageInApplicationsEditForm
        {
            get { return _showMotorImageInApplicationsEditForm; }
            set
            {
                if (_showMotorImageInApplicationsEditForm != value)
                {
                    IsDirty = true;
                }
                SetProperty(ref _showMotorImageInApplicationsEditForm, value);
            }
        }

        public bool ShowProgramDetailsOnProgramsTreeMouseHover
        {
            get { return _showProgramDetailsOnProgramsTreeMouseHover; }
            set
            {
                if (_showProgramDetailsOnProgramsTreeMouseHover != value)
                {
                    IsDirty = true;
                }
                SetProperty(ref _showProgramDetailsOnProgramsTreeMouseHover, value);
            }
        }

        public bool ShowProgramStatusInProgramTree
        {
            get { return _showProgramStatusInProgramTree; }
            set
            {
                if (_showProgramStatusInProgramTree != value)
                {
                    IsDirty = true;
                }
                SetProperty(ref _showProgramStatusInProgramTree, value);
            }
        }        public bool ShowDeletedProgramsInProgramsTree
        {
            get { return _showDeletedProgramsInProgramsTree; }
            set
            {
                // Recomputed on every assignment: going from false to true sets the flag, but a
                // following assignment of true clears it again, so only the latest assignment
                // counts.
                ShowDeletedProgramsInProgramsTreeIsDirty = !(_showDeletedProgramsInProgramsTree == value);
                SetProperty(ref _showDeletedProgramsInProgramsTree, value);
            }
        }        public bool ShowArchivedProgramsInProgramsTree
        {
            get { return _showArchivedProgramsInProgramsTree; }
            set
            {
                // Follows the same rule as the deleted option, tracked separately so callers can
                // tell which of the two changed.
                ShowArchivedProgramsInProgramsTreeIsDirty = !(_showArchivedProgramsInProgramsTree == value);
                SetProperty(ref _showArchivedProgramsInProgramsTree, value);
            }
        }        public bool ShowOnScreenHelpMessage
        {
            get { return _showOnScreenHelpMessage; }
            set
            {
                if (_showOnScreenHelpMessage != value)
                {
                    IsDirty = true;
                }
                SetProperty(ref _showOnScreenHelpMessage, value);
            }
        }
        #endregion

        #region CTOR

        public AppearanceViewModel()
        {
            // A new instance starts with all three dirty flags cleared and every option false.
            SetDefaults();
        }

        #endregion

        public void SetDefaults()
        {
            IsDirty = false;
            ShowDeletedProgramsInProgramsTreeIsDirty = false;
            ShowArchivedProgramsInProgramsTreeIsDirty = false;
        }

    }
}
