// Stand-in of the host (IDE core) type IHasItemType: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>Marks an entry that tells what kind of item it stands for (the kinds are the implementing plug-in's own).</summary>
    public interface IHasItemType
    {
    }
}
