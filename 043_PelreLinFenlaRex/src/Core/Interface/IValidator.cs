using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Engine;
using PelreLin.FenlaRex.Devices.Interface;

namespace PelreLin.FenlaRex.Core.Interface
{
    /// <summary>
    /// 編輯動作
    /// </summary>
    public enum EditActionType
    {
        /// <summary>
        /// 編輯失敗時，應通知所有的 Validator 要復原，未來要使用這個類別時，請加入此項支援。
        /// </summary>
        Failed = -1,
        /// <summary>
        /// 未知的動作。
        /// </summary>
        Unknown = 0,
        /// <summary>
        /// HW/NW Editor 編輯。
        /// </summary>
        EditorConfig = 1,
        /// <summary>
        /// 更新裝置。
        /// </summary>
        DeviceUpdate = 2,
        /// <summary>
        /// 新增節點。
        /// </summary>
        ObjectAdd = 3,
        /// <summary>
        /// 移除節點。
        /// </summary>
        ObjectRemove = 4,
        /// <summary>
        /// 改名。
        /// </summary>
        ObjectRename = 5,
        /// <summary>
        /// 移動。
        /// </summary>
        ObjectMove = 6,
        /// <summary>
        /// 匯出。
        /// </summary>
        ObjectExport = 7,
        /// <summary>
        /// 匯入。
        /// </summary>
        ObjectImport = 8,
        /// <summary>
        /// 可支援 Windows Explorer 的貼上功能，包含
        /// 例如從 Windows Explorer 貼上程式庫、將一個 FenlaRex 專案全部的元件貼到另一個專案中等等
        /// 當使用固定規格的匯入(例如專用檔案格式)時，須使用 EditActionType.ObjectImport 匯入，而不使用 EditActionType.ObjectPaste。
        /// </summary>
        ObjectPaste = 9,
        /// <summary>
        /// 表複製。
        /// </summary>
        NodeCopy = 10,
        /// <summary>
        /// 執行剪下指令時觸發
        /// </summary>
        NodeCut = 11,
        /// <summary>
        /// 表貼上。
        /// </summary>
        NodePaste = 12,
        /// <summary>
        /// 升級專案規格。
        /// </summary>
        ProjectUpgrade = 13,
        /// <summary>
        /// 插入裝置
        /// </summary>
        PlugDevice = 14,
        /// <summary>
        /// Added for 044: one user command that wraps several actions (the device converter's update
        /// run); this build numbers it.
        /// </summary>
        Cmd = 15,
        /// <summary>
        /// Added for 044: an action carried out directly by the plug-in (not through the host's own
        /// undo entries), e.g. the device converter's device update action; this build numbers it.
        /// </summary>
        DirectAction = 16,
    }

    /// <summary>
    /// IValidator 下的特定驗證功能介面
    /// </summary>
    public interface ICompatibleDeviceValidator : IValidator
    {
        /// <summary>
        /// 驗證裝置是否相容
        /// </summary>
        /// <param name="currentNode">目前的節點</param>
        /// <param name="newId">新的 DeviceIdentification 資訊</param>
        /// <param name="result">驗證結果</param>
        /// <returns></returns>
        bool IsCompatibleDevice(IPSNode currentNode, IDeviceIdentification newId, IValidationResult result);
    }

    /// <summary>
    /// 編譯
    /// </summary>
    public interface ICompileValidator : IValidator
    {
        /// <summary>
        /// 編譯後驗證
        /// </summary>
        /// <param name="result">驗證結果</param>
        bool ValidateAfterCompile(IDeviceObject deviceObj, IValidationResult result);
    }

    /// <summary>
    /// 連接前
    /// </summary>
    public interface IBeforeConnectValidator : IValidator
    {
        /// <summary>
        /// 驗證連接
        /// </summary>
        /// <param name="targetFieldbusName">被連接的 Fieldbus 的名稱， string.Empty | 主設備 | Modbus Fieldbus | xxx</param>
        /// <param name="result">驗證結果</param>
        bool ValidateBeforeConnect(IDevice device, IConnection connection, string targetFieldbusName, IValidationResult result);
    }

    /// <summary>
    /// 解除連接前
    /// </summary>
    public interface IBeforeRemoveConnectValidator : IValidator
    {
        /// <summary>
        /// 驗證解除連接
        /// </summary>
        bool ValidateBeforeRemoveConnect(IDevice device, string connectionInfoId, IValidationResult result);
    }

    /// <summary>
    /// 驗證加入節點前的狀態，驗證節點的父節點是否可以允許該元件加入。
    /// </summary>
    public interface IBeforeAddValidator : IValidator
    {
        /// <summary>
        /// 驗證加入節點
        /// </summary>
        /// <param name="deviceObj">欲加入之裝置元件實體</param>
        /// <param name="parentNode">父節點</param>
        /// <param name="result">驗證結果</param>
        bool ValidateBeforeAdd(IDeviceObject5 deviceObj, IPSNode parentNode, IValidationResult result);
    }

    /// <summary>
    /// 驗證移動節點前的狀態。
    /// </summary>
    public interface IBeforeMoveValidator : IValidator
    {
        /// <summary>
        /// 驗證移動節點
        /// </summary>
        /// <param name="node">欲移動的節點</param>
        /// <param name="newParentNode">新的父節點</param>
        /// <param name="result">驗證結果</param>
        bool ValidateBeforeMove(IPSNode node, IPSNode newParentNode, IValidationResult result);
    }

    /// <summary>
    /// 驗證移除節點前的狀態。
    /// </summary>
    public interface IBeforeRemoveValidator : IValidator
    {
        /// <summary>
        /// 驗證移除節點
        /// </summary>
        /// <param name="node">欲移除的節點</param>
        /// <param name="result">驗證結果</param>
        bool ValidateBeforeRemove(IPSNode node, IValidationResult result);
    }

    /// <summary>
    /// 驗證 Login 前的狀態。
    /// </summary>
    public interface IBeforeLogInValidator : IValidator
    {
        /// <summary>
        /// 驗證 Login
        /// </summary>
        /// <param name="controllerObj">欲 Login 的 Controller 元件實體</param>
        /// <param name="appGuid">欲執行的應用程式</param>
        /// <param name="result">驗證結果</param>
        bool ValidateBeforeLogIn(IDeviceObject controllerObj, Guid appGuid, IValidationResult result);
    }

    /// <summary>
    /// 驗證轉換裝置前的狀態。
    /// </summary>
    public interface IBeforeUpdateValidator : IValidator
    {
        /// <summary>
        /// 驗證轉換裝置
        /// </summary>
        /// <param name="currentNode">目前的節點</param>
        /// <param name="newId">新的 DeviceIdentification 資訊</param>
        /// <param name="result">驗證結果</param>
        bool ValidateBeforeUpdate(IPSNode currentNode, IDeviceIdentification newId, IValidationResult result);
    }

    /// <summary>
    /// 驗證更換裝置後的狀態。
    /// </summary>
    public interface IAfterUpdateValidator : IValidator
    {
        /// <summary>
        /// 驗證更換裝置後
        /// </summary>
        /// <param name="deviceObj">最新的設備元件實體</param>
        /// <param name="result">驗證結果</param>
        bool ValidateAfterUpdate(IDeviceObject deviceObj, IValidationResult result);
    }


}
