// Written for this build: the base of the base driver's page models (not shipped with 259): tells bound page controls of a change.
using System.ComponentModel;

namespace PELTELOR.ElreVia.TMBase
{
    internal abstract class AbstractPropertyChangedModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged(string stPropertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(stPropertyName));
        }
    }
}
