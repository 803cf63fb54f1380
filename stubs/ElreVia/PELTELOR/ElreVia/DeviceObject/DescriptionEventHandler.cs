// Stand-in of the host (IDE core) type DescriptionEventHandler: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>Handles a change of the installed device descriptions.</summary>
    public delegate void DescriptionEventHandler(object sender, DeviceRepositoryEventArgs e);
}
