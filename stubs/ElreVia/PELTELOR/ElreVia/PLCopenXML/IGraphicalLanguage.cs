// Stand-in of the host (IDE core) type IGraphicalLanguage of the PLCopen XML exchange plug-in: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;
using ELREVIA.PLCopenXMLCommon;

namespace PELTELOR.ElreVia.PLCopenXML
{
    /// <summary>A graphical body being read or written (FBD, LD): its elements.</summary>
    public interface IGraphicalLanguage
    {
        IEnumerable<GraphicalObjectBase> GetAllObjects();
    }
}
