// Stand-in of the host (IDE core) type ObjectMovingEventHandler: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Objects
{
    public delegate void ObjectMovingEventHandler(object sender, ObjectMovingEventArgs e);
}
