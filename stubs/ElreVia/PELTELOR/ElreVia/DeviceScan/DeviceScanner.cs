// Stand-in of the host (IDE core) type DeviceScanner: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceScan
{
    /// <summary>
    /// The command "Scan for Devices" (batch: device scan [project handle, object guid]): scans the network below the selected
    /// device and puts the devices found into the project below it. Interactively the scan dialog shows the devices first and the
    /// user decides (its "Copy to Project"); in a batch the devices found replace those below the device.
    /// </summary>
    [TypeGuid("{73b2ca6f-8b4e-45cb-9533-eaa108aaf7f7}")]
    public class DeviceScanner : IStandardCommand
    {
        /// <summary>The configuration the dialog was closed with (for the <see cref="ExecuteBatch"/> that follows), by device.</summary>
        static readonly Dictionary<Guid, LList<ScannedDevice>> s_dialogResults = new Dictionary<Guid, LList<ScannedDevice>>();

        public Guid Category { get { return DeviceCommandCategory.TypeGuid; } }

        public string Name { get { return "Scan for Devices..."; } }

        public string Description { get { return "Scans the network below the selected device and adds the devices found to the project"; } }

        public string ToolTipText { get { return Name; } }

        public Icon SmallIcon { get { return null; } }

        public Icon LargeIcon { get { return null; } }

        public string[] BatchCommand { get { return new[] { "device", "scan" }; } }

        public bool Enabled
        {
            get { return SelectedDevice(out _, out _) != null; }
        }

        public bool IsVisible(bool bContextMenu)
        {
            return true;
        }

        /// <summary>The device object selected in the primary project (its project and object).</summary>
        static IDeviceObject SelectedDevice(out int nProjectHandle, out Guid objectGuid)
        {
            nProjectHandle = -1;
            objectGuid = Guid.Empty;
            IProject project = SystemInstances.EngineOrNull?.Projects.PrimaryProject;
            ISVNode[] nodes = project?.SelectedSVNodes;
            if (nodes == null || nodes.Length != 1)
                return null;
            nProjectHandle = nodes[0].ProjectHandle;
            objectGuid = nodes[0].ObjectGuid;
            return SystemInstances.ObjectMgr.GetObjectToRead(nProjectHandle, objectGuid)?.Object as IDeviceObject;
        }

        /// <summary>
        /// Shows the scan dialog for the selected device: the arguments of the batch run for its configuration when the user copies
        /// it to the project; closed without that, the command is cancelled (SilentOperationCancelledException), so no batch scan
        /// replaces the devices below it. None without a device or scanner.
        /// </summary>
        public string[] CreateBatchArguments()
        {
            IDeviceObject device = SelectedDevice(out int nProjectHandle, out Guid objectGuid);
            if (device == null)
                return null;
            using (DeviceScanForm form = CreateForm(device))
            {
                if (form == null)
                    return null;
                if (form.ShowDialog(SystemInstances.FrameForm) != DialogResult.OK)
                    throw new SilentOperationCancelledException();
                s_dialogResults[objectGuid] = form.ConfigDevices;
            }
            return new[] { nProjectHandle.ToString(CultureInfo.InvariantCulture), objectGuid.ToString() };
        }

        /// <summary>
        /// Puts the devices found below the device (given by project handle and object guid, else the selected one) into the project:
        /// the configuration of the dialog, or (in a batch) those of a scan without dialog. Throws when the scan fails.
        /// </summary>
        public void ExecuteBatch(params string[] arguments)
        {
            int nProjectHandle;
            Guid objectGuid;
            IDeviceObject device;
            if (arguments != null && arguments.Length >= 2)
            {
                nProjectHandle = int.Parse(arguments[0], CultureInfo.InvariantCulture);
                objectGuid = new Guid(arguments[1]);
                device = SystemInstances.ObjectMgr.GetObjectToRead(nProjectHandle, objectGuid)?.Object as IDeviceObject;
            }
            else
                device = SelectedDevice(out nProjectHandle, out objectGuid);
            if (device == null)
                throw new InvalidOperationException("Select the device whose network shall be scanned.");

            LList<ScannedDevice> devices;
            if (s_dialogResults.TryGetValue(objectGuid, out devices))
                s_dialogResults.Remove(objectGuid);
            else
            {
                using (DeviceScanForm form = CreateForm(device))
                {
                    if (form == null)
                        throw new InvalidOperationException("There is no scanner for this device.");
                    if (form.ExecuteScanNonInteractive() != DialogResult.OK)
                        throw new InvalidOperationException("The scan failed.");
                    devices = form.ConfigDevices;
                }
            }
            if (!AddDevices(nProjectHandle, objectGuid, devices, null, true, false))
                throw new InvalidOperationException("The devices found could not all be added to the project.");
        }

        /// <summary>
        /// The scan dialog for the device with the scanner of its first scannable connector (one not to its children first, then
        /// one to its children, as a bus master that has only that one); null without one.
        /// </summary>
        static DeviceScanForm CreateForm(IDeviceObject device)
        {
            foreach (bool bChild in new[] { false, true })
            foreach (Guid typeGuid in ComponentManager.Singleton.PlugInCache.GetTypes(typeof(IDeviceScannerFactory).FullName))
            {
                var factory = (IDeviceScannerFactory)ComponentManager.Singleton.CreateInstance(typeGuid);
                foreach (IConnector connector in device.Connectors)
                {
                    if ((connector.ConnectorRole == ConnectorRole.Child) != bChild || !factory.GetMatch(connector.ModuleType))
                        continue;
                    var form = new DeviceScanForm { RootDevice = device, Type = connector.ModuleType };
                    form.ScanFactory = factory;
                    return form;
                }
            }
            return null;
        }

        /// <summary>
        /// Makes the devices below the parent object what the list says: with <paramref name="bWithErase"/> the device objects below
        /// it that are not in the list are removed first; each device of the list that is not in the project yet is added (a device
        /// object of its description, under its name), those already there keep their objects. Whether all could be added.
        /// </summary>
        public static bool AddDevices(int nProjectHandle, Guid parentGuid, LList<ScannedDevice> devices, IProgressCallback callback, bool bWithErase, bool bIndexReCalculated)
        {
            IObjectManager objectManager = SystemInstances.ObjectMgr;
            IMetaObject parent = objectManager.GetObjectToRead(nProjectHandle, parentGuid);
            if (parent == null)
                return false;
            if (bWithErase)
            {
                var kept = new HashSet<Guid>(devices.Select(d => d.guidConfig));
                foreach (Guid subGuid in parent.SubObjectGuids.ToList())
                {
                    IMetaObjectStub stub = objectManager.GetMetaObjectStub(nProjectHandle, subGuid);
                    if (typeof(IDeviceObject).IsAssignableFrom(stub.ObjectType) && !kept.Contains(subGuid))
                        objectManager.RemoveObject(nProjectHandle, subGuid);
                }
            }
            bool bSuccess = true;
            int nIndex = 0;
            foreach (ScannedDevice device in devices)
            {
                callback?.TaskProgress(device.DeviceName);
                Guid deviceGuid = device.guidConfig;
                if (deviceGuid == Guid.Empty || !objectManager.ExistsObject(nProjectHandle, deviceGuid))
                {
                    IDeviceIdentification identification = device.devsdesc?.DeviceIdentification;
                    if (identification == null)
                    {
                        bSuccess = false;
                        continue;
                    }
                    var factory = ComponentManager.Singleton.CreateInstance<IObjectFactory>(DEVICE_OBJECT_FACTORY);
                    IObject deviceObject = factory.Create(new[] { identification.Type.ToString(CultureInfo.InvariantCulture), identification.Id, identification.Version });
                    deviceGuid = objectManager.AddObject(nProjectHandle, parentGuid, Guid.NewGuid(), deviceObject, device.DeviceName, bIndexReCalculated ? -1 : nIndex);
                    device.guidConfig = deviceGuid;
                }
                nIndex++;
                if (device.subDevices.Count > 0)
                    bSuccess &= AddDevices(nProjectHandle, deviceGuid, device.subDevices, callback, bWithErase, bIndexReCalculated);
            }
            return bSuccess;
        }

        /// <summary>The text as an IEC identifier: other characters become '_', no "__", a leading digit gets a '_' before it; "_" for no text.</summary>
        public static string BuildIecIdentifier(string stText)
        {
            var builder = new System.Text.StringBuilder();
            foreach (char c in stText ?? string.Empty)
            {
                char ch = (c < 128 && char.IsLetterOrDigit(c)) ? c : '_';
                if (ch == '_' && builder.Length > 0 && builder[builder.Length - 1] == '_')
                    continue;
                builder.Append(ch);
            }
            if (builder.Length == 0 || char.IsDigit(builder[0]))
                builder.Insert(0, '_');
            return builder.ToString();
        }

        /// <summary>The identifier, or (if an object below the host object already has that name) the identifier with _1, _2, ...</summary>
        public static string CreateUniqueIdentifier(int nProjectHandle, string stIdentifier, IMetaObjectStub hostStub)
        {
            var names = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            if (hostStub != null)
                foreach (Guid subGuid in hostStub.SubObjectGuids)
                    names.Add(SystemInstances.ObjectMgr.GetMetaObjectStub(nProjectHandle, subGuid).Name);
            string stName = stIdentifier;
            for (int i = 1; names.Contains(stName); i++)
                stName = stIdentifier + "_" + i.ToString(CultureInfo.InvariantCulture);
            return stName;
        }

        /// <summary>The host's factory of device objects (by type, id and version of a description).</summary>
        static readonly Guid DEVICE_OBJECT_FACTORY = new Guid("{A7C3E1F4-2B6D-4E89-9F05-3D8B1C6E4A72}");

        public void AddedToUI()
        {
        }

        public void RemovedFromUI()
        {
        }
    }
}
