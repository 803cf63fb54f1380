// Stand-in of the host (IDE core) type IPOUEditor: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.POUEditor
{
    /// <summary>The editor of a POU (declaration and implementation). (Members are added as parts need them.)</summary>
    public interface IPOUEditor
    {
    }
}
