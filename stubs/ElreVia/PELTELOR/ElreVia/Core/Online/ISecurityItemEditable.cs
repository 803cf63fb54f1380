// Stand-in of the host (IDE core) type ISecurityItemEditable: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>A security item whose value the user types.</summary>
    public interface ISecurityItemEditable : ISecurityItem
    {
        string Value { get; set; }

        /// <summary>Whether the value is a whole number (then read and set through <see cref="IntegerValue"/>).</summary>
        bool IsIntegerValue { get; }

        int IntegerValue { get; set; }
    }
}
