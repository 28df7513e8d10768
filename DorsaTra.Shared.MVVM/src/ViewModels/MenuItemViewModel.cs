/*
 * A change-notifying model for one menu entry: its enabled and checked state, its text, and a tree
 * of child entries.
 */
using System.Collections.ObjectModel;

namespace DorsaTra.Shared.MVVM.ViewModels
{
    public class MenuItemViewModel : ViewModelBase
    {
        /// <summary>
        /// Items start enabled, and Checked starts false.
        /// </summary>
        private bool _isEnabled = true;
        public bool IsEnabled
        {
            get => _isEnabled;
            set => SetProperty(ref _isEnabled, value);
        }

        private bool _checked;
        public bool Checked
        {
            get { return _checked; }
            set { SetProperty(ref _checked, value); }
        }

        private string _text;
        public string Text
        {
            get { return _text; }
            set { SetProperty(ref _text, value); }
        }

        private ObservableCollection<MenuItemViewModel> _subItems;
        public ObservableCollection<MenuItemViewModel> SubItems
        {
            // The getter creates an empty collection on first read, so callers never get null.
            // Assigning null brings back a fresh empty collection on the next read, and that lazy
            // creation raises no change notification.
            get { return _subItems ?? (_subItems = new ObservableCollection<MenuItemViewModel>()); }
            set { SetProperty(ref _subItems, value); }
        }
    }
}
