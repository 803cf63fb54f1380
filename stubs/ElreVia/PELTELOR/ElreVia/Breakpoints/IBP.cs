// Stand-in of the host (IDE core) type IBP: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Breakpoints
{
    /// <summary>A breakpoint: where it is (line id and offset, length) and whether it is enabled.</summary>
    public interface IBP
    {
        long Position { get; }

        int Length { get; }

        bool IsEnabled { get; }
    }
}
