/*
 * Contract for objects that expose a settable IsDirty flag and a way to reset their
 * change-tracking state.
 */
namespace DorsaTra.Shared.MVVM.ViewModels.Interfaces
{
	public interface IChangedTracking
	{
		bool IsDirty { get; set; }

		void ResetChangedTrackingState();
	}
}
