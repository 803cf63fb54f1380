// Stand-in of the host (IDE core) type ISafetyNVLSndCheckerInformation: a plain replacement so the parts compile and run; not the real host.
using System.Collections;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Safety
{
    /// <summary>What the safety code checker reads of a safety network variable list (sender).</summary>
    public interface ISafetyNVLSndCheckerInformation
    {
        IMetaObject CIMetaObject { get; }

        /// <summary>The network items (INetVarNetworkConfigItemCheckerInformation).</summary>
        IList CISNVLNetworkItems { get; }

        int CISafetyAddress { get; }

        /// <summary>Hash of the list's declarations, to compare sender and receiver.</summary>
        List<byte> CIContentHash { get; }

        int CISNVLIdentGroup { get; }

        int CIMaxNumberOfReceivers { get; }

        long GetPositionForNetVarItem(NVLPositions item, int nIndex = 0);
    }
}
