/*
 * Holds a master collection and its current item, and forwards that item to an attached details
 * view model. Setting MasterCollection raises MasterCollectionChanged and then selects the first
 * element. That element flows through CurrentMasterItem into DetailsViewModel.CurrentMasterItem
 * before this class's own CurrentMasterItemChanged fires.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using DorsaTra.Shared.MVVM.Commands;
using DorsaTra.Shared.MVVM.ViewModels;
namespace DorsaTra.Modules.BlakBoxReport.Presentation.ViewModels.Bases
{
    public class MasterDetailsViewModel<T> : ViewModelBase
    {
        private ObservableCollection<T> _masterCollection;
        private ICollectionView _mastercollectionView;
        private DetailsViewModel<T> _detailsViewModel;
        private T _currentMasterItem;
        public event Action<ObservableCollection<T>> MasterCollectionChanged;
        public event Action<T> CurrentMasterItemChanged;
        public ObservableCollection<T> MasterCollection
        {
            get { return _masterCollection; }
            set
            {
                SetProperty(ref _masterCollection, value);
                MasterCollectionChanged?.Invoke(value);
                // A null collection keeps the previous current item. An empty one sets it to
                // default(T).
                if (_masterCollection != null)
                {
                    CurrentMasterItem = _masterCollection.FirstOrDefault();
                }
            }
        }
        public DetailsViewModel<T> DetailsViewModel
        {
            get { return _detailsViewModel; }
            set { SetProperty(ref _detailsViewModel, value); }
        }
        public T CurrentMasterItem
        {
            get
            {
                return _currentMasterItem;
            }
            set
            {
                SetProperty(ref _currentMasterItem, value);
                if (_detailsViewModel != null)
                {
                    // The details pane is updated before the event below, so listeners already see
                    // it holding the new item.
                    _detailsViewModel.CurrentMasterItem = CurrentMasterItem;
                }
                CurrentMasterItemChanged?.Invoke(value);
            }
        }
        public ICollectionView MasterCollectionView
        {
            get
            {
                // The default view is created on the first read that finds a collection and is
                // cached while that collection stays the master collection.
                if (_masterCollection != null && (_mastercollectionView == null || _mastercollectionView.SourceCollection != _masterCollection))
                {
                    _mastercollectionView = CollectionViewSource.GetDefaultView(MasterCollection);
                }
                return _mastercollectionView;
            }
        }
    }
}
