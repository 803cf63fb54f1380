// Missing vendor code (Aldario.Common.NotifyPropertyChanged), written for part 130: a view model that tells of its changes.
using System.ComponentModel;

namespace Aldario.Common.NotifyPropertyChanged
{
    public interface INPCBase : INotifyPropertyChanged
    {
    }
}
