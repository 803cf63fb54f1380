// Stand-in of the host (IDE core) type IDataElement12: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IDataElement12 : IDataElement8
    {
        /// <summary>The visible name of the element in the default language.</summary>
        string VisibleNameDefault { get; }
    }
}
