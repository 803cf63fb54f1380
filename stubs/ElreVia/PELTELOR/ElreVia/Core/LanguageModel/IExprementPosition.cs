// Stand-in of the host (IDE core) type IExprementPosition: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>The source position a language model node is created for (null: none).</summary>
    public interface IExprementPosition
    {
        /// <summary>The position id of the node (e.g. the id of a network element).</summary>
        long Position { get; }

        /// <summary>The character offset inside the element.</summary>
        short PositionOffset { get; }
    }
}
