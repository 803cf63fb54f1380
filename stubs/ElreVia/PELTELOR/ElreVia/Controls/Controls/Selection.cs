// Stand-in of the host (IDE core) type Selection: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>A selection of the text editor (offsets in the buffer, Start &lt;= End).</summary>
    public abstract class Selection
    {
        public abstract int Start { get; }

        public abstract int End { get; }

        /// <summary>The lines of Start and End (set by the editor the selection is shown in).</summary>
        public int StartLine { get; internal set; }

        public int EndLine { get; internal set; }
    }
}
