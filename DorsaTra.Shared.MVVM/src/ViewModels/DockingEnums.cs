/*
 * Defines the docking positions a pane view model can ask for, and the inner positions inside a
 * dock area.
 */
namespace DorsaTra.Shared.MVVM.ViewModels
{
	/// <summary>
	/// Docking State
	/// </summary>
	public enum DockingState
	{
		/// <summary>
		/// The explicit values keep each member's number fixed even if the members are reordered.
		/// </summary>
		Left = 0,
		Bottom = 1,
		Right = 2,
		Top = 3,
		FloatingDockable = 4,
		FloatingOnly = 5,
		Content = 6,
		// Names the panes and the shell's docking factory use for the states above, and the
		// states the factory handles apart (hidden, unspecified and read-only floating panes).
		RightDocked = Right,
		DockedBottom = Bottom,
		Dockable = FloatingDockable,
		Hidden = 7,
		Unspecified = 8,
		FloatingReadonly = 9
	}
    /// <summary>
    /// Docking Orientation
    /// </summary>
    public enum DockingInnerState
    {
        Top = 0,
        Bottom = 1,
        Center = 2,
        Left = 3,
        Right = 4
    }
}
