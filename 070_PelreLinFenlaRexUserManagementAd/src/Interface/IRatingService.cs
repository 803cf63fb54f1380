using DIAStudio.Web.Common;

namespace PelreLin.FenlaRex.UserManagement.Addon.Interface;

/// <summary>
/// 评分对话框服务接口
/// </summary>
public interface IRatingService
{
    /// <summary>
    /// Shows the rating dialog for the given user.
    /// </summary>
    void ShowRatingDialog(User user);

    /// <summary>
    /// 设置软件评分
    /// </summary>
    bool PromptRatingDialog();
}
