/*
 * Code-behind for an info panel that only loads its XAML content when it is constructed.
 */
using System.Windows.Controls;
using System.Windows;

namespace DorsaTra.Modules.AirflowCharacterization.Presentation.Views
{
    public partial class AirflowInfoControl : UserControl
    {
        public AirflowInfoControl()
        {
            InitializeComponent();
        }
    }
}
