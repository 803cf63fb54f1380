using System;

namespace PelreLin.FenlaRex.Core.Interface
{
    /// <summary>
    /// アクション
    /// </summary>
    public enum ActionType
    {
        /// <summary>
        /// なし
        /// </summary>
        NoneAction = 0,

        /// <summary>
        /// 元にもどす
        /// </summary>
        UndoAction,

        /// <summary>
        /// やり直す
        /// </summary>
        RedoAction,

        /// <summary>
        /// 追加
        /// </summary>
		AddAction,

        /// <summary>
        /// 削除
        /// </summary>
		DeleteAction,

        /// <summary>
        /// 切り抜き
        /// </summary>
		CutAction,

        /// <summary>
        /// コピー
        /// </summary>
		CopyAction,

        /// <summary>
        /// 貼り付け
        /// </summary>
		PasteAction,

        /// <summary>
        /// 移動
        /// </summary>
		MoveAction,

        /// <summary>
        /// 掃描
        /// </summary>
        ScanCommand,

    }

    /// <summary>
    /// Formal组态编辑器类别 (入參)
    /// </summary>
    public enum ConfigEditorType
    {
        /// <summary>
        /// Hardware configuration editor
        /// 統一用一個editor，用tab區分
        /// </summary>
        ConfigEditorType_HW = 0,
        /// <summary>
        /// Network configuration editor
        /// </summary>
        ConfigEditorType_NW,
        /// <summary>
        /// Product list editor
        /// </summary>
        ConfigEditorType_PT,
        /// <summary>
        /// NetworkFilter editor
        /// </summary>
        ConfigEditorType_NW_FILTER
    }

    /// <summary>
    /// Device類別 (出參)
    /// </summary>
    public enum DeviceType
    {
        /// <summary>
        /// Values are not consecutive and must equal the device type numbers in
        /// DeviceTypeConstants. Only the listed numbers have names, and other values cast to this
        /// enum have none.
        /// </summary>
        NONE = 0,           //device
        CANBUS = 15,        //兩者皆為Fieldbus
        CANOPEN_MANAGER = 16,
        CANOPEN_SLAVE = 18,
        ETHERCAT_MASTER = 64,
        ETHERCAT_SLAVE = 65,
        ETHERCAT_MODULE = 68,
        ETHERNET = 110,
        /// <summary>
        /// EIP_SCANNER (100) is listed after ETHERNET (110). Declaration order has no effect,
        /// because only the numeric values matter.
        /// </summary>
        EIP_SCANNER = 100,
        EIP_LOCAL_ADAPTER = 120,
        PROGRAMMABLE_DEVICES = 4096,
    }

    /// <summary>
    /// 網路拓樸中節點的角色
    /// </summary>
    public enum FieldbusNodeRole
    {
        /// <summary>
        /// Values 0 to 8 are explicit, so new roles must take numbers above 8 to keep stored values
        /// stable.
        /// </summary>
        Unknown = 0x0,
        Adapter = 0x1,
        Master = 0x2,
        Slave = 0x3,
        StandaloneSlave = 0x4,
        StandaloneModule = 0x5,
        /// <summary>
        /// The BuiltIn roles and Adapter_DIO stand apart from Master and Slave. Code that tests for
        /// a role by value must handle them on their own.
        /// </summary>
        BuiltIn_DIO = 0x6,
        BuiltIn_Pulse_Encoder = 0x7,
        Adapter_DIO = 0x8,
        /// <summary>
        /// Added for 044 (its device converter names the role; no caller implies a value: this build numbers
        /// it above 8): the node is a client of the network.
        /// </summary>
        Client = 0x9,
        /// <summary>Added for 044 (as Client): the node is the bus adapter of the network.</summary>
        Bus = 0xA,
        // Added for 044 (its device catalogue names the masters of these buses beside Master; the device properties
        // read the role by name; no caller implies a value: this build numbers them after Bus).
        EtherCATMaster = 0xB,
        ProfinetMaster = 0xC,
        EtherNetIPMaster = 0xD,
    }

    /// <summary>
    /// Function Card Mode
    /// </summary>
    [Flags]
    public enum FunctionCardMode
    {
        /// <summary>
        /// None
        /// </summary>
        None = 0,
        /// <summary>
        /// Local Bus
        /// </summary>
        LocalBus = 1,
        /// <summary>
        /// RTU
        /// </summary>
        RTU = 2
    }

