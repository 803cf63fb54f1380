/*
 * Gives the rest of the assembly one static entry point to shared services and extension
 * collections. Nearly every member reads through a single lazily built DependencyBag, whose
 * constructor performs the injection, so all callers share one set of providers. Shared providers
 * are read through their Value on each access, while the non-shared ones are asked to Create on
 * each call. ObjectMgr is the exception: its value is captured during static initialization.
 */
using PELTELOR.ElreVia.CdsCommandExtension;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Components;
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
using System;
using System.Collections.Generic;
using System.Linq;
using CdsObjectsHelper.Editors;
using CodeBase.CommonInterfaces;

namespace Protocols
{
    internal static class AP
    {

        /// <summary>
        /// Lazy with a value factory uses thread-safe execution-and-publication mode, so the bag
        /// and its injection run once even when first access is concurrent; if the constructor
        /// throws, that exception is cached and rethrown on every later access.
        /// </summary>
        private static readonly Lazy<DependencyBag> LazyBag = new Lazy<DependencyBag>(() => new DependencyBag());

        /// <summary>
        /// This is an initializer-backed auto-property, so it is evaluated when the type is
        /// initialized. That forces LazyBag to build on the first use of any AP member, and every
        /// later read returns the same reference.
        /// </summary>
        public static PELTELOR.ElreVia.Core.Objects.IObjectManager8 ObjectMgr { get; } = LazyBag.Value.ObjectMgrProvider.Value;

        public static PELTELOR.ElreVia.DeviceObject.IDeviceRepository DeviceRepository => LazyBag.Value.DeviceRepositoryProvider.Value;

        public static IEnumerable<IMappingAdjusterFactory> MappingAdjusterFactories => LazyBag.Value.MappingAdjusterFactoryProvider.Value;

        public static IStoreDiagnosticVariable StoreDiagnosticVariable => LazyBag.Value.StoreDiagnosticVariableProvider.Value;

        public static IEnumerable<IBindingTypeProvider> UpdateParameterAddressType => LazyBag.Value.ParameterAddressTypeUpdatProvider.Value;

        /// <summary>
        /// CommandMgr comes from the engine rather than from the bag; the explicit cast throws
        /// InvalidCastException if the engine's command manager does not implement the versioned
        /// interface.
        /// </summary>
        public static PELTELOR.ElreVia.Core.ICommandManager11 CommandMgr => (PELTELOR.ElreVia.Core.ICommandManager11)Engine.CommandManager;


        public static PELTELOR.ElreVia.Core.LanguageModel.ICompilerVersionManager6 CompilerVersionManager => LazyBag.Value.CompilerVersionMgrProvider.Value;

        public static PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager21 LanguageModelMgr => LazyBag.Value.LanguageModelMgrProvider.Value;

        public static PELTELOR.ElreVia.Core.Messages.IMessageStorage MessageStorage => LazyBag.Value.MessageStorageProvider.Value;

        public static PELTELOR.ElreVia.Core.IEngine Engine => LazyBag.Value.EngineProvider.Value;

        public static IEventManager EventMgr => LazyBag.Value.EventManagerProvider.Value;

        public static IGroupEditorsManager GroupEditorsMgr => LazyBag.Value.GroupEditorsMgrProvider.Value;

        /// <summary>
        /// Resolved through Projects and Engine on every read, so after a primary-project switch it
        /// returns the new project rather than a cached one.
        /// </summary>
        public static PELTELOR.ElreVia.Core.IProject PrimaryProject => Projects.PrimaryProject;

        public static PELTELOR.ElreVia.Core.IProjects Projects => Engine.Projects;

        public static IEnumerable<IDiagnosticVariableSettings> DiagnosticVariableSettings => LazyBag.Value.DiagnosticVariableSettingsProvider.Value;

        public static IPreventObjectModification PreventObjectModification => LazyBag.Value.PreventObjectModificationProvider.Value;

        public static PELTELOR.ElreVia.Core.Options.IOptionStorage OptionStorage => LazyBag.Value.OptionStorageProvider.Value;

        [Obsolete("Legacy code. It was kept only to allow opening of old projects.")]
        public static IEnumerable<IOverridePreventModificationProperty> OverridePreventModificationProperty => LazyBag.Value.OverridePreventModificationPropertyProvider.Value;

        public static IEnumerable<IOverridePreventModification> OverridePreventModifications => LazyBag.Value.OverridePreventModificationProviders.Value;

        public static PELTELOR.ElreVia.Core.TargetSettings.ITargetSettingsManager2 TargetSettingsMgr => LazyBag.Value.TargetSettingsManagerProvider.Value;

        public static ISeparatedDiagnosticVariable SeparatedDiagnosticVariable => LazyBag.Value.SeparatedDiagnosticVariableProvider.Value;

        /// <summary>
        /// The provider's Create runs on each call instead of reading a shared Value, so callers
        /// should hold on to the result rather than call this repeatedly.
        /// </summary>
        public static IEnumerable<IDiagnosticVariableFormPluginProvider> CreateDiagnosticVariableFormPluginProviders()
        {
            return LazyBag.Value.DiagnosticVariableFormPluginProviders.Create();
        }

        /// <summary>
        /// Where is deferred: IsMatch runs only when the result is enumerated, and nothing is
        /// yielded when no registered setting matches the handle.
        /// </summary>
        public static IEnumerable<IDiagnosticVariableSettings> GetDiagnosticVariableSettingsByProject(int projectHandle)
        {
            return DiagnosticVariableSettings.Where(s => s.IsMatch(projectHandle));
        }

        public static IEnumerable<IServerDiagnosticProvider> CreateServerDiagnosticProviders()
        {
            // Like the plugin providers above, this calls Create on the non-shared provider each
            // time.
            return LazyBag.Value.ServerDiagnosticProviders.Create();
        }
    }
}
