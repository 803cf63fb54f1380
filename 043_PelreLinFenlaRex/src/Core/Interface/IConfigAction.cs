using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Messages;

namespace PelreLin.FenlaRex.Core.Interface
{
    /// <summary>
    /// 設定動作
    /// </summary>
    public interface IConfigAction
    {
        /// <summary>
        /// 有中斷時的處理
        /// </summary>
        void Cleanup();

        /// <summary>
        /// 執行動作，返回值代表是否真的有執行
        /// </summary>
        bool Execute();

        /// <summary>
        /// 回復原始狀態
        /// </summary>
        void Undo();

        /// <summary>
        /// 重新執行動作
        /// </summary>
        void Redo();
    }
}
