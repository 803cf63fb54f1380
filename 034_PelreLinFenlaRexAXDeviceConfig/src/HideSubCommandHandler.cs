/*
 * Gathers, from each plugin registered as a hide-sub-command provider, parameter sets that name
 * which object sub-commands to hide and which object types to report as unsupported, per
 * controller and node type. One lazily created instance holds the merged list, and both public
 * queries load it on first use while it is empty. Loading asks each provider to build its data
 * with a shared parser. It then turns each item's factory GUID into a "Name..." hide entry and,
 * when a message resource id is given, an object-type-to-message entry. GetHideSubCommandList
 * filters by the selected node's type and root controller, and GetNotSupportObjects filters by a
 * controller type and id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.DeviceObject;
using PELTELOR.ElreVia.Core.Objects;
using PelreLin.FenlaRex.AXDeviceConfig.ConfigData;
using PelreLin.FenlaRex.AXDeviceConfig.Itf.HideSubCommandHandler;

namespace PelreLin.FenlaRex.AXDeviceConfig
{
    /// <summary>
    /// Hide対象サブコマンドの管理。
    /// </summary>
    class HideSubCommandHandler : IHideSubCommandHandler
    {
        /// <summary>
        /// インスタンスを取得する
        /// </summary>
        /// <returns>インスタンス</returns>
        public static HideSubCommandHandler Instance()
        {
            // Created on the first call; later calls return the same object, so all callers share
            // one loaded list.
            if (_instance == null)
            {
                _instance = new HideSubCommandHandler();
            }
            return _instance;
        }

        /// <summary>
        /// 未サポートオブジェクトの情報を取得する
        /// </summary>
        /// <param name="Type">オブジェクト種別</param>
        /// <param name="Id">オブジェクトID</param>
        /// <returns>未サポートのオブジェクト種別|説明 情報</returns>
        public IList<IDictionary<string, string>> GetNotSupportObjects(int Type, string Id)
        {
            // Loading runs whenever the list is empty, so if no provider yields any parameter set,
            // Initialize runs again on every call.
            if (!_paramSetList.Any())
            {
                Initialize();
            }

            var rtnValue = new List<IDictionary<string, string>>();
            foreach (var paramSet in _paramSetList)
            {
                // Type must match exactly while the id is compared ignoring case, so "abc" matches
                // "ABC"; every matching set adds its dictionary, and no match gives an empty list.
                if (paramSet.Controllers.Any(devObjInfo => devObjInfo.Type == Type && devObjInfo.Id.Equals(Id, StringComparison.OrdinalIgnoreCase)))
                {
                    rtnValue.Add(paramSet.NotSupportObjects);
                }
            }

            return rtnValue;
        }

        /// <summary>
        /// Hideしているサブコマンド一覧を取得する。
        /// </summary>
        public IList<string> GetHideSubCommandList()
        {
            try
            {
                if (!_paramSetList.Any())
                {
                    Initialize();
                }

                var rtnValue = new List<string>();
                // An empty list is returned when nothing is selected or no root controller can be
                // found for the selection.
                var selectedNode = APEnvironment.PSHelper.GetSelectedNode();
                if (selectedNode == null)
                {
                    return rtnValue;
                }

                var guid = APEnvironment.PSHelper.GetRootControllerGuid(selectedNode.ObjectGuid, selectedNode.ProjectHandle);
                if (guid == Guid.Empty)
                {
                    return rtnValue;
                }

                var controllerObj = APEnvironment.DeviceObjectHelper.GetDeviceObject(guid);
                var nodeType = selectedNode.GetMetaObjectStub().ObjectType;

                foreach (var paramSet in _paramSetList)
                {
                    // The set's node type is a type name resolved at run time; a name that cannot
                    // be resolved, or a node type not assignable to it, skips the set.
                    var selectedNodeType = Type.GetType(paramSet.SelectedNodeType);
                    if (selectedNodeType == null || !selectedNodeType.IsAssignableFrom(nodeType))
                    {
                        continue;
                    }

                    if (paramSet.Controllers.Any(devObjInfo =>
                    {
                        // Whether a listed controller matches is decided by comparing it with the
                        // root controller of the selected node.
                        return APEnvironment.DeviceTypeHelper.IsSameDevice(controllerObj,
                                                                        devObjInfo.Type,
                                                                        devObjInfo.Id);
                    }))
                    {
                        // Entries from several matching sets are concatenated and duplicates are
                        // kept.
                        rtnValue.AddRange(paramSet.HideItemList);
                    }
                }

                return rtnValue;
            }
            catch (Exception)
            {
                // Any exception, including one thrown during loading, yields an empty list instead
                // of propagating.
                return new List<string>();
            }
        }

        #region 内部処理
        /// <summary>
        /// HideSubCommandのパラメータを読み込む
        /// </summary>
        private void Initialize()
        {
            // One parser instance is passed to every provider.
            var configManager = new HideSubCommandParser();
            var pluginCache = ComponentManager.Singleton.PlugInCache;
            foreach (Guid guid in pluginCache.GetTypes(
                typeof(IHideSubCommandProvider).FullName,
                null))
            {
                // A provider that throws is skipped with nothing reported, and sets already added
                // from other providers stay.
                try
                {
                    var cfg = CreateConfigurationData(guid, configManager);
                    if (cfg == null)
                    {
                        continue;
                    }

                    _paramSetList.AddRange(cfg.ParamSetList);
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// ConfigDataをセットアップする
        /// </summary>
        private HideSubCommandConfigData CreateConfigurationData(Guid guid, IHideSubCommandParser configDataParser)
        {
            var config = ComponentManager.Singleton.CreateInstance<IHideSubCommandProvider>(guid);
            if (config == null)
            {
                return null;
            }

            // Only a HideSubCommandConfigData result is used; any other result makes this provider
            // contribute nothing.
            var ConfigData = config.GetHideSubCommandData(configDataParser) as HideSubCommandConfigData;
            if (ConfigData is null)
            {
                return null;
            }

            foreach (var paramSet in ConfigData.ParamSetList)
            {
                foreach (var item in paramSet.ItemGuidList)
                {
                    // Items whose GUID does not parse, or whose factory is not found, produce
                    // neither a hide entry nor a message.
                    if (Guid.TryParse(item[ITME_OBJECT_FACTORY_GUID], out Guid objGuid))
                    {
                        var objFactory = APEnvironment.ObjectMgr.ObjectFactoryManager.GetFactory(objGuid);
                        if (objFactory == null)
                        {
                            continue;
                        }

                        // HideするObjectを[オブジェクト名...]形式で取得
                        var item_name = $"{objFactory.Name}...";

                        // Hide対象アイテム一覧に登録
                        paramSet.HideItemList.Add(item_name);

                        // 未サポートメッセージがあればDictionaryに登録
                        if (!string.IsNullOrEmpty(item[ITME_MESSAGE_RESOURCE_ID]))
                        {
                            // The key is the factory's object type as a string, and the text comes
                            // from the provider's own message lookup for the resource id.
                            paramSet.NotSupportObjects.Add(objFactory.ObjectType.ToString(), config.GetMessage(item[ITME_MESSAGE_RESOURCE_ID]));
                        }
                    }
                }
            }

            return ConfigData;
        }

        /// <summary>
        /// The private constructor forces all access through Instance.
        /// </summary>
        private HideSubCommandHandler() { }
        #endregion

        #region Variable
        /// <summary>
        /// インスタンス
        /// </summary>
        private static HideSubCommandHandler _instance = null;
        /// <summary>
        /// The merged sets are shared by both queries; only Initialize adds to them and nothing
        /// here clears them.
        /// </summary>
        private readonly List<HideSubCommandParam> _paramSetList = new List<HideSubCommandParam>();
        private static readonly string ITME_OBJECT_FACTORY_GUID = "ObjectFactoryGuid";
        private static readonly string ITME_MESSAGE_RESOURCE_ID = "MessageResourceId";
        #endregion
    }
}
