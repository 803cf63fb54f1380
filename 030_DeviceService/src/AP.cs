using System;
using System.Collections.Generic;
using CodeBase.Helper;
using CodeObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Core.Objects;

namespace DeviceService
{
    /// <summary>
    /// Access to globally accessible services and plug-ins
    /// </summary>
    static class AP
    {
        #region Properties

        /// <summary>
        /// Instances of device constraints providers.
        /// </summary>
        public static IEnumerable<IDeviceConstraintsProvider> DeviceConstraintsProviders =>
            LazyBag.Value.DeviceConstraintsProvidersProvider.Value;

        /// <summary>
        /// Instance of providing for quickly generate match device criteria.
        /// </summary>
        public static IMatchDeviceFactory MatchDeviceFactory =>
            LazyBag.Value.MatchDeviceFactoryProvider.Value;

        /// <summary>
        /// Instance of providing for quickly generate match connector criteria.
        /// </summary>
        public static IMatchConnectorFactory MatchConnectorFactory =>
            LazyBag.Value.MatchConnectorFactoryProvider.Value;

        /// <summary>
        /// Instance of providing for quickly generate match library criteria.
        /// </summary>
        public static IMatchLibraryFactory MatchLibraryFactory =>
            LazyBag.Value.MatchLibraryFactoryProvider.Value;

        /// <summary>
        /// Instance of IDeviceConstraintsFactory plug-in.
        /// </summary>
        public static IDeviceConstraintsFactory DeviceConstraintsFactory =>
            LazyBag.Value.DeviceConstraintsFactoryProvider.Value;

        /// <summary>
        /// Instance of IDeviceConstraintsService plug-in (service factory unique)
        /// </summary>
        public static IDeviceConstraintsService DeviceConstraintsService =>
            LazyBag.Value.DeviceConstraintsServiceProvider.Value;

        /// <summary>
        /// Gets the display name parser.
        /// </summary>
        /// <value>The display name parser.</value>
        public static IDisplayNameParser DisplayNameParser => LazyBag.Value.DisplayNameParserProvider.Value;

        /// <summary>
        /// Gets the language model manager.
        /// </summary>
        /// <value>The language model manager.</value>
        public static ILanguageModelManager LanguageModelMgr => LazyBag.Value.LanguageModelMgrProvider.Value;

        /// <summary>
        /// Instance of ILibraryConstraintsFactory plug-in.
        /// </summary>
        public static ILibraryConstraintsFactory LibraryConstraintsFactory =>
            LazyBag.Value.LibraryConstraintsFactoryProvider.Value;

        /// <summary>
        /// Instance of ILibraryLoader plug-in.
        /// </summary>
        public static ILibraryLoader LibraryLoader => LazyBag.Value.LibraryLoaderProvider.Value;

        /// <summary>
        /// Gets the engine.
        /// </summary>
        public static IEngine Engine => LazyBag.Value.EngineProvider.Value;

        /// <summary>
        /// Instance of IObjectConstraintsFactory plug-in.
        /// </summary>
        public static IObjectConstraintsFactory ObjectConstraintsFactory =>
            LazyBag.Value.ObjectConstraintsFactoryProvider.Value;

        /// <summary>
        /// Object manager to access objects on a device and to activate object tabs
        /// </summary>
        public static IObjectManager ObjectMgr => LazyBag.Value.ObjectMgrProvider.Value;

        /// <summary>
        /// Gets IProjects implementation.
        /// </summary>
        public static IProjects Projects => Engine.Projects;

        /// <summary>
        /// Device repository plugIn
        /// </summary>
        public static IDeviceRepository DeviceRepository => LazyBag.Value.DeviceRepositoryProvider.Value;

        #endregion

        #region Methods

        /// <summary>
        /// Creates instances of the specified device catalogue custom.
        /// </summary>
        /// <returns></returns>
        public static IEnumerable<IDeviceCatalogueCustom> CreateDeviceCatalogueCustoms() =>
            LazyBag.Value.IDeviceCatalogueCustomProvides.Create();

        /// <summary>
        /// Creates instance of provider for device relationship checker.
        /// </summary>
        public static IEnumerable<IDeviceRelationshipChecker> CreateDeviceRelationshipCheckers() =>
            LazyBag.Value.DeviceRelationshipCheckersProvide.Create();

        #endregion

        /// <summary>
        /// Lazy-initialized bag of dependencies.
        /// </summary>
        private static readonly Lazy<DependencyBag> LazyBag = new Lazy<DependencyBag>(
            () => DependencyBag.CreateWithInjection());
    }
}
