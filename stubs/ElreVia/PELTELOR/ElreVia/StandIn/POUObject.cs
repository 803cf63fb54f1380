// Stand-in of the host (IDE core) type POUObject: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.POUObject;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>
    /// The host's POU object (program, function block, function), created by its type guid: a textual
    /// declaration and an implementation that the creator sets (e.g. an ST implementation).
    /// </summary>
    [TypeGuid("{6F9DAC99-8DE1-4efc-8465-68AC443B7D08}")]
    public class POUObject : IPOUObject
    {
        readonly TextVarDeclObject _interface = new TextVarDeclObject();

        public IMetaObject MetaObject { get; set; }

        /// <summary>The textual declaration (ITextVarDeclObject).</summary>
        public IObject Interface
        {
            get { return _interface; }
        }

        public IObject Implementation { get; set; }

        public POULevel Level { get; set; }
    }
}
