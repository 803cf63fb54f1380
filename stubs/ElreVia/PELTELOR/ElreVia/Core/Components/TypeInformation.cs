// Stand-in of the host (IDE core) type TypeInformation : a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Components
{
    /// <summary>What the plug-in cache knows of a plug-in type.</summary>
    public class TypeInformation
    {
        public TypeInformation(object owningComponent)
        {
            OwningComponent = owningComponent;
        }

        /// <summary>Who holds the type: an OwningPlugInComponent for a plug-in's type.</summary>
        public object OwningComponent { get; }
    }
}
