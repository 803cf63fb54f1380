// Written for this build: 173's own declaration handed to the declaration objects (what the dialog holds when it is made: scope, name, type, initial value, address, flags, comment).
using PELTELOR.ElreVia.VarDeclObject;

namespace PELTELOR.ElreVia.AutoDeclare
{
    public class VarDeclaration : IVarDeclaration2
    {
        internal VarDeclaration(AutoDeclare autoDeclare)
        {
            Scope = autoDeclare.Scope;
            Name = autoDeclare.Name;
            Type = autoDeclare.Type;
            InitValue = string.IsNullOrEmpty(autoDeclare.InitValue) ? null : autoDeclare.InitValue;
            Address = string.IsNullOrEmpty(autoDeclare.Address) ? null : autoDeclare.Address;
            Flags = autoDeclare.Flags;
            Comment = string.IsNullOrEmpty(autoDeclare.Comment) ? null : autoDeclare.Comment;
        }

        public VarDeclarationScope Scope { get; }

        public string Name { get; }

        public string Type { get; }

        public string InitValue { get; }

        public string Address { get; }

        public VarDeclarationFlags Flags { get; }

        public string Comment { get; }

        public override string ToString()
        {
            return Name + (Address == null ? "" : " AT " + Address) + " : " + Type + (InitValue == null ? "" : " := " + InitValue) + ";" + (Comment == null ? "" : " // " + Comment);
        }
    }
}
