// Stand-in of the host (IDE core) type ZipArchiveVerificationState: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Utilities
{
    /// <summary>The result of checking the signature of a signed zip archive.</summary>
    public class ZipArchiveVerificationState
    {
        public ZipArchiveVerificationState(ZipArchiveSignatureState state)
        {
            State = state;
        }

        public ZipArchiveSignatureState State { get; }
    }
}
