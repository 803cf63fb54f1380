// Stand-in of the host (IDE core) type ICustomItemList2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>The custom items of a device or connector, with adding and finding by name.</summary>
    public interface ICustomItemList2 : ICustomItemList
    {
        /// <summary>The indexes of the items of that name (the name of their XML element), in order; none when there are none.</summary>
        int[] FindCustomItems(string stName);

        /// <summary>Adds an item given as XML text (one element) at the position (-1: at the end).</summary>
        void Add(string stXml, int nIndex);
    }
}
