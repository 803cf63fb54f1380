// Stand-in of the host (IDE core) type POUMethodObject: a plain replacement so the parts compile and run; not the real host.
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
        readonly TextVarDeclObject _interface = new TextVarDeclObject();

        public IMetaObject MetaObject { get; set; }

        /// <summary>The textual declaration (ITextVarDeclObject).</summary>
        public IObject Interface
        {
            get { return _interface; }
        }

        public IObject Implementation { get; set; }
    }
}
