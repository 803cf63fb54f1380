/*
 * Serializable archive objects that record the guids of bridge-related project nodes (adapters,
 * master adapters, slave adapters) so they can be stored and restored with a project. Each
 * ConvertFrom copies guids from a live adapter into the archive and returns the same instance.
 * ConvertTo on master and slave archives first calls IsSupportBridge, which finds the node by
 * InstanceGuid, gets its device object and asks the device repository whether it knows that
 * device. The copy variants override that check so it always passes. CompatibilityController
 * exposes fixed version strings per storage version and computes the product version from assembly
 * attributes, caching it in a static field.
 */
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Interface.Archive;
using PelreLin.FenlaRex.Core.Utilities;
using PelreLin.FenlaRex.Devices;
using PelreLin.FenlaRex.Devices.Interface;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using gaien = global::PelreLin.FenlaRex.Core;

namespace PelreLin.FenlaRex.Core.ProjectArchive
{
    [TypeGuid("{C7320F79-9CBC-4D28-A856-C3C90E5E4C2D}")]
    [StorageVersion("1.0.0.1")]
    internal class BridgeArchive : GenericObject2, IBridgeArchive
    {
        /// <summary>
        /// This guid is the archive's identity: Equals and GetHashCode compare nothing else.
        /// </summary>
        [DefaultSerialization("InstanceGuid"),
        DefaultDuplication(DuplicationMethod.Reference)]
        [StorageVersion("1.0.0.1")]
        public Guid InstanceGuid { get; set; }

        public BridgeArchive()
        {
        }

        /// <summary>
        /// Returns this so calls can be chained; the subclass ConvertFrom overloads reuse it to
        /// store the guid they pick from their adapter.
        /// </summary>
        public IBridgeArchive ConvertFrom(Guid instanceGuid)
        {
            InstanceGuid = instanceGuid;
            return this;
        }

        /// <summary>
        /// Fails closed: a guid with no node in the project structure, or a node without an
        /// IDeviceObject5, gives false before the repository is consulted.
        /// </summary>
        protected virtual bool IsSupportBridge()
        {
            IPSNode device = ProjectStructureHelper.FindNode(InstanceGuid);
            if (device == null)
            {
                return false;
            }

            IDeviceObject5 deviceObj = this.DeviceObjectHelper.GetDeviceObject(device) as IDeviceObject5;
            if (deviceObj == null)
            {
                return false;
            }

            IDiaDeviceProperty properties;
            // A property entry in the repository for the device's identification is enough to
            // accept the bridge.
            bool rc = APEnvironment.DiaDeviceRepo.GetDeviceProperty(deviceObj.DeviceIdentificationNoSimulation, out properties);
            if (rc == true)
            {
                return true;
            }
            else
            {
                // Otherwise the bridge is accepted when any repository adapter has a fieldbus type
                // value below 2048 and an id type equal to the device's identification type. For
                // example, an adapter with value 16 and a matching type passes, while one with
                // 4096 does not.
                if (APEnvironment.DiaDeviceRepo.GetAllAdapters().Any(adapter => (int)adapter.FieldbusType < 2048 && adapter.Id.Type == deviceObj.DeviceIdentificationNoSimulation.Type))
                {
                    return true;
                }
            }

            return false;
        }
        /// <summary>
        /// Hashing on InstanceGuid alone keeps hash codes consistent with Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return InstanceGuid.GetHashCode();
        }
        public override bool Equals(object obj)
        {
            // `is BridgeArchive` also accepts subclasses, so an IOBridgeArchive and a
            // MasterBridgeArchive holding the same guid compare equal.
            if (obj == null || !(obj is BridgeArchive))
            {
                return false;
            }
            return this.InstanceGuid.Equals((obj as BridgeArchive).InstanceGuid);
        }

        /// <summary>
        /// Creates a new manager through the factory on each read and, unlike
        /// APEnvironment.DeviceMgr, returns it without casting.
        /// </summary>
        protected IDiaDeviceManager DeviceMgr
        {
            get { return APEnvironment.DeviceMgrFactory.Create(); }
        }

        protected IDeviceObjectHelper DeviceObjectHelper
        {
            get { return APEnvironment.DeviceObjectHelper; }
        }

