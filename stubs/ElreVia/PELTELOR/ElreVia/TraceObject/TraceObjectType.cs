// Stand-in of the host (IDE core) trace object plug-in: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TraceObject
{
    /// <summary>The trace object type of the host, created by its guid (which loads the trace plug-in).</summary>
    [TypeGuid("{B6A18D24-A045-4a81-A2AC-7044C6F553C0}")]
    public class TraceObjectType : IObject, ITraceObject5
    {
        /// <summary>The trace object in its project.</summary>
        public IMetaObject MetaObject { get; set; }

        public ITraceVariable CreateTraceVariable()
        {
            return new TraceVariable();
        }
    }
}
