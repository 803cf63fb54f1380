// Stand-in of the host's application composer (an IDE core plug-in, not in the repository), type ModuleInstRefDecl: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.ComposerEngine
{
    /// <summary>An instance reference a module declares (std.InstRefs: InstRef : id).</summary>
    public class ModuleInstRefDecl : IModuleInstRefDecl2
    {
        public ModuleInstRefDecl(string stId)
        {
            Id = stId;
        }

        public string Id { get; }

        public string Description { get; set; } = string.Empty;

        /// <summary>Single when at most one instance is named (Max := 1;), else Multi.</summary>
        public EInstRefType InstRefType
        {
            get { return MaxConnections == 1 ? EInstRefType.Single : EInstRefType.Multi; }
        }

        public int MinConnections { get; set; }

        public int MaxConnections { get; set; }

        public IIECType Type { get; set; }

        public bool IsInterfaceType { get; set; }

        public string VarPath { get; set; } = string.Empty;

        public string ArraySizeVarPath { get; set; } = string.Empty;

        public IEnumerable<string> Modifiers { get; set; } = new string[0];

        public override string ToString()
        {
            return Id;
        }
    }
}
