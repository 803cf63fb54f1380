// Stand-in of the host (IDE core) type IPOUImageProperty: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.POUImage
{
    public interface IPOUImageProperty : PELTELOR.ElreVia.Core.Objects.IObjectProperty
    {

        /// <summary>The POU's picture, or null.</summary>
        System.Drawing.Image RenderedImage { get; }
    }
}
