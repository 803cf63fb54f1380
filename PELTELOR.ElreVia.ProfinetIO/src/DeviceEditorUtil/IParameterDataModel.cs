// Written for this build: the PROFINET IO plug-in's model of an editor page that loads from and saves into a connector.
using System.ComponentModel;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditor.Util
{
    internal interface IParameterDataModel : INotifyPropertyChanged
    {
        void LoadData(IConnector con);

        void SaveData(IConnector con);

        /// <summary>Whether the change of a parameter of the edited device asks the model to be loaded anew.</summary>
        bool CheckReload(object sender, ParameterChangedEventArgs e);
    }
}
