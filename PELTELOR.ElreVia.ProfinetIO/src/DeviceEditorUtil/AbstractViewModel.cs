// Written for this build: the PROFINET IO plug-in's base of its page models (change notification that can be switched off).
using System.ComponentModel;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditor.Util
{
    internal abstract class AbstractViewModel : IParameterDataModel
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>While false, no change is notified (e.g. while a page loads the model).</summary>
        public bool EnableEvents { get; set; } = true;

        protected void NotifyPropertyChanged(string propertyName)
        {
            if (EnableEvents)
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public abstract void LoadData(IConnector con);

        public abstract void SaveData(IConnector con);

        /// <summary>Any change of the device's parameters reloads the model unless the model says otherwise.</summary>
        public virtual bool CheckReload(object sender, ParameterChangedEventArgs e)
        {
            return true;
        }
    }
}
