/*
 * A plain WPF user control whose code-behind only loads its XAML, with no view model wiring.
 */
using System.Windows.Controls;

namespace DorsaTra.Modules.MotorProgram.Views
{
    /// <summary>
    /// Interaction logic for MotorTypePromptView.xaml
    /// </summary>
    public partial class MotorTypePromptView : System.Windows.Controls.UserControl
    {
        public MotorTypePromptView()
        {
            InitializeComponent();
		}

    }
}
