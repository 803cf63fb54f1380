// Stand-in of the host (IDE core) type IFbInstanceVariable: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>The variable that holds a function block instance of a driver.</summary>
    public interface IFbInstanceVariable
    {
        /// <summary>The name of the variable.</summary>
        string Variable { get; set; }
    }
}
