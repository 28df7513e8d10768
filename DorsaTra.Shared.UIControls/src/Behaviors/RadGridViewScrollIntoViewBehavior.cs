/*
 * Attached to a RadGridView, keeps the newest row visible. After each Add to the grid's items it
 * scrolls to the last added item, and after the grid finishes loading data it scrolls to its last
 * row. Both handlers force a layout pass before scrolling, so the target row is measured first.
 */
using System;
using System.Collections.Specialized;
using System.Windows.Interactivity;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Data;

namespace DorsaTra.Shared.UIControls.Behaviors
{
    /// <summary>Radgrid behavior attach to scroll to the last endpoints.</summary>
    public class RadGridViewScrollIntoViewBehavior : Behavior<RadGridView>
    {
        /// <summary>Gets the grid.</summary>
        private RadGridView Grid => AssociatedObject;

        /// <summary>
        ///     IBehavior override. Called when behavior activited.
        /// </summary>
        protected override void OnAttached()
        {
            base.OnAttached();
            Grid.Items.CollectionChanged += Items_CollectionChanged;
            Grid.DataLoaded += Grid_DataLoaded;
        }

        /// <summary>Grid_DataLoadeds the given object type.</summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void Grid_DataLoaded(object sender, EventArgs e)
        {
            // An absent or empty item list leaves the scroll position unchanged.
            if (Grid.Items == null || Grid.Items.Count < 1)
            {
                return;
            }

            // Targets the last item at index Count - 1; with 5 rows that is index 4.
            object firstItem = Grid.Items[Grid.Items.Count - 1];
            // Forces a layout pass so the row exists in the current layout before ScrollIntoView
            // runs.
            Grid.UpdateLayout();
            Grid.ScrollIntoView(firstItem);
        }

        /// <summary>
        ///     IBehavior override. Called when behavior deactivated (removed).
        /// </summary>
        protected override void OnDetaching()
        {
            base.OnDetaching();
            Grid.Items.CollectionChanged -= Items_CollectionChanged;
            Grid.DataLoaded -= Grid_DataLoaded;
        }

        /// <summary>Items_s the collection changed.</summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="NotifyCollectionChangedEventArgs" /> instance containing the event data.</param>
        private void Items_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Removes, moves, replaces and resets leave the scroll position alone.
            if (e.Action != NotifyCollectionChangedAction.Add)
            {
                return;
            }

            // When one Add brings several items, the last of them is targeted; for three new items
            // that is index 2.
            object firstItem = e.NewItems[e.NewItems.Count - 1];
            Grid.UpdateLayout();
            Grid.ScrollIntoView(firstItem);
        }
    }
}
