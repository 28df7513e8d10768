/*
 * An abstract base deriving from UserControlViewBase that adds no members of its own.
 */
using DorsaTra.Shared.MVVM.Views;
using Telerik.Windows.Controls;

namespace DorsaTra.Modules.MotorProgram.Views
{
	public abstract class NewButtonBaseView : UserControlViewBase
	{
		public NewButtonBaseView()
		{
		}
	}
}
