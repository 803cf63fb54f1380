// Stand-in of the host (IDE core) type DevDescFilter of the EtherCAT plug-in: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Ethercat
{
    /// <summary>The installed descriptions of EtherCAT slaves (type 65) and their modules (type 68), read from the device repository when made.</summary>
    internal class DevDescFilter
    {
        internal DevDescFilter()
        {
            var slaves = new List<IDeviceDescription>();
            var bag = new DependencyBag();
            ComponentModel.Singleton.InjectDependencies(bag, typeof(DependencyBag));
            IDeviceRepository repository;
            try
            {
                repository = bag.DeviceRepositoryProvider?.Value;
            }
            catch (System.InvalidOperationException)
            {
                // No plug-in of the program is a device repository: no description is installed.
                repository = null;
            }
            if (repository != null)
            {
                foreach (IDeviceDescription description in repository.GetAllDevices())
                {
                    int nType = description.DeviceIdentification.Type;
                    if (nType == EthercatScanFactory.ETHERCAT_SLAVE_DEVICE_TYPE || nType == EthercatScanFactory.ETHERCAT_MODULE_DEVICE_TYPE)
                        slaves.Add(description);
                }
            }
            EthercatSlaves = slaves;
        }

        public IList<IDeviceDescription> EthercatSlaves { get; }

        /// <summary>The device repository, as the component model gives it.</summary>
        class DependencyBag : IDependencyInjectable
        {
            public void InjectionComplete()
            {
            }

            [InjectSingleInstance(Shared = true)]
            public ISharedSingleInstanceProvider<IDeviceRepository> DeviceRepositoryProvider { get; private set; }
        }
    }
}
