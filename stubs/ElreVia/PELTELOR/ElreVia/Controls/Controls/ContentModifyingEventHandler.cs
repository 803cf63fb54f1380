// Stand-in of the host (IDE core) type ContentModifyingEventHandler: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>Asked before the buffer changes; setting <paramref name="bCancel"/> refuses the change.</summary>
    public delegate void ContentModifyingEventHandler(Buffer buffer, ref bool bCancel);
}
