/*
 * Holds the string names under which editor, project-tree, project-load, product-list and UPS
 * events are published and subscribed, so both sides refer to one shared value instead of
 * repeating literals. Each name is a dot-separated path beginning with "FenlaRex.". Most names
 * carry an "Event." segment, but the HWConfig and NWConfig command names (Cut, Copy, Paste,
 * Delete, Undo, Redo, CanDo, DeviceScan) omit it. A command present in both editors differs only
 * in its HWConfig or NWConfig segment, and every value in the class is distinct, so each name
 * stays a unique key.
 */
namespace PelreLin.FenlaRex.Core.Interface
{
    /// <summary>
    /// The fields are static readonly rather than const, so their values are read at run time from
    /// this assembly. Changing a string here therefore takes effect in other assemblies without
    /// recompiling them. The fields cannot appear in switch case labels or attribute arguments,
    /// where C# requires compile-time constants. A mismatched name between publisher and subscriber
    /// gives no compiler error and shows up only as an event that never arrives, so callers should
    /// reference the field rather than a copied literal.
    /// </summary>
    public static class EventNameConstants
    {
        
        #region HWConfig EventName
        ///<summary>信号槽的イベント名(装置が追加された時)</summary>
        public readonly static string HWCONFIG_DEVICE_ADDED_EVENT_NAME =
          "FenlaRex.Event.HWEditor.DeviceAdded";
        
        ///<summary>信号槽的イベント名(機器棚が追加された時)</summary>
        public readonly static string HWCONFIG_RACK_ADDED_EVENT_NAME =
          "FenlaRex.Event.HWEditor.RackAdded";
        
        ///<summary>信号槽的イベント名(機器棚が削除された時)</summary>
        public readonly static string HWCONFIG_RACK_DELETED_EVENT_NAME =
          "FenlaRex.Event.HWEditor.RacDeleted";
        
        ///<summary>信号槽的イベント名(コピーオブジェクトを切り取る場合)</summary>
        public readonly static string HWCONFIG_ACTION_CUT_EVENT_NAME =
          "FenlaRex.HWConfig.Cut";
        
        ///<summary>信号槽的イベント名(コピーオブジェクトをコピー)</summary>
        public readonly static string HWCONFIG_ACTION_COPY_EVENT_NAME =
          "FenlaRex.HWConfig.Copy";
        
        ///<summary>信号槽的イベント名(コピーしたオブジェクトを貼り付ける)</summary>
        public readonly static string HWCONFIG_ACTION_PASTE_EVENT_NAME =
          "FenlaRex.HWConfig.Paste";
        
        ///<summary>信号槽的イベント名(選択されたオブジェクトを削除する)</summary>
        public readonly static string HWCONFIG_ACTION_DELETE_EVENT_NAME =
          "FenlaRex.HWConfig.Delete";
        
        ///<summary>信号槽的イベント名(ネットワーク スキャン)</summary>
        public readonly static string HWCONFIG_ACTION_DEVICE_SCAN_EVENT_NAME =
            "FenlaRex.HWConfig.DeviceScan";
        #endregion

        #region NWConfig EventName
        ///<summary>信号槽的イベント名Device双击的操作</summary>
        public readonly static string NWCONFIG_DEVICE_DOUBLE_CLICKED_EVENT_NAME =
            "FenlaRex.Event.NWEditor.DeviceDoubleClicked";

        ///<summary>信号槽的イベント名Device选择操作</summary>
        public readonly static string NWCONFIG_DEVICE_SELECTED_EVENT_NAME =
            "FenlaRex.Event.NWEditor.DeviceSelected";

        ///<summary>信号槽的イベント名(设备在NW编辑器中添加时)</summary>        
        public readonly static string NWCONFIG_DEVICE_ADDED_EVENT_NAME =
          "FenlaRex.Event.NWEditor.DeviceAdded";

        ///<summary>信号槽的イベント名(连接创建时)</summary>
        public readonly static string NWCONFIG_CONNECTION_ADDED_EVENT_NAME =
           "FenlaRex.Event.NWEditor.ConnectionAdded";

