/*
 * Read-only description of a pane for Telerik docking: its position, header and tag, and whether
 * it can float, be pinned or be closed.
 */
using DorsaTra.Shared.Navigation;
using Telerik.Windows.Controls;

namespace DorsaTra.Shared.MVVM.ViewModels.Interfaces
{
	public interface IDockablePaneViewModel
	{
		DockingState Position { get; }

		/// <summary>
		/// Nullable, so a pane may give no inner dock position.
		/// </summary>
		DockingInnerState? InnerDockPosition { get; }

		string Header { get; }

		bool CanFloat { get; }

		bool IsPinned { get; }

		string SerializationTag { get; }

		bool CanUserClose { get; }

		bool CanUserPin { get; }
	}
}
