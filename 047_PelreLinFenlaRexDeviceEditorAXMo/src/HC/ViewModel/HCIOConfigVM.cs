/*
 * Builds the IO configuration view model for HC modules. The constructor creates an AXModelBase
 * and only then calls InitializePins, because InitializePins reads the model's pin groups.
 * FilterCollection holds one inner list per pin group, in group order. InitializeConfigData fills
 * those lists with filter view models. ClearStatusData empties them but keeps the outer list, so
 * each position stays aligned with its group.
 */
using PelreLin.FenlaRex.DeviceEditor.AXModules.Model;
using PelreLin.FenlaRex.DeviceEditor.AXModules.ViewModel;
using System.Collections.ObjectModel;
using System.Linq;

namespace PelreLin.FenlaRex.DeviceEditor.AXModules.HC.ViewModel
{
    public class HCIOConfigVM : PelreLin.FenlaRex.DeviceEditor.AXModules.ViewModel.AbstractIOConfigVM
    {
        public ObservableCollection<ObservableCollection<PinFilterVMBase>> FilterCollection { get; } = new ObservableCollection<ObservableCollection<PinFilterVMBase>>();

        public HCIOConfigVM(IPinDescriptionLoader loader, PELTELOR.ElreVia.DeviceEditor.IConnectorEditorFrame2 connectorEditorFrame)
        {
            Model = new AXModelBase(loader, connectorEditorFrame);
            InitializePins();
        }

        public override IAXModel Model { get; protected set; }

        protected override void InitializePins()
        {
            base.InitializePins();

            foreach(IPinGroup pinGroup in Model.PinGroupCollection.PinGroups)
            {
                var filterCollection = new ObservableCollection<PinFilterVMBase>();
                FilterCollection.Add(filterCollection);
            }
        }
        protected override void InitializeConfigData()
        {
            base.InitializeConfigData();
            for (int axisNumber = 0; axisNumber < Model.PinGroupCollection.PinGroups.Count; axisNumber++)
            {
                // Takes pins whose description has this axis's channel and a filter description,
                // groups them by filter SubIndex, and makes one PinFilterVMBase per group.
                // Example: channel-1 pins with SubIndex 3, 3 and 5 give two filters in
                // FilterCollection[1], one holding two pins and one holding one pin.
                // FilterCollection[axisNumber] must already exist from InitializePins.
                var filterPinGroup = Model.PinCollection.Select(pin => new {pin = pin, desc = pin.Description}).Where(d => d.desc != null && d.desc.Channel == axisNumber && d.desc.FilterDescription != null).GroupBy(d => d.desc.FilterDescription.SubIndex, d => d.pin).Select(pinGroup => pinGroup).ToList();
                for (int i = 0; i < filterPinGroup.Count; i++)
                {
                    var pinFilter = new PinFilterVMBase(Model, filterPinGroup[i].ToList());
                    FilterCollection[axisNumber].Add(pinFilter);
                }
            }
        }

        protected override void ClearStatusData()
        {
            base.ClearStatusData();
            foreach (var coll in this.FilterCollection)
            {
                coll.Clear();
            }
        }
    }
}
