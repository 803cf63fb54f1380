// Stand-in of the host (IDE core) type POUMethodObject: a plain replacement so the parts compile and run; not the real host.
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.MethodObject;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>
    /// The host's POU method object, created by its type guid: a textual declaration and an implementation
    /// that the creator sets (e.g. an ST implementation).
    /// </summary>
    [TypeGuid("{F8A58466-D7F6-439f-BBB8-D4600E41D099}")]
    public class POUMethodObject : IPOUMethodObject
    {
        [DefaultSerialization("Interface")]
        readonly TextVarDeclObject _interface = new TextVarDeclObject();

        public IMetaObject MetaObject { get; set; }

        /// <summary>The textual declaration (ITextVarDeclObject).</summary>
        public IObject Interface
        {
            get { return _interface; }
        }

        IObject _implementation;

        /// <summary>The implementation; an embedded one gets this method as its owner.</summary>
        [DefaultSerialization("Implementation")]
        public IObject Implementation
        {
            get { return _implementation; }
            set
            {
                _implementation = value;
                IEmbeddedObject embedded = value as IEmbeddedObject;
                if (embedded != null)
                    embedded.OwnerObject = this;
            }
        }

        /// <summary>The declaration and the implementation, those of them that are embedded objects (as a POU's).</summary>
        public IEmbeddedObject[] EmbeddedObjects
        {
            get { return new object[] { _interface, _implementation }.OfType<IEmbeddedObject>().ToArray(); }
        }
    }
}
