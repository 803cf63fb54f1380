/*
 * Creates and navigates objects in the primary project through the engine's object manager.
 * AddObject inserts an object under a parent and notifies the device object factory. It then
 * fetches the object for modification and writes it back. The lookup methods walk parent links
 * between meta objects: GetHost goes up to the root, and GetTopGuid stops at the first ancestor
 * that is a CAN master or EtherCAT device. Most lookups report failure through Guid.Empty or false
 * rather than by throwing.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PelreLin.FenlaRex.CommonUtilities;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Devices.Interface;

namespace PelreLin.FenlaRex.Core.Utilities
{
    public class ObjectHelper : IObjectHelper, IUtility
    {
        /// <summary>
        /// This is the single shared instance; the private constructor leaves Instance as the only
        /// way to reach it.
        /// </summary>
        static ObjectHelper instance = new ObjectHelper();

        private ObjectHelper() { }

        #region public
        public static ObjectHelper Instance
        {
            get { return instance; }
        }

        #endregion

        #region private

        #region Property

        /// <summary>
        /// Read from APEnvironment on each access, like ProjectHandle below, so both follow the
        /// current primary project.
        /// </summary>
        protected IObjectManager8 ObjectManager
        {
            get { return APEnvironment.ObjectMgr; }
        }

        protected int ProjectHandle
        {
            get { return (APEnvironment.Engine as IEngine).Projects.PrimaryProject.Handle; }
        }

        /// <summary>
        /// Requested from ComponentManager on every access by the device object factory's type
        /// GUID, not cached.
        /// </summary>
        protected IObjectFactory ObjectFactory
        {
            get
            {
                return ComponentManager.Singleton.CreateInstance<IObjectFactory>(Interface.TypeGuidConstants.GUID_DEVICE_OBJECT_FACTORY);
            }
        }
        #endregion

        #region Interface Function
        /// <summary>
        /// 添加对象，支持Undo
        /// 实现参考PELTELOR.ElreVia.Commands.Undo.PastUndoSubactionFactory.PastDocumentSubaction.Redo()
        /// </summary>
        /// <param name="obj">对象实例（不能为null）</param>
        /// <param name="parentGuid">父节点GUID</param>
        /// <param name="name">名称（不能为null）</param>
        /// <param name="index">显示位置：-1表示排到最后，0表示排到最前</param>
        /// <returns>子节点GUID</returns>
        public Guid AddObject(IObject obj, Guid parentGuid, string name, int index)
        {
            // A null name is the only failure that reaches the caller as an exception. It is
            // thrown before the try block, so it is not turned into a message.
            if (null == name)
            {
                throw new ArgumentNullException("name");
            }

            try
            {
                // The object gets a freshly generated GUID. index follows the documented -1 (last)
                // and 0 (first) convention.
                Guid objGuid = ObjectManager.AddObject(ProjectHandle, parentGuid, Guid.NewGuid(), obj, name, index);
                // The factory is notified after insertion, using the GUID the object manager
                // actually returned.
                this.ObjectFactory.ObjectCreated(ProjectHandle, objGuid);
                // The newly added object is fetched for modification and, if available, written
                // back with SetObject.
                IMetaObject objmeta = ObjectManager.GetObjectToModify(ProjectHandle, objGuid);
                if (null != objmeta)
                {
                    ObjectManager.SetObject(objmeta, true, null);
                }

                return objGuid;
            }
            catch (Exception ex)
            {
                // Any other failure is shown through the message service and returned as
                // Guid.Empty, so callers must check for Guid.Empty.
                APEnvironment.Engine.MessageService.Error(ex.Message);
                return Guid.Empty;
            }
        }

        /// <summary>
        /// 排除在编译之外
        /// </summary>
        /// <param name="metaObj"></param>
        /// <returns></returns>
        public bool IsExcludedFromBuild(IMetaObject metaObj)
        {
            if (null == metaObj)
            {
                return false;
            }

            ILanguageModelManager20 lmMgr = APEnvironment.LanguageModelMgr;

            ProjectStructureHelper psHelper = ProjectStructureHelper.Instance;

            // Uses ProjectStructureHelper's current project handle rather than this class's
            // ProjectHandle property.
            return lmMgr.IsExcludedFromBuild(psHelper.GetCurrentProjectHandle(), metaObj.ObjectGuid);
        }

        /// <summary>
        /// 获取对象的父对象Guid
        /// </summary>
        /// <param name="projectHandle"></param>
        /// <param name="objGuid"></param>
        /// <returns></returns>
        public Guid GetParentGuid(int projectHandle, Guid objGuid)
        {
            try
            {
                // Any exception, such as an unknown objGuid, is swallowed and ends as Guid.Empty.
                // That is also the value a root object's parent would carry, so the two cases
                // cannot be told apart.
                return APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, objGuid).ParentObjectGuid;
            }
            catch (Exception)
            {
            }
            return Guid.Empty;
        }
        /// <summary>
        /// 获取节点的根节点
        /// </summary>
        /// <param name="masterGuid"></param>
        /// <returns></returns>
        public IMetaObjectStub GetHost(Guid masterGuid)
        {
            IProject project = APEnvironment.Engine.Projects.PrimaryProject;
            if (project != null)
            {
                int projectHandle = project.Handle;

                // Follows ParentObjectGuid upward until it reaches an object with no parent. For a
                // channel under a module under a device, this returns the device's stub.
                IMetaObjectStub metaObj = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, masterGuid);
                while (metaObj.ParentObjectGuid != Guid.Empty)
                {
                    metaObj = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, metaObj.ParentObjectGuid);
                }

                return metaObj;
            }

            // Returned only when there is no primary project.
            return null;
        }
        /// <summary>
        /// 获取节点的上层节点中第一个 CANMaster 或 EtherCAT 设备对象的Guid
        /// 因为CANMaster后面需插入cmp（EMV、CMV(DMV)、AMV、DMV、AIMV...）
        /// 而无法按照IProvideExecDeviceCommands类型获取到CANMaster。
        /// </summary>
        /// <param name="objGuid"></param>
        /// <returns></returns>
        public Guid GetTopGuid(int projectHandle, Guid objGuid)
        {
            // The starting object itself is never tested; the loop moves to the parent before
            // checking. Objects that are not device objects, or that have no entry in the device
            // repository, are passed over.
            IMetaObject metaObj = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, objGuid);
            while (metaObj.ParentObjectGuid != Guid.Empty)
            {
                metaObj = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, metaObj.ParentObjectGuid);
                IDeviceObject deviceObj = metaObj.Object as IDeviceObject;
                IDiaDeviceProperty info;
                //u10 主设备
                if (null != deviceObj && APEnvironment.DiaDeviceRepo.GetDeviceProperty(deviceObj.DeviceIdentification, out info))
                {
                    if (info.Id.DeviceCategory == DeviceCategory.CanMasterDevice // Rtu 1级
                        || info.Id.DeviceCategory == DeviceCategory.EtherCAT)// EtherCAT 1级
                    {
                        // The nearest matching ancestor wins, so with nested masters the lowest
                        // one is returned.
                        return metaObj.ObjectGuid;
                    }
                }
            }

            // Reached when no ancestor up to the root is a CAN master or EtherCAT device.
            return Guid.Empty;
        }
        #endregion

        #endregion
    }
}
