/*
 * Added (missing): the licence activation dialog. It shows the licence number, lets the user copy
 * it, request a key by e-mail and enter the key. When the view model sets CloseTrigger the dialog
 * closes with the result ActivationKeyValid; Cancel closes it with false.
 */
using System.ComponentModel;
using System.Windows;
using MELVAVEL.Shared.Shell.ViewModels;

namespace MELVAVEL.Shared.Shell.Views
{
    public partial class LicenseActivationWindow : Window
    {
        private readonly LicenseActivationViewModelBase _viewModel;

        public LicenseActivationWindow(LicenseActivationViewModelBase viewModel)
        {
            InitializeComponent();
            _viewModel = viewModel;
            DataContext = viewModel;
            viewModel.PropertyChanged += OnViewModelPropertyChanged;
        }

        private void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(LicenseActivationViewModelBase.CloseTrigger) && _viewModel.CloseTrigger)
            {
                DialogResult = _viewModel.ActivationKeyValid;
            }
        }
    }
}
