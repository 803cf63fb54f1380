// Stand-in of the host (IDE core) type ICAMTappet: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.CAMObject
{
    /// <summary>A tappet of a CAM: a switch point on a tappet track.</summary>
    public interface ICAMTappet
    {
    }
}
