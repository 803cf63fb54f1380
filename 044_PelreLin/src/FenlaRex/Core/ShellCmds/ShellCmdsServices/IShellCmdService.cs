using PELTELOR.ElreVia.Core.Online;
using System;

namespace PelreLin.FenlaRex.Core.ShellCmds.ShellCmdsServices
{
    /// <summary>
    /// 服務錯誤碼，共3個從25~770
    /// </summary>
    public enum ServiceError
    {
        /// <summary>
        /// Values are device error codes reported by the service, so they must not be renumbered.
        /// </summary>
        ERR_NO_ACCESS_RIGHTS = 25,
        ERR_UNKNOWN_GROUP = 769,
        ERR_UNKNOWN_CMD = 770
    }

    /// <summary>
    /// 裝置執行Shell Command服務介面
    /// </summary>
    public interface IShellCmdService
    {
        String ServiceName { get; }   //服務名稱
        int ServiceGroupID { get; }   //服務群組識別碼
        int ServiceCommandID { get; } //服務代號
        /// <summary>
        /// Set when execution failed with an exception; check it as well as ServiceErrorCode.
        /// </summary>
        System.Exception Exception { get;  } //例外
        int ServiceErrorCode { get; set; }         //服務執行的錯誤碼
        string Result { get; }       //執行後的回傳值

        /// <summary>
        /// 非同步執行設備的Shell Command
        /// </summary>
        /// <param name="callback">回呼函式, 用來在執行完畢後處理相關工作</param>
        /// <param name="onlineDevice">目標裝置</param>
        IAsyncResult BeginExecuteShellCommand(IOnlineDevice onlineDevice, AsyncCallback callback, string[] parameters);

        /// <summary>
        /// 結束非同步執行設備的Shell Command
        /// </summary>
        String EndExecuteShellCommand(IAsyncResult asyncResult);

        /// <summary>
        /// 同步式執行設備的Shell Command
        /// </summary>
        String SyncExecuteShellCommand(IOnlineDevice onlineDevice, string[] parameters);
    }
}
