// Stand-in of the host (IDE core) type IApplicationObject8: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ApplicationObject
{
    public interface IApplicationObject8 : IApplicationObject
    {
        /// <summary>Whether the application is downloaded encrypted with X.509 certificates.</summary>
        bool EncryptedDownloadWithX509Certificates { get; }

        /// <summary>The thumbprints of those certificates.</summary>
        IList<string> EncryptedDownloadX509Thumbprints { get; }
    }
}
