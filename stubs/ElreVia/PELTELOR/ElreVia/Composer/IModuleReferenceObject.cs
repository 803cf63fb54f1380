// Stand-in of the host (IDE core) type IModuleReferenceObject: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>A module reference object of the application composer (in a slot, a reference to an instance that lies elsewhere).</summary>
    public interface IModuleReferenceObject : IObject, IModuleConnection
    {
        /// <summary>The path of the instance referred to, as stored (also when that instance is gone).</summary>
        string TargetPath { get; }
    }
}
