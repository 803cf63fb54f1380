// Stand-in of the host (IDE core) type POUObject: a plain replacement so the parts compile and run; not the real host.
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.POUObject;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>
    /// The host's POU object (program, function block, function), created by its type guid: a textual
    /// declaration and an implementation that the creator sets (e.g. an ST implementation), both held as its embedded objects.
    /// </summary>
    [TypeGuid("{6F9DAC99-8DE1-4efc-8465-68AC443B7D08}")]
    public class POUObject : IPOUObject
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

        /// <summary>The implementation; an embedded one gets this POU as its owner.</summary>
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

        /// <summary>The declaration and the implementation, those of them that are embedded objects.</summary>
        public IEmbeddedObject[] EmbeddedObjects
        {
            get { return new object[] { _interface, _implementation }.OfType<IEmbeddedObject>().ToArray(); }
        }

        [DefaultSerialization("Level")]
        public POULevel Level { get; set; }
    }
}
