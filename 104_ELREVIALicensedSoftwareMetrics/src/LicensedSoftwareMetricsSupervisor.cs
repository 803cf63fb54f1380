using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LicenseManagement;

namespace ELREVIA.LicensedSoftwareMetrics
{
    /// <summary>
    /// Keeps the licensed software metric providers of each device: one instance of every loaded
    /// provider type, duplicated and initialized per device at its first use. It owns the
    /// observers of the object structure and the language model, which tell the providers about
    /// changes, and the registry of the pages' controllers.
    /// </summary>
    internal class LicensedSoftwareMetricsSupervisor
    {
        private readonly Dictionary<Tuple<int, Guid>, List<ILicensedSoftwareMetricProvider>> _htProvidersOfDevices = new Dictionary<Tuple<int, Guid>, List<ILicensedSoftwareMetricProvider>>();
        private readonly Lazy<List<ILicensedSoftwareMetricProvider>> _prototypes = new Lazy<List<ILicensedSoftwareMetricProvider>>(() => APEnvironment.CreateLicensedSoftwareMetricProviders().ToList());
        private readonly LanguageModelObserver _languageModelObserver;
        private readonly ObjectStructureObserver _objectStructureObserver;

        internal LicensedSoftwareMetricsSupervisor()
        {
            ControllerNotifier = new LicensedSoftwareMetricsControllerNotifier();
            DeviceLicenseCollector = new DeviceLicenseCollector();
            LicenseConsumptionReader = new LicenseConsumptionReader();
            _languageModelObserver = new LanguageModelObserver();
            _objectStructureObserver = new ObjectStructureObserver();
        }

        internal LicensedSoftwareMetricsControllerNotifier ControllerNotifier { get; private set; }

        internal DeviceLicenseCollector DeviceLicenseCollector { get; private set; }

        internal LicenseConsumptionReader LicenseConsumptionReader { get; private set; }

        /// <summary>The providers of the device, created and initialized at the first call for it.</summary>
        internal IEnumerable<ILicensedSoftwareMetricProvider> GetLicensedSoftwareMetricProvidersOfDevice(int iProjectHandle, Guid gdDevice)
        {
            var key = Tuple.Create(iProjectHandle, gdDevice);
            List<ILicensedSoftwareMetricProvider> providers;
            if (!_htProvidersOfDevices.TryGetValue(key, out providers))
            {
                providers = new List<ILicensedSoftwareMetricProvider>();
                foreach (ILicensedSoftwareMetricProvider prototype in _prototypes.Value)
                {
                    ILicensedSoftwareMetricProvider provider = prototype.Duplicate();
                    provider.Initialize(iProjectHandle, gdDevice);
                    providers.Add(provider);
                }
                _htProvidersOfDevices[key] = providers;
            }
            return providers;
        }

        /// <summary>The providers of every device that was asked for so far.</summary>
        internal IEnumerable<ILicensedSoftwareMetricProvider> AllProvidersOfAllDevices
        {
            get { return _htProvidersOfDevices.Values.SelectMany(providers => providers).ToList(); }
        }

        /// <summary>The providers of the device (in the primary project) that count the object.</summary>
        internal IEnumerable<ILicensedSoftwareMetricProvider> DetermineLicensedSoftwareMetricProviders(Guid gdObject, Guid gdDevice)
        {
            IProject primaryProject = APEnvironment.Engine.Projects.PrimaryProject;
            if (primaryProject == null)
                return Enumerable.Empty<ILicensedSoftwareMetricProvider>();
            return GetLicensedSoftwareMetricProvidersOfDevice(primaryProject.Handle, gdDevice)
                .Where(provider => provider.IsRelevantObject(primaryProject.Handle, gdObject, gdDevice)).ToList();
        }

        /// <summary>The providers of the device that the application (in the primary project) runs on.</summary>
        internal IEnumerable<ILicensedSoftwareMetricProvider> DetermineLicensedSoftwareMetricProviders(Guid gdApplication)
        {
            IProject primaryProject = APEnvironment.Engine.Projects.PrimaryProject;
            if (primaryProject == null || !APEnvironment.ObjectMgr.ExistsObject(primaryProject.Handle, gdApplication))
                return Enumerable.Empty<ILicensedSoftwareMetricProvider>();
            IMetaObjectStub device = APEnvironment.DeviceMgr.GetPlcDevice(primaryProject.Handle, gdApplication);
            if (device == null)
                return Enumerable.Empty<ILicensedSoftwareMetricProvider>();
            return GetLicensedSoftwareMetricProvidersOfDevice(primaryProject.Handle, device.ObjectGuid).ToList();
        }

        /// <summary>Whether any provider counts objects of that type.</summary>
        internal bool IsRelevantObject(Type objectType)
        {
            return _prototypes.Value.Any(provider => CountsObjectType(provider, objectType));
        }

        /// <summary>The providers of the device that count objects of the object's type.</summary>
        internal IEnumerable<ILicensedSoftwareMetricProvider> CollectAffectedProviders(IMetaObjectStub objectStub, IMetaObjectStub deviceStub)
        {
            return GetLicensedSoftwareMetricProvidersOfDevice(objectStub.ProjectHandle, deviceStub.ObjectGuid)
                .Where(provider => CountsObjectType(provider, objectStub.ObjectType)).ToList();
        }

        /// <summary>Build, Clean of an application: its providers drop its sizes and the pages refresh.</summary>
        internal void OnClean(Guid gdApplication)
        {
            _languageModelObserver.OnClean(gdApplication);
        }

        private static bool CountsObjectType(ILicensedSoftwareMetricProvider provider, Type objectType)
        {
            return provider.RelevantObjectTypes != null && provider.RelevantObjectTypes.Any(type => type.IsAssignableFrom(objectType));
        }
    }
}
