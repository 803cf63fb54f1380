using System.Threading.Tasks;

namespace PelreLin.FenlaRex.UserManagement.Addon
{
    /// <summary>
    /// DIA-Studio Web 服务接口
    /// </summary>
    public interface IDiaStudioWebService
    {
        /// <summary>
        /// 发送DIAStudio客户端启动统计
        /// </summary>
        Task<bool> SendLaunchEventAsync();
    }
}