    /// <summary>
    /// Device 裝置事件旗標
    /// </summary>
    [Flags]
    public enum DeviceUpdateFlags
    {
        /// <summary>
        /// 無。
        /// </summary>
        None = 0,
        /// <summary>
        /// 表示編輯時需被選擇下升版。
        /// </summary>
        IsSelected = 0x1,
        /// <summary>
        /// 小於有設限的 App 的最低版本。
        /// </summary>
        MustUpdate = 0x2,
        /// <summary>
        /// 大於等於 PresentKeyValueVersion
        /// 且小於 KeyValueVersionKeyID，允許升越。
        /// </summary>
        Update2CompatibleVersion = 0x4,
        /// <summary>
        /// 可設定的 App 裡沒有此裝置，但:
        /// 1. 只有一個 Vendor。
        /// 2. 有多個 Vendor，但全部都沒有，且未曾相互轉換過。
        /// 裝置立即下升到被強迫的 Vendor，以被其他出現在
        /// "允許或不允許更新清單"的裝置功能產生動態可替代性。
        /// 例如被 FBT 替代。
        /// </summary>
        ConvertDevice = 0x8,
        /// <summary>
        /// 大於 DiaSpecVersion
        /// 且小於 ModuleVersionKeyID，表示硬體設定中裡該裝置的下屬 Device 會被替換。
        /// </summary>
        ModuleUpdate = 0x10,
        /// <summary>
        /// 新增裝置.
        /// </summary>
        NewDevice = 0x20,
        /// <summary>
        /// 移除裝置.
        /// </summary>
        RemoveDevice = 0x40,
        /// <summary>
        /// 隱藏裝置.
        /// </summary>
        IsHidden = 0x80,
        /// <summary>
        /// 裝置被功能元件發出請求為預設裝置
        /// </summary>
        DefaultDevice = 0x100,
        // Added for 044 (its device converter names them as bits of this mask; no caller implies a value: this build
        // numbers them from the next free bit).
        /// <summary>The update run carries out this entry itself.</summary>
        IgnoreMainDevice = 0x200,
        /// <summary>The entry of the node an update request was made for.</summary>
        AliasDevice = 0x400,
        /// <summary>The comparison of devices left this entry out of the update.</summary>
        SkipUpdateFromCompareDevice = 0x800,
        /// <summary>The entry has been updated (it stays selected).</summary>
        Updated = 0x1000,
        /// <summary>The device may be converted: its node is replaced by one of the new device.</summary>
        Convertable = 0x2000,
        /// <summary>The entry's original object is kept elsewhere; the update command is not run for it.</summary>
        HasOriginalObject = 0x4000,
        /// <summary>The device's node has been replaced by one of the new device.</summary>
        DeviceConverted = 0x8000,
        /// <summary>The node was found again under its parent; its new id is taken from the node.</summary>
        FindNodeParent = 0x10000,
        /// <summary>The device is not supported under its new parent.</summary>
        UnsupportedDevice = 0x20000,
        /// <summary>The new device is not supported; the node is removed.</summary>
        UnsupportedTargetDevice = 0x40000,
        /// <summary>The device exists in the project.</summary>
        DeviceExist = 0x80000,
        /// <summary>The device keeps its object guid.</summary>
        SameDeviceBuGuid = 0x100000,
        /// <summary>The old device is kept (same device, compatible version).</summary>
        KeepOldDevice = 0x200000,
        /// <summary>The device has no new id and is refreshed.</summary>
        RefreshDevice = 0x400000,
        /// <summary>The device's version is updated.</summary>
        UpdateVersion = 0x800000,
        /// <summary>Only the device's parameters are updated.</summary>
        UpdateParameter = 0x1000000,
        /// <summary>The update of an adapter the repository does not know.</summary>
        UnknownAdapterUpdate = 0x2000000,
        /// <summary>The device's interface is updated.</summary>
        InterfaceUpdate = 0x4000000,
        /// <summary>The entry's children are no devices under the new parent.</summary>
        NonDeviceSubUpdate = 0x8000000,
        /// <summary>The device is updated in place (its id stays).</summary>
        DirectUpdate = 0x10000000,
        /// <summary>A module of the root device handled by the device configuration.</summary>
        HasEnsureDeviceConfigHandling = 0x20000000,
        // Added for 056 (its high-speed IO updater rebuilds the sub-devices of an update from saved streams, or keeps the
        // existing ones; no caller implies a value: this build gives them the two bits left, 30 and 31).
        Stream = 0x40000000,
        Existing = unchecked((int)0x80000000),
    }

    /// <summary>
    /// Devices update require message type.
    /// </summary>
    [Flags]
    public enum DeviceUpdateReqMsgType
    {
        /// <summary>
        /// Tooltip for user.
        /// </summary>
        Tooltip = 0x1,
        /// <summary>
        /// Converted message for debug.
        /// </summary>
        ConvertedMessage = 0x2,
        /// <summary>
        /// Added for 044: a message of the device update's external check, reported by the validation
        /// after the update (the next bit; no caller implies a value).
        /// </summary>
        ExternalCategoryCheck = 0x4
    }

    /// <summary>
    /// Event Category.
    /// </summary>
    public enum EventCategory
    {
        /// <summary>
        /// Nobody knows.
        /// </summary>
        Unknown,
        /// <summary>
        /// Project tree.
        /// </summary>
        ProjectTree,
        /// <summary>
        /// NW Editor.
        /// </summary>
        NWEditor,
        /// <summary>
        /// HW Editor.
        /// </summary>
        HWEditor,
        /// <summary>
        /// Product list editor (formal 4.0).
        /// </summary>
        ProductList,
        /// <summary>
        /// Device Manager.
        /// </summary>
        DeviceMgr,
        /// <summary>
        /// Added for 044: events of the product line's application platform (the device converter's
        /// project tree device update); this build numbers it.
        /// </summary>
        AP,
        /// <summary>
        /// Added for 044: events of the system (project load, save, switch) that its system event watcher
        /// publishes; this build numbers it.
        /// </summary>
        System,
        /// <summary>
        /// Added for 044: events of the device repository service (the product list changed); this build
        /// numbers it.
        /// </summary>
        DeviceRepo,
        /// <summary>
        /// Added for 056: events of the high-speed IO configuration (its logical functions enabled or bound);
        /// this build numbers it.
        /// </summary>
        Io
    }
}
