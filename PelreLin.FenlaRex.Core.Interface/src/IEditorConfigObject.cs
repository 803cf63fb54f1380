// Part 043's own code that was not shipped: written for this build, compiled into 043_PelreLinFenlaRex.
namespace PelreLin.FenlaRex.Core.Interface
{
    /// <summary>The configuration object a delta config editor edits.</summary>
    public interface IEditorConfigObject
    {
    }
}