        protected IProjectStructureHelper ProjectStructureHelper
        {
            get { return APEnvironment.ProjectStructureHelper; }
        }
        
    }

    [TypeGuid("{B3E62107-59A5-4E73-8BC7-9193CC1E5009}")]
    [StorageVersion("1.0.0.1")]
    internal class IOBridgeArchive : BridgeArchive, IIOBridgeArchive
    {
        public IOBridgeArchive()
        { }
    }

    [TypeGuid("{00C4DFF5-5879-454B-B20C-FA42477A21F5}")]
    [StorageVersion("1.0.0.1")]
    internal class AdapterBridgeArchive : BridgeArchive, IAdapterBridgeArchive
    {
        public AdapterBridgeArchive()
        { }

        /// <summary>
        /// A null adapter gives null instead of this; otherwise the adapter's AdapterGuid becomes
        /// InstanceGuid.
        /// </summary>
        public IAdapterBridgeArchive ConvertFrom(PelreLin.FenlaRex.Devices.Interface.IAdapter adapter)
        {
            if (adapter == null)
            {
                return null;
            }

            base.ConvertFrom(adapter.AdapterGuid);
            return this;
        }
    }

    [TypeGuid("{3A01F868-33CD-4BF7-BA7B-4466181F3607}")]
    [StorageVersion("1.0.0.1")]
    internal class MasterBridgeArchive : BridgeArchive, IMasterBridgeArchive
    {
        public MasterBridgeArchive()
        { }

        /// <summary>
        /// A null master gives null; otherwise the master's MasterAdapterGuid becomes InstanceGuid.
        /// </summary>
        public IMasterBridgeArchive ConvertFrom(IMasterAdapter master)
        {
            if (master == null)
            {
                return null;
            }

            base.ConvertFrom(master.MasterAdapterGuid);
            return this;
        }

        /// <summary>
        /// Guid.Empty marks an unsupported bridge, so callers must compare against it rather than
        /// expect an exception.
        /// </summary>
        public Guid ConvertTo()
        {
            if (!IsSupportBridge())
            {
                return System.Guid.Empty;
            }

            return this.InstanceGuid;
        }
    }

    [TypeGuid("{82231BC5-9701-4F28-B5EA-AB578D16FEB0}")]
    [StorageVersion("1.0.0.3")]
    internal class MasterBridgeCopyArchive : MasterBridgeArchive
    {
        /// <summary>
        /// Skips the project lookup, so ConvertTo always returns the stored guid even when the node
        /// is not present in the project.
        /// </summary>
        protected override bool IsSupportBridge()
        {
            return true;
        }
        public MasterBridgeCopyArchive()
        { }
    }

    [TypeGuid("{9CA2F1EA-AC2F-47A7-9990-FE60ED2091F3}")]
    [StorageVersion("1.0.0.1")]
    internal class SlaveBridgeArchive : BridgeArchive, ISlaveBridgeArchive
    {
        /// <summary>
        /// Stored alongside the slave node guid so ConvertTo can rebuild the link to its master.
        /// </summary>
        [DefaultSerialization("MasterAdapterGuid"),
        DefaultDuplication(DuplicationMethod.Reference)]
        [StorageVersion("1.0.0.1")]
        public Guid MasterAdapterGuid { get; set; }

        /// <summary>
        /// Stored under the key StandaloneSlaveNodeGuid. ConvertFrom puts exactly one entry in it,
        /// and ConvertTo reads only the first.
        /// </summary>
        [DefaultSerialization("StandaloneSlaveNodeGuid"),
        DefaultDuplication(DuplicationMethod.Reference)]
        [StorageVersion("1.0.0.1")]
        public List<Guid> PairNodeGuidList { get; set; }
        
        public SlaveBridgeArchive()
        { }

        public ISlaveBridgeArchive ConvertFrom(ISlaveAdapter slave)
        {
            if (slave == null)
            {
                return null;
            }

            base.ConvertFrom(slave.SlaveNodeGuid);
            this.MasterAdapterGuid = slave.MasterAdapterGuid;
            // A fresh list replaces any earlier one, so calling ConvertFrom twice does not
            // accumulate guids.
            PairNodeGuidList = new List<Guid>();
            PairNodeGuidList.Add(slave.StandaloneSlaveNodeGuid);
            return this;
        }

        public ISlaveAdapter ConvertTo()
        {
            if (!IsSupportBridge())
            {
                return null;
            }

            // A null or empty list, such as an archive loaded without this value, yields
            // Guid.Empty for the standalone slave guid.
            System.Guid standalonselaveInstanceGuid = PairNodeGuidList != null && PairNodeGuidList.Count > 0 ? PairNodeGuidList[0] : System.Guid.Empty;
            // Reverses ConvertFrom: InstanceGuid goes back into SlaveNodeGuid, and a new
            // SlaveAdapter is built each call.
            return new gaien.Devices.SlaveAdapter
            {
                MasterAdapterGuid = this.MasterAdapterGuid,
                SlaveNodeGuid = this.InstanceGuid,
                StandaloneSlaveNodeGuid = standalonselaveInstanceGuid,
            };
        }
    }

    [TypeGuid("{2D6836B2-4288-4A40-A4E0-82867C0F386C}")]
    [StorageVersion("1.0.0.3")]
    internal class SlaveBridgeCopyArchive : SlaveBridgeArchive
    {
        /// <summary>
        /// Always supported, so ConvertTo rebuilds the slave adapter whether or not its node exists
        /// in the project.
        /// </summary>
        protected override bool IsSupportBridge()
        {
            return true;
        }

        public SlaveBridgeCopyArchive()
        { }
    }

    /// <summary>
    /// Controller archive
    /// </summary>
    [TypeGuid("{5ADEB197-8D00-4845-B166-3498EBA1C832}")]
    [StorageVersion("1.0.0.1")]
    [Obsolete("Keep for the project compatiblity with the previous versions before V1.3")]
    public class CompatibilityController : PELTELOR.ElreVia.Core.Objects.GenericObject2
    {
        /* Provides the version of "PC Plus" project which is before "PC Plus" V1.3 */
        [DefaultSerialization("ProductVersion_1_0_0_1"), DefaultDuplication(DuplicationMethod.Reference)]
        [StorageVersion("1.0.0.1")]
        public string ProductVersion_1_0_0_1 { get { return "0.5.0"; } private set { } }

        /// <summary>
        /// Each getter returns a constant and each setter discards its value, so loading a project
        /// never changes what these properties report.
        /// </summary>
        [DefaultSerialization("ProductVersion_1_0_0_2"), DefaultDuplication(DuplicationMethod.Reference)]
        [StorageVersion("1.0.0.2")]
        public string ProductVersion_1_0_0_2 { get { return "0.5.1"; } private set { } }

        [DefaultSerialization("ProductVersion_1_0_0_3"), DefaultDuplication(DuplicationMethod.Reference)]
        [StorageVersion("1.0.0.3")]
        public string ProductVersion_1_0_0_3 { get { return "1.0.0"; } private set { } }

        [DefaultSerialization("ProductVersion_1_1_0_0"), DefaultDuplication(DuplicationMethod.Reference)]
        [StorageVersion("1.1.0.0")]
        public string ProductVersion_1_1_0_0 { get { return "1.1.0"; } private set { } }

        [DefaultSerialization("ProductVersion_1_2_0_0"), DefaultDuplication(DuplicationMethod.Reference)]
        [StorageVersion("1.2.0.0")]
        public string ProductVersion_1_2_0_0 { get { return "1.2.0"; } private set { } }

        /// <summary>
        /// Cache filled on the first call to GetProductVersionStr. An empty informational version
        /// leaves it empty, so the lookup is repeated on the next call.
        /// </summary>
        private static string _productVersion;
        public CompatibilityController()
        { }

        public static System.Version GetProductVersion()
        {
            System.Version v;
            if (System.Version.TryParse(GetProductVersionStr(), out v))
            {
                return v;
            }

            v = typeof(gaien.ProjectArchive.CompatibilityController).Assembly.GetName().Version;
            return new System.Version(v.Major, v.Minor, v.Build);
        }

        public static string GetProductVersionStr()
        {
            if (string.IsNullOrEmpty(_productVersion))
            {
                /* Try to get the "InformationalVersionAttribute". If not, use Assembly version    */
                var attri = typeof(gaien.ProjectArchive.CompatibilityController).Assembly.GetCustomAttribute<System.Reflection.AssemblyInformationalVersionAttribute>();
                // ToString(3) keeps major.minor.build, so a missing informational attribute yields
                // a string like "1.3.2".
                _productVersion = attri != null ? attri.InformationalVersion : typeof(gaien.ProjectArchive.CompatibilityController).Assembly.GetName().Version.ToString(3);
            }

            return _productVersion;
        }
    }
}
