// Stand-in of the host (IDE core) type ProjectConverterFactoryManager: a plain replacement so the parts compile and run; not the real host.
using System.Linq;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>The project converters of the loaded plug-ins.</summary>
    public class ProjectConverterFactoryManager
    {
        public IProjectConverterFactory[] Factories
        {
            get
            {
                return ComponentManager.Singleton.PlugInCache.GetTypes(typeof(IProjectConverterFactory).FullName)
                    .Select(guid => ComponentManager.Singleton.CreateInstance(guid) as IProjectConverterFactory)
                    .Where(factory => factory != null).ToArray();
            }
        }
    }
}
