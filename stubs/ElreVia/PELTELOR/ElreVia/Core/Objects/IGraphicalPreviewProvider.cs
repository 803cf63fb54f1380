// Stand-in of the host (IDE core) type IGraphicalPreviewProvider: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IGraphicalPreviewProvider
    {

        /// <summary>Draws the object's graphical preview into the area.</summary>
        void Paint(System.Drawing.Graphics g, System.Drawing.Rectangle rect);
    }
}
