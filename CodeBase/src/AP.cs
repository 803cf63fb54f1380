// Missing vendor code (namespace CodeBase: the family's access point to the host's services), written for this build
// with only the members that 013's files use; not the vendor's own file. Compiled into 013_CodeBase.
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.TargetSettings;

namespace CodeBase
{
    /// <summary>
    /// The host's services, asked of the component manager on each access (so a test's or the program's current
    /// system instances are used).
    /// </summary>
    internal static class AP
    {
        public static PELTELOR.ElreVia.DeviceObject.IDeviceRepository DeviceRepository { get { return ComponentManager.Singleton.GetSystemInstance<PELTELOR.ElreVia.DeviceObject.IDeviceRepository>(); } }

        public static IProjects Projects { get { return Engine.Projects; } }

        public static IEngine Engine { get { return ComponentManager.Singleton.GetSystemInstance<IEngine>(); } }

        public static ILanguageModelManager LanguageModelMgr { get { return ComponentManager.Singleton.GetSystemInstance<ILanguageModelManager>(); } }

        public static IMessageStorage MessageStorage { get { return ComponentManager.Singleton.GetSystemInstance<IMessageStorage>(); } }

        public static IObjectManager ObjectMgr { get { return ComponentManager.Singleton.GetSystemInstance<IObjectManager>(); } }

        public static IOnlineManager OnlineMgr { get { return ComponentManager.Singleton.GetSystemInstance<IOnlineManager>(); } }

        public static IOptionStorage OptionStorage { get { return ComponentManager.Singleton.GetSystemInstance<IOptionStorage>(); } }

        public static ITargetSettingsManager TargetSettingsMgr { get { return ComponentManager.Singleton.GetSystemInstance<ITargetSettingsManager>(); } }

        public static PELTELOR.ElreVia.VersionCompatibilityManager.IVersionCompatibilityManager VersionCompatibilityManager { get { return ComponentManager.Singleton.GetSystemInstance<PELTELOR.ElreVia.VersionCompatibilityManager.IVersionCompatibilityManager>(); } }

        /// <summary>The project structure of the project (the object manager's).</summary>
        public static IProjectStructure GetProjectStructure(int projectHandle)
        {
            return CodeBase.Extensions.ObjectManagerExtension.GetProjectStructure(ObjectMgr, projectHandle);
        }

        /// <summary>A new instance of each ignore-property provider the component model knows (classes marked with a type guid).</summary>
        public static CodeBase.DeviceBinding.IIgnorePropertyProvider[] CreateIgnorePropertyProviders()
        {
            var providers = new System.Collections.Generic.List<CodeBase.DeviceBinding.IIgnorePropertyProvider>();
            foreach (System.Guid typeGuid in ComponentManager.Singleton.PlugInCache.GetTypes(typeof(CodeBase.DeviceBinding.IIgnorePropertyProvider).FullName))
            {
                providers.Add(ComponentManager.Singleton.CreateInstance<CodeBase.DeviceBinding.IIgnorePropertyProvider>(typeGuid));
            }

            return providers.ToArray();
        }
    }
}
