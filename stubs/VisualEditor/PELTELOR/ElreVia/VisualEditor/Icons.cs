// Stand-in half of the host's visual editor plug-in (type Icons): compiled into part 138 beside its
// fragment files, a plain replacement so the part compiles and runs; not the real host.
using System.Drawing;

namespace PELTELOR.ElreVia.VisualEditor
{
    /// <summary>The visual editor's icons (Resources/*.ico beside this file, blank placeholders).</summary>
    internal static class Icons
    {
        public static Icon FrameIconSmall
        {
            get { return Load("FrameIconSmall"); }
        }

        public static Icon VarIconSmall
        {
            get { return Load("VarIconSmall"); }
        }

        public static Icon VisuIconSmall
        {
            get { return Load("VisuIconSmall"); }
        }

        static Icon Load(string stName)
        {
            return APEnvironment.Engine.ResourceManager.GetIcon(typeof(Icons), "PELTELOR.ElreVia.VisualEditor.Resources." + stName + ".ico");
        }
    }
}
