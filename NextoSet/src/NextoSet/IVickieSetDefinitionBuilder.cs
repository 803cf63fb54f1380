// Missing vendor code (NextoSet contracts), written for this build with only the members that parts 018, 200 and 201
// use; not the vendor's own library.
using System.Collections.Generic;

namespace NextoSet
{
    /// <summary>Collects the set definitions of the Vickie controller families.</summary>
    public interface IVickieSetDefinitionBuilder
    {
        /// <summary>Adds a family: its bus device id, its tag and the controllers with their processors.</summary>
        void Add(string busDeviceId, INextoTag tag, IEnumerable<TargetCpuPair> vickieDevices);
    }

    /// <summary>A plug-in that adds Vickie controller families to the builder (found by the component model).</summary>
    public interface IVickieSetDefinitionInitializer
    {
        void Initialize(IVickieSetDefinitionBuilder builder);
    }
}
