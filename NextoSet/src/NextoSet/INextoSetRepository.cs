// Missing vendor code (NextoSet contracts), written for this build with only the members that parts 018, 200 and 201
// use; not the vendor's own library.
namespace NextoSet
{
    /// <summary>The sets by tag type (a system instance).</summary>
    public interface INextoSetRepository
    {
        INextoSet GetNextoSet<TTag>() where TTag : INextoTag;
    }
}
