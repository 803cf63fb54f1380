// Stand-in of the host (IDE core) type IDeviceObjectComparerFactory: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>
    /// A plug-in that compares two device objects for the project compare (the factory with the highest match is asked).
    /// </summary>
    public interface IDeviceObjectComparerFactory
    {
        /// <summary>How well this factory handles the pair (0: not at all).</summary>
        int GetMatch(IObject leftObject, IObject rightObject);

        bool CheckEquality(IObject leftObject, IObject rightObject, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties);
    }
}
