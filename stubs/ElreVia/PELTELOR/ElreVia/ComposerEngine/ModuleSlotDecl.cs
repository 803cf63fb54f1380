// Stand-in of the host's application composer (an IDE core plug-in, not in the repository), type ModuleSlotDecl: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.ComposerEngine
{
    /// <summary>A slot a module declares: a section Slot in std.Slots (its target is the id; Variable := path; ArraySize := path;).</summary>
    public class ModuleSlotDecl : IModuleSlotDecl3
    {
        public ModuleSlotDecl(string stId, string stVarPath, string stArraySizeVarPath)
        {
            Id = stId;
            VarPath = stVarPath ?? string.Empty;
            ArraySizeVarPath = stArraySizeVarPath ?? string.Empty;
        }

        public string Id { get; }

        public string VarPath { get; }

        public string ArraySizeVarPath { get; }


        /// <summary>Role := "..."; the id when none is written.</summary>
        public string Role { get { return _stRole ?? Id; } set { _stRole = value; } }

        string _stRole;

        /// <summary>Ownership := SUBMODULE | REFERENCE; (SUBMODULE when none is written).</summary>
        public ESlotOwnership Ownership { get; set; } = ESlotOwnership.Submodule;

        /// <summary>Single when at most one instance fits (Max := 1;), else Multi.</summary>
        public ESlotType SlotType
        {
            get { return MaxConnections == 1 ? ESlotType.Single : ESlotType.Multi; }
        }

        /// <summary>Min := n; (0 when none is written).</summary>
        public int MinConnections { get; set; }

        /// <summary>Max := n; (0: no limit).</summary>
        public int MaxConnections { get; set; }

        /// <summary>Type := interface; (null for a pointer slot).</summary>
        public IIECType Type { get; set; }

        /// <summary>PointerType := function block; (a slot of POINTER TO the block).</summary>
        public IIECType PointerType { get; set; }

        public string InstPrefix { get; set; } = string.Empty;

        public string DefaultInstName { get; set; } = string.Empty;

        public System.Collections.Generic.IList<string> Pragmas { get; set; } = new System.Collections.Generic.List<string>();

        public System.Collections.Generic.IEnumerable<string> Modifiers { get; set; } = new string[0];
        public override string ToString()
        {
            return Id;
        }
    }
}
