// Stand-in of the host (IDE core) type CommonDefinitions: a plain replacement so the parts compile and run; not the real host.
using System.Drawing;

namespace PELTELOR.ElreVia.Safety
{
    /// <summary>Definitions the safety plug-ins share.</summary>
    public static class CommonDefinitions
    {
        /// <summary>The light yellow background of safety dialogs.</summary>
        public static readonly Color SafetyLightYellow = Color.FromArgb(255, 255, 185);
    }
}
