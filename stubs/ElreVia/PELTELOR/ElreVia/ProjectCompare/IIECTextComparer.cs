// Stand-in of the host (IDE core) type IIECTextComparer: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>Comparer of IEC texts in the project compare. (Members are added as parts need them.)</summary>
    public interface IIECTextComparer
    {
    }
}
