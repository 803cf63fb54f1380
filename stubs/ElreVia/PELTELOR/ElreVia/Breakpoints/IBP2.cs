// Stand-in of the host (IDE core) type IBP2: a plain replacement so the parts compile and run; not the real host.
using System.Drawing;

namespace PELTELOR.ElreVia.Breakpoints
{
    /// <summary>A breakpoint with the picture that marks its kind and state.</summary>
    public interface IBP2 : IBP
    {
        Image BPImage { get; }
    }
}
