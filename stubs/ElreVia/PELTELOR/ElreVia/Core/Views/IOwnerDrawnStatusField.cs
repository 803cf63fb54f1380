// Stand-in of the host (IDE core) type IOwnerDrawnStatusField: a plain replacement so the parts compile and run; not the real host.
using System.Drawing;

namespace PELTELOR.ElreVia.Core.Views
{
    /// <summary>A field of the status bar that draws itself.</summary>
    public interface IOwnerDrawnStatusField : IStatusField
    {
        void Draw(Graphics g, Rectangle rect);

        /// <summary>Whether the field has changed since it was drawn.</summary>
        bool NeedsRedraw { get; }
    }
}
