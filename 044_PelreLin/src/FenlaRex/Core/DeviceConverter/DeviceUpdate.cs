/*
 * Describes one pending change of a project node's device type, as an entry in a tree of such
 * changes linked through ParentDeviceUpdate and SubdeviceUpdateList. The constructor saves any
 * open editors of the node and keeps a clone of its object as it was. It then finds the device
 * behind the node and resolves the old and new identifications, falling back to repository-created
 * unknown ids. A bit set of DeviceUpdateFlags decides through CanUpdate, CanConvert and
 * CanConvertParams whether the entry is replaced directly or converted with ConverterConfig. The
 * subclasses only fix the category they report.
 */
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Utilities;
using PelreLin.FenlaRex.Devices.Interface;
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Views;

namespace PelreLin.FenlaRex.Core.DeviceConverter
{
    public class DeviceUpdate : IDeviceUpdate2
    {
        #region Constructors

        /// <summary>
        /// Leaves every member at its default, including null lists; NonDeviceUpdate's
        /// parameterless constructor uses it.
        /// </summary>
        protected DeviceUpdate()
        {
        }

        public DeviceUpdate(IDeviceUpdate parent, IPSNode node,
            IDeviceIdentification newDeviceId) :
            this(parent, node, newDeviceId, String.Empty)
        {
        }

        /// <summary>
        /// The parent is null for the root of the tree, which IsRoot relies on.
        /// </summary>
        public DeviceUpdate(IDeviceUpdate parent, IPSNode node,
            IDeviceIdentification newDeviceId, string targetComatibleVersion)
        {
            ParentDeviceUpdate = parent;
            UpdateFlags = DeviceUpdateFlags.None;
            SubdeviceUpdateList = new List<IDeviceUpdate>();

            // With no node the constructor stops here. OriginalObject, Device, both ids,
            // TargetSameDeviceGuids and the external-string list stay null, while the flags and
            // the subdevice list are set.
            if (node == null)
                return;

            // Saving open editors first makes the clone below, and the device read through
            // ObjectGuid, include edits still held in an editor.
            foreach (IEditorView view in APEnvironment.Engine.Frame.GetEditorViews(
                                                         node.ProjectHandle,
                                                         node.ObjectGuid))
            {
                view.Editor.Save(true);
            }

            IObject nodeObject = node.GetObject(false);
            // The clone keeps the object's state from before the update; IsDeviceObject,
            // OriginalDeviceObject and IsInterfaceCompatible read it later.
            OriginalObject = (nodeObject as ICloneable).Clone() as IObject;
            SetNodeProperties(node);
            TargetCompatibleVersion = targetComatibleVersion;
            // Depends on SetNodeProperties having set ObjectGuid just above.
            this.Device = Utility.GetDevice(this.ObjectGuid);

            // When a device exists, its id becomes the old id and its connections are kept.
            // Otherwise both ids are derived from the node with the Unknown category.
            if (this.Device != null)
            {
                OldConnections = this.Device.Connections;
                GetDeviceIdsFromOriginalDeviceId(Device, newDeviceId, ref m_deviceId, ref m_newDeviceId);
            }
            else
            {
                GetDeviceIdsFromNode(node, newDeviceId, ref m_deviceId, ref m_newDeviceId);
            }

            TargetSameDeviceGuids = new List<Guid>();
            m_externalStrings = new List<IUnExpectedMsg>();
        }

        #endregion

        #region Member variables

        #region Public Member Properties

        public IDevice Device { get; private set; }

        public IObject OriginalObject { get; private set; }

        public IDeviceObject5 OriginalDeviceObject
        {
            get
            {
                return OriginalObject as IDeviceObject5;
            }
        }

        public List<IConnection> OldConnections { get; private set; } = null;

        public IDiaDeviceIdentification OldDeviceId
        {
            get { return m_deviceId; }
        }

        public IDiaDeviceIdentification NewDeviceId
        {
            get { return m_newDeviceId; }
        }

        public bool IsDeviceObject
        {
            get { return OriginalObject is IDeviceObject; }
        }

        public string TargetCompatibleVersion { get; set; }

        #endregion

        #region IDeviceUpdate Interface

        public string ObjectName { get; private set; }

        public IPSNode Node { get; protected set; }

