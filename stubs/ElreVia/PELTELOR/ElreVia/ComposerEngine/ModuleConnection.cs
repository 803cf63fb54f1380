// Stand-in of the host's application composer (an IDE core plug-in, not in the repository), type ModuleConnection: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.ComposerEngine
{
    /// <summary>An instance connected to a slot.</summary>
    public class ModuleConnection : IModuleConnection
    {
        public ModuleConnection(ESlotOwnership ownership, IModuleInstance target)
        {
            Ownership = ownership;
            Target = target;
        }

        public ESlotOwnership Ownership { get; }

        public IModuleInstance Target { get; }
    }
}
