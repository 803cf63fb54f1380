// Stand-in of the host (IDE core) type IModuleSlotObject: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>A module slot object of the application composer (an object below a module instance).</summary>
    public interface IModuleSlotObject : IObject, ISlotInstance2
    {
        /// <summary>The declaration of the slot in the module of the instance; null when the module does not declare it.</summary>
        IModuleSlotDecl Declaration { get; }

        /// <summary>How many instances (owned or referred to) the slot holds.</summary>
        int NumConnections { get; }

        /// <summary>The index of the child object in the slot; -1 when it is none of its children.</summary>
        int GetChildIndex(System.Guid gdChild);
    }
}
