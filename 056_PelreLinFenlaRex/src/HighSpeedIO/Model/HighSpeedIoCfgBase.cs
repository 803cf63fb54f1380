/*
 * Abstract base for a high-speed I/O configuration. It holds the parser, the connector context, a
 * pool of meta objects, the logical functions and the physical channels. The constructor records
 * the project handle, creates the event messenger, the pool and an empty function list, and
 * registers both a publisher and a handler for the "HighSpeedIO Device Node Removed" event.
 * Initialize has to run before any member that uses the parser. LoadConfigData builds logical
 * functions by reflection on its first call and reloads them on later calls. Update and
 * CommitChange forward to each function, device objects come through the pool and are written back
 * by Release or ReleaseAll, and Dispose disposes the functions and revokes the publisher.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Reporting;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ObjectsWin;

using PelreLin.FenlaRex.Core.Interface;
using RALLAVIK.CommonUtilities;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;

namespace PelreLin.FenlaRex.HighSpeedIO.Model
{
    public abstract class HighSpeedIoCfgBase : ConfigurableComponent, IHighSpeedIOConfig
    {
        protected IConnectorContext _connectorContext;
        /// <summary>
        /// The parser is held as IConfigurationParser3; every parser-backed member goes through
        /// this field.
        /// </summary>
        protected IConfigurationParser3 _configParser;
        /// <summary>
        /// Caches meta objects opened by GetDeviceObject until Release or ReleaseAll writes them
        /// back.
        /// </summary>
        protected DeviceMetaObjectPool _metaobjectPool;

        public void Initialize(IConfigurationParser configParser
            , IConnectorContext connectorContext)
        {
            // The parser has to implement IConfigurationParser3, because the result of this cast
            // is used directly on the next line.
            _configParser = (configParser as IConfigurationParser3);
            _connectorContext = connectorContext;
            // Physical channels are read once here, and PhysicalChannels stays null until
            // Initialize has run.
            PhysicalChannels = _configParser.GetPhysicalChannels(this);
        }

        public int ProjectHandle { get; private set; }

        protected HighSpeedIoCfgBase(IDeviceObject hsioDevObj, int connectorId
            , long paramId)
            : base(null)
        {
            if (hsioDevObj == null)
            {
                // Both the project handle and the event messenger are taken from the device's meta
                // object, so a device is required.
                throw new System.ArgumentNullException("hsioDevObj");
            }

            ProjectHandle = hsioDevObj.MetaObject.ProjectHandle;

            EventMessenger = new EventMessenger(hsioDevObj.MetaObject.ObjectGuid);

            _metaobjectPool = new DeviceMetaObjectPool();
            LogicalFunctionList = new List<ILogicalFunction>();
            // The publisher is registered under the event name before the handler subscribes to
            // that same name.
            PublishEvents();
            AddEventHandlers();
        }

        public IPSNode GetNode(Guid objectGuid)
        {
            return APEnvironment.PSHelper.FindNode(objectGuid, this.ProjectHandle);
        }

        public IConfigurationParser ConfigParser { get { return _configParser; } }

        public IList<ILogicalFunction> LogicalFunctionList { get; protected set; }

        public IList<IPhysicalChannel> PhysicalChannels { get; protected set; }

        public IEventMessenger EventMessenger { get; set; }

        protected virtual IEventManager EventMgr
        {
            get { return APEnvironment.EventMgr; }
        }

        public EventCategory Category
        {
            get { return EventCategory.Io; }
        }

        /// <summary>
        /// Maps the logical channel to a group id, a physical channel id and an I/O type through
        /// the parser, then returns the first physical channel that matches all three. It returns
        /// null when chan is null or when no channel matches.
        /// </summary>
        public virtual IPhysicalChannel GetPeerPhysicalChannel(ILogicalChannel chan)
        {
            if (chan == null)
                return null;

            int groupId = _configParser.GetGroupId(chan.Type, chan.ChannelId);
            int channelId = _configParser.GetPhysicalChannelId(chan.Type, chan.ChannelId);
            IOType channelType = _configParser.GetIOType(chan.Type);

            var matchingChannels =
                this.PhysicalChannels.Where(channel =>
                                    channel.GroupId == groupId
                                    && channel.ChannelId == channelId
                                    && channel.ChannelType == channelType
                                    );

            if (!matchingChannels.Any())
                return null;

            return matchingChannels.First();
        }

        public virtual bool OnPSTransactionCompleted(object sender, PSChangedEventArgs e)
        {
            return false;
        }

        /// <summary>
        /// After the base update succeeds, each of this config's logical functions is updated from
        /// the source function that has the same FunctionIdentifier. Functions that have no
        /// counterpart in the source are left unchanged.
        /// </summary>
        public override bool Update(IConfigurableComponent src, bool bCommit)
        {
            if (!base.Update(src, bCommit))
                return false;

            var hsioSrc = src as IHighSpeedIOConfig;

            foreach (var logicalFunc in LogicalFunctionList)
            {
                var logicalFuncSrcs = hsioSrc.LogicalFunctionList.Where(lf => lf.FunctionIdentifier == logicalFunc.FunctionIdentifier);

                if (logicalFuncSrcs.Any())
                {
                    var logicalFuncSrc = logicalFuncSrcs.First() as IConfigurableComponent;
                    var descRef = logicalFunc as IConfigurableComponent;

                    if (descRef != null && logicalFuncSrc != null)
                    {
                        descRef.Update(logicalFuncSrc, bCommit);
                    }
                }

            }

            return true;
        }

        public virtual IDeviceObject GetDeviceObject(string identifier, bool bModify)
        {
            if (string.IsNullOrEmpty(identifier))
                identifier = typeof(HighSpeedIoCfgBase).Name; //For FUNC_HIGHSPEECIO, this is the default value of funcPar.Identifier

            // On a modify request, the device-level meta object is opened for writing first, so
            // that it sits in the pool and is written back together with the function's object.
            CacheHighSpeedIOMetaObject(identifier, bModify);

            var metaObj = _metaobjectPool.GetMetaObject(_configParser
                                            , identifier, bModify);
            // Returns null when the pool has no meta object or when its Object is not an
            // IDeviceObject.
            return metaObj?.Object as IDeviceObject;
        }

        public virtual IDeviceObject GetDeviceObjectToRead(string identifier
            , bool refresh)
        {
            // Always requests read access, whatever value refresh has.
            return GetDeviceObject(identifier, false);
        }

        public virtual IDeviceObject GetDeviceObjectToModify(string identifier)
        {
            return GetDeviceObject(identifier, true);
        }

        public override bool LoadConfigData()
        {
            // Later calls reload the functions that already exist. Only the first call, made while
            // the list is empty, creates functions from the parser's identifiers.
            if (LogicalFunctionList.Any())
            {
                foreach (var item in LogicalFunctionList)
                {
                    (item as IConfigurableComponent).LoadConfigData();
                    this.UpdateDeviceInstance(item);
                }
            }
            else
            {
                var logicFuncIds = _configParser.GetLogicalFunctionIdentifier();

                foreach (var id in logicFuncIds)
                {
                    var obj = CreateLogicalFunctionObject(id);

                    (obj as IConfigurableComponent).LoadConfigData();

                    ILogicalFunction logicFunc = obj as ILogicalFunction;
                    this.UpdateDeviceInstance(logicFunc);
                    // Each function is loaded and has its device instance set before it is added
                    // to the list.
                    LogicalFunctionList.Add(logicFunc);
                }
            }

            return true;
        }

        /// <summary>
        /// Gets the meta object straight from the parser as read-only, bypassing the pool, and
        /// stores its Guid. It stores Guid.Empty when there is none.
        /// </summary>
        private void UpdateDeviceInstance(ILogicalFunction logicalFunc)
        {
            var metaObj = _configParser.GetMetaObject(logicalFunc.FunctionIdentifier
                                                        , false);

            if (logicalFunc.DeviceObjectInfo != null)
            {
                logicalFunc.DeviceObjectInfo.DeviceInstanceGuid = metaObj == null ? Guid.Empty : metaObj.ObjectGuid;
            }
        }

        public override bool CommitChange()
        {
            foreach (var lf in LogicalFunctionList)
            {
                var desc = lf as IConfigurableComponent;
                if (desc != null)
                    desc.CommitChange();
            }
            return true;
        }

        /// <summary>
        /// Matches identifiers by substring, as the pool does.
        /// </summary>
        public void Release(string identifier, bool bCommit)
        {
            _metaobjectPool.Release(identifier, bCommit);
        }

        public void ReleaseAll(bool bCommit)
        {
            _metaobjectPool.ReleaseAll(bCommit);
        }

        public void PublishEvents()
        {
            EventPublisher<HighSpeedIORemoveNodeEventArgs> publisher =
                new EventPublisher<HighSpeedIORemoveNodeEventArgs>(null);
            // This event name must stay identical to the ones used in AddEventHandlers and
            // RevokeEvents.
            EventMgr.AddEventPublisher("HighSpeedIO Device Node Removed", publisher);
        }

        public void RevokeEvents()
        {
            EventMgr.RemoveEventPublisher("HighSpeedIO Device Node Removed");
        }

        public bool IsToModify()
        {
            return false;
        }

        public IEnumerable<string> GetOnlineHelpUrls(string pageIdentifier)
        {
            return _configParser.GetOnlineHelpUrls(pageIdentifier);
        }

        /// <summary>
        /// Runs only for writes to a function other than the device-level one. The call is made for
        /// its effect of placing the writable device-level meta object in the pool.
        /// </summary>
        private void CacheHighSpeedIOMetaObject(string identifier, bool bModify)
        {
            if (!bModify)
                return;

            string hsioIdentifier = typeof(HighSpeedIoCfgBase).Name;
            if (hsioIdentifier.Equals(identifier))
                return;

            //Cached HighSpeedIO MetaObject
            IMetaObject metaObj = _metaobjectPool.GetMetaObject(_configParser
                                                        , hsioIdentifier
                                                        , bModify);
        }

        private Type GetLogicalFunctionClassType(string functionIdentifier)
        {
            return _configParser.GetLogicalFunctionClassType(functionIdentifier);
        }

        private object CreateLogicalFunctionObject(string functionIdentifier)
        {
            var type = GetLogicalFunctionClassType(functionIdentifier);
            return CreateObject(type, functionIdentifier);
        }

        private void AddEventHandlers()
        {
            EventMgr.AddEventHandler("HighSpeedIO Device Node Removed"
                                    , new EventHandler<HighSpeedIORemoveNodeEventArgs>(OnDeviceNodeRemoved));
        }

        /// <summary>
        /// Drops the removed node's meta object from the pool so that a later request fetches it
        /// again.
        /// </summary>
        private void OnDeviceNodeRemoved(object sender, HighSpeedIORemoveNodeEventArgs e)
        {
            _metaobjectPool.RemoveMetaObject(e.SVNode.ObjectGuid);
        }

        /// <summary>
        /// 建立未知數量參數的物件
        /// 參數1：字串，要建立物件的名稱
        /// 參數2：此設定物件本身
        /// </summary>
        /// <param name="type">要建立的物件型態</param>
        /// <param name="functionIdentifier">要建立的物件名稱</param>
        /// <returns>建立的物件參考</returns>
        protected object CreateObject(Type type, string functionIdentifier)
        {
            if (type == null)
                return null;

            var bindFlags = BindingFlags.Instance
            | BindingFlags.Public | BindingFlags.NonPublic;

            try
            {
                var info = type.GetTypeInfo();
                var ctor = info.GetConstructors(bindFlags)
                                    .Single(x => x.GetParameters().Count() == 2);

                var args = new object[] { functionIdentifier, this };

                return ctor.Invoke(args) as IConfigurableComponent;
            }
            catch (Exception)
            {
                // Can't get matched constructor....
            }

            return null;
        }

        public static bool Match(IDeviceObject deviceObject, IConnector connector)
        {
            var hsioDev = deviceObject as IDeviceObject5;

            if (hsioDev == null || connector == null)
                return false;

            // All three conditions must hold: a parent-role connector, connector id 1, and a
            // device identification that Utilities reports as built-in I/O.
            return connector.ConnectorRole == ConnectorRole.Parent
                            && connector.ConnectorId == 1
                            && Utilities.IsBuiltInIo(hsioDev.DeviceIdentificationNoSimulation);
        }

        #region Dispose
        /// <summary>
        /// Guards against a second Dispose running the cleanup again.
        /// </summary>
        private bool bDisposed;

        protected override void Dispose(bool disposing)
        {
            if (!bDisposed)
            {
                if (disposing)
                {
                    // Each function is disposed before the list is cleared and the event publisher
                    // is revoked.
                    foreach (var item in LogicalFunctionList)
                        (item as IConfigurableComponent).Dispose();
                    LogicalFunctionList.Clear();
                    _connectorContext = null;
                    RevokeEvents();
                }
                bDisposed = true;
                base.Dispose(disposing);
            }
        }
        #endregion
    }
}
