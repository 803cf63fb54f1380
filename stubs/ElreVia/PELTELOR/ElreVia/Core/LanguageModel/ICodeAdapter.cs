// Stand-in of the host (IDE core) type ICodeAdapter: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>
    /// The compiler's side of code generation: it walks the nodes (handing each to the code generator's
    /// method for its kind) and answers questions about types, operators, labels, CASE statements and the
    /// compiled application (signatures, memory areas, the POU being generated).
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

        /// <summary>True for the 64-bit classes (LINT, ULINT, LWORD, LREAL, LTIME and the long dates).</summary>
        bool IsLType(TypeClass tc);

        /// <summary>True for STRING and WSTRING.</summary>
        bool IsString(TypeClass tc);

        /// <summary>True when the operands of the operator may be swapped.</summary>
        bool IsCommutative(Operator op);

        /// <summary>True for the comparisons (their result is a BOOL).</summary>
        bool IsComparison(Operator op);

        /// <summary>The signature of that id in the compiled application, or null.</summary>
        ISignature FindSignature(int nSignatureId);

        /// <summary>The offset of the instance pointer in the frame of a POU of the signature.</summary>
        int GetInstancePtrOffset(ISignature signature);

        /// <summary>The memory areas of the compiled application.</summary>
        IDataManager DataManager { get; }

        /// <summary>The POU whose code is being generated, or null.</summary>
        ICompiledPOU CurrentPOU { get; }

        /// <summary>The node being generated, or null.</summary>
        IExprement CurrentExpression { get; }

        /// <summary>Reports an error of the generation at the current node; false when the adapter takes no errors.</summary>
        bool AddError(string stError);
    }
}
