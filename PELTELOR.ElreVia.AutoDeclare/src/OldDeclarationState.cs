// Written for this build: 173's own record of the declaration as it was before the dialog (for a declaration that is changed: rename, move, other properties).
using PELTELOR.ElreVia.VarDeclObject;

namespace PELTELOR.ElreVia.AutoDeclare
{
    internal class OldDeclarationState
    {
        private readonly AutoDeclare _autoDeclare;

        public OldDeclarationState(AutoDeclare autoDeclare)
        {
            _autoDeclare = autoDeclare;
            Name = autoDeclare.Name;
            Scope = autoDeclare.Scope;
            Type = autoDeclare.Type;
            InitValue = autoDeclare.InitValue;
            Address = autoDeclare.Address;
            Comment = autoDeclare.Comment;
            Flags = autoDeclare.Flags;
        }

        public string Name { get; }

        public VarDeclarationScope Scope { get; }

        public string Type { get; }

        public string InitValue { get; }

        public string Address { get; }

        public string Comment { get; }

        public VarDeclarationFlags Flags { get; }

        /// <summary>The name now differs (case counts: a rename may change only the case).</summary>
        public bool HasDifferentName => _autoDeclare.Name != Name;

        public bool HasDifferentScope => _autoDeclare.Scope != Scope;

        /// <summary>Anything but name and scope differs: type, initial value, address, comment or flags.</summary>
        public bool HasDifferentProperties =>
            _autoDeclare.Type != Type || _autoDeclare.InitValue != InitValue || _autoDeclare.Address != Address
            || _autoDeclare.Comment != Comment || _autoDeclare.Flags != Flags;
    }
}
