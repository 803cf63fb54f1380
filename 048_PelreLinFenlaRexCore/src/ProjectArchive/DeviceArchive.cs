/*
 * Holds the persisted form of a single device: identity, annotation, display name, instance GUID,
 * parent GUID and the GUIDs of its ports, each serialized under the name given in its attribute.
 * ConvertFrom copies the plain fields from a live device, and ConvertTo builds a new device of the
 * requested type from them. Port handling and the full-device overload are left to derived
 * archives, which also use the helpers here for project lookups, unknown identities and bridge
 * search. Equality and hashing use InstanceGuid alone, which is how the shared archive lists
 * detect duplicates.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Interface.Archive;
using PelreLin.FenlaRex.Core.Devices;
using PelreLin.FenlaRex.Devices.Interface;
using PelreLin.FenlaRex.Core.Utilities;

namespace PelreLin.FenlaRex.Core.ProjectArchive
{
	[TypeGuid("{ACB37052-2DF4-4188-8BC0-2EA468371380}")]
	[StorageVersion("1.0.0.1")]
	class DeviceArchive : GenericObject2, IDeviceArchive
	{
		#region members
		[DefaultSerialization("DeviceId")]
		[DefaultDuplication(DuplicationMethod.Reference)]
	    [StorageVersion("1.0.0.1")]
        public IDeviceIdentificationArchive DeviceId { get; set; }

		[DefaultSerialization("Annotation")]
		[DefaultDuplication(DuplicationMethod.Reference)]
        [StorageVersion("1.0.0.1")]
        public string Annotation { get; set; }

        [DefaultSerialization("InstanceGuid")]
        [DefaultDuplication(DuplicationMethod.Reference)]
        [StorageVersion("1.0.0.1")]
        public Guid InstanceGuid { get; set; }

		[DefaultSerialization("DisplayName")]
		[DefaultDuplication(DuplicationMethod.Reference)]
        [StorageVersion("1.0.0.1")]
        public string DisplayName { get; set; }

        [DefaultSerialization("ParentId")]
        [DefaultDuplication(DuplicationMethod.Reference)]
        [StorageVersion("1.0.0.1")]
        public Guid ParentId { get; set; }

        /// <summary>
        /// Port GUIDs are kept in device order; the port archives themselves live in a separate
        /// shared list and are found by GUID.
        /// </summary>
        [DefaultSerialization("Ports")]
        [DefaultDuplication(DuplicationMethod.Reference)]
        [StorageVersion("1.0.0.1")]
        public List<Guid> PortGuidList { get; set; }
        #endregion

        #region properties
        /// <summary>      
        /// Get hash code.      
        /// </summary>       
        public override int GetHashCode()
        {
            // Hashing on InstanceGuid alone matches Equals, so two archives of the same device
            // hash alike even if their other fields differ.
            return InstanceGuid.GetHashCode();
        }

        /// <summary>        
        /// Compare object with another object.        
        /// </summary>        
        public override bool Equals(object obj)
        {
            // The is-check admits derived archive types, so archives of different subclasses with
            // the same InstanceGuid compare equal.
            if (obj == null || !(obj is DeviceArchive))
            {
                return false;
            }
            return InstanceGuid.Equals((obj as DeviceArchive).InstanceGuid);
        }
        #endregion

        protected IDiaDeviceManager DeviceMgr
        {
            get
            {
                // Each access asks the factory for a manager instead of caching one.
                return APEnvironment.DeviceMgrFactory.Create();
            }
        }

        protected IProjectStructureHelper ProjectStructureHelper
        {
            get
            {
                return APEnvironment.ProjectStructureHelper;
            }
        }

        protected IDeviceObjectHelper DeviceObjectHelper
        {
            get
            {
                return APEnvironment.DeviceObjectHelper;
            }
        }
       
        #region IDeviceArchive
		public IDeviceArchive ConvertFrom(IDevice device)
		{
            try
            {
                // ParentId and PortGuidList are not set here. Reading from a null device throws,
                // and the catch turns that into a null result.
                Annotation = device.Annotation;
                DisplayName = device.DisplayName;
                DeviceId = new DeviceIdentificationArchive().ConvertFrom(device.Id);
                InstanceGuid = device.InstanceId;
                return this;
            }
            catch
            {
                return null;
            }
		}

		public T ConvertTo<T>() where T : IDevice, new()
		{
            try
            {
                // If DeviceId is null or its conversion throws, the catch returns default(T),
                // which is null for reference types.
                IDiaDeviceIdentification deviceIdentity = DeviceId.ConvertTo();
                T device = new T()
                {
                    InstanceId = InstanceGuid,
                    Id = deviceIdentity,
                    Annotation = Annotation,
                    DisplayName = DisplayName
                };
                return device;
            }
            catch
            {
                return default(T);
            }
        }

        /// <summary>
        /// The plain archive cannot rebuild a full device and returns null; ControllerArchive
        /// overrides this.
        /// </summary>
        public virtual IDevice ConvertTo(List<IDeviceArchive> deviceArchives, List<IPortArchive> portArchives,
            List<IBridgeArchive> bridgeArchives, List<IFieldbusArchive> fieldbusArchives)
        {
            return null;
        }

        protected void MakeDeviceArchiveUnknown(IDeviceIdentificationArchive deviceIdArchive)
        {
            if (deviceIdArchive == null)
            {
                return;
            }
            // Only product class, code and DDF version are overwritten with the unknown markers.
            // The archive is changed in place, and its other identity fields stay as they were.
            deviceIdArchive.ProductClass = FenlaRexConst.UNKOWN_DDF_PRODUCT_CLASS;
            deviceIdArchive.ProductCode = FenlaRexConst.UNKOWN_DDF_PRODUCT_CODE;
            deviceIdArchive.DDFVersion = FenlaRexConst.UNKOWN_DDF_VERSION;
        }

        protected IBridgeArchive GetFirstBridgeArchive<T>(List<IPortArchive> portArchives, List<IBridgeArchive> bridgeArchives) where T : IBridgeArchive
        {
            try
            {
                // Ports are searched in PortGuidList order and bridges in each port's own order,
                // and the first match found this way is returned. Port GUIDs with no archive or no
                // bridge list are skipped.
                foreach (Guid portGuid in PortGuidList)
                {
                    IPortArchive portArchive = portArchives.Find(item => item.InstanceGuid == portGuid);
                    if (portArchive == null || portArchive.BridgeGuidList == null)
                    {
                        continue;
                    }

                    foreach (Guid bridgeGuid in portArchive.BridgeGuidList)
                    {
                        IBridgeArchive bridgeArchive = bridgeArchives.Find(item => item.InstanceGuid == bridgeGuid);
                        // A bridge GUID with no archive gives null from Find, which fails the type
                        // test and is passed over.
                        if (bridgeArchive is T)
                        {
                            return bridgeArchive;
                        }
                    }
                }
                return null;
            }
            catch
            {
                // A null PortGuidList or null lookup list throws and lands here, giving the same
                // null as finding no match.
                return null;
            }
        }
        #endregion
    }
}
