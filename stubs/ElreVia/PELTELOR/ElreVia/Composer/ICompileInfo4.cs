// Stand-in of the host (IDE core) type ICompileInfo4: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>The compile information of the composer, fourth version.</summary>
    public interface ICompileInfo4 : ICompileInfo3
    {
        /// <summary>Whether the function block is the other one or extends it (directly or through others).</summary>
        bool ImplementsFB(IDecl fb, IDecl baseFb);
    }
}
