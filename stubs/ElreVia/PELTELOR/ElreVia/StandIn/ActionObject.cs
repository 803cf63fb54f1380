// Stand-in of the host (IDE core) type ActionObject: a plain replacement so the parts compile and run; not the real host.
using System.Linq;
using PELTELOR.ElreVia.ActionObject;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>The host's action object (created by its interface): an implementation that the creator sets, held as its embedded object.</summary>
    [TypeGuid("{26ED92F2-C507-44B3-A81E-E4D18C4F314D}")]
    public class ActionObject : IActionObject2
    {
        IObject _implementation;

        public IMetaObject MetaObject { get; set; }

        public IObject Implementation
        {
            get { return _implementation; }
        }

        /// <summary>Sets the implementation; an embedded one gets this action as its owner.</summary>
        public void SetImplementation(IObject implementation)
        {
            _implementation = implementation;
            IEmbeddedObject embedded = implementation as IEmbeddedObject;
            if (embedded != null)
                embedded.OwnerObject = this;
        }

        /// <summary>The implementation, when it is an embedded object.</summary>
        public IEmbeddedObject[] EmbeddedObjects
        {
            get { return new object[] { _implementation }.OfType<IEmbeddedObject>().ToArray(); }
        }
    }
}
