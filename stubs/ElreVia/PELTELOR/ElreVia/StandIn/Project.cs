// Stand-in of the host (IDE core) type Project: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>A project held in memory by the stand-in engine.</summary>
    internal class Project : IProject
    {
        public Project(int nHandle, string stPath, bool bPrimary)
        {
            Handle = nHandle;
            Path = stPath;
            Primary = bPrimary;
        }

        public int Handle { get; }

        public string Path { get; }

        public bool Primary { get; set; }

        /// <summary>No application is made active in the stand-in (no online or compile state).</summary>
        public System.Guid ActiveApplication { get; set; }

        /// <summary>The project's attributes: Primary as set; the stand-in's projects provide no language model of their own.</summary>
        public bool HasAttribute(ProjectAttributes attribute)
        {
            return attribute == ProjectAttributes.Primary && Primary;
        }
    }
}
