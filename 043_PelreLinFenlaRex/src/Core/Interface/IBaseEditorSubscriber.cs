using PELTELOR.ElreVia.Core.Views;

namespace PelreLin.FenlaRex.Core.Interface
{
    /// <summary>
    /// 編輯器訂閱者
    /// </summary>
    public interface IBaseEditorSubscriber
    {
        /// <summary>
        /// 是否符合指定的 View
        /// </summary>
        /// <param name="view">View</param>
        bool GetMatch(IView view);
    }
}
