// Part 043's own code that was not shipped: written for this build, compiled into 043_PelreLinFenlaRex.
namespace PelreLin.FenlaRex.Core.Interface
{
    /// <summary>An editor page that a family part customizes.</summary>
    public interface ICustomizedEditorPage
    {
    }
}
