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
    }
}
