// Stand-in of the host's application composer (an IDE core plug-in, not in the repository), type ModuleParamDecl: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.ComposerEngine
{
    /// <summary>A parameter a module declares: a section Param in std.Parameters (its target is the id; Variable := path; Default := literal;).</summary>
    public class ModuleParamDecl : IModuleParamDecl2, IModuleParamDecl4
    {
        public ModuleParamDecl(string stId, IInstanceAccess variable, string stInitialValue)
        {
            Id = stId;
            VarInstancePath = variable;
            InitialValue = stInitialValue;
        }

        public string Id { get; }

        public IInstanceAccess VarInstancePath { get; }

        public string InitialValue { get; }


        /// <summary>The name shown (Name := "..."); the id when none is written.</summary>
        public string Name { get { return _stName ?? Id; } set { _stName = value; } }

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

        /// <summary>Min := literal; (null when not written).</summary>
        public string Min { get; set; }

        /// <summary>Max := literal; (null when not written).</summary>
        public string Max { get; set; }

        /// <summary>Group := id; (null when not written).</summary>
        public string GroupID { get; set; }

        /// <summary>GroupName := "..."; (null when not written).</summary>
        public string GroupName { get; set; }
        public override string ToString()
        {
            return Id;
        }
    }
}
