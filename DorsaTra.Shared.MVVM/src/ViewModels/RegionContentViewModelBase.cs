/*
 * A base for view models shown as region content. It tracks activation, selection and visibility,
 * and raises events when activation or selection change. It also wires close and preview-close
 * commands to overridable hooks. Whether IsActiveChanged keeps its subscribers depends on
 * KeepALiveOnDeactivate.
 */
using DorsaTra.Shared.MVVM.Commands;
using DorsaTra.Shared.MVVM.ViewModels.Interfaces;
using DorsaTra.Shared.Navigation.Interfaces;
using System;
using System.Windows.Input;

namespace DorsaTra.Shared.MVVM.ViewModels
{
	public abstract class RegionContentViewModelBase : ViewModelBase, IRegionContentViewModel, IRegionContent, IOrder
	{
		protected ICommand CloseCommand;
		protected ICommand PreviewCloseCommand;
		private bool _isActive;
		private bool _keepALiveOnDeactivate;
		private bool _isVisible;
		protected bool _isSelected;

		protected RegionContentViewModelBase()
		{
			// Content starts visible.
			IsVisible = true;
			// Both commands only call the virtual hooks below, so derived classes change close
			// behaviour by overriding OnClose and OnPreviewClose.
			CloseCommand = new Command(OnClose);
			PreviewCloseCommand = new GenericCommand<object>(OnPreviewClose);
		}

		public virtual bool IsActive
		{
			get { return _isActive; }
			set
			{
				// The early return keeps IsActiveChanged from firing when the value does not
				// change. SetProperty alone would skip only the PropertyChanged notification.
				if (_isActive == value) return;
				SetProperty(ref _isActive, value);
				IsActiveChanged?.Invoke(this, EventArgs.Empty);
			}
		}

		public event EventHandler IsActiveChanged;

		public virtual bool HideOnClose => false;

		public bool KeepALiveOnDeactivate
		{
			get { return _keepALiveOnDeactivate; }
			set
			{
				_keepALiveOnDeactivate = value;
				// Setting false removes every IsActiveChanged subscriber, so handlers must
				// subscribe again after it. Setting true leaves them in place.
				if (value) return;
				IsActiveChanged = null;
			}
		}

		public virtual bool IsVisible
		{
			get { return _isVisible; }
			set { SetProperty(ref _isVisible, value); }
		}

		/// <summary>
		/// The value is 0 unless a derived class sets it.
		/// </summary>
		public virtual float OrderIndex { get; protected set; }

		public virtual void OnRemoving()
		{
			
		}

		public virtual bool IsSelected
		{
			get { return _isSelected; }
			set
			{
				// The same guard as IsActive: IsSelectedChanged fires only on a real change.
				if (_isSelected == value) return;
				SetProperty(ref _isSelected, value);
				IsSelectedChanged?.Invoke(this, EventArgs.Empty);
			}
		}

		public event EventHandler IsSelectedChanged;
        public virtual void OnClose()
        {
            
        }

        public virtual void OnPreviewClose(object param)
        {
            
        }
	}
}
