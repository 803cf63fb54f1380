// Stand-in of the host's application composer (an IDE core plug-in, not in the repository), type ModuleVarArray: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.ComposerEngine
{
    /// <summary>A variable array a module declares (std.VarArrays: VarArray : id).</summary>
    public class ModuleVarArray : IModuleVarArray
    {
        public ModuleVarArray(string stId)
        {
            Id = stId;
        }

        public string Id { get; }

        public IIECType Type { get; set; }

        public string VarPath { get; set; } = string.Empty;

        public string ArraySizeVarPath { get; set; } = string.Empty;

        public string InstanceName { get; set; } = string.Empty;

        public IList<string> Pragmas { get; set; } = new List<string>();

        public override string ToString()
        {
            return Id;
        }
    }
}
