/*
 * Marker contract for model types (ModelBase implements it).
 */
namespace DorsaTra.Shared.MVVM.Models.Interfaces
{
	public interface IModel
	{
	}
}
