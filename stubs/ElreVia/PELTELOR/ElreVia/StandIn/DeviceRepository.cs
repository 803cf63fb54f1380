// Stand-in of the host (IDE core) type DeviceRepository: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>The device repository of the stand-in host (a system instance). (The real one, part 176, is not in the build.)</summary>
    [TypeGuid("{8E2B6C14-5F3A-4D97-A1C8-3B7E9D2F6A50}")]
    [SystemInterface("PELTELOR.ElreVia.DeviceObject.IDeviceRepository")]
    public class DeviceRepository : IDeviceRepository
    {
        public IDeviceIdentification CreateDeviceIdentification(int nType, string stId, string stVersion)
        {
            return new DeviceIdentification(nType, stId, stVersion);
        }

        /// <summary>The stand-in has no device descriptions installed.</summary>
        public IDeviceDescription[] GetAllDevices()
        {
            return new IDeviceDescription[0];
        }

        /// <summary>The stand-in has no device descriptions installed, so none fits below any device.</summary>
        public IDeviceCollection GetAllDevices(IDeviceIdentification contextDeviceId)
        {
            return new DeviceCollection();
        }

        /// <summary>The stand-in reads no repository folder: it has no sources.</summary>
        public IRepositorySourceCollection Sources
        {
            get { return new SourceCollection(); }
        }

        /// <summary>The stand-in has no sources, so none holds a device description.</summary>
        public IDeviceCollection GetAllDevices(IRepositorySource source)
        {
            return new DeviceCollection();
        }

        class SourceCollection : IRepositorySourceCollection
        {
            public int Count
            {
                get { return 0; }
            }

            public IRepositorySource this[int nIndex]
            {
                get { throw new System.ArgumentOutOfRangeException("nIndex"); }
            }

            public System.Collections.IEnumerator GetEnumerator()
            {
                return new IRepositorySource[0].GetEnumerator();
            }
        }

        /// <summary>Never raised: the stand-in installs no device descriptions.</summary>
        public event DescriptionEventHandler DescriptionInstalled { add { } remove { } }

        public event DescriptionEventHandler DescriptionUninstalled { add { } remove { } }

        public event DescriptionEventHandler DescriptionUpdated { add { } remove { } }

        class DeviceCollection : IDeviceCollection
        {
            public System.Collections.IEnumerator GetEnumerator()
            {
                return new IDeviceDescription[0].GetEnumerator();
            }
        }
    }
}
