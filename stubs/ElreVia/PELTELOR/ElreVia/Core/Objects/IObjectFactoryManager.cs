// Stand-in of the host (IDE core) type IObjectFactoryManager: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>The object factories of the loaded plug-ins.</summary>
    public interface IObjectFactoryManager
    {
        /// <summary>The factory with the type guid, or null when no such factory is loaded.</summary>
        IObjectFactory GetFactory(Guid factoryGuid);

        /// <summary>The factories of all loaded plug-ins.</summary>
        IObjectFactory[] Factories { get; }

        /// <summary>The factories whose objects are of the type (or derive from it).</summary>
        IObjectFactory[] GetFactories(Type objectType);
    }
}
