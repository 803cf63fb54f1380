// Stand-in half of the host's device object plug-in (type CustomItemList): compiled into part 028 beside its
// DeviceObject.cs, a plain replacement so the part compiles and runs; not the real host.
using System.Collections;
using System.Linq;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>The custom items of a device or a connector (the stand-in device reads none from a description; callers may add their own).</summary>
    internal class CustomItemList : ArrayList, ICustomItemList3
    {
        ICustomItem ICustomItemList.this[int nIndex]
        {
            get { return (ICustomItem)this[nIndex]; }
        }

        public int[] FindCustomItems(string stName)
        {
            return Enumerable.Range(0, Count).Where(i => ((ICustomItem)this[i]).Name == stName).ToArray();
        }

        public void Add(string stXml, int nIndex)
        {
            var item = new CustomItem(stXml);
            if (nIndex < 0 || nIndex > Count)
                base.Add(item);
            else
                Insert(nIndex, item);
        }
    }
}
