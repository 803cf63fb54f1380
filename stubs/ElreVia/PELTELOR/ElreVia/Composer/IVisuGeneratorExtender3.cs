// Stand-in of the host's application composer (an IDE core plug-in) type IVisuGeneratorExtender3: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>A visualization generator extender that embeds visualizations into the instances' page visualizations.</summary>
    public interface IVisuGeneratorExtender3 : IVisuGeneratorExtender2
    {
        /// <summary>The visualizations to embed into the page visualization of the instance (in the application).</summary>
        ICollection<ITargetEmbeddedVisuInfo> GetEmbeddedVisus(Guid gdApp, IModuleInstance moduleInstance);
    }
}
