// Stand-in of the host (IDE core) type ObjectPropertyModifyingEventHandler: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Objects
{
    public delegate void ObjectPropertyModifyingEventHandler(object sender, ObjectPropertyCancelEventArgs e);
}