        public Guid ObjectGuid { get; set; }

        public bool SkipUpdateAction { get; set; }

        public IList<Guid> TargetSameDeviceGuids { get; }

        public int SourceSameDevicesCount { get; set; }

        public bool IsSelected
        {
            get
            {
                return HasUpdateFlags(DeviceUpdateFlags.IsSelected);
            }
        }

        public bool IsRoot
        {
            get
            {
                // The root is the entry without a parent, but only once it has a node, so an entry
                // built with the protected constructor is never root.
                return ParentDeviceUpdate == null && Node != null;
            }
        }

        public bool CanFindNode
        {
            get
            {
                // Besides having a node, the guid must still resolve in the current project
                // structure, so a node removed after this entry was built gives false.
                return this.Node != null &&
                       Utilities.ProjectStructureHelper.Instance.FindNode(ObjectGuid) != null;
            }
        }

        /// <summary>
        /// Subclasses override this to report their kind; the base class and CouplerUpdate report
        /// SlaveDevice.
        /// </summary>
        public virtual DeviceCategory? Category
        {
            get
            {
                return DeviceCategory.SlaveDevice;
            }
        }

        #endregion

        #region IDeviceUpdate2 Interface

        public IDeviceUpdate ParentDeviceUpdate { get; private set; }

        public List<IDeviceUpdate> SubdeviceUpdateList { get; private set; }

        #endregion 

        #region IConverterNode Interface

        public bool CanConvert
        {
            get
            {
                // Conversion requires a parent, so the root is never converted through this path.
                return IsSelected &&
                    ParentDeviceUpdate != null &&
                    HasUpdateFlags(DeviceUpdateFlags.Convertable);
            }
        }

        public bool CanConvertParams
        {
            get
            {
                // Unlike CanConvert, this ignores selection and parent, and it requires both ids
                // to have an entry in the conversion configuration.
                return HasUpdateFlags(DeviceUpdateFlags.Convertable) &&
                    BothFoundInConvertConfig;
            }
        }

        private bool BothFoundInConvertConfig
        {
            get
            {
                // FindDevice throws ArgumentException on a null id, so both ids must be set
                // whenever this is read.
                DeviceInfo dummy;
                return ConverterConfig.FindDevice(OldDeviceId, out dummy) &&
                    ConverterConfig.FindDevice(NewDeviceId, out dummy);
            }
        }

        public bool CanUpdate
        {
            get
            {
                // The root is updated whenever it has a node and a new id and is selected. A child
                // is updated only when parameter conversion does not handle it: it lacks the
                // Convertable flag or one of its ids is missing from the configuration, and its
                // first slave connector still matches the new device's.
                if (Node == null || NewDeviceId == null || !IsSelected)
                    return false;

                if (ParentDeviceUpdate == null)
                    return true;

                return (!HasUpdateFlags(DeviceUpdateFlags.Convertable) ||
                    !BothFoundInConvertConfig) && IsInterfaceCompatible();
            }
        }

        public IList<IUnExpectedMsg> ExternalStrings => m_externalStrings;

        #endregion

        #endregion

        #region Member functions

        #region Public Member functions

        public bool IsDeviceUpdated(Guid objectGuid)
        {
            return Node != null && Node.ObjectGuid == objectGuid;
        }

        public void SetObjectName(string objectName)
        {
            ObjectName = objectName;
        }

        public void SetNode(IPSNode node)
        {
            Node = node;
        }

        public void SetObjectGuid(Guid objectGuid)
        {
            ObjectGuid = objectGuid;
        }

        public void SetNewDeviceId(IPSNode node, DeviceCategory category)
        {
            IDeviceIdentification id = DeviceObjectHelper.Instance.GetDeviceId(node);
            // Only fills in a missing new id, and only when the parent already has one;
            // ParentDeviceUpdate must therefore be set whenever the first two checks pass.
            if (id != null && NewDeviceId == null && ParentDeviceUpdate.NewDeviceId != null)
            {
                m_newDeviceId = APEnvironment.DiaDeviceRepo.CreateUnknownDeviceId(id, category);
            }
        }

        // Set null if input device is null
        public void SetNewDeviceId(IDiaDeviceIdentification devId)
        {
            m_newDeviceId = devId?.Clone();
        }

