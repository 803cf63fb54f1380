// Stand-in of the host (IDE core) type IExpressionCodegenerator: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>
    /// A code generator that generates the code of a single expression and hands out its machine code (the
    /// stand-in compiler's entry to a generator that has no POU generation of its own, e.g. the x86-64 one).
    /// </summary>
    public interface IExpressionCodegenerator : ICodegenerator
    {
        /// <summary>The machine code of the last generation (complete after EndGeneration).</summary>
        byte[] Code { get; }

        /// <summary>Generates the code of a whole expression, the start of a generation.</summary>
        void GenerateExpression(IExpression expr);
    }
}
