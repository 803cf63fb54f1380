/*
 * Picks out editors of fieldbus devices and forwards their parameter changes to station ID
 * syncing. Once all system instances are available, it registers itself with the publisher from
 * the editor publisher factory. GetMatch accepts an editor view whose read object is an
 * IDeviceObject5, if GetFieldbusInfo returns true or the device is a slave of a Drive-category
 * device. OnParameterChanged passes the editor's object GUID and the changed parameter to the sync
 * service.
 */
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Devices.Interface;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.Core.Services
{
    [SystemInterface("PelreLin.FenlaRex.Core.Services.StationIdWatcher")]
    [TypeGuid("{1BD0D0F4-4E38-427C-B353-A45048706778}")]
    public class StationIdWatcher : IEditorSubscriber, ISystemInstanceRequiresInitialization
    {

        public void OnAllSystemInstancesAvailable()
        {
            this.Initialize();
        }

        void Initialize()
        {
            APEnvironment.EditorPublisherFactory.Create().Register(this as IBaseEditorSubscriber);
        }
        public bool GetMatch(IView view)
        {
            var editor = view as IEditor;

            if (editor == null)
                return false;

            var dev = editor.GetObjectToRead().Object as IDeviceObject5;

            if (dev == null)
                return false;

            FBusType busType;
            FieldbusNodeRole role;
            // A true result here accepts the view at once; busType and role are never consulted.
            bool isMaster = APEnvironment.DiaDeviceRepo.GetFieldbusInfo(dev.DeviceIdentificationNoSimulation, out busType, out role);

            if (isMaster)
            {
                return true;
            }

            // Otherwise the slave connection must exist and its target device must be found with
            // category Drive.
            var con = APEnvironment.DeviceMgr.GetSlaveConnection(dev.MetaObject.ObjectGuid);
            
            if (con == null)
                return false;

            var master =  APEnvironment.DeviceMgr.FindDevice(con.DeviceId);

            if(master != null && master.Id.DeviceCategory == DeviceCategory.Drive)
            {
                return true;
            }

            return false;
        }

        public void OnParameterChanged(object sender, ParameterChangedEventArgs e, out bool reload)
        {
            // reload stays false on every path, including when the sender is not an editor.
            reload = false;
            IEditor editor = sender as IEditor;

            if (editor == null)
                return;

            APEnvironment.StationIdParamsSync.SyncStationId(editor.ObjectGuid, e.Parameter);
        }
    }
}
