// Stand-in of the host's application composer (an IDE core plug-in) type IModuleSlotDecl: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Composer
{
    /// <summary>A slot a module declares (a section Slot in std.Slots; its target is the slot's id).</summary>
    public interface IModuleSlotDecl
    {
        string Id { get; }

        /// <summary>The variable of the module's function block that refers to the slot's instances (Variable := path;).</summary>
        string VarPath { get; }

        /// <summary>The variable that receives the number of the slot's instances (ArraySize := path;); empty when none.</summary>
        string ArraySizeVarPath { get; }

        /// <summary>The role the slot's instances play (Role := "..."; else the id).</summary>
        string Role { get; }

        /// <summary>Whether the slot owns its instances or refers to instances elsewhere.</summary>
        ESlotOwnership Ownership { get; }

        ESlotType SlotType { get; }

        int MinConnections { get; }

        /// <summary>0: no limit.</summary>
        int MaxConnections { get; }

        /// <summary>The type the slot's instances' function blocks implement (an interface); null when the slot has a pointer type.</summary>
        IIECType Type { get; }

        /// <summary>The prefix of the names of new instances in the slot.</summary>
        string InstPrefix { get; }

        System.Collections.Generic.IList<string> Pragmas { get; }
    }
}
