// Stand-in of the host (IDE core): a dimension of a declared array type of the stand-in's precompiler; not the real host.
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>The bounds of one dimension of an array type, as expressions.</summary>
    internal class ArrayDimension : IArrayDimension
    {
        public ArrayDimension(IExpression lower, IExpression upper)
        {
            LowerBorder = lower;
            UpperBorder = upper;
        }

        public IExpression LowerBorder { get; }

        public IExpression UpperBorder { get; }
    }
}
