/*
 * Static entry point through which the FDT integration code reaches platform services. Each
 * property or method forwards to a provider held by one lazily built DependencyBag. The bag is
 * constructed, and its dependencies injected, on the first access to any member rather than when
 * the class loads. Properties return the provider's Value on every read, while the Create and
 * TryCreate methods call the provider's Create each time they are invoked. The frame form is read
 * through a proxy object rather than a provider, and the profile name comes from the injected
 * active-profile information.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.FdtCommunicationManager;
using PELTELOR.ElreVia.FdtOemFrameManager;
using PELTELOR.ElreVia.UserManagement;
using PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder;

namespace PELTELOR.ElreVia.FdtIntegration
{
    static class APEnvironment
    {
        /// <summary>
        /// Lazy with this constructor overload is thread-safe, so concurrent first callers share a
        /// single DependencyBag and the injection in its constructor runs once.
        /// </summary>
        private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

        public static IEngine3 Engine
        {
            get { return s_bag.Value.EngineProvider.Value; }
        }

        public static IOnlineManager OnlineMgr
        {
            get { return s_bag.Value.OnlineMgrProvider.Value; }
        }

        public static IObjectManager6 ObjectMgr
        {
            get { return s_bag.Value.ObjectMgrProvider.Value; }
        }

        public static IMessageStorage MessageStorage
        {
            get { return s_bag.Value.MessageStorageProvider.Value; }
        }

        public static IOptionStorage OptionStorage
        {
            get { return s_bag.Value.OptionStorageProvider.Value; }
        }

        public static IWinFormWrapper FrameForm
        {
            // Unlike the other members, this goes through the injected frame-form proxy, so the
            // wrapper returned is whatever the proxy holds at the time of the call.
            get { return s_bag.Value.FrameFormProxy.FrameForm; }
        }

        public static IMessageServiceWithKeys MessageService
        {
            get { return s_bag.Value.MessageServiceProvider.Value; }
        }

        public static ILanguageModelManager LanguageModelMgr
        {
            get { return s_bag.Value.LanguageModelMgrProvider.Value; }
        }

        public static IUserManagement UserManagement
        {
            get { return s_bag.Value.UserManagementProvider.Value; }
        }

        public static IEnumerable<IFdtAdditionalControlFactory> CreateFdtAdditionalControlFactories()
        {
            return s_bag.Value.FdtAdditionalControlFactoriesProvider.Create();
        }

        public static string ProfileName
        {
            get { return s_bag.Value.ProfileInformation.ProfileName; }
        }

        public static IDeviceRepository DeviceRepository
        {
            get { return s_bag.Value.DeviceRepositoryProvider.Value; }
        }

        public static IBuilder2 CreateDeviceDescriptionBuilder()
        {
            return s_bag.Value.DeviceDescriptionBuilderProvider.Create();
        }

        /// <summary>
        /// Backed by a provider injected with Optional = true, so callers test the result for null
        /// before use.
        /// </summary>
        public static IFdtOemFrameManager FdtOemFrameMgrOrNull
        {
            get { return s_bag.Value.FdtOemFrameMgrProvider.Value; }
        }

        public static IEnumerable<IFdtCreateDevDescFactory3> CreateFdtCreateDevDescFactories()
        {
            return s_bag.Value.FdtCreateDevDescFactoriesProvider.Create();
        }

        /// <summary>
        /// Create the FDT communication manager or return null if it can't be created.
        /// </summary>
        /// <returns></returns>
        public static IFdtCommunicationManager TryCreateFdtCommunicationMgr()
        {
            // The provider behind this is injected as optional, which is why callers must be ready
            // for the null result described above.
            return s_bag.Value.FdtCommunicationMgrProvider.Create();
        }

        /// <summary>
        /// Create the FDT Custom Tool strip or return null if it can't be created.
        /// </summary>
        /// <returns></returns>
        public static IFdtCustomToolStrip TryCreateFdtCustomToolStrip()
        {
            return s_bag.Value.FdtCustomToolStripProvider.Create();
        }

        public static IDpiAdapter DpiAdapter 
        {
            get { return s_bag.Value.DpiAdapterProvider.Value; }
        }
    }
}
