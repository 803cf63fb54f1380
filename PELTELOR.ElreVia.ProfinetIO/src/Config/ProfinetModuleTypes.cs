// Written for this build: the module types of the PROFINET IO plug-in's connectors (those its licence metric counts).
namespace PELTELOR.ElreVia.ProfinetIO.Config
{
    internal static class ProfinetModuleTypes
    {
        /// <summary>The controller's connector (the PROFINET IO master).</summary>
        public const int Controller = 80;

        /// <summary>A device's connector (the PROFINET IO slave, as the scan dialog creates it).</summary>
        public const int Device = 81;
    }
}