        public bool HasUpdateFlags(DeviceUpdateFlags flag)
        {
            // True when any bit of flag is set, so a combined value such as IsSelected |
            // Convertable passes if either bit is set.
            return ((UpdateFlags & flag) != 0);
        }

        public void ClearUpdateFlags(DeviceUpdateFlags flag)
        {
            // Both setters run ClearSelectedIfRequired afterwards, so clearing IsSelected has no
            // lasting effect while Updated is set.
            UpdateFlags &= ~flag;
            ClearSelectedIfRequired();
        }

        public void SetUpdateFlags(DeviceUpdateFlags flag)
        {
            UpdateFlags |= flag;
            ClearSelectedIfRequired();
        }

        #endregion
        #region Private/Protected Member functions

        private void ClearSelectedIfRequired()
        {
            // Whenever Updated is set, IsSelected is forced on as well.
            if ((UpdateFlags & DeviceUpdateFlags.Updated) != 0)
                UpdateFlags |= DeviceUpdateFlags.IsSelected;
        }

        private void SetNodeProperties(IPSNode node)
        {
            Node = node;
            ObjectGuid = node.ObjectGuid;
            ObjectName = node.GetName(false);
        }

        private void GetDeviceIdsFromNode(IPSNode node, IDeviceIdentification newDeviceId,
            ref IDiaDeviceIdentification deviceId, ref IDiaDeviceIdentification newDiaDeviceId)
        {
            IDeviceIdentification id = DeviceObjectHelper.Instance.GetDeviceId(node);
            if (id != null)
            {
                // Both ids built here get the Unknown category because no device supplies one; a
                // node without an id leaves the old id unset.
                deviceId = APEnvironment.DiaDeviceRepo.CreateUnknownDeviceId(id, DeviceCategory.Unknown);
            }

            if (newDeviceId != null)
            {
                newDiaDeviceId = APEnvironment.DiaDeviceRepo.CreateUnknownDeviceId(newDeviceId, DeviceCategory.Unknown);
            }
        }

        private void GetDeviceIdsFromOriginalDeviceId(IDevice device, IDeviceIdentification newDeviceId,
            ref IDiaDeviceIdentification deviceId, ref IDiaDeviceIdentification newDiaDeviceId)
        {
            // The old id always comes from the device, even when no new id is given.
            deviceId = device.Id.Clone();
            if (newDeviceId == null)
            {
                return;
            }
            IDiaDeviceProperty newIdProperty;
            if (APEnvironment.DiaDeviceRepo.GetDeviceProperty(newDeviceId, out newIdProperty))
            {
                //check queried id is known. if the id is not known, a new id will be created for the unknown id.
                if (APEnvironment.ElreViaDevRepo.GetDevice(newDeviceId) == null)
                {
                    // Use the device category of the device, so that changing the interface version does not change the category.
                    newDiaDeviceId = APEnvironment.DiaDeviceRepo.CreateUnknownDeviceId(newDeviceId, device.Id.DeviceCategory);
                }
                else
                {
                    newDiaDeviceId = newIdProperty.Id;
                }
            }
            else
            {
                // The repository has no properties for this id, so it also becomes an unknown id
                // that keeps the old device's category.
                newDiaDeviceId = APEnvironment.DiaDeviceRepo.CreateUnknownDeviceId(newDeviceId, device.Id.DeviceCategory);
            }
        }

        #endregion
        #region Convertable Member functions

        private bool IsInterfaceCompatible()
        {
            // Compares only the first slave connector of the original object with the first slave
            // connector of the new device's description. A missing object, id or connector on
            // either side gives false.
            if (OriginalDeviceObject == null || NewDeviceId == null)
                return false;

            IConnector oldConn = DeviceObjectHelper.Instance.GetConnectors(OriginalDeviceObject,
                ConnectorRole.Slave).FirstOrDefault();
            if (oldConn == null)
                return false;

            IDeviceDescription newDeviceDescription = APEnvironment.ElreViaDevRepo.GetDevice(NewDeviceId);
            IConnector newConn = DeviceTypeHelper.Instance.GetConnectors(newDeviceDescription,
                ConnectorRole.Slave).FirstOrDefault();

            if (newConn == null)
                return false;

            return DeviceTypeHelper.Instance.HasMatchInterface(
                oldConn, newConn,
                true);
        }

