/*
 * Opens the array-comments dialog modally for the given parameters and returns true only if it
 * closes with OK.
 */
using System;
using System.Windows.Forms;

namespace PelreLin.FenlaRex.AXDeviceConfig.ArrayComments
{
    class SetCommentsDialogService:ISetCommentsDialogService
    {
        /// <summary>
        /// 管理画面UI呼び出し
        /// </summary>
        /// <param name="owner">親オブジェクト</param>
        /// <param name="param">引数パラメータ</param>
        /// <returns>成否</returns>
        public bool Invoke(IWin32Window owner, IArrayCommentsParam param)
        {
            var frm = new ArrayCommentsDialog();
            frm.Initialize(param);
            // Any other result, such as Cancel, gives false.
            return System.Windows.Forms.DialogResult.OK.Equals(frm.ShowDialog());
        }
    }
}
