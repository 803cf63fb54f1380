// Stand-in of the host (IDE core) type ICompileContext17: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A compile context that finds the instances of a function block type of a library.</summary>
    public interface ICompileContext17 : ICompileContext12
    {
        /// <summary>The context this one is built on (e.g. of the parent application), or null.</summary>
        ICompileContext ParentContext { get; }

        /// <summary>The instance paths of the function block <paramref name="stFbName"/> of library <paramref name="stLibrary"/> by <paramref name="stVendor"/>.</summary>
        IEnumerable<string> InstancePaths(string stFbName, string stLibrary, string stVendor);
    }
}
