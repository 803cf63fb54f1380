// Stand-in of the host (IDE core) type IPreCompileUtilities3: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
    /// <summary>Helpers over the precompiled model and the libraries.</summary>
    public interface IPreCompileUtilities3
    {
        /// <summary>The library a library reference resolves to; null when none.</summary>
        IManagedLibrary GetManagedLib(ILibManItem item);

        /// <summary>The project of the library reached under the namespace path from the project; null when none.</summary>
        IProject GetProjectByLibNamespacePath(int nProjectHandle, string stNamespacePath);

        /// <summary>The open project of the library a library reference resolves to; null when none is open.</summary>
        IProject GetProjectFromLibManItem(ILibManItem item);
    }
}
