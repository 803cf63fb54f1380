// Missing vendor code (ALDARIO.ToolBox.Interfaces.DiagramDesignerReference), written for part 097: a reference to a diagram item.
namespace ALDARIO.ToolBox.Interfaces.DiagramDesignerReference
{
    /// <summary>
    /// A reference to an item of a diagram (e.g. a configurator module). Its callers (parts 097
    /// and 149) only hand it on; they use no member of it.
    /// </summary>
    public interface IReferenceItem
    {
    }
}
