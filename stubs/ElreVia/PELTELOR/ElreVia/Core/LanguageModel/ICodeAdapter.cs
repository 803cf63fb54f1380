// Stand-in of the host (IDE core) type ICodeAdapter: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>
    /// The compiler's side of code generation: it walks the nodes (handing each to the code generator's
    /// method for its kind) and answers questions about types, operators, labels and CASE statements.
    /// </summary>
    public interface ICodeAdapter
    {
        /// <summary>Generates the code of the node through the code generator.</summary>
        void Generate(IExprement node);

        /// <summary>A label name that starts with the text and is used nowhere else in the generation.</summary>
        string MakeUniqueLabel(string stBase);

        bool IsReal(TypeClass tc);

        bool IsSigned(TypeClass tc);

        /// <summary>True for the 64-bit integer classes.</summary>
        bool IsLInteger(TypeClass tc);

        /// <summary>True for the elementary classes that fit a register (no strings, no user types).</summary>
        bool IsScalar(TypeClass tc);

        /// <summary>The size in bytes of a value of the class.</summary>
        int GetTypeSize(TypeClass tc);

        /// <summary>The comparison that is true exactly when the given one is false (e.g. Less for GreaterEqual).</summary>
        Operator NegateCondition(Operator op);

        /// <summary>The text of an operator or keyword as written in the source (e.g. "CASE").</summary>
        string GetOperatorText(Operator op);

        /// <summary>The dense runs of case values that have at least the given number of values.</summary>
        IJumpTable[] MakeJumpTables(ICaseStatement casest, int nMinEntryCount);
    }
}
