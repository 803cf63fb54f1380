// Missing vendor code (NextoSet contracts), written for this build with only the members that parts 018, 200 and 201
// use; not the vendor's own library.
using System.Collections.Generic;

namespace NextoSet
{
    /// <summary>Builds definitions and processor services for definition providers.</summary>
    public interface INextoSetFactory
    {
        INextoSetDefinition CreateDefinition(INextoTag tag, INextoSetMatchCriteria criteria, INextoSetAccesses accesses, INextoSetService service);

        INextoSetService CreateService(IEnumerable<TargetCpuPair> targetCpuPairs);
    }
}
