// Stand-in of the host (IDE core) type ObjectFactoryIcons: a plain replacement so the parts compile and run; not the real host.
using System.Drawing;
using System.Reflection;

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>The icon of an object factory as the parts ask for it, as an extension member (the factory interface has many implementers).</summary>
    public static class ObjectFactoryIcons
    {
        extension(IObjectFactory factory)
        {
            /// <summary>The factory's own public SmallIcon when it has one; else null.</summary>
            public Icon SmallIcon
            {
                get { return factory?.GetType().GetProperty("SmallIcon", BindingFlags.Public | BindingFlags.Instance)?.GetValue(factory) as Icon; }
            }
        }
    }
}
