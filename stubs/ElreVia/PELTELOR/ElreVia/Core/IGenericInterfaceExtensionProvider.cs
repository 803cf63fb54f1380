// Stand-in of the host (IDE core) type IGenericInterfaceExtensionProvider: a plain replacement so the parts compile and run; not the real host.
using System.Xml;

namespace PELTELOR.ElreVia.Core
{
    /// <summary>Functions and events that an object offers by name, with XML data, beyond its interfaces.</summary>
    public interface IGenericInterfaceExtensionProvider
    {
        void RaiseEvent(string stEvent, XmlDocument eventData);

        void AttachToEvent(string stEvent, GenericEventDelegate callback);

        void DetachFromEvent(string stEvent, GenericEventDelegate callback);

        bool IsFunctionAvailable(string stFunction);

        XmlDocument CallFunction(string stFunction, XmlDocument functionData);
    }
}
