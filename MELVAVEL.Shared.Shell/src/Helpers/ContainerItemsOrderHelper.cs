/*
 * Inserts views into WPF containers in a stable order and keeps an accordion-like row layout in
 * grids. Each overload looks for an IOrder data context on the new element and inserts the element
 * before the first child whose order index is equal or higher; otherwise it appends the element.
 * The Grid overload also gives each element an Auto row and renumbers the rows after the insertion
 * point. It also installs a ContainerMaintaining callback on the view model, which the shared
 * PropertyChanged handler runs whenever IsExpanded changes.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DorsaTra.Shared.MVVM.ViewModels;
using DorsaTra.Shared.MVVM.ViewModels.Interfaces;
using DorsaTra.Shared.Navigation.Interfaces;
using DorsaTra.Shared.UIControls.Helpers;
using Telerik.Windows.Controls;

namespace MELVAVEL.Shared.Shell.Helpers
{
    public class ContainerItemsOrderHelper
    {
        public static void AddElementToContainer(FrameworkElement element, ItemsControl container)
        {
            if (container == null)
            {
                return;
            }

            // A dockable pane with an inner dock position skips ordering. This branch casts the
            // container to RadPaneGroup, so it applies only to pane groups.
            if (element.DataContext is IDockablePaneViewModel dockablePaneViewModel)
            {
                if (dockablePaneViewModel.InnerDockPosition != null)
                {
                    ((RadPaneGroup)container).AddItem(element as Telerik.Windows.Controls.RadPane, dockablePaneViewModel.InnerDockPosition.Value);
                    return;
                }
            }
            if (IsOrderedElement(element, out var orderedElement))
            {
                var i = 0;
                // i is incremented before the test, so i - 1 is the current item's index. Example:
                // with items ordered 1 and 4 and a new element ordered 2, index 0 does not match
                // and index 1 does, so the element is inserted at 1. Returning right after Insert
                // keeps the foreach from continuing over the changed collection.
                foreach (var item in container.Items)
                {
                    i++;
                    if (IsOrderedElementPostion(orderedElement, item, i - 1))
                    {
                        container.Items.Insert(i - 1, element);
                        return;
                    }
                }
            }
            container.Items.Add(element);
        }

        public static void AddElementToContainer(FrameworkElement element, StackPanel container)
        {
            if (container == null)
            {
                return;
            }

            if (IsOrderedElement(element, out var orderedElement))
            {
                var i = 0;
                foreach (var item in container.Children)
                {
                    i++;
                    if (IsOrderedElementPostion(orderedElement, item, i - 1))
                    {
                        container.Children.Insert(i - 1, element);
                        return;
                    }
                }
            }
            container.Children.Add(element);
        }

        public static void AddElementToContainer(FrameworkElement element, Grid container)
        {
            if (container == null)
            {
                return;
            }

            var elementDataContext = element.DataContext as ViewModelBase;

            if (!IsOrderedElement(element, out var orderedElement) || !container.Children.Cast<object>().Any(item => IsOrderedElementPostion(orderedElement, item)))
            {
                container.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Auto) });
                element.SetValue(Grid.RowProperty, container.RowDefinitions.Count - 1);

                (element.DataContext as ViewModelBase).ContainerMaintaining = () =>
                {
                    ContainerMaintaining(elementDataContext, container);
                };
                elementDataContext.PropertyChanged += ElementDataContext_PropertyChanged;

                container.Children.Add(element);
            }
            else
            {
                var i = 0;
                foreach (var item in container.Children)
                {
                    i++;
                    // No index is passed here, so a child without IOrder is compared through the
                    // default index, one above int.MinValue, and matches only an order index at or
                    // below that value.
                    if (IsOrderedElementPostion(orderedElement, item))
                    {
                        container.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Auto) });
                        element.SetValue(Grid.RowProperty, i - 1);

                        (element.DataContext as ViewModelBase).ContainerMaintaining = () =>
                        {
                            ContainerMaintaining(elementDataContext, container);
                        };
                        elementDataContext.PropertyChanged += ElementDataContext_PropertyChanged;

                        container.Children.Insert(i - 1, element);
                        break;
                    }
                }
            }

            // Walks from the last child back to the inserted element and sets each child's row to
            // its position, so child n sits in row n, the pairing ContainerMaintaining relies on.
            // Example: A and B are in rows 0 and 1, and X is inserted at 1, so B moves to row 2
            // and the loop stops at X.
            for (var r = container.Children.Count - 1; r >= 0; r--)
            {
                if (element == container.Children[r])
                {
                    return;
                }
                container.Children[r].SetValue(Grid.RowProperty, r);
            }
        }

        private static void ElementDataContext_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName != nameof(IExpandable.IsExpanded))
            {
                return;
            }

            (sender as ViewModelBase).ContainerMaintaining();
        }

        /// <summary>
        /// An expanded sender gets a Star row that fills the remaining space, and every other child
        /// is collapsed through SetExpanderValue(false) with its row reset to Auto. The n-th child
        /// is paired with the n-th row definition. A sender that is not expanded leaves all rows
        /// unchanged.
        /// </summary>
        private static void ContainerMaintaining(ViewModelBase sender, object containerObj)
        {
            var container = containerObj as Grid;
            var rowDefinitionIndex = 0;
            foreach (var element in container.Children)
            {
                if (((element as FrameworkElement).DataContext as IExpandable).IsExpanded && (element as FrameworkElement).DataContext == sender)
                {
                    container.RowDefinitions[rowDefinitionIndex].Height = new GridLength(1, GridUnitType.Star);
                }
                else if (((object)sender as IExpandable).IsExpanded)
                {
                    ((element as FrameworkElement).DataContext as IExpandable).SetExpanderValue(false);
                    container.RowDefinitions[rowDefinitionIndex].Height = new GridLength(1, GridUnitType.Auto);
                }
                rowDefinitionIndex++;
            }
        }

        private static bool IsOrderedElement(FrameworkElement element, out IOrder orderedElement)
        {
            orderedElement = element.DataContext as IOrder;
            return orderedElement != null;
        }

        /// <summary>
        /// Returns true when currentElement should come after the new element. Ties put the new
        /// element first: an existing order 3 matches a new order 3.
        /// </summary>
        private static bool IsOrderedElementPostion(IOrder orderedElement, object currentElement, int uiContainerIndex = -2147483647)
        {
            if ((currentElement as FrameworkElement)?.DataContext is IOrder currentDataContext)
            {
                return currentDataContext.OrderIndex >= orderedElement.OrderIndex;
            }
            else
            {
                return uiContainerIndex >= orderedElement.OrderIndex;
            }
        }
    }
}
