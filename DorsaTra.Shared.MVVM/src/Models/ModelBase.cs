/*
 * An empty base class that marks model types through the IModel interface.
 */
using DorsaTra.Shared.MVVM.Models.Interfaces;

namespace DorsaTra.Shared.MVVM.Models
{
	public class ModelBase : IModel
	{
	}
}
