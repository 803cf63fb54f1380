// Stand-in of the host (IDE core) type SeveralCheckedStates: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>The states of a check box cell of a tree table, read-only ones included.</summary>
    public enum SeveralCheckedStates
    {
        Unchecked,
        Checked,
        UncheckedReadOnly,
        CheckedReadOnly
    }
}
