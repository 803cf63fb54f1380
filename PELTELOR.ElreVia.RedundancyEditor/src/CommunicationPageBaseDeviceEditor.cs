// Written for this build: the device editor frame the redundancy editor hands to the direct communication editor: it gives
// that editor the device object (by project and guid), not the redundancy object.
using System;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Redundancy
{
    internal class CommunicationPageBaseDeviceEditor : IDeviceEditorFrame
    {
        private readonly RedundancyEditor _editor;
        private readonly int _nProjectHandle;
        private readonly Guid _deviceGuid;

        public CommunicationPageBaseDeviceEditor(RedundancyEditor editor, int nProjectHandle, Guid deviceGuid)
        {
            _editor = editor;
            _nProjectHandle = nProjectHandle;
            _deviceGuid = deviceGuid;
        }

        public IDeviceObject GetDeviceObject(bool bToModify)
        {
            if (!APEnvironment.ObjectMgr.ExistsObject(_nProjectHandle, _deviceGuid))
                return null;
            return (bToModify
                ? APEnvironment.ObjectMgr.GetObjectToModify(_nProjectHandle, _deviceGuid)
                : APEnvironment.ObjectMgr.GetObjectToRead(_nProjectHandle, _deviceGuid)).Object as IDeviceObject;
        }

        public event ParameterChangedEventHandler ParameterChanged
        {
            add { }
            remove { }
        }
    }
}
