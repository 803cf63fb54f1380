// Stand-in of the host (IDE core) type IWebvisuFileProvider: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>Gives the web visualization files of the applications (a system instance).</summary>
    public interface IWebvisuFileProvider
    {
        /// <summary>Makes sure the files of the application are known (gathers them when not yet).</summary>
        void AssureInformationAvailable(Guid applicationGuid);

        /// <summary>The files of the application.</summary>
        IWebvisuFileApplicationInformation GetInformation(Guid applicationGuid);
    }
}
