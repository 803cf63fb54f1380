// Stand-in of the host (IDE core) type SignatureChangedEventArgs: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public class SignatureChangedEventArgs : EventArgs
    {
        public SignatureChangedEventArgs(Guid applicationGuid, ISignature signature)
        {
            ApplicationGuid = applicationGuid;
            Signature = signature;
        }

        public Guid ApplicationGuid { get; }

        public ISignature Signature { get; }
    }
}
