// Stand-in of the host (IDE core): members of IApplicationObject as parts call them. The interface has implementers in the tests without
// them, so they are extension members: the device of an application is the nearest device object above it.
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ApplicationObject
{
    public static class ApplicationObjectDevices
    {
        extension(IApplicationObject application)
        {
            /// <summary>The device object above the application (its own DeviceGuid for an IApplicationObject9); Guid.Empty when none.</summary>
            public Guid DeviceGuid
            {
                get
                {
                    if (application is IApplicationObject9 application9)
                        return application9.DeviceGuid;
                    IMetaObject meta = application.MetaObject;
                    IObjectManager objects = SystemInstances.ObjectMgr;
                    while (meta != null && meta.ParentObjectGuid != Guid.Empty)
                    {
                        meta = objects.GetObjectToRead(meta.ProjectHandle, meta.ParentObjectGuid);
                        if (meta?.Object is PELTELOR.ElreVia.DeviceObject.IDeviceObject)
                            return meta.ObjectGuid;
                    }
                    return Guid.Empty;
                }
            }
        }
    }
}
