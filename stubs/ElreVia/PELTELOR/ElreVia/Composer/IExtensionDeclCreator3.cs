// Stand-in of the host's application composer (an IDE core plug-in) type IExtensionDeclCreator3: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;
using System.Drawing;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>An extension declaration creator that reads with the composer's caches of icons and texts.</summary>
    public interface IExtensionDeclCreator3 : IExtensionDeclCreator2
    {
        IExtensionDecl Read(int nPrimaryProject, ICompileInfo ci, IMDecl mdclFull, IDictionary<string, KeyValuePair<Icon, string>> iconCache, IDictionary<string, KeyValuePair<string, string>> textCache);
    }
}
