// Written for this build: texts and pictures of the PROFINET IO plug-in's topology scan (Resx/PELTELOR.ElreVia.ProfinetIO.Topology.TopoRes.resx; the
// link state pictures are blank placeholders under the names the plug-in reads them by).
using System.Drawing;
using System.Resources;

namespace PELTELOR.ElreVia.ProfinetIO.Topology
{
    internal static class TopoRes
    {
        static readonly ResourceManager s_resources = new ResourceManager("PELTELOR.ElreVia.ProfinetIO.Topology.TopoRes", typeof(TopoRes).Assembly);

        /// <summary>Shown for a station that reported no port data.</summary>
        internal static string NoData => s_resources.GetString("NoData");

        internal static Icon cycle_green => Picture("cycle_green.ico");
        internal static Icon cycle_yellow => Picture("cycle_yellow.ico");
        internal static Icon cycle_grey => Picture("cycle_grey.ico");

        static Icon Picture(string name)
        {
            return APEnvironment.Engine.ResourceManager.GetIcon(typeof(TopoRes), "PELTELOR.ElreVia.ProfinetIO.Resources." + name);
        }
    }
}
