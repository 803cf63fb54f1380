// Stand-in of the host (IDE core) type IFileLink: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.GVLObject
{
    public interface IFileLink : PELTELOR.ElreVia.Core.Objects.IObjectProperty
    {
        /// <summary>The file a list is linked to, the direction of the link and the time of the last sync.</summary>
        string FileName { get; set; }
        LinkType Linkage { get; set; }
        long TimeStamp { get; set; }
    }
}
