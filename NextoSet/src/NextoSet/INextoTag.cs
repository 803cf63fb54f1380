// Missing vendor code (NextoSet contracts), written for this build with only the members that parts 018, 200 and 201
// use; not the vendor's own library.
namespace NextoSet
{
    /// <summary>Marks a controller family; the set service groups set definitions by tag type.</summary>
    public interface INextoTag
    {
    }

    /// <summary>Tag of the controller families whose sets are built by the Vickie definition provider.</summary>
    public interface INextoVickieTag : INextoTag
    {
    }

    /// <summary>The tag of the Hadron (HX) controller family (used by part 166).</summary>
    public interface INextoHXTag : INextoTag
    {
    }
}