        ///<summary>信号槽的イベント名(编辑器「剪切」时)</summary>
        public readonly static string NWCONFIG_ACTION_CUT_EVENT_NAME =
            "FenlaRex.NWConfig.Cut";

        ///<summary>信号槽的イベント名(编辑器「复制」时)</summary>
        public readonly static string NWCONFIG_ACTION_COPY_EVENT_NAME =
            "FenlaRex.NWConfig.Copy";

        ///<summary>信号槽的イベント名(编辑器「粘贴」时)</summary>
        public readonly static string NWCONFIG_ACTION_PASTE_EVENT_NAME =
            "FenlaRex.NWConfig.Paste";

        ///<summary>信号槽的イベント名(编辑器「撤销」时)</summary>
        public readonly static string NWCONFIG_ACTION_UNDO_EVENT_NAME =
            "FenlaRex.NWConfig.Undo";

        ///<summary>信号槽的イベント名(编辑器「重做」时)</summary>
        public readonly static string NWCONFIG_ACTION_REDO_EVENT_NAME =
            "FenlaRex.NWConfig.Redo";

        ///<summary>信号槽的イベント名(编辑器「删除」时)</summary>
        public readonly static string NWCONFIG_ACTION_DELETE_EVENT_NAME =
            "FenlaRex.NWConfig.Delete";

        ///<summary>信号槽的イベント名(询问编辑器是否可以进行可编辑可执行操作)</summary>
        public readonly static string NWCONFIG_ACTION_CAN_DO_EVENT_NAME =
            "FenlaRex.NWConfig.CanDo";

        ///<summary>信号槽的イベント名（现场总线主控器的设定变更）</summary>        
        public readonly static string NWCONFIG_FIELDBUS_MASTER_SETTED_EVENT_NAME =
          "FenlaRex.Event.NWConfig.FieldbusMasterSetted";
        ///<summary>信号槽的イベント名（使用コメント变更）</summary>        
        public readonly static string NWCONFIG_DEVICE_COMMENT_CHANGED_EVENT_NAME =
          "FenlaRex.Event.NWConfig.DeviceCommentsChanged";

        ///<summary>信号槽的イベント名Port双击的操作</summary>
        public readonly static string NWCONFIG_PORT_DOUBLE_CLICKED_EVENT_NAME =
            "FenlaRex.Event.NWEditor.PortDoubleClicked";

        ///<summary>信号槽的イベント名Port选择操作</summary>
        public readonly static string NWCONFIG_PORT_SELECTED_EVENT_NAME =
            "FenlaRex.Event.NWEditor.PortSelected";
        
        ///<summary>信号槽的イベント名Fieldbus双击的操作</summary>
        public readonly static string NWCONFIG_FIELDBUS_DOUBLE_CLICKED_EVENT_NAME =
            "FenlaRex.Event.NWEditor.FieldbusDoubleClicked";

        ///<summary>信号槽的イベント名Fieldbus选择操作</summary>
        public readonly static string NWCONFIG_FIELDBUS_SELECTED_EVENT_NAME =
            "FenlaRex.Event.NWEditor.FieldbusSelected";

        ///<summary>信号槽的イベント名(接続変更時)</summary>
        public readonly static string NWCONFIG_CONNECTION_MOVE_EVENT_NAME =
            "FenlaRex.Event.NWEditor.ConnectionMoved";

		///<summary>信号槽的イベント名(ネットワーク スキャン)</summary>
        public readonly static string NWCONFIG_NETWORK_SCAN_EVENT_NAME =
            "FenlaRex.Event.NWEditor.NetworkScan";

        ///<summary>信号槽的イベント名Device双击的操作</summary>
        public readonly static string NWCONFIG_FILTER_DEVICE_DOUBLE_CLICKED_EVENT_NAME =
            "FenlaRex.Event.NWEditor.Filter.DeviceDoubleClicked";

        ///<summary>信号槽的イベント名Device选择操作</summary>
        public readonly static string NWCONFIG_FILTER_DEVICE_SELECTED_EVENT_NAME =
            "FenlaRex.Event.NWEditor.Filter.DeviceSelected";

