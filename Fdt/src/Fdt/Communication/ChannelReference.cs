// Missing vendor code (FDT interfaces), written for this build with only the members that part 134 uses; not the
// vendor's library.
namespace Fdt.Communication
{
    /// <summary>
    /// A communication channel of a DTM.
    /// </summary>
    public class ChannelReference
    {
    }
}
