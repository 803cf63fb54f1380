// Missing vendor code (NextoSet contracts), written for this build with only the members that parts 018, 200 and 201
// use; not the vendor's own library.
namespace NextoSet
{
    /// <summary>One controller family: its tag, how its devices are recognised and reached, and its processors.</summary>
    public interface INextoSetDefinition
    {
        INextoTag Tag { get; }

        INextoSetMatchCriteria Criteria { get; }

        INextoSetAccesses Accesses { get; }

        INextoSetService Service { get; }
    }
}
