// Stand-in of the host (IDE core) type TrendRecordingManagerObject (of the trend recording plug-in): a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TrendRecordingObjects
{
    /// <summary>The trend recording manager of an application (its children are the trend recordings).</summary>
    [TypeGuid("{8F3C5A19-6D27-4E84-B0A2-E94D1C6F7B35}")]
    public class TrendRecordingManagerObject : GenericObject2, ITrendRecordingManagerObject
    {
        public IMetaObject MetaObject { get; set; }
    }
}
