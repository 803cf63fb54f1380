// Stand-in of the host (IDE core) type IAutoDeclare6: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VarDeclObject;

namespace PELTELOR.ElreVia.AutoDeclare
{
    /// <summary>Sixth version: where the declaration goes and where it was asked for.</summary>
    public interface IAutoDeclare6 : IAutoDeclare
    {
        IMetaObjectStub InvokedBy { get; }

        VarDeclarationScope Scope { get; }

        IAutoDeclareObject SelectedObject { get; }

        /// <summary>The position of the identifier the declaration was asked for (null when none).</summary>
        ISourcePosition Position { get; }
    }
}
