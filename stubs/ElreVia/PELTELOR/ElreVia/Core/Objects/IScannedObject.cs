// Stand-in of the host (IDE core) type IScannedObject: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>An object as read from the object manager.</summary>
    public interface IScannedObject
    {
        IObject Object { get; }
    }
}
