// Stand-in of the host's application composer (an IDE core plug-in) type IModuleConnection: a plain replacement so the parts compile and run; not the real host.

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>An instance connected to a slot, and how the slot holds it.</summary>
    public interface IModuleConnection
    {
        ESlotOwnership Ownership { get; }

        IModuleInstance Target { get; }
    }
}
