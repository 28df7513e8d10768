/*
 * The root view model. On top of Prism's BindableBase property notification it adds
 * DataAnnotations validation exposed through INotifyDataErrorInfo, a dirty flag for change
 * tracking, and guarded disposal of a handle. Validate fills the Errors dictionary and raises
 * ErrorsChanged for each property it touches. ValidationErrors runs the same check but returns
 * messages instead of storing them. Derived classes chain Dispose(bool) so each level releases its
 * own resources once.
 */
using DorsaTra.Shared.MVVM.ViewModels.Interfaces;
using Prism.Mvvm;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Runtime.InteropServices;

namespace DorsaTra.Shared.MVVM.ViewModels
{
	public abstract class ViewModelBase : BindableBase, IViewModel, IDisposable, INotifyDataErrorInfo, IChangedTracking
    {
		/// <summary>
		/// Public delegates that other code can assign. Nothing in this class calls them.
		/// </summary>
		public Action CloseAssociatedWindow;
		public Action ContainerMaintaining;

		private readonly SafeHandle _handle = new Microsoft.Win32.SafeHandles.SafeFileHandle(IntPtr.Zero, true);
		private bool _disposed;

		/// <summary>Initializes a new instance of the <see cref="ViewModelBase"/> class.</summary>
		protected ViewModelBase()
		    : base()
        {
            // Errors must exist before any GetErrors or HasErrors call, so it is created here.
            this.Errors = new Dictionary<string, List<string>>();
        }

        /// <summary>
        /// SetProperty with the property named by a lambda such as () => Value, as the family
        /// configuration view models (142RR) call it.
        /// </summary>
        protected virtual bool SetProperty<T>(ref T storage, T value, System.Linq.Expressions.Expression<Func<T>> propertyExpression)
        {
            return SetProperty(ref storage, value, PropertySupport.ExtractPropertyName(propertyExpression));
        }

		#region IDisposable implementations and methods

		public virtual void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Only the first call releases the handle; derived overrides call this last.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (_disposed)
				return;

			if (disposing)
			{
				_handle.Dispose();
			}
			_disposed = true;
		}

		#endregion

		#region INotifyDataErrorInfo implementations and methods

		/// <summary>
		/// Maps each property name to its messages. Keys are only ever added with non-empty lists,
		/// so HasErrors just checks for any key.
		/// </summary>
		protected readonly Dictionary<string, List<string>> Errors;

		/// <summary>
		/// A null or empty name, or a property without errors, gives an empty sequence, never null.
		/// </summary>
		public IEnumerable GetErrors(string propertyName)
        {
            if (!string.IsNullOrEmpty(propertyName) && Errors.ContainsKey(propertyName))
            {
                return Errors[propertyName];
            }

            return Enumerable.Empty<string>();
        }

        public bool HasErrors => Errors.Any();

	    public bool IsValid => !HasErrors;

        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        protected virtual void OnErrorChanged(string propertyName)
        {
            ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Old errors are cleared first, raising ErrorsChanged for each old key. Then all
        /// properties are validated, because the last argument is true. For example, results
        /// "Required" on Name and "Mismatch" on Name and Age give Name = [Required, Mismatch] and
        /// Age = [Mismatch], and ErrorsChanged is raised for Name and Age. Results with no member
        /// names are not stored, so HasErrors stays false for them.
        /// </summary>
        public void Validate()
        {
            ClearErrors();
            var validationErrorResults = new List<ValidationResult>();
            var context = new ValidationContext(this);
            Validator.TryValidateObject(this, context, validationErrorResults, true);
            if (validationErrorResults.Any())
            {
                foreach (var errorPropertyName in validationErrorResults.SelectMany(r => r.MemberNames).Distinct().ToList())
                {
                    Errors[errorPropertyName] = validationErrorResults.Where(r => r.MemberNames.Contains(errorPropertyName)).Select(c => c.ErrorMessage)
                        .Distinct().ToList();
                    OnErrorChanged(errorPropertyName);
                }
            }
            // Only IsValid is announced; HasErrors gets no PropertyChanged of its own.
            OnPropertyChanged("IsValid");
        }

        /// <summary>
        /// This clears the stored Errors and does not refill them. It returns null when the object
        /// has no errors at all, and an empty array when other properties have errors but this one
        /// has none.
        /// </summary>
        public string[] ValidationErrors(string propertyName)
        {
            ClearErrors();
            var validationErrorResults = new List<ValidationResult>();
            var context = new ValidationContext(this);
            Validator.TryValidateObject(this, context, validationErrorResults, true);
            if(validationErrorResults.Any())
            {
                return
                 validationErrorResults.Where(item => item.MemberNames.Contains(propertyName))
                     .Select(member => member.ErrorMessage).ToArray();                
            }

            return null;
        }

        protected void ClearErrors()
        {
            // The keys are copied to a list first, because removing entries while enumerating Keys
            // directly would throw.
            foreach (var propName in Errors.Keys.ToList())
            {
                Errors.Remove(propName);
                OnErrorChanged(propName);
            }
        }

        #endregion

        #region IChangeTracking implementations and methods

        private bool _isDirty;

        /// <summary>
        /// Gets or sets a value indicating whether the ViewModel is dirty.
        /// </summary>
        public virtual bool IsDirty
        {
            get { return _isDirty; }
            set { SetProperty(ref _isDirty, value); }
        }

        /// <summary>
        /// Resets ChangeTracking to a base state. Typically used after saving
        /// </summary>
        public virtual void ResetChangedTrackingState()
        {
            IsDirty = false;
        }

        #endregion
    }
}
