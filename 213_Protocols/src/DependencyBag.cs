/*
 * Holds the providers that AP exposes, filled in by the component-model injection helper. The
 * constructor passes itself to that helper, and the private setters leave injection as the only
 * way the properties are assigned. Single-instance providers are declared without Optional, while
 * every multiple-instance provider is marked Optional. Providers marked Shared are read by AP
 * through Value. The two non-shared collections are read through Create.
 */
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.DeviceObject;
using Protocols.AdjustingMappings;
using Protocols.Diagnostic;
using Protocols.PreventModification;
using Protocols.UpdateParameters;
using ReusedLibraries.Protocols.TargetSettings;
using System;
using CdsObjectsHelper.Editors;
using CodeBase.CommonInterfaces;

namespace Protocols
{
    internal class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            // Injection runs inside the constructor, so by the time AP's Lazy publishes the bag
            // every attributed property has been assigned. No further setup follows.
            CodeBase.Helper.ComponentModelHelper.InjectDependencies((IDependencyInjectable)this);
        }

        /// <summary>
        /// Not Shared, so AP obtains these plugin providers through Create instead of a cached
        /// Value.
        /// </summary>
        [InjectMultipleInstances(Optional = true)]
        public IMultipleInstancesProvider<IDiagnosticVariableFormPluginProvider> DiagnosticVariableFormPluginProviders { get; private set; }
        [InjectMultipleInstances(Optional = true, Shared = true)]
        public ISharedMultipleInstancesProvider<IMappingAdjusterFactory> MappingAdjusterFactoryProvider { get; private set; }
        /// <summary>
        /// The property name is spelled as it stands, and AP reads it under the name
        /// UpdateParameterAddressType, so renaming it means changing both places.
        /// </summary>
        [InjectMultipleInstances(Optional = true, Shared = true)]
        public ISharedMultipleInstancesProvider<IBindingTypeProvider> ParameterAddressTypeUpdatProvider { get; private set; }
        /// <summary>
        /// Single-instance providers carry no Optional flag, unlike the multiple-instance
        /// collections in this class.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.LanguageModel.ICompilerVersionManager6> CompilerVersionMgrProvider { get; private set; }
        [InjectMultipleInstances(Optional = true, Shared = true)]
        public ISharedMultipleInstancesProvider<IDiagnosticVariableSettings> DiagnosticVariableSettingsProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.IEngine> EngineProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEventManager> EventManagerProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<CdsObjectsHelper.Editors.IGroupEditorsManager> GroupEditorsMgrProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager21> LanguageModelMgrProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.Objects.IObjectManager8> ObjectMgrProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.Messages.IMessageStorage> MessageStorageProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IPreventObjectModification> PreventObjectModificationProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.Options.IOptionStorage> OptionStorageProvider { get; private set; }
        /// <summary>
        /// AP's wrapper property is also marked Obsolete. Inside an obsolete member, referencing
        /// this property raises no compiler obsolete warning.
        /// </summary>
        [Obsolete("Legacy code. It was kept only to allow opening of old projects.")]
        [InjectMultipleInstances(Optional = true, Shared = true)]
        public ISharedMultipleInstancesProvider<IOverridePreventModificationProperty> OverridePreventModificationPropertyProvider { get; private set; }
        [InjectMultipleInstances(Optional = true, Shared = true)]
        public ISharedMultipleInstancesProvider<IOverridePreventModification> OverridePreventModificationProviders { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IStoreDiagnosticVariable> StoreDiagnosticVariableProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ITargetSettingsManager2> TargetSettingsManagerProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ISeparatedDiagnosticVariable> SeparatedDiagnosticVariableProvider { get; private set; }
        /// <summary>
        /// Non-shared like DiagnosticVariableFormPluginProviders; AP calls Create on it for each
        /// request.
        /// </summary>
        [InjectMultipleInstances(Optional = true)]
        public IMultipleInstancesProvider<IServerDiagnosticProvider> ServerDiagnosticProviders { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IDeviceRepository> DeviceRepositoryProvider { get; private set; }

        /// <summary>
        /// Required by IDependencyInjectable; it does nothing, so the providers are used exactly as
        /// injected.
        /// </summary>
        public void InjectionComplete()
        {

        }
    }
}
