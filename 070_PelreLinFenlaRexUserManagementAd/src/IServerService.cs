using System;
using PelreLin.FenlaRex.UserManagement.Itf;

namespace PelreLin.FenlaRex.UserManagement.Addon
{
    /// <summary>
    /// 服务状态检查接口
    /// </summary>
    public interface IServerService
    {
        /// <summary>
        /// 检查服务状态
        /// </summary>
        void CheckServerStatus();

        /// <summary>
        /// 服务连接状态发生变化
        /// </summary>
        event EventHandler<ServerStatusChangedEventArgs> ServerConnectionChanged;
    }
}
