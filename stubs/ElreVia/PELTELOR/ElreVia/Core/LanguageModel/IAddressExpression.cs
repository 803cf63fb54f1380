// Stand-in of the host (IDE core) type IAddressExpression: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A direct address (e.g. %IX0.0).</summary>
    public interface IAddressExpression : IExpression
    {
        /// <summary>The direct address (e.g. %MW4) the expression stands for (218 reads its size and components).</summary>
        IDirectVariable DirectAddress { get; }
    }
}
