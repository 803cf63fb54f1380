// Stand-in half of the host's visual editor plug-in (type APEnvironment): compiled into part 138 beside its
// fragment files, a plain replacement so the part compiles and runs; not the real host.
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor
{
    /// <summary>The host services the visual editor uses.</summary>
    internal static class APEnvironment
    {
        /// <summary>The engine (with its command line: the browser online mode reads a switch).</summary>
        public static IEngine9 Engine
        {
            get { return (IEngine9)SystemInstances.Engine; }
        }

        public static IOptionStorage OptionStorage
        {
            get { return SystemInstances.OptionStorage; }
        }

        public static IOnlineManager OnlineMgr
        {
            get { return SystemInstances.OnlineMgr; }
        }

        public static IMessageStorage MessageStorage
        {
            get { return SystemInstances.MessageStorage; }
        }

        public static ITargetSettingsManager TargetSettingsMgr
        {
            get { return ComponentManager.Singleton.GetSystemInstance<ITargetSettingsManager>(); }
        }

        public static ITargetSettingsProvider TargetSettingsProvider
        {
            get { return ComponentManager.Singleton.GetSystemInstance<ITargetSettingsProvider>(); }
        }

        /// <summary>The web visualization files of the applications (the browser online mode serves them).</summary>
        public static IWebvisuFileProvider WebvisuFileProvider
        {
            get { return ComponentManager.Singleton.GetSystemInstance<IWebvisuFileProvider>(); }
        }

        public static IObjectManager ObjectMgr
        {
            get { return SystemInstances.ObjectMgr; }
        }

        /// <summary>A new instance of the loaded visualization search plug-in.</summary>
        public static IVisualObjectSearchAlgorithms2 CreateVisualizationAlgorithmHelper()
        {
            return ComponentManager.Singleton.CreateInstance<IVisualObjectSearchAlgorithms2>(
                ComponentManager.Singleton.PlugInCache.GetTypes(typeof(IVisualObjectSearchAlgorithms2).FullName).First());
        }
    }
}
