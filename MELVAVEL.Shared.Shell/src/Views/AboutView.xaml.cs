/*
 * Added (missing): the about box content shown by the shell's about request; its view model is
 * AboutViewModelBase.
 */
using System.Windows.Controls;

namespace MELVAVEL.Shared.Shell.Views
{
    public partial class AboutView : UserControl
    {
        public AboutView()
        {
            InitializeComponent();
        }
    }
}
