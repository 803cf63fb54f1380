// Stand-in of the host (IDE core) type SecurityItemBase: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.ObjectsWin
{
    /// <summary>The base of the items of a controller's security settings.</summary>
    public abstract class SecurityItemBase : ISecurityItem
    {
        public string Name { get; set; }

        public string Description { get; set; }
    }
}
