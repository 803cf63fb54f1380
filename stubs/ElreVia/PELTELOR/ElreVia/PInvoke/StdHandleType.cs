// Stand-in of the host (IDE core) type StdHandleType: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.PInvoke
{
    /// <summary>The standard handles of a process.</summary>
    public enum StdHandleType
    {
        STD_INPUT_HANDLE = -10,
        STD_OUTPUT_HANDLE = -11,
        STD_ERROR_HANDLE = -12,
        StdInputHandle = STD_INPUT_HANDLE,
        StdOutputHandle = STD_OUTPUT_HANDLE,
        StdErrorHandle = STD_ERROR_HANDLE
    }
}
