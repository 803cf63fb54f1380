// Stand-in of the host (IDE core) type IArrayType: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>An array type: the type of its elements.</summary>
    public interface IArrayType : IType
    {
        IType Base { get; }

        /// <summary>The dimensions of the array, with their borders.</summary>
        IArrayDimension[] Dimensions { get; }
    }
}
