// Stand-in of the host (IDE core) type IImplementationObjectFactory: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ImplementationObject
{
    /// <summary>A factory of a POU implementation language (e.g. ST); lists itself by name.</summary>
    public interface IImplementationObjectFactory
    {
        /// <summary>The language's name, as shown in a choice.</summary>
        string Name { get; }

        /// <summary>A new, empty implementation object of the language.</summary>
        IImplementationObject Create();
    }
}
