/*
 * Runs one step of the device update flow by choosing a handler and executing it.
 * BaseDeviceUpdateTask gets handlers for its HandlerType from DeviceUpdateHandlerFactory and,
 * during Check, keeps the first one in HighestPriorityHandler. Execute then runs that handler and
 * maps its boolean result to SucceedState or Terminated. Check must run before Execute, because
 * Execute terminates when no handler has been stored. The two concrete tasks differ only in log
 * name and success state: root creation reports CreatedRoot and sub-device creation reports Done.
 */
using System;
using System.Linq;
using PELTELOR.ElreVia.Core.Messages;
using PelreLin.FenlaRex.Core.DeviceConverter.DeviceUpdateCommon;
using PelreLin.FenlaRex.Core.DeviceConverter.DeviceUpdateInterface;
using PelreLin.FenlaRex.Core.DeviceConverter.Process;
using PelreLin.FenlaRex.Core.DeviceConverter.ProcessInterface;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Interface.Services;
using PelreLin.FenlaRex.Core.Resources;

namespace PelreLin.FenlaRex.Core.DeviceConverter.Tasks
{
    internal class SubDeviceUpdateCreateTask : BaseDeviceUpdateTask<IDeviceUpdateTaskHandler>
    {
        public SubDeviceUpdateCreateTask(IDeviceUpdateRequestParameter requestParameter) : base(requestParameter)
        {
            TaskName        = "SubDeviceUpdateCreateTask";
            SucceedState    = State.Done;
        }
    }

    internal class RootDeviceUpdateCreateTask : BaseDeviceUpdateTask<IDeviceUpdateTaskHandler>
    {
        public RootDeviceUpdateCreateTask(IDeviceUpdateRequestParameter requestParameter) : base(requestParameter)
        {
            TaskName        = "RootDeviceUpdateCreateTask";
            SucceedState    = State.CreatedRoot;
        }
    }

    /// <summary>
    /// 3iA 設備卡片更新功能基本任務
    /// </summary>
    public abstract class BaseDeviceUpdateTask<HandlerType> : IBaseDeviceUpdateRequestTask
                                                                where HandlerType : IDeviceUpdateRequestHandler
    {
        /// <summary>
        /// Set from APEnvironment.LogWrapper by the constructor; the Logger property reads the
        /// environment again whenever the field is still null.
        /// </summary>
        private ILogWrapper _logger;

        protected BaseDeviceUpdateTask(IDeviceUpdateRequestParameter requestParameter)
        {
            RequestParameter = requestParameter;
            InitLogger(APEnvironment.LogWrapper);
        }

        /// <summary>
        /// 傳入的 Request 參數
        /// </summary>
        public IDeviceUpdateRequestParameter RequestParameter { get; protected set; }

        /// <summary>
        /// Logger
        /// </summary>
        protected ILogWrapper Logger => _logger ?? (_logger = APEnvironment.LogWrapper);

        /// <summary>
        /// 最適合此任務的處理器，Check() 方法成功後才能被決定
        /// </summary>
        public IDeviceUpdateRequestHandler HighestPriorityHandler { get; protected set; }

        /// <summary>
        /// 任務名稱，用於 Log
        /// </summary>
        public string TaskName { get; protected set; }

        /// <summary>
        /// 任務執行成功時應回傳的狀態
        /// </summary>
        public State SucceedState { get; protected set; }


        ///////////////////////////////////////////////////////////////////////


        /// <summary>
        /// 檢查 Request 參數是否符合 Handler 的規範
        /// </summary>
        /// <returns>是否符合</returns>
        public virtual bool Check()
        {
            try
            {
                // A failed lookup returns before the assignment, so any earlier
                // HighestPriorityHandler stays in place. A found handler is stored before its own
                // Check runs, so it stays set even when that check returns false.
                if (!GetHandler(RequestParameter, out IDeviceUpdateRequestHandler handler))
                {
                    return false;
                }

                HighestPriorityHandler = handler;

                return HighestPriorityHandler.Check(RequestParameter);
            }
            catch (Exception ex)
            {
                // Any exception from the lookup or from the handler's check is logged with the
                // task name and reported as a failed check.
                Logger.ErrorFormat(TaskName, "Check error msg: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// 執行
        /// </summary>
        /// <returns>當前的處理狀態</returns>
        public virtual State Execute()
        {
            try
            {
                if (HighestPriorityHandler == null)
                {
                    return State.Terminated;
                }

                // A handler that returns false and one that throws both end in Terminated, so the
                // returned state alone does not tell the two apart.
                return HighestPriorityHandler.Execute(RequestParameter) ? SucceedState : State.Terminated;
            }
            catch (Exception ex)
            {
                Logger.ErrorFormat(TaskName, "Execute error msg: " + ex.Message);
                return State.Terminated;
            }
        }


        ///////////////////////////////////////////////////////////////////////


        /// <summary>
        /// 取得此任務需要執行的 Handler 列表
        /// </summary>
        /// <param name="requestParameter">任務的 Request 參數</param>
        /// <returns>Handler 列表</returns>
        protected virtual System.Collections.Generic.IEnumerable<IDeviceUpdateHandler<IDeviceUpdateRequestParameter>> GetHandlers(IDeviceUpdateRequestParameter requestParameter)
        {
            // A new factory is created on each call; the order of handlers, and with it which one
            // counts as highest priority, comes from the factory.
            return new DeviceUpdateHandlerFactory<IDeviceUpdateRequestParameter, HandlerType>().GetHandlers(requestParameter);
        }

        /// <summary>
        /// 取得用於此任務的 Handler，使用 GetHandlers() 方法取得 Handler 列表的預設第一個 Handler
        /// </summary>
        /// <param name="requestParameter">任務的 Request 參數</param>
        /// <param name="handler">第一個 Handler</param>
        /// <returns>是否取得 Handler 成功</returns>
        protected virtual bool GetHandler(IDeviceUpdateRequestParameter requestParameter, out IDeviceUpdateRequestHandler handler)
        {
            // The as cast yields null when the first handler does not implement
            // IDeviceUpdateRequestHandler, which is reported the same way as an empty list; later
            // handlers are not tried.
            handler = GetHandlers(requestParameter).FirstOrDefault() as IDeviceUpdateRequestHandler;
            if (handler != null)
            {
                return true;
            }
            
            return false;
        }

        private void InitLogger(ILogWrapper logWrapper)
        {
            _logger = logWrapper;
        }
    }
}
