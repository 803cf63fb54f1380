// Missing vendor code (ALDARIO.Combivis.Base.Communication), written for part 086: the kind of a request.
namespace ALDARIO.Combivis.Base.Communication
{
    /// <summary>Whether a request reads a value from the device or writes one (each under the names its callers use).</summary>
    public enum TransactionType
    {
        Read,
        Write,
        READ = Read,
        WRITE = Write,
        ReadRequest = Read,
        WriteRequest = Write,
        ReadService = Read,
        ReadTransaction = Read,
        WriteTransaction = Write
    }
}
