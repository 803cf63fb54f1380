// Stand-in of the host (IDE core) type CFCItem (the CFC object plug-in's): a plain replacement so the parts compile and run; not the real host.
using System.Drawing;
using System.Threading;
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>An item of a CFC implementation: a new id for each item made, its place in the grid.</summary>
    public abstract class CFCItem : GenericObject2, ICFCItem
    {
        static long s_nLastId;

        [DefaultSerialization("Id")]
        long _nId = Interlocked.Increment(ref s_nLastId);

        [DefaultSerialization("Bounds")]
        int[] _bounds = new int[4];

        public long Id
        {
            get { return _nId; }
        }

        public Rectangle Bounds
        {
            get { return new Rectangle(_bounds[0], _bounds[1], _bounds[2], _bounds[3]); }
            set { _bounds = new[] { value.X, value.Y, value.Width, value.Height }; }
        }

        public override object Clone()
        {
            var clone = (CFCItem)base.Clone();
            clone._bounds = (int[])_bounds.Clone();
            return clone;
        }
    }
}
