// Stand-in of the host (IDE core) type Wrap: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>How long lines are wrapped.</summary>
    public enum Wrap
    {
        No,
        Window,
        MaxLineLength
    }
}
