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
        ConvertedMessage = 0x2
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
        DeviceMgr
    }
}
