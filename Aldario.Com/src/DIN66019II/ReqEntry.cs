// Missing vendor code (Aldario.Com.DIN66019II), written for part 086: a finished transaction.
namespace Aldario.Com.DIN66019II
{
    /// <summary>A finished transaction of the driver: its id and its result (0: done; see Services for the codes).</summary>
    public class ReqEntry
    {
        public ReqEntry(int transactionId, int result)
        {
            this.transactionId = transactionId;
            this.result = result;
        }

        public readonly int transactionId;

        public readonly int result;
    }
}
