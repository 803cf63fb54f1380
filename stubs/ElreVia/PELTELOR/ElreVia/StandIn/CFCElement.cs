// Stand-in of the host (IDE core) type CFCElement (the CFC object plug-in's): a plain replacement so the parts compile and run; not the real host.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>An element of a CFC implementation: its input and output pins and its texts (those of the inputs, of the outputs, then its own).</summary>
    public abstract class CFCElement : CFCItem, ICFCElement
    {
        [DefaultSerialization("Inputs")]
        List<object> _inputs = new List<object>();

        [DefaultSerialization("Outputs")]
        List<object> _outputs = new List<object>();

        [DefaultSerialization("Texts")]
        List<object> _texts = new List<object>();

        [DefaultSerialization("KindOfCall")]
        KindOfCall _kindOfCall;

        public IList Inputs
        {
            get { return _inputs; }
        }

        public IList Outputs
        {
            get { return _outputs; }
        }

        public IList Texts
        {
            get { return _texts; }
        }

        public bool EnEno
        {
            get { return false; }
        }

        public KindOfCall KindOfCall
        {
            get { return _kindOfCall; }
            set { _kindOfCall = value; }
        }

        /// <summary>A copy with copies of its pins and texts (they get the ids of the originals).</summary>
        public override object Clone()
        {
            var clone = (CFCElement)base.Clone();
            clone._inputs = _inputs.Select(i => ((CFCItem)i).Clone()).ToList();
            clone._outputs = _outputs.Select(o => ((CFCItem)o).Clone()).ToList();
            clone._texts = _texts.Select(t => ((CFCItem)t).Clone()).ToList();
            return clone;
        }
    }
}
