// Stand-in of the host (IDE core) type ICodegenerator: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>
    /// A code generator (a plug-in for one processor): the compiler initializes it with its code adapter,
    /// and between StartGeneration and EndGeneration hands it the nodes to generate code for.
    /// </summary>
    public interface ICodegenerator
    {
        void Initialize(ICodeAdapter codeadapter, IScope scope);

        void StartGeneration();

        void EndGeneration();

        void GenerateLiteral(ILiteralExpression literalexp);

        /// <summary>Generates an operator; anNestingDepths holds the depth of each operand's tree.</summary>
        bool Generate(IOperatorExpression op, int[] anNestingDepths, ICompiledType type);
    }
}
