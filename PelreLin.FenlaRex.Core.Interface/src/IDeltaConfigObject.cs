// Part 043's own code that was not shipped: written for this build (044's system event watcher names it), compiled into 043_PelreLinFenlaRex.
namespace PelreLin.FenlaRex.Core.Interface
{
    /// <summary>
    /// A configuration object of the product line in the project tree (the hardware or network configuration an
    /// editor shows): it is never dragged, nor anything dropped onto it.
    /// </summary>
    public interface IDeltaConfigObject
    {
    }
}
