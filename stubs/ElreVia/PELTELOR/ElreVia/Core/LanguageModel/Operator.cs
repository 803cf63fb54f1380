// Stand-in of the host (IDE core) type Operator: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>The operator (kind) of a language model node, e.g. of a toolbox item's element.</summary>
    public enum Operator
    {
        FunctionBlock,
        SFC,
        /// <summary>The declaration of a function block (also of its methods and properties).</summary>
        FbDecl,
        /// <summary>The body of a function block.</summary>
        FbBody,
        /// <summary>No operator.</summary>
        Invalid,
        Plus,
        Minus,
        Times,
        Divide,
        Mod,
        Equal,
        NotEqual,
        Less,
        Greater,
        LessEqual,
        GreaterEqual,
        And,
        Or,
        Xor,
        Not,
        /// <summary>The unary minus.</summary>
        Negate,
    }
}
