// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace OEMFDTContainer.Runtime
{
    /// <summary>The bus addresses of a DTM.</summary>
    public class BusAddressCollection : ReadOnlyCollection<BusAddress>
    {
        public BusAddressCollection(IList<BusAddress> addresses)
            : base(addresses)
        {
        }
    }
}
