using System.Linq;

namespace PelreLin.FenlaRex.Core.Interface
{
    /// <summary>
    /// Undo entry for a configuration action that can be taken back out of the architecture.
    /// </summary>
    public interface INativeConfigAction
    {
        // 指示此操作失效,用于 remove 不存在的对象,不应该进入 undo/redo
        bool IsInvalid { get; set; }
        // remove object from architecture
		// Return true if remove object successful
        bool Remove();
    }
}
