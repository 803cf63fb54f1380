/*
 * Wraps a library version selection control and forwards Cancel, Initialize, NewVersionAvailable
 * and Save unchanged to the wrapped controller. The added SetAllItemsToNewestVersion reads the
 * wrapped controller's private _tableModel field by reflection and walks the top-level nodes under
 * its sentinel. Through reflection on each node, it asks the node to set its newest version and
 * records the libraries whose version changed. The table model is fetched on first use and cached
 * afterwards.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.VersionCompatibilityManager;
using PelreLin.FenlaRex.CommonUtilities;

namespace PelreLin.FenlaRex.AXDeviceConfig
{
    /// <summary>
    /// GAPRJ-1060 - RBAC(不使用此機制存取Lib mgr API)
    /// Wrapper class of PELTELOR.ElreVia.LibManEditor.LibVersionSelectionController
    /// </summary>
    internal class LibVersionSelectionControllerProxy : IVersionSelectionControl
    {
        /// <summary>
        /// 系統的controller，需自行透過SetNewestVersion能力判斷Lib是否可更新，因為Auto Update牽扯到的邏輯較複雜，故不自行實作
        /// </summary>
        private readonly IVersionSelectionControl _targetController;

        private ITreeTableModel _tableModel;
        protected ITreeTableModel TableModel
        {
            get
            {
                // Only a non-null result is cached, so a failed lookup is retried on the next
                // access.
                if (_tableModel == null)
                {
                    _tableModel =
                        Reflection.GetPrivateFieldValue(_targetController, "_tableModel") as ITreeTableModel;
                }

                return _tableModel;
            }
        }

        internal LibVersionSelectionControllerProxy(IVersionSelectionControl targetController)
        {
            _targetController = targetController;
        }

        public void Cancel()
        {
            _targetController.Cancel();
        }

        public void Initialize()
        {
            _targetController.Initialize();
        }

        public bool NewVersionAvailable(bool bAutomaticUpdate)
        {
            return _targetController.NewVersionAvailable(bAutomaticUpdate);
        }

        public void Save()
        {
            _targetController.Save();
        }

        /// <summary>
        /// 要求LibMan決定剩餘的Lib是否有新版，有的話設為最新。會回傳有被重新決定版本的Lib清單，用來顯示給客戶知道使否更新
        /// </summary>
        public Dictionary<string, string> SetAllItemsToNewestVersion()
        {
            Dictionary<string, string> dictUpdates = new Dictionary<string, string>();
            // Without a table model the empty dictionary is returned, so callers never receive
            // null.
            if (TableModel == null)
            {
                return dictUpdates;
            }

            // Only direct children of the sentinel are visited, and nested nodes are not descended
            // into.
            for (int i = 0; i < TableModel.Sentinel.ChildCount; i++)
            {
                var node = TableModel.Sentinel.GetChild(i);
                if (node != null)
                {
                    AddLibraryVersionUpdateToHashTable(node, dictUpdates);
                }
            }
            return dictUpdates;
        }

        /// <summary>
        /// 確認Node的版本，若是ExactVersion則判斷中括號內的版本有無更新，若是string則是確認整個value是否有變動
        /// 若版號有變更則顯示於結果中
        /// </summary>
        private void AddLibraryVersionUpdateToHashTable(object node, Dictionary<string, string> dictUpdates)
        {
            // This check runs before any reflection, so a null dictionary fails before any node is
            // touched.
            if (dictUpdates == null)
            {
                throw new ArgumentNullException(nameof(dictUpdates));
            }

            // only system's internal type. I cannot add reference for this type
            var exactVersionType = _targetController.GetType().Assembly.GetType("PELTELOR.ElreVia.LibManEditor.ExactVersion");
            // get Library Name
            string libName = Reflection.InvokeMethod(node, "GetValue", 0) as string;
            // get Selected Version or ExactVersion
            object oSelectedVersion = Reflection.InvokeMethod(node, "GetValue", 1);
            // get System.Version
            object oSystemVersion = Reflection.InvokeMethod(node, "GetValue", 2);
            // Columns 0 to 2 are read before this call, so the selected version is taken before
            // SetNewestVersion runs. A non-bool return skips the node, even though the call has
            // already been made.
            object oNewestVersion = Reflection.InvokeMethod(node, "SetNewestVersion");
            if (!(oNewestVersion is bool))
            {
                return;
            }

            bool bNewVersionUpdated = (bool)oNewestVersion;
            if (oSelectedVersion.GetType().IsAssignableFrom(exactVersionType) && oSystemVersion is Version)
            {
                Version sysVersion = oSystemVersion as Version;
                string selVersion = oSelectedVersion.ToString();
                if (selVersion != sysVersion.ToString() && bNewVersionUpdated)
                {
                    string key = $"{libName}: {selVersion}";
                    if (!dictUpdates.ContainsKey(key))
                    {
                        dictUpdates.Add(key, sysVersion.ToString());
                    }
                }
            }
            else
            {
                // Otherwise the system-version column must be a string. It overwrites any earlier
                // entry under the bare library name, whereas the ExactVersion branch never
                // overwrites.
                string strValue = oSystemVersion as string;
                if (strValue != null && bNewVersionUpdated)
                {
                    dictUpdates[libName] = strValue;
                }
            }
        }
    }
}
