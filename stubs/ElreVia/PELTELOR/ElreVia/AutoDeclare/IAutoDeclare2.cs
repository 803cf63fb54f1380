// Stand-in of the host (IDE core) type IAutoDeclare2: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VarDeclObject;

namespace PELTELOR.ElreVia.AutoDeclare
{
    /// <summary>Second version: the declaration to make (name, type, scope, object, initial value, address, flags, comment) and its applying.</summary>
    public interface IAutoDeclare2 : IAutoDeclare
    {
        IMetaObjectStub InvokedBy { get; }

        VarDeclarationScope Scope { get; set; }

        new string Name { get; set; }

        string Type { get; set; }

        IAutoDeclareObject[] ObjectList { get; }

        IAutoDeclareObject SelectedObject { get; set; }

        string InitValue { get; set; }

        string Address { get; set; }

        bool Constant { get; set; }

        bool Retain { get; set; }

        bool Persistent { get; set; }

        string Comment { get; set; }

        void SetName(string stName);

        void SetType(string stType);

        void SetInitValue(string stInitValue);

        void SetAddress(string stAddress);

        void SetFlags(bool bPersistent, bool bRetain, bool bConstant);

        void SetComment(string stComment);

        /// <summary>Writes the declaration into the selected object.</summary>
        void Apply();
    }
}
