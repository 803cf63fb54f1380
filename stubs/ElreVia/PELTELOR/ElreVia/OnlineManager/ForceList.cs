// Stand-in of the host (IDE core) type ForceList of the online manager: a plain replacement so the parts run; not the real host.
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.OnlineManager
{
    /// <summary>The values forced on the controller, by the address of their variable (the stand-in forces nothing itself).</summary>
    public class ForceList
    {
        readonly Dictionary<IAddressInfo, object> _items = new Dictionary<IAddressInfo, object>();

        /// <summary>Records a value the controller reports as forced at the address.</summary>
        public void SetForceItem(IAddressInfo address, object value)
        {
            _items[address] = value;
        }

        /// <summary>The forced value at the address, or null when it is not forced.</summary>
        public object GetForceItem(IAddressInfo address)
        {
            return address != null && _items.TryGetValue(address, out object value) ? value : null;
        }
    }
}
