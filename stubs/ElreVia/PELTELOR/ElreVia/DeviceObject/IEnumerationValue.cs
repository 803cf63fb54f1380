// Stand-in of the host (IDE core) type IEnumerationValue: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>A value of an enumeration.</summary>
    public interface IEnumerationValue
    {
        string Identifier { get; }

        string VisibleName { get; }

        /// <summary>The value as text.</summary>
        string Value { get; }
    }
}
