// Missing code of part 261 (not shipped with it), written for this build: the base of the models the pages bind to.
using System.ComponentModel;

namespace PELTELOR.ElreVia.TestDriverDeviceObject
{
    public abstract class AbstractPropertyChangeModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged(string stPropertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(stPropertyName));
        }
    }
}
