/*
 * Receives the view that has just been opened.
 */
using PELTELOR.ElreVia.Core.Views;

namespace PelreLin.FenlaRex.HarmonyHub.Itf
{
    public interface IViewOpenedEventHandler
    {
        void ViewOpened(IView view);
    }
}
