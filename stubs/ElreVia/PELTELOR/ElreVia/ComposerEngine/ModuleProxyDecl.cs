// Stand-in of the host's application composer (an IDE core plug-in, not in the repository), type ModuleProxyDecl: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.ComposerEngine
{
    /// <summary>A proxy a module declares (std.Proxies: Proxy : id; FB := function block;).</summary>
    public class ModuleProxyDecl : IModuleProxyDecl
    {
        public ModuleProxyDecl(string stId, IDecl fbDecl)
        {
            Id = stId;
            FBDecl = fbDecl;
        }

        public string Id { get; }

        /// <summary>The function block; null when it is not found.</summary>
        public IDecl FBDecl { get; }
    }
}
