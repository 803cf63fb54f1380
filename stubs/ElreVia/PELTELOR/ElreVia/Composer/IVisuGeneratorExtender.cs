// Stand-in of the host's application composer (an IDE core plug-in) type IVisuGeneratorExtender: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>Extends the composer's visualization generator (found as a [TypeGuid] class implementing this interface).</summary>
    public interface IVisuGeneratorExtender
    {
        /// <summary>The page visualization the extender made for the instance; false when it made none.</summary>
        bool GetPageVisuForInstance(IModuleInstance mi, out IVisualObject vo, out bool bResizePageVisu);
    }
}
