// Missing vendor code (ALDARIO.Utilities.NotifyPropertyChanged), written for part 086: base of the view models.
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace ALDARIO.Utilities.NotifyPropertyChanged
{
    /// <summary>
    /// Raises PropertyChanged for a property and for the properties that depend on it: a setter
    /// names them all, e.g. SetProperty(ref _count, value, "Count", "Progress").
    /// </summary>
    public abstract class NPCBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>Raises PropertyChanged for the calling property.</summary>
        public void NotifyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>Raises PropertyChanged for each of the properties.</summary>
        public void NotifyChanged(params string[] propertyNames)
        {
            foreach (string propertyName in propertyNames)
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>Sets the field; when the value changed, raises PropertyChanged for each of the properties. True when it changed.</summary>
        protected bool SetProperty<T>(ref T field, T value, params string[] propertyNames)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
                return false;
            field = value;
            NotifyChanged(propertyNames);
            return true;
        }
    }
}
