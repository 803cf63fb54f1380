// Stand-in of the host (IDE core) type PropertyObject: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.PropertyObject;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>
    /// The host's property object of a function block, created by its type guid: a textual declaration; its get
    /// and set accessors are objects below it.
    /// </summary>
    [TypeGuid("{5a3b8626-d3e9-4f37-98b5-66420063d91e}")]
    public class PropertyObject : IPropertyObject
    {
        readonly TextVarDeclObject _interface = new TextVarDeclObject();

        public IMetaObject MetaObject { get; set; }

        /// <summary>The textual declaration (ITextVarDeclObject).</summary>
        public IObject Interface
        {
            get { return _interface; }
        }
    }
}
