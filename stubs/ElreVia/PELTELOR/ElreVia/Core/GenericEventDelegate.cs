// Stand-in of the host (IDE core) type GenericEventDelegate: a plain replacement so the parts compile and run; not the real host.
using System.Xml;

namespace PELTELOR.ElreVia.Core
{
    /// <summary>A handler of a generic event (its data as XML).</summary>
    public delegate void GenericEventDelegate(string stEvent, XmlDocument eventData);
}
