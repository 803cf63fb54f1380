// Written for this build: the part uses this type but does not hold it (the part is a fragment of the core dump plug-in).
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.CoreDump
{
    /// <summary>The address of a value in the dump together with the number of bytes to read there.</summary>
    internal class AddressInfoWrapper
    {
        internal AddressInfoWrapper(IAddressInfo addressInfo, int nSize)
        {
            AddressInfo = addressInfo;
            Size = nSize;
        }

        internal IAddressInfo AddressInfo { get; private set; }

        internal int Size { get; private set; }
    }
}
