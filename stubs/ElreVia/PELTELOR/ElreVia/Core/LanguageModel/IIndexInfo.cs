// Stand-in of the host (IDE core) type IIndexInfo: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>The index of an array access the code generator adds to the element's address.</summary>
    public interface IIndexInfo
    {
        /// <summary>The expression of the index.</summary>
        IExpression IndexExpression { get; }

        /// <summary>The size of an element in bytes (the scale of the index).</summary>
        int BaseSize { get; }
    }
}
