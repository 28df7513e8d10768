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
		Content = 6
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
