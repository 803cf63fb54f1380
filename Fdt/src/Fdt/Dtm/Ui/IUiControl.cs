// Missing vendor code (FDT interfaces), written for this build with only the members that part 134 uses; not the
// vendor's library.
namespace Fdt.Dtm.Ui
{
    /// <summary>
    /// A user interface control that a DTM function creates.
    /// </summary>
    public interface IUiControl
    {
    }
}
