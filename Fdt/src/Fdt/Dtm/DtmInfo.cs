// Missing vendor code (FDT interfaces), written for this build with only the members that part 134 uses; not the
// vendor's library.
namespace Fdt.Dtm
{
    /// <summary>
    /// A DTM known to the frame.
    /// </summary>
    public class DtmInfo
    {
    }
}
