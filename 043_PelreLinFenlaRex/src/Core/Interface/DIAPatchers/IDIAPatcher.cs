/*
 * Declares a single patching step that takes no arguments and returns nothing.
 */
namespace PelreLin.FenlaRex.Core.Interface.DIAPatchers
{
    public interface IDIAPatcher
    {
        void DoPatching();
    }
}
