// Stand-in of the host (IDE core) type DeviceObjectMembers: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>
    /// Members of device interfaces as the parts call them, as extension members: the interfaces have implementers in the
    /// repository (parts and tests) without them.
    /// </summary>
    public static class DeviceObjectMembers
    {
        extension(IDeviceObject device)
        {
            /// <summary>Whether the device is excluded from the build (the language model says so for its object).</summary>
            public bool Exclude
            {
                get
                {
                    if (device?.MetaObject == null)
                        return false;
                    var lmm = ComponentManager.Singleton.TryGetSystemInstance<ILanguageModelManager>() as ILanguageModelManager20;
                    return lmm != null && lmm.IsExcludedFromBuild(device.MetaObject.ProjectHandle, device.MetaObject.ObjectGuid);
                }
            }
        }

        extension(IDeviceObject13 device)
        {
            /// <summary>Whether a device above this one is disabled (so this one is too).</summary>
            public bool InheritedDisable
            {
                get
                {
                    var objectManager = ComponentManager.Singleton.TryGetSystemInstance<PELTELOR.ElreVia.Core.Objects.IObjectManager>();
                    if (objectManager == null || device?.MetaObject == null)
                        return false;
                    int nProjectHandle = device.MetaObject.ProjectHandle;
                    Guid parentGuid = device.MetaObject.ParentObjectGuid;
                    while (parentGuid != Guid.Empty && objectManager.ExistsObject(nProjectHandle, parentGuid))
                    {
                        var parent = objectManager.GetObjectToRead(nProjectHandle, parentGuid);
                        if (parent.Object is IDeviceObject parentDevice && parentDevice.Disable)
                            return true;
                        parentGuid = parent.ParentObjectGuid;
                    }
                    return false;
                }
            }
        }

        extension(IDeviceObject16 device)
        {
            /// <summary>
            /// The task that drives the device's bus cycle (the driver info's bus cycle task) and its cycle time in µs (0: not
            /// known; the stand-in keeps no task intervals apart from the task objects); Guid.Empty when none is set.
            /// </summary>
            public Guid GetBusTask(out long cycleTime)
            {
                cycleTime = 0;
                return (device?.DriverInfo as IDriverInfo5)?.BusCycleTaskGuid ?? Guid.Empty;
            }
        }

        extension(IDeviceInfo info)
        {
            /// <summary>The icon of the device (its description's), null without one.</summary>
            public Icon Icon
            {
                get { return (info as IDeviceInfo2)?.Icon; }
            }

            /// <summary>The picture of the device (its description's), null without one.</summary>
            public System.Drawing.Image Image
            {
                get { return (info as IDeviceInfo2)?.Image; }
            }
        }

        extension(IConnector3 connector)
        {
            /// <summary>The device object the connector belongs to: the connector's own GetHost() when it has one, else null.</summary>
            public IDeviceObject GetHost()
            {
                var getHost = connector?.GetType().GetMethod("GetHost", Type.EmptyTypes);
                return getHost == null ? null : getHost.Invoke(connector, null) as IDeviceObject;
            }
        }
    }
}
