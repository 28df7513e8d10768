// Stands in for Prism 6 (Prism.Mvvm.BindableBase): INotifyPropertyChanged with SetProperty and the
// OnPropertyChanged forms (name, caller name, property expression) the view models use.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Prism.Mvvm
{
    public abstract class BindableBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>Stores the value and notifies when it differs; returns whether it changed.</summary>
        protected virtual bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(storage, value)) return false;
            storage = value;
            OnPropertyChanged(propertyName);
            return true;
        }

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected virtual void OnPropertyChanged<T>(Expression<Func<T>> propertyExpression)
        {
            OnPropertyChanged(PropertySupport.ExtractPropertyName(propertyExpression));
        }
    }

    /// <summary>Reads the property name from an expression such as () => this.Name.</summary>
    public static class PropertySupport
    {
        public static string ExtractPropertyName<T>(Expression<Func<T>> propertyExpression)
        {
            if (propertyExpression == null) throw new ArgumentNullException(nameof(propertyExpression));
            if (!(propertyExpression.Body is MemberExpression memberExpression))
                throw new ArgumentException("The expression is not a member access expression.", nameof(propertyExpression));
            if (!(memberExpression.Member is PropertyInfo property))
                throw new ArgumentException("The member access expression does not access a property.", nameof(propertyExpression));
            if (property.GetGetMethod(true).IsStatic)
                throw new ArgumentException("The referenced property is a static property.", nameof(propertyExpression));
            return memberExpression.Member.Name;
        }
    }
}
