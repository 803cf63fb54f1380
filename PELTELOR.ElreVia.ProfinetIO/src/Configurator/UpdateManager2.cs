// Written for this build: part of the PROFINET IO plug-in's code that was not shipped with 026 (a device takes another description).
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.ProfinetIO.Configurator
{
    internal static class UpdateManager2
    {
        /// <summary>The device object factory of the program (the device object plug-in).</summary>
        static readonly Guid DEVICE_OBJECT_FACTORY = new Guid("{A7C3E1F4-2B6D-4E89-9F05-3D8B1C6E4A72}");

        /// <summary>
        /// Gives the device the description <paramref name="identification"/>: nothing when it has it already, else the
        /// device is made anew from that description in the same place, under the same name and guid (its children stay).
        /// </summary>
        internal static void UpdateDevdesc(int projectHandle, Guid guid, IDeviceIdentification identification)
        {
            IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, guid);
            IDeviceIdentification current = ((IDeviceObject)mo.Object).DeviceIdentification;
            if (current.Type == identification.Type && current.Id == identification.Id && current.Version == identification.Version)
                return;
            IObject device = ComponentManager.Singleton.CreateInstance<IObjectFactory>(DEVICE_OBJECT_FACTORY)
                .Create(new[] { identification.Type.ToString(), identification.Id, identification.Version });
            IMetaObject toModify = APEnvironment.ObjectMgr.GetObjectToModify(projectHandle, guid);
            ((IMetaObject2)toModify).ReplaceObject(device);
            APEnvironment.ObjectMgr.SetObject(toModify, true, null);
        }
    }
}
