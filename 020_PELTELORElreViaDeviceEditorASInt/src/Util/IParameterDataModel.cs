/*
 * Contract for a property-change-notifying model that loads from and saves to a connector and
 * checks parameter-changed events.
 */
using System.ComponentModel;

using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorASInterface.Util
{
    public interface IParameterDataModel : INotifyPropertyChanged
    {
        void LoadData(IConnector con);
        void SaveData(IConnector con);

        bool CheckReload(object sender, ParameterChangedEventArgs e);
    }
}