        #endregion
        #region Properties

        /// <summary>
        /// Created only in the full constructor; AddExternalString appends to it, and
        /// ExternalStrings exposes the same list.
        /// </summary>
        private IList<IUnExpectedMsg> m_externalStrings;

        private DeviceUpdateFlags UpdateFlags { get; set; }

        /// <summary>
        /// These two are set through the ref parameters of the two id helpers, which
        /// auto-properties could not be passed to.
        /// </summary>
        private IDiaDeviceIdentification m_deviceId;

        private IDiaDeviceIdentification m_newDeviceId;

        #endregion

        public void AddExternalString(IUnExpectedMsg msg)
        {
            m_externalStrings.Add(msg);
        }
        #endregion
    }

    public class NonDeviceUpdate : DeviceUpdate
    {
        public NonDeviceUpdate()
        {
        }

        /// <summary>
        /// Passes no new id, so NewDeviceId starts null and CanUpdate stays false until
        /// SetNewDeviceId supplies one.
        /// </summary>
        public NonDeviceUpdate(IDeviceUpdate parent, IPSNode node) :
            base(parent, node, null)
        {
        }

        /// <summary>
        /// Takes the same arguments as the other subclasses but discards newDeviceId and
        /// targetComatibleVersion.
        /// </summary>
        public NonDeviceUpdate(IDeviceUpdate parent, IPSNode node,
            IDeviceIdentification newDeviceId, string targetComatibleVersion) : 
            this(parent, node)
        {
            
        }

        public override DeviceCategory? Category
        {
            get
            {
                // Reports no category, unlike every other update type in this file.
                return null;
            }
        }
    }

    public class ControllerUpdate : DeviceUpdate
    {
        public ControllerUpdate(
            IDeviceUpdate parent, IPSNode node,
            IDeviceIdentification newDeviceId, string targetComatibleVersion)
            : base(parent, node, newDeviceId, targetComatibleVersion)
        {
        }

        public override DeviceCategory? Category
        {
            get
            {
                return DeviceCategory.Controller;
            }
        }
    }

    public class SlaveDeviceUpdate : DeviceUpdate
    {
        public SlaveDeviceUpdate(
            IDeviceUpdate parent, IPSNode node,
            IDeviceIdentification newDeviceId, string targetComatibleVersion)
            : base(parent, node, newDeviceId, targetComatibleVersion)
        {
        }
        public override DeviceCategory? Category
        {
            get
            {
                return DeviceCategory.SlaveDevice;
            }
        }
    }

    /// <summary>
    /// Inherits the SlaveDevice category from its base.
    /// </summary>
    public class CouplerUpdate : SlaveDeviceUpdate
    {
        public CouplerUpdate(
            IDeviceUpdate parent, IPSNode node,
            IDeviceIdentification newDeviceId, string targetComatibleVersion)
            : base(parent, node, newDeviceId, targetComatibleVersion)
        {
        }
    }
    public class IODeviceUpdate : DeviceUpdate
    {
        public IODeviceUpdate(
            IDeviceUpdate parent, IPSNode node,
            IDeviceIdentification newDeviceId, string targetComatibleVersion)
            : base(parent, node, newDeviceId, targetComatibleVersion)
        {
        }
        public override DeviceCategory? Category
        {
            get
            {
                return DeviceCategory.IODevice;
            }
        }
    }
    public class NIODeviceUpdate : IODeviceUpdate
    {
        public NIODeviceUpdate(
            IDeviceUpdate parent, IPSNode node,
            IDeviceIdentification newDeviceId, string targetComatibleVersion)
            : base(parent, node, newDeviceId, targetComatibleVersion)
        {
        }
        public override DeviceCategory? Category
        {
            get
            {
                return DeviceCategory.NIODevice;
            }
        }
    }

    public class AdapterUpdate : DeviceUpdate
    {
        public AdapterUpdate(
            IDeviceUpdate parent, IPSNode node,
            IDeviceIdentification newDeviceId, string targetComatibleVersion)
            : base(parent, node, newDeviceId, targetComatibleVersion)
        {
        }

        public override DeviceCategory? Category
        {
            get
            {
                return DeviceCategory.Adapter;
            }
        }
    }
}
