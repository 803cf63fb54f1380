// Stand-in of the host (IDE core) type HostMessageCategory: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>
    /// The message category of the stand-in host's own messages (e.g. a plug-in's event handler that failed). Every
    /// instance is the same category.
    /// </summary>
    [TypeGuid("{CC961E92-3864-44F5-BC82-24AB386F32AD}")]
    public class HostMessageCategory : IMessageCategory
    {
        public string Text
        {
            get { return "Host"; }
        }

        public System.Drawing.Icon Icon
        {
            get { return null; }
        }

        public override bool Equals(object obj)
        {
            return obj is HostMessageCategory;
        }

        public override int GetHashCode()
        {
            return typeof(HostMessageCategory).GetHashCode();
        }
    }
}
