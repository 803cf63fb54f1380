// Stand-in of the host (IDE core) type FixedChoiceTreeTableViewRenderer: a plain replacement so the parts compile and run; not the real host.
using System.Collections;

namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>Shows a cell whose value is one of a fixed list of choices, as text.</summary>
    public class FixedChoiceTreeTableViewRenderer : LabelTreeTableViewRenderer
    {
        public FixedChoiceTreeTableViewRenderer(IEnumerable choices)
        {
            Choices = choices;
        }

        public IEnumerable Choices { get; }
    }
}
