// Stand-in of the host (IDE core) type DeviceEditorViewFactory: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>Makes the host's device editor (<see cref="DeviceEditorView"/>) of device objects; the frame opens it on the device.</summary>
    [TypeGuid("{02867743-ec58-47a2-ae84-4eeaa6617bb0}")]
    public class DeviceEditorViewFactory : IEditorViewFactory
    {
        public IEditorView Create()
        {
            return new DeviceEditorView();
        }

        public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
        {
            return objectType != null && typeof(IDeviceObject).IsAssignableFrom(objectType);
        }
    }
}
