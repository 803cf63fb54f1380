// Stand-in of the host (IDE core) type IConversionExpression: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A type conversion (e.g. DINT_TO_INT(x)).</summary>
    public interface IConversionExpression : IExpression
    {
        /// <summary>The converted expression.</summary>
        IExpression Exp { get; }

        TypeClass From { get; }

        TypeClass To { get; }

        /// <summary>True for a conversion the compiler inserted (not written in the source).</summary>
        bool Implicit { get; }
    }
}
