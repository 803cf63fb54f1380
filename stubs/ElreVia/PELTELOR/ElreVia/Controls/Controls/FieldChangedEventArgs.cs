// Stand-in of the host (IDE core) type FieldChangedEventArgs: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>The arguments of <see cref="IPAddressControl.FieldChangedEvent"/> (a field of the address changed).</summary>
    public class FieldChangedEventArgs : System.EventArgs
    {
    }
}
