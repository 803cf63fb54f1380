// Stand-in of the host (IDE core) type ICrossReferenceNode: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
    /// <summary>A use (or the declaration) of a symbol: where it is (line id, offset in the line, length) and how it is accessed.</summary>
    public interface ICrossReferenceNode
    {
        long Position { get; }

        short PositionOffset { get; }

        short Length { get; }

        IAccessInfo AccessInfo { get; }

        /// <summary>The project of the object that holds the access.</summary>
        int ProjectHandle { get; }

        /// <summary>The object that holds the access.</summary>
        System.Guid ObjectGuid { get; }

        /// <summary>The signature the found symbol belongs to (or is), else null.</summary>
        ISignature Signature { get; }

        /// <summary>The found variable, else null.</summary>
        IVariable Variable { get; }

        /// <summary>The object that holds the access, else null.</summary>
        Core.Objects.IMetaObject MetaObject { get; }

        /// <summary>The texts of the cross-reference list: the name, how it is accessed, its type, its address, where it is, its comment.</summary>
        string NameText { get; }

        string AccessText { get; }

        string TypeText { get; }

        string AddressText { get; }

        string Location { get; }

        string CommentText { get; }

        /// <summary>How the node's name matches the searched name.</summary>
        CrossReferenceMatchType MatchType { get; }

        /// <summary>Where the node is found (a document, ...).</summary>
        CrossReferenceScopeType ScopeType { get; }
    }
}
