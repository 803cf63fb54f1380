// Missing vendor code (ALDARIO.ToolBox.Interfaces.Controls), written for part 097: the toolbox's diagram view.
namespace ALDARIO.ToolBox.Interfaces.Controls
{
    /// <summary>
    /// A diagram view of the toolbox. The configurator's diagram view (part 097) extends it; its
    /// callers use no member of it.
    /// </summary>
    public interface IDiagramViewWrapper
    {
    }
}
