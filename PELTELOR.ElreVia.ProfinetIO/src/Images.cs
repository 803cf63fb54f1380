// Written for this build: the PROFINET IO plug-in's pictures of its pages (blank placeholders: the pictures are not part of the repository).
using System.Drawing;

namespace PELTELOR.ElreVia.ProfinetIO
{
    internal static class Images
    {
        /// <summary>The logo the identification page shows (a blank placeholder).</summary>
        internal static Image Logo
        {
            get { return new Bitmap(1, 1); }
        }
    }
}
