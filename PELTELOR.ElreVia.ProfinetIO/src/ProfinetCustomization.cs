// Written for this build: the PROFINET IO plug-in's customization of its pages.
namespace PELTELOR.ElreVia.ProfinetIO
{
    internal static class ProfinetCustomization
    {
        /// <summary>Whether the pages show the ports' topology configuration (shown unless a customization hides it).</summary>
        internal static bool IsTopologyConfigPanelVisible { get; set; } = true;

        /// <summary>The folder of the GSDML files of the devices (the folder "GSDML" beside the plug-in unless set).</summary>
        internal static string GsdmlFolder { get; set; } =
            System.IO.Path.Combine(System.IO.Path.GetDirectoryName(typeof(ProfinetCustomization).Assembly.Location), "GSDML");
    }
}
