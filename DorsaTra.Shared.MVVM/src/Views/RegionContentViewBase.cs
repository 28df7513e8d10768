/*
 * An intermediate view base for region content that only forwards the UserControl view base
 * constructors.
 */
using DorsaTra.Shared.MVVM.ViewModels.Interfaces;

namespace DorsaTra.Shared.MVVM.Views
{
	public abstract class RegionContentViewBase : UserControlViewBase
	{	
		public RegionContentViewBase()
			: base()
		{
		}

		public RegionContentViewBase(IViewModel viewModel)
			: base(viewModel)
		{
		}
	}
}
