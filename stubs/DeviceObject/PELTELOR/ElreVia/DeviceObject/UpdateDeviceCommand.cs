// Stand-in of the host's "update device" command (the device object plug-in's, under its type guid): compiled into part
// 028 beside its DeviceObject.cs, a plain replacement so the parts that run it (044, 219, 247, 261) work; not the real host.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>
    /// Updates devices to another device description. Batch arguments: project handle, device type, device id,
    /// version, an optional "-M=" module id, then the guids of the device objects to update. Each device is told to
    /// the device manager before (a handler may cancel it) and after its update; the stand-in device keeps its
    /// parameters, children and name and takes the new identification.
    /// </summary>
    [TypeGuid("{361c88a2-559e-4893-9fc5-c2fc635dcbc4}")]
    public class UpdateDeviceCommand : IStandardCommand
    {
        private const string MODULE_ID_PREFIX = "-M=";

        private sealed class Identification : IModuleIdentification
        {
            public int Type { get; set; }

            public string Id { get; set; }

            public string Version { get; set; }

            public string ModuleId { get; set; }
        }

        public Guid Category
        {
            get { return Guid.Empty; }
        }

        public string Name
        {
            get { return "Update Device"; }
        }

        public string Description
        {
            get { return "Updates devices to another device description."; }
        }

        public string ToolTipText
        {
            get { return Description; }
        }

        public Icon SmallIcon
        {
            get { return null; }
        }

        public Icon LargeIcon
        {
            get { return null; }
        }

        public string[] BatchCommand
        {
            get { return new[] { "device", "update" }; }
        }

        /// <summary>Run from other commands and plug-ins with their arguments; it takes none from the user interface.</summary>
        public bool Enabled
        {
            get { return false; }
        }

        public bool IsVisible(bool bContextMenu)
        {
            return false;
        }

        public string[] CreateBatchArguments()
        {
            return new string[0];
        }

        public void ExecuteBatch(params string[] arguments)
        {
            if (arguments == null || arguments.Length < 5)
                throw new ArgumentException("Expected: project handle, type, id, version, [-M=module id,] object guids.", "arguments");
            int nProjectHandle = int.Parse(arguments[0], NumberStyles.Integer, CultureInfo.InvariantCulture);
            var newId = new Identification
            {
                Type = int.Parse(arguments[1], NumberStyles.Integer, CultureInfo.InvariantCulture),
                Id = arguments[2],
                Version = arguments[3]
            };
            int nFirstGuid = 4;
            if (arguments[4].StartsWith(MODULE_ID_PREFIX, StringComparison.Ordinal))
            {
                newId.ModuleId = arguments[4].Substring(MODULE_ID_PREFIX.Length);
                nFirstGuid = 5;
            }
            var guids = new List<Guid>();
            for (int i = nFirstGuid; i < arguments.Length; i++)
                guids.Add(new Guid(arguments[i]));
            if (guids.Count == 0)
                throw new ArgumentException("No device to update.", "arguments");

            IDeviceIdentification deviceId = string.IsNullOrEmpty(newId.ModuleId)
                ? new Identification { Type = newId.Type, Id = newId.Id, Version = newId.Version } as IDeviceIdentification
                : newId;
            foreach (Guid objectGuid in guids)
                UpdateDevice(nProjectHandle, objectGuid, deviceId);
        }

        private static void UpdateDevice(int nProjectHandle, Guid objectGuid, IDeviceIdentification newId)
        {
            IObjectManager objectMgr = SystemInstances.ObjectMgr;
            var deviceMgr = ComponentManager.Singleton.GetSystemInstance<IDeviceManager>() as PELTELOR.ElreVia.StandIn.DeviceManager;
            IMetaObject metaObject = objectMgr.GetObjectToModify(nProjectHandle, objectGuid);
            var device = metaObject == null ? null : metaObject.Object as DeviceObject;
            if (device == null)
            {
                if (metaObject != null)
                    objectMgr.SetObject(metaObject, false, null);
                throw new ArgumentException("The object " + objectGuid + " is no device.");
            }
            if (deviceMgr != null && !deviceMgr.OnDeviceUpdating(nProjectHandle, objectGuid))
            {
                objectMgr.SetObject(metaObject, false, null);
                return;
            }
            IDeviceIdentification oldId = device.DeviceIdentification;
            device.DeviceIdentification = newId;
            objectMgr.SetObject(metaObject, true, null);
            if (deviceMgr != null)
                deviceMgr.OnDeviceUpdated(new DeviceEventArgs2(nProjectHandle, objectGuid, newId, oldId));
        }

        public void AddedToUI()
        {
        }

        public void RemovedFromUI()
        {
        }
    }
}
