/*
 * Code-behind for a fixed-content user control; it only loads its XAML layout.
 */
using DorsaTra.Shared.MVVM.Views;

namespace DorsaTra.Modules.MotorProgram.Views
{
    /// <summary>
    /// Lógica de interacción para MotorRecoveryRequestView.xaml
    /// </summary>
    public partial class MotorRecoveryRequestView : UserControlViewBase
    {
	    public MotorRecoveryRequestView()
        {
            InitializeComponent();
		}
    }
}
