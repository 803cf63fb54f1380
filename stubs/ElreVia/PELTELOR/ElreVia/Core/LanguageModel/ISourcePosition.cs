// Stand-in of the host (IDE core) type ISourcePosition: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>The position of a node in its source text.</summary>
    public interface ISourcePosition
    {

        int ProjectHandle { get; }

        System.Guid ObjectGuid { get; }

        /// <summary>The id of the line.</summary>
        long Position { get; }

        /// <summary>The offset in the line.</summary>
        short PositionOffset { get; }

        /// <summary>Line id and offset in one value.</summary>
        long PositionCombination { get; }

        short Length { get; }
    }
}
