// Stand-in of the host (IDE core) type CFCImplementation (the CFC object plug-in's): a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>
    /// The CFC implementation of a POU (the CFC object plug-in's): its elements and connections. (Archived with its items;
    /// a connection archives its pins as they are, so after loading it no longer shares them with their elements.)
    /// </summary>
    [TypeGuid("{6E3D1A87-C95B-4072-8F14-B2A7D6E03C51}")]
    public class CFCImplementation : GenericObject2, ICFCImplementationObject, ICloneable
    {
        [DefaultSerialization("Items")]
        List<object> _items = new List<object>();

        public IMetaObject MetaObject { get; set; }

        public IList Items
        {
            get { return _items; }
        }

        /// <summary>The item with the id: an element, a pin or text of one, a connection.</summary>
        public ICFCItem Find(long nId)
        {
            foreach (ICFCItem item in _items)
            {
                if (item.Id == nId)
                    return item;
                var element = item as ICFCElement;
                if (element == null)
                    continue;
                foreach (ICFCItem part in element.Inputs.Cast<ICFCItem>().Concat(element.Outputs.Cast<ICFCItem>()).Concat(element.Texts.Cast<ICFCItem>()))
                    if (part.Id == nId)
                        return part;
            }
            return null;
        }

        /// <summary>A copy with copies of its items; the copied connections join the copied pins.</summary>
        public override object Clone()
        {
            var clone = (CFCImplementation)base.Clone();
            clone.MetaObject = null;
            clone._items = _items.Select(i => ((CFCItem)i).Clone()).ToList();
            foreach (CFCConnection connection in clone._items.OfType<CFCConnection>())
            {
                if (connection.SourcePin != null)
                    connection.SourcePin = clone.Find(connection.SourcePin.Id) as ICFCPin ?? connection.SourcePin;
                if (connection.DestinationPin != null)
                    connection.DestinationPin = clone.Find(connection.DestinationPin.Id) as ICFCPin ?? connection.DestinationPin;
            }
            return clone;
        }
    }
}
