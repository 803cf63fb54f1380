// Stand-in of the host (IDE core) type ApplicationObject: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>
    /// The host's application object (below a controller's PLC logic; it holds the application's POUs and task
    /// configuration). The parts create it through ISingleInstanceProvider&lt;IApplicationObject&gt; (061) and find it by
    /// its interface or its type's name (063); no part names its type guid, so the stand-in's is its own.
    /// </summary>
    [TypeGuid("{5E1A7C3D-8B24-4F6A-9D10-2C7E4B8A6F31}")]
    public class ApplicationObject : GenericObject2, IApplicationObject
    {
        public IMetaObject MetaObject { get; set; }
    }
}
