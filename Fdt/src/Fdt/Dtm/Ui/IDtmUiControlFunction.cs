// Missing vendor code (FDT interfaces), written for this build with only the members that part 134 uses; not the
// vendor's library.
namespace Fdt.Dtm.Ui
{
    /// <summary>
    /// A DTM function shown as a control in the frame.
    /// </summary>
    public interface IDtmUiControlFunction
    {
        object CreateControl();

        void ControlLoaded();
    }
}
