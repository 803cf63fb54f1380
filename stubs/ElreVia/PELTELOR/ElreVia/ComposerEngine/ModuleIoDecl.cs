// Stand-in of the host's application composer (an IDE core plug-in, not in the repository), type ModuleIoDecl: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.ComposerEngine
{
    /// <summary>An IO a module declares: a section Input or Output in std.Io (its target is the id; Variable := path;).</summary>
    public class ModuleIoDecl : IModuleIoDecl2
    {
        public ModuleIoDecl(string stId, EModuleIo dir, IInstanceAccess variable)
        {
            Id = stId;
            Dir = dir;
            VarInstancePath = variable;
        }

        public string Id { get; }

        public EModuleIo Dir { get; }

        public IInstanceAccess VarInstancePath { get; }


        /// <summary>The name shown (Name := "..."); the id when none is written.</summary>
        public string DisplayName { get { return _stName ?? Id; } set { _stName = value; } }

        string _stName;

        public string Description { get; set; } = string.Empty;

        /// <summary>The IEC type (Type := name;, else the type of the variable).</summary>
        public string Type { get; set; } = string.Empty;

        public string VarPath
        {
            get { return VarInstancePath == null ? string.Empty : VarInstancePath.ToString(); }
        }

        /// <summary>Modifiers := [HIDE, ...];</summary>
        public System.Collections.Generic.IEnumerable<string> Modifiers { get; set; } = new string[0];
        public override string ToString()
        {
            return Dir + " " + Id;
        }
    }
}
