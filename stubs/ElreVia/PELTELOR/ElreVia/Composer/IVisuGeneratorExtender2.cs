// Stand-in of the host's application composer (an IDE core plug-in) type IVisuGeneratorExtender2: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>A visualization generator extender with a toplevel tab of its own.</summary>
    public interface IVisuGeneratorExtender2 : IVisuGeneratorExtender
    {
        /// <summary>The visualization to show as an additional tab of the application; null when none.</summary>
        IVisualObject GetAdditionalToblevelTabVisu(Guid gdApp);
    }
}
