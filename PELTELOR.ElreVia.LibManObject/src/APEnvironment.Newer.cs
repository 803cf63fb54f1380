// Missing code of part 180 (not shipped): the host services that the newer half of the plug-in (part 146) reaches through
// the plug-in's access point, written for this build in the access point's own manner (injected into its dependency bag).
using System.Collections.Generic;
using System.Linq;
using ELREVIA.Security.SecurityManager;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.ProjectLanguageModel;
using PELTELOR.ElreVia.Core.Security;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DocExport;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.VersionCompatibilityManager;

namespace PELTELOR.ElreVia.LibManObject
{
    internal static partial class APEnvironment
    {
        public static IObjectManagerUtilities CreateObjectMgrUtilities() { return s_bag.Value.ObjectMgrUtilitiesProvider.Value; }
        public static IDeviceManager DeviceMgr { get { return s_bag.Value.DeviceMgrProvider.Value; } }
        public static IJSONDocExport JSONDocExporterOrNull { get { return s_bag.Value.JSONDocExporterProvider.Create(); } }
        public static ILibDocProvider LibDocProviderOrNull { get { return s_bag.Value.LibDocProviderProvider.Value; } }
        public static Profile Profile { get { return s_bag.Value.ProfileInformation.Profile; } }
        public static IProjectInfoServices2 ProjectInfoServices { get { return s_bag.Value.ProjectInfoServicesProvider.Value; } }
        public static IProjectLanguageModel ProjectLanguageModel { get { return s_bag.Value.ProjectLanguageModelProvider.Value; } }
        public static IEnumerable<ISecureServerProvider> SecureServerProviders { get { return s_bag.Value.SecureServerProvidersProvider.Value ?? Enumerable.Empty<ISecureServerProvider>(); } }
        public static ISecurityManager SecurityMgrOrNull { get { return s_bag.Value.SecurityMgrProvider.Value; } }
        public static UnboundPlaceholderService UnboundPlaceholderService { get { return s_bag.Value.UnboundPlaceholderServiceProvider.Value; } }
        public static IVersionCompatibilityManager4 VersionCompatibilityManager4OrNull { get { return s_bag.Value.VersionCompatibilityManagerProvider.Value; } }
    }

    internal partial class DependencyBag
    {
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManagerUtilities> ObjectMgrUtilitiesProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IDeviceManager> DeviceMgrProvider { get; private set; }
        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<ILibDocProvider> LibDocProviderProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IProjectInfoServices2> ProjectInfoServicesProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IProjectLanguageModel> ProjectLanguageModelProvider { get; private set; }
        [InjectMultipleInstances(Shared = true, Optional = true)]
        public ISharedMultipleInstancesProvider<ISecureServerProvider> SecureServerProvidersProvider { get; private set; }
        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<ISecurityManager> SecurityMgrProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<UnboundPlaceholderService> UnboundPlaceholderServiceProvider { get; private set; }
        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<IVersionCompatibilityManager4> VersionCompatibilityManagerProvider { get; private set; }
    }
}
