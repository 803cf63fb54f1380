// Stand-in of the host (IDE core) type FixedChoiceTreeTableViewEditor: a plain replacement so the parts compile and run; not the real host.
using System.Collections;

namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>Edits a cell by picking one of a fixed list of choices.</summary>
    public class FixedChoiceTreeTableViewEditor : ITreeTableViewEditor
    {
        public FixedChoiceTreeTableViewEditor(IEnumerable choices)
        {
            Choices = choices;
        }

        public IEnumerable Choices { get; }
    }
}
