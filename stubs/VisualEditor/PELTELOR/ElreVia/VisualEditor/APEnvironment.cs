// Stand-in half of the host's visual editor plug-in (type APEnvironment): compiled into part 138 beside its
// fragment files, a plain replacement so the part compiles and runs; not the real host.
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor
{
    /// <summary>The host services the visual editor uses.</summary>
    internal static class APEnvironment
    {
        public static IEngine Engine
        {
            get { return SystemInstances.Engine; }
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
