// Written for this build: the AS-Interface plug-in's own base of its view models (not shipped): property change notification, load from and save to a connector.
using System.ComponentModel;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorASInterface.Util
{
    public abstract class AbstractViewModel : IParameterDataModel
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged(string stPropertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(stPropertyName));
        }

        public abstract void LoadData(IConnector con);

        public abstract void SaveData(IConnector con);

        /// <summary>Whether a change of the device's parameters asks the model to be loaded anew (any change does).</summary>
        public virtual bool CheckReload(object sender, ParameterChangedEventArgs e)
        {
            return true;
        }
    }
}
