// Stand-in of the host (IDE core) type ILiteralValue: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>The value of a constant (a literal, or an expression folded to one); the member of its kind holds it.</summary>
    public interface ILiteralValue
    {
        KindOfLiteral KindOf { get; }

        bool Bool { get; }

        long SignedLong { get; }

        ulong UnsignedLong { get; }

        double Float { get; }

        /// <summary>The text of a string literal (without quotes).</summary>
        string String { get; }
    }
}
