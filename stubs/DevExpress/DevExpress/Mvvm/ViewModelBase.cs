// Stand-in of the control suite's MVVM view model base (DevExpress.Mvvm.ViewModelBase): property values kept by name, with change
// notification; only the members the parts use (050).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;

namespace DevExpress.Mvvm
{
    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>The value stored for the property the expression names (its type's default while none is stored).</summary>
        protected T GetProperty<T>(Expression<Func<T>> expression)
        {
            return _values.TryGetValue(NameOf(expression), out object value) ? (T)value : default(T);
        }

        /// <summary>Stores the value and raises PropertyChanged when it differs from the stored one; true when it changed.</summary>
        protected bool SetProperty<T>(Expression<Func<T>> expression, T value)
        {
            string name = NameOf(expression);
            if (_values.TryGetValue(name, out object old) && EqualityComparer<T>.Default.Equals((T)old, value))
                return false;
            if (!_values.ContainsKey(name) && EqualityComparer<T>.Default.Equals(default(T), value))
            {
                _values[name] = value;
                return false;
            }
            _values[name] = value;
            RaisePropertyChanged(name);
            return true;
        }

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected void RaisePropertiesChanged(params string[] propertyNames)
        {
            foreach (string name in propertyNames)
                RaisePropertyChanged(name);
        }

        static string NameOf<T>(Expression<Func<T>> expression)
        {
            return ((MemberExpression)expression.Body).Member.Name;
        }
    }
}
