using System;
using System.Collections.Generic;
using PelreLin.FenlaRex.Devices.Interface;

namespace PelreLin.FenlaRex.Core.Interface
{
    // This enum stands twice in the part; the fuller copy (ActionType.cs) is built, this one is left out.
#if DUPLICATE_TYPE_LEFT_OUT
    /// <summary>
    /// Config editor type
    /// </summary>
    public enum ConfigEditorType
    {
        /// <summary>
        /// Network editor type
        /// </summary>
        NetworkEditor = 0,

        /// <summary>
        /// Hardware editor type
        /// </summary>
        HardwareEditor,
    }
#endif

    /// <summary>
    /// Config editor interface
    /// </summary>
    public interface IDeltaConfigEditor
    {
        /// <summary>
        /// Gets the editor type.
        /// </summary>
        /// <value>
        /// The type of the editor type.
        /// </value>
        ConfigEditorType EditorType { get; }

        /// <summary>
        /// Gets the configuration object.
        /// </summary>
        /// <value>
        /// The configuration object.
        /// </value>
        IEditorConfigObject ConfigObject { get; }

        /// <summary>
        /// Gets the undo manager.
        /// </summary>
        /// <value>
        /// The undo manager.
        /// </value>
        IConfigUndoManager UndoManager { get; }

        /// <summary>
        /// Gets the controller unique identifier.
        /// </summary>
        /// <value>
        /// The controller unique identifier.
        /// </value>
        Guid ControllerGuid { get; }

        /// <summary>
        /// Undo last action.
        /// </summary>
        void Undo();

        /// <summary>
        /// Redo last action.
        /// </summary>
        void Redo();

        /// <summary>
        /// Copy devices.
        /// </summary>
        void Copy();

        /// <summary>
        /// Check if devices can be copied.
        /// </summary>
        /// <returns></returns>
        bool CanCopy();

        /// <summary>
        /// cut selected objects.
        /// </summary>
        void Cut();

        /// <summary>
        /// Check if selected objects can be cut.
        /// </summary>
        /// <returns></returns>
        bool CanCut();

        /// <summary>
        /// Paste devices.
        /// </summary>
        void Paste();

        /// <summary>
        /// Check if copied devices can be paste.
        /// </summary>
        /// <returns></returns>
        bool CanPaste();

        /// <summary>
        /// Delete selected devices.
        /// </summary>
        void Delete();

        /// <summary>
        /// Check if selected devices can be deleted.
        /// </summary>
        /// <returns></returns>
        bool CanDelete();

        /// <summary>
        /// Update the editor UI.
        /// </summary>
        void UpdateUI();

        /// <summary>
        /// Add devices to editor.
        /// </summary>
        void Add(IList<IDeltaObject> objList);

        /// <summary>
        /// Remove devices from editor.
        /// </summary>
        void Remove(IList<IDeltaObject> objList);

        /// <summary>
        /// Change the comment of a device.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="comment">The comment.</param>
        void ChangeComment(IDeltaObject device, string comment);

        /// <summary>
        /// Rename a device.
        /// </summary>
        /// <param name="device">The device.</param>
        void Rename(IDevice device, string newName);

        /// <summary>
        /// Update online status of the hardware configuration editor
        /// </summary>
        /// <param name="isOnline"></param>
        void UpdateIsOnline(bool isOnline);

        /// <summary>
        /// Update Device Online Status
        /// </summary>
        /// <param name="device"></param>
        /// <param name="treeNodeGuid"></param>
        void UpdateDeviceOnlineStatus(IDevice device, Guid treeNodeGuid);

        /// <summary>
        /// Update Device Infomation
        /// </summary>
        /// <param name="device"></param>
        void UpdateDevice(IDevice device);

        /// <summary>
        /// Select Device by Guid
        /// </summary>
        /// <param name="treeNodeGuid"></param>
        void SelectDevice(Guid treeNodeGuid, bool isFindMaster);
    }

    /// <summary>
    /// The interface for hardware editor
    /// </summary>
    public interface IHWConfigEditor : IDeltaConfigEditor
    {
        /// <summary>
        /// Validate device and check if its configuration is complete.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="parentGuid">The parent device unique identifier.</param>
        void ValidateConfig(IDevice device, Guid parentGuid);

        /// <summary>
        /// Add a fieldbus network to hardware editor.
        /// </summary>
        /// <param name="masterName">Name of the master.</param>
        /// <param name="fieldbusType">Type of fieldbus.</param>
        void AddNetwork(string masterName, FBusType fieldbusType);

        /// <summary>
        /// Remove a fieldbus network from hardware editor.
        /// </summary>
        /// <param name="masterName">Name of the master.</param>
        void RemoveNetwork(string masterName);

        /// <summary>
        /// Rename a fieldbus network of hardware editor.
        /// </summary>
        /// <param name="masterName">Name of the master.</param>
        /// <param name="newMasterName">New name of the master.</param>
        /// <param name="fieldbusType">Type of fieldbus.</param>
        /// <returns></returns>
        bool RenameNetwork(string masterName, string newMasterName, FBusType fieldbusType);
    }


    /// <summary>
    /// The interface for network configuration editor
    /// </summary>
    public interface INWConfigEditor : IDeltaConfigEditor
    {
        /// <summary>
        /// Highlight the port
        /// </summary>
        /// <param name="connection">The connection for focus</param>
        /// <param name="isHighlight">highlight status</param>
        void HighlightPort(IConnection connection, bool isHighlight);

        /// <summary>
        /// Update station id of nw editor
        /// </summary>
        void UpdateStationId();

        /// <summary>
        /// Move devices by connection
        /// </summary>
        /// <param name="connection"></param>
        /// <param name="oriPointY"></param>
        /// <param name="newPointY"></param>
        /// <returns></returns>
        bool MoveConnection(IConnection connection, double oriPointY, double newPointY);

        /// <summary>
        /// Update device instance guid for nw editor
        /// </summary>
        /// <param name="device"></param>
        /// <param name="newInstanceGuid"></param>
        void UpdateDeviceGuid(IDevice device, Guid newInstanceGuid);
    }

    /// <summary>
    /// The interface for network filter editor
    /// </summary>
    public interface INWFilterEditor : IDeltaConfigEditor
    {
        /// <summary>
        /// 手动赋值界面
        /// </summary>
        void UpdateFilterView();

        /// <summary>
        /// 返回Filter界面的fieldbus类型
        /// </summary>
        FBusType FilterType { get; }
    }
}
