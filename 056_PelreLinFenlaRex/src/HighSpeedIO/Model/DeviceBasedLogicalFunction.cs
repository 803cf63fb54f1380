/*
 * Ties a high-speed IO logical function to a device node in the project tree. It finds that node
 * under a parent node and reads and writes the device object's numeric identifier. The parent node
 * and device identification both come from the config parser for this function's type, and the
 * properties cache them on first successful use. LoadConfigData sets the enabled value from
 * whether a device is found at this function's channel position. OnChanging keeps the device
 * object's stored id equal to the channel id whenever the function is switched on.
 */
using System;
using System.Data;


using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

using PelreLin.FenlaRex.HighSpeedIO;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;

namespace PelreLin.FenlaRex.HighSpeedIO.Model
{
    public class DeviceBasedLogicalFunction : LogicalFunctionBase, IDeviceBasedLogicalFunction
    {
        /// <summary>
        /// Lazily filled by ParentNode; a null lookup is not cached, so the next access tries
        /// again.
        /// </summary>
        private IPSNode _parentNode;
        private IDeviceIdentification _deviceId;
        
        protected DeviceBasedLogicalFunction(IHighSpeedIOConfig hsioCfg, string functionIdentifier, int paramId, string elementPath)
            : base(hsioCfg, functionIdentifier, paramId, elementPath)
        {
        }

        #region Properties

        public IPSNode ParentNode
        {
            get
            {
                // Cache the parent node
                if (_parentNode == null)
                {
                    _parentNode = GetParentNode();
                }
                return _parentNode;
            }
        }

        public IDeviceIdentification DeviceId
        {
            get
            {
                // Cache the device identification
                if (_deviceId == null)
                {
                    _deviceId = GetDeviceIdentification();
                }
                return _deviceId; 
            }
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Always returns true; problems are reported through _status instead of the return value.
        /// </summary>
        public override bool LoadConfigData()
        {
            var findNodeResult = FindDeviceNode(this.ChannelId);
            // The enabled value reflects whether a matching device already sits at the ChannelId
            // position under the parent node.
            this.ForceSetValue(findNodeResult, false);            
            _description = base.Description;

            var result = LoadSubComponentsConfigData();
            // Only a status still below Error is downgraded to ChildComponetNotExist, so an
            // existing error is not hidden by the sub-component result.
            if (_status < ConfigurableComponentStatus.Error && !result)
            {
                _status = ConfigurableComponentStatus.ChildComponetNotExist;
            }

            return true;
        }

        /// <summary>
        /// Get the first empty slot position of the parent node
        /// </summary>
        /// <returns></returns>
        protected virtual int GetFirstEmptySlot()
        {
            //first get the parent node,as the primary project may change in configuration dialog,  GetFirstEmptySlot() may return a wrong value.
            IPSNode parentNode = GetParentNode();

            return APEnvironment.PSHelper.GetFirstEmptySlot(parentNode);
        }

        /// <summary>
        /// The parent identifier is derived from FunctionType and resolved to a meta object, then
        /// to a project node; returns null if either lookup fails or the node is not an IPSNode.
        /// </summary>
        protected virtual IPSNode GetParentNode()
        {
            // Because parent device are exist uniquely, so GetMetaObject in project firstly
            string parentIdentifier = _highSpeedIOCfg.ConfigParser.GetParentIdentifier(FunctionType);
            IMetaObject metaObj = _highSpeedIOCfg.ConfigParser.GetMetaObject(parentIdentifier, false);
            if (metaObj != null)
            {
                return _highSpeedIOCfg.GetNode(metaObj.ObjectGuid) as IPSNode;
            }

            return null;
        }

        protected IDeviceIdentification GetDeviceIdentification()
        {
            return _highSpeedIOCfg.ConfigParser.GetDeviceIdentification(FunctionType);
        }

        protected virtual bool FindDeviceNode(int channelId)
        {
            return Utilities.FindNodeByPosition(ParentNode, DeviceId, channelId);
        }

        public override void OnChanging(bool newValue, bool oriValue)
        {
            base.OnChanging(newValue, oriValue);

            int objectId;
            // Runs only when switching on. If the stored id could not be parsed, TryGetObjectId
            // yields -1, which differs from a real channel id and so is overwritten.
            if (newValue && TryGetObjectId(out objectId) && (objectId != _channelId))
            {
                SetObjectId(_channelId);
            }
        }

        /// <summary>
        /// Returns false when there is no device instance or it is not an IDeviceObject. Returns
        /// true whenever the data element is read, even if its text is not an integer; id is then
        /// -1.
        /// </summary>
        public bool TryGetObjectId(out int id)
        {
            id = -1;
            if (DeviceObjectInfo.DeviceInstanceGuid == Guid.Empty)
            {
                return false;
            }

            int projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            var obj = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, DeviceObjectInfo.DeviceInstanceGuid).Object as IDeviceObject;
            if (obj == null)
            {
                return false;
            }

            string rs;
            // Reads the data element addressed by (0, 1), the same address SetObjectId writes.
            if(APEnvironment.DataElementHelper.GetValue(obj, 0, 1, null, out rs))
            {
                if (!int.TryParse(rs, out id))
                {
                    id = -1;
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// Does nothing for an empty instance guid or a device the config cannot resolve. An
        /// ObjectAlreadyInUseException is swallowed, leaving the id unchanged.
        /// </summary>
        public void SetObjectId(int id)
        {
            if (DeviceObjectInfo.DeviceInstanceGuid != Guid.Empty)
            {
                IObject current = null;
                try
                {
                    if (_highSpeedIOCfg.GetNode(DeviceObjectInfo.DeviceInstanceGuid) == null) //如果读取不到对象，不再尝试修改该对象。
                        //（原因：1.该方法只有在用户切换高速IO功能时才调用，此时如果读取不到对象，也不会对现有的绑定状态有影响； 
                        //2.如果对对象进行ModifyObject操作时，对象所在的设备已经从配置中移除，该对象无法保存到第一个项目工程中，导致与第二个项目的状态不一致）
                    {
                        return;
                    }

                    var obj = APEnvironment.ObjectMgr.GetObjectToModify(_highSpeedIOCfg.ProjectHandle, DeviceObjectInfo.DeviceInstanceGuid);
                    if (obj == null)
                    {
                        return;
                    }
                    // Recorded before the cast, so the finally block hands the object back even
                    // when it is not an IDeviceObject or SetValue throws.
                    current = obj.Object;
                    var deviceObj = obj.Object as IDeviceObject;
                    if (deviceObj != null)
                    {
                        // The id is stored as its decimal text, e.g. 3 becomes "3", matching the
                        // int.TryParse in TryGetObjectId.
                        APEnvironment.DataElementHelper.SetValue(deviceObj, 0, 1, null, string.Format("{0}", id));
                    }
                }
                catch (ObjectAlreadyInUseException)
                {/*do nothing*/}
                finally
                {
                    if (current != null)
                    {
                        APEnvironment.ObjectMgr.SetObject(current.MetaObject, true, null);
                    }
                }
            }
        }

        #endregion
    }
}
