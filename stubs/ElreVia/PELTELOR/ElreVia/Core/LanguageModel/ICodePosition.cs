// Stand-in of the host (IDE core) type ICodePosition: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>Where and how a cross reference uses its symbol.</summary>
    public interface ICodePosition
    {
        /// <summary>How the symbol is used (Read, Write, HardWrite, Call).</summary>
        AccessFlag Access { get; }

        /// <summary>The id of the line (of the object's text).</summary>
        long EditorPosition { get; }

        /// <summary>The offset in the line.</summary>
        short PositionOffset { get; }
    }
}
