// Stand-in of the host (IDE core) type ZipArchiveSignatureState: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Utilities
{
    /// <summary>Findings of the signature check of a zip archive.</summary>
    [Flags]
    public enum ZipArchiveSignatureState
    {
        None = 0,
        MissingTimestamp = 1,
        ExpiredButTimestamped = 2
    }
}
