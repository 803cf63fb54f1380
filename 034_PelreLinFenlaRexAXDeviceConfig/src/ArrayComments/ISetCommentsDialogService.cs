/*
 * Declares a dialog service that takes an owner window and an IArrayCommentsParam and returns a
 * bool.
 */
using System.Windows.Forms;

namespace PelreLin.FenlaRex.AXDeviceConfig.ArrayComments
{
    internal interface ISetCommentsDialogService
    {
        bool Invoke(IWin32Window owner, IArrayCommentsParam param);
    }
}