        #endregion

        #region ProjTree EventName
        ///<summary>信号槽的イベント名(Primary Project切替時)</summary>        
        public readonly static string PROJTREE_PRIM_PROJ_SWITCHED_EVENT_NAME =
          "FenlaRex.Event.ProjTree.PrimaryProjectSwitched";

        ///<summary>信号槽的イベント名(プロジェクトツリー画面でSharedTransactionがロール）バック时)</summary>
        public readonly static string PROJTREE_PS_TRANSACTION_COMPLETED_EVENT_NAME =
          "FenlaRex.Event.ProjTree.PSTransactionCompleted";

        ///<summary>信号槽的イベント名(プロジェクトツリー画面が要求回退)</summary>
        public readonly static string PROJTREE_PS_TRANSACTION_QUERY_ROLLBACK_EVENT_NAME =   
          "FenlaRex.Event.ProjTree.QueryRollback";

        /// <summary>
        /// Shares the "FenlaRex.Event.ProjTree." prefix with the primary-project and transaction
        /// names above. It is distinct from the HWEditor and NWEditor DeviceAdded names, so a
        /// subscriber to one of those does not receive it.
        /// </summary>
        public readonly static string PROJTREE_DEVICE_UPDATED_EVENT_NAME =
          "FenlaRex.Event.ProjTree.DeviceUpdated";
        #endregion

        #region Projectopen EventName

        ///<summary>信号槽的イベント名(Project开始)</summary>
        public readonly static string PROJECT_CREATING_EVENT_NAME =
          "FenlaRex.Event.Project.Creating";

        ///<summary>信号槽的イベント名(Project加载)</summary>
        public readonly static string PROJECT_LOADING_EVENT_NAME =
          "FenlaRex.Event.Project.Loading";

        /// <summary>信号槽的イベント名(プロジェクトを開いた後)</summary>
        public readonly static string PROJECT_LOADED_EVENT_NAME =
          "FenlaRex.Event.Project.Loaded";

        /// <summary>信号槽的イベント名(プロジェクトを関閉じた後)</summary>
        public readonly static string PROJECT_CLOSED_EVENT_NAME =
          "FenlaRex.Event.Project.Closed";

        /// <summary>信号槽的イベント名(ソリューションパックのプロジェクト読み込み時)</summary>
        public readonly static string SOLUTION_PACK_PROJECT_LOADING_EVENT_NAME =
          "FenlaRex.Event.SolutionPack.Project.Loading";

        /// <summary>信号槽的イベント名(プロジェクト加载完成后)</summary>
        public readonly static string PROJECT_LOAD_FINISHED_EVENT_NAME =
          "FenlaRex.Event.Project.LoadFinished";

        /// <summary>
        /// This value is the LoadFinished value with "Post" appended. A subscriber matching names
        /// by prefix, for example with StartsWith on "FenlaRex.Event.Project.LoadFinished", would
        /// receive both, and only an exact comparison keeps them apart. The same applies to
        /// "FenlaRex.Event.Project.Loading", which is the tail of the solution-pack loading name,
        /// so a match by ending would catch both.
        /// </summary>
        public readonly static string PROJECT_LOAD_FINISHED_POST_EVENT_NAME =
          "FenlaRex.Event.Project.LoadFinishedPost";

        #endregion

        #region Productlist

        ///<summary>信号槽的イベント名(プロジェクトデバイスレポジトリ発生変化)</summary>        
        public readonly static string PRODUCT_LIST_DEVICE_REPO_CHANGED =
              "FenlaRex.Event.ProductList.DeviceRepoChanged";
        #endregion

        #region UPS
        /// <summary>
        /// The only name under the UPS segment. Like the others it is plain text, so a publisher
        /// and a subscriber connect only when both use this field or the identical string.
        /// </summary>
        public readonly static string UPS_MODE_CHANGED_EVENT_NAME =
            "FenlaRex.Event.UPS.ModeChanged";
        #endregion
    }
}
