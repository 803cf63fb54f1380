// Stand-in of the host (IDE core) type ILiteralExpression: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A literal value.</summary>
    public interface ILiteralExpression : IExpression
    {
        ILiteralValue LiteralValue { get; }

        /// <summary>The type class of the literal as written (e.g. STRING or WSTRING for a string literal).</summary>
        TypeClass ConstantType { get; }

        /// <summary>The value of an integer literal.</summary>
        long LongValue { get; }
    }
}
