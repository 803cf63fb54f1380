/*
 * Computes a master device's module instance number: how many IO providers with the master's
 * TypeId come before it in a depth-first, pre-order walk from the host. Public Calculate loads
 * both objects by Guid, and the protected overload runs the walk with a Hashtable of counters
 * keyed by TypeId. The object manager is lazily taken from APEnvironment if none was given.
 */
namespace PelreLin.FenlaRex.Core.Services
{
    using System;
    using System.Collections;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.DeviceObject;

    public class ModuleInstanceCalculator : IModuleInstanceCalculator
    {
        public ModuleInstanceCalculator()
        {
        }

        public ModuleInstanceCalculator(IObjectManager2 objectMgr)
        {
            ObjectMgr = objectMgr;
        }

        public uint Calculate(int projectHandle, Guid hostGuid, Guid masterGuid)
        {
            // A null ObjectMgr or a missing object makes the matching argument null, so the
            // overload throws ArgumentNullException.
            var host = ObjectMgr?.GetObjectToRead(projectHandle, hostGuid);
            var masterDevice = ObjectMgr?.GetObjectToRead(projectHandle, masterGuid);
            return this.Calculate(
                host?.Object as PELTELOR.ElreVia.DeviceObject.IDeviceObject,
                masterDevice?.Object as PELTELOR.ElreVia.DeviceObject.IDeviceObject);
        }

        protected uint Calculate(IDeviceObject host, IDeviceObject masterDevice)
        {
            if (host == null)
            {
                throw new ArgumentNullException("host");
            }

            if (masterDevice == null)
            {
                throw new ArgumentNullException("masterDevice");
            }

            var hashtable = new Hashtable();
            this.CalcInstance(host as IIoProvider, masterDevice.MetaObject.ObjectGuid, hashtable);

            // For a slot device, the lookup uses the TypeId of the device object inside the slot.
            var value = (masterDevice is ISlotDeviceObject) ?
                hashtable[((masterDevice as ISlotDeviceObject2).GetDeviceObject() as IIoProvider).TypeId] :
                hashtable[(masterDevice as IIoProvider).TypeId];
            // Example: host, then X1, then master X2: X1 stores 0, so the result is 1; if the
            // master is the first X, nothing is stored and the result is 0.
            return value == null ? 0 : (uint)value + 1;
        }

        /// <summary>
        /// Checks the node, then counts it, then recurses; the walk stops at the first match, so
        /// later siblings are not counted and the master itself is never counted.
        /// </summary>
        private bool CalcInstance(IIoProvider ioProvider, Guid masterObjectGuid, Hashtable htInstanceCounter)
        {
            if (ioProvider.GetMetaObject().ObjectGuid == masterObjectGuid)
            {
                return true;
            }

            var defaultVal = htInstanceCounter[ioProvider.TypeId];
            // The first provider of a TypeId stores 0, the second 1, and so on, each as a boxed
            // uint.
            htInstanceCounter[ioProvider.TypeId] = defaultVal == null ? 0 : (uint)defaultVal + 1;

            foreach (IIoProvider child in ioProvider.Children)
            {
                if (this.CalcInstance(child, masterObjectGuid, htInstanceCounter))
                {
                    return true;
                }
            }

            return false;
        }

        protected virtual IObjectManager2 ObjectMgr
        {
            // Same lazy caching as the selector: a null from APEnvironment is asked for again on
            // the next access.
            get => _objectMgr ?? (_objectMgr = APEnvironment.ObjectMgr);
            private set => _objectMgr = value;
        }

        private IObjectManager2 _objectMgr;
    }
}
