/*
 * Holds the resource key that the pane view bases look up for their default style.
 */
namespace DorsaTra.Shared.MVVM
{
	class Constants
	{
		/// <summary>
		/// Both pane view bases pass this key to SetResourceReference, so the style is looked up in
		/// the resources by this name.
		/// </summary>
		public const string PANE_DEFAULT_STAYLE = "RadPaneStyle";
    }
}
