// Missing vendor code (Aldario.Common.NotifyPropertyChanged), written for parts 130 and 086: base class of the view models.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;

namespace Aldario.Common.NotifyPropertyChanged
{
    public abstract class NPCBase : INPCBase
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Stores the value and raises PropertyChanged for the calling property; an equal value
        /// changes nothing and returns false.
        /// </summary>
        protected bool SetProperty<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
                return false;
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            return true;
        }

        /// <summary>As SetProperty, for the property that the expression names (e.g. () => Name).</summary>
        protected bool SetProperty<T>(ref T field, T value, Expression<Func<T>> property)
        {
            return SetProperty(ref field, value, ((MemberExpression)property.Body).Member.Name);
        }
    }
}
