/*
 * Plain status bar UserControl with no view model of its own in code; it only loads its XAML.
 */
using System.Windows.Controls;

namespace DorsaTra.Views
{
    /// <summary>
    /// Interaction logic for StatusBarView.xaml
    /// </summary>
    public partial class StatusBarView : UserControl
    {
        #region Constructors
        public StatusBarView()
        {
            InitializeComponent();
        }
        #endregion
    }
}
