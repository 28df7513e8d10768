/*
 * Pages through a collection one item per page, using WPF's default collection view as the cursor.
 * Assigning SourceCollection drops the old view and its handler, then Refresh notifies every
 * derived property. Reading CurrentItem there builds the new view, hooks CurrentChanged and
 * reports the first item through CurrentItemChanged. Previous and Next move the cursor, re-raise
 * the page and item and re-query both commands. The default view is shared per collection, so
 * other bindings to the same collection move the same cursor.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Data;
using DorsaTra.Shared.MVVM.Commands;
using DorsaTra.Shared.MVVM.ViewModels;
namespace DorsaTra.Modules.BlakBoxReport.Presentation.ViewModels.Bases
{
    public class PagerViewModel<T> : ViewModelBase
    {
        private ObservableCollection<T> _sourceCollection;
        private ICollectionView _collectionView;
        private Command _previousCommand;
        private Command _nextCommand;
        public event Action<T> CurrentItemChanged;
        public event Action<ObservableCollection<T>> SourceCollectionChanged;
        public ObservableCollection<T> SourceCollection
        {
            get
            {
                return _sourceCollection;
            }
            set
            {
                // Unhooking stops the old view from raising CurrentItemChanged for a collection no
                // longer shown. Clearing the field makes the getter build a view for the new
                // collection.
                if (_collectionView != null)
                    _collectionView.CurrentChanged -= _collectionView_CurrentChanged;
                _collectionView = null;
                SetProperty(ref _sourceCollection, value);
                // Refresh runs before SourceCollectionChanged, so listeners of that event already
                // see the updated page properties.
                Refresh();
                SourceCollectionChanged?.Invoke(value);
            }
        }
        protected ICollectionView CollectionView
        {
            get
            {
                if (_collectionView == null && SourceCollection != null)
                {
                    _collectionView = CollectionViewSource.GetDefaultView(SourceCollection);
                    _collectionView.CurrentChanged += _collectionView_CurrentChanged;
                    // The handler is hooked after the view already has its current item, so it is
                    // called once directly to report that first item.
                    _collectionView_CurrentChanged(this, null);
                }
                return _collectionView;
            }
        }
        private void _collectionView_CurrentChanged(object sender, EventArgs e)
        {
            CurrentItemChanged?.Invoke(CurrentItem);
        }
        public Command PreviousCommand
        {
            get
            {
                return _previousCommand ??
                       (_previousCommand =
                           new Command(() =>
                               {
                                   CollectionView.MoveCurrentToPrevious();
                                   OnPropertyChanged(() => CurrentPage);
                                   OnPropertyChanged(() => CurrentItem);
                                   PreviousCommand.RaiseCanExecuteChanged();
                                   NextCommand.RaiseCanExecuteChanged();
                               }, () =>
                               {
                                   // Previous is enabled only when the position is above the first
                                   // item.
                                   return CollectionView != null && CollectionView.CurrentPosition > 0;
                               }));
            }
        }
        public Command NextCommand
        {
            get
            {
                return _nextCommand ??
                       (_nextCommand =
                           new Command(() =>
                               {
                                   CollectionView.MoveCurrentToNext();
                                   OnPropertyChanged(() => CurrentPage);
                                   OnPropertyChanged(() => CurrentItem);
                                   PreviousCommand.RaiseCanExecuteChanged();
                                   NextCommand.RaiseCanExecuteChanged();
                               }, () =>
                               {
                                   // TotalPages equals the item count, so Next stays enabled while
                                   // the position is below Count - 1. With three items, positions
                                   // 0 and 1 enable Next and position 2 does not.
                                   return CollectionView != null && CollectionView.CurrentPosition < TotalPages - 1;
                               }));
            }
        }
        public int CurrentPage
        {
            // The page number is one-based: position 0 shows page 1. With no collection it is 0,
            // and an empty collection's position of -1 also gives 0.
            get { return (CollectionView == null) ? 0 : CollectionView.CurrentPosition + 1; }
        }
        public int TotalPages
        {
            get { return _sourceCollection != null ? _sourceCollection.Count : 0; }
        }
        public bool IsNavigationButtonsVisible
        {
            // The buttons show only when there is more than one item to step through.
            get { return (TotalPages > 1); }
        }
        public T CurrentItem
        {
            get
            {
                // A null current item, such as the cursor before the first or after the last
                // element, gives default(T).
                if (CollectionView != null && CollectionView.CurrentItem != null)
                {
                    return (T) CollectionView.CurrentItem;
                }
                return default(T);
            }
        }
        private void Refresh()
        {
            OnPropertyChanged(() => CurrentItem);
            OnPropertyChanged(() => TotalPages);
            OnPropertyChanged(() => CurrentPage);
            OnPropertyChanged(() => IsNavigationButtonsVisible);
            NextCommand.RaiseCanExecuteChanged();
            PreviousCommand.RaiseCanExecuteChanged();
        }
    }
}
