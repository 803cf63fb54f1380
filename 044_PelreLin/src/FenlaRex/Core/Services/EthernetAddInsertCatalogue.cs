/*
 * Decides which devices appear in the Add Device menu below an Ethernet node. For the repository
 * and device-editor contexts, Match first requires the relevant node to be the Ethernet device. It
 * then reads Profinet and ModbusTCP master limits from the root controller's custom settings. A
 * candidate that is a master of that bus, once the count of matching siblings has reached the
 * limit, is reported as matched but hidden. CheckNum and CheckDevice choose the node from mos by
 * context: the object itself for the repository, its parent for the device editor.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.CommonUtilities.Utility;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Utilities;
using PelreLin.FenlaRex.Devices.Interface;
using System;

namespace PelreLin.FenlaRex.Core.Services
{
    [TypeGuid("{B849A8CD-EE24-4216-8918-284E6982CE82}")]
    internal class EthernetAddInsertCatalogue : IDeviceCatalogueFactory2, IDeviceCatalogueFactory
    {
        /// <summary>
        /// CheckDevice compares this type and id pair to recognize the Ethernet node.
        /// </summary>
        private const int ETHERNET_TYPE_ID = 0x6E;                                          // ethernet类型：110
        private const string ETHERNET_ID = "0000 0002";                                     // ethernet ID
        /// <summary>
        /// These keys are read from the controller's custom settings. A missing or non-numeric
        /// value turns off the limit check for that bus.
        /// </summary>
        private const string PROFINET_MASTER_LIMIT = "profinet_master_limitation";          // hwconfig.xml中关于profinet master限制的关键字段
        private const string MODBUSTCP_MASTER_LIMIT = "modbusTCP_master_limitation";        // hwconfig.xml中关于modbusTCP master限制的关键字段
        /// <summary>
        /// Only IsModbusTCPMasterUnderAX8Basic uses this id and type pair.
        /// </summary>
        private const string MDBUSTCP_MASTER_ID = "0000 0003";                              // modbusTCP master的ID
        private const int DMDBUSTCP_MASTER_TYPE = 88;                                       // modbusTCP master的type id

        /// <summary>
        /// 范例代码：
        /// 用于控制设备树右击Add Device菜单中设备的插入
        /// 可使用DeviceIdentification从devdesc中获取到目标设备的类型，用于判断是否插入菜单
        /// </summary>
        public bool Match(IMetaObjectStub mos, IDeviceDescription devdesc, IRepositorySource source, out bool bDoNotShowDevice, AddDeviceContext context)
        {
            // 1.初始值，bDoNotShowDevice符合条件控制是否插入到右击菜单的Add Device中
            bDoNotShowDevice = false;

            // Only these two contexts are handled. Any other context returns false, with
            // bDoNotShowDevice left false.
            switch (context)
            {
                // 2.判断函数调用是否在菜单弹出的时候被调用
                case AddDeviceContext.DevDeskAddDeviceByRepository:
                case AddDeviceContext.DeviceEditor:
                    // 不满足以太网条件的不插入
                    if (!CheckDevice(mos, context))
                    {
                        return false;
                    }

                    // 受hwconfig.xml文件控制，插入master设备需要判断对应slave设备的个数
                    IDeviceObject controllerdDevObject = PSHelper.GetRootController(mos.ObjectGuid, -1) as IDeviceObject5;      // 获取受控制器对象
                    CustomSettings adapterSetting = new CustomSettings(controllerdDevObject.DeviceInfo.Custom);                 // 获取控制器支持的总线类型，以确定是否需要控制其插入设备
                    // With null as the default, an absent key yields null, which int.TryParse
                    // rejects.
                    string profinetMasterLimit = adapterSetting.GetSettingValue(PROFINET_MASTER_LIMIT, null);                   // 读取hwconfig.xml字段中相应的profinet设备限制个数
                    string modbusTcpMasterLimit = adapterSetting.GetSettingValue(MODBUSTCP_MASTER_LIMIT, null);                 // 读取hwconfig.xml字段中相应的modbusTCP设备限制个数
                    int profnetMax;
                    int modbusTcpMax;

                    // 检测profinet master和相应的slave设备的插入规则
                    if (CheckMasterBeforeAdd(profinetMasterLimit, out profnetMax, controllerdDevObject, devdesc.DeviceIdentification, FBusType.Profinet) && !CheckNum(mos, context, devdesc, profnetMax))
                    {
                        bDoNotShowDevice = true;
                        return true;
                    }

                    // 检测modbusTCP master和相应的slave设备的插入规则
                    if (CheckMasterBeforeAdd(modbusTcpMasterLimit, out modbusTcpMax, controllerdDevObject, devdesc.DeviceIdentification, FBusType.ModbusTcp)
                        && !CheckNum(mos, context, devdesc, modbusTcpMax)
                        && !IsModbusTCPMasterUnderAX8Basic(controllerdDevObject, devdesc))
                    {
                        bDoNotShowDevice = true;
                        return true;
                    }
                    return true;
            }
            return false;
        }

        /// <summary>
        /// 检查插入的设备是否满足hwconfig.xml中插入规则
        /// </summary>
        /// <param name="masterLimit"></param>
        /// <param name="max"></param>
        /// <param name="controllerdDevObject"></param>
        /// <param name="deviceId"></param>
        /// <param name="busType"></param>
        /// <returns></returns>
        private bool CheckMasterBeforeAdd(string masterLimit, out int max, IDeviceObject controllerdDevObject, IDeviceIdentification deviceId, FBusType busType)
        {
            // All four conditions must hold and are evaluated left to right. When the text does
            // not parse, max is 0, but the result is then already false. Only an adapter whose
            // role is Master for the requested bus type counts.
            return int.TryParse(masterLimit, out max) &&
                APEnvironment.DiaDeviceRepo.GetAdapterProperty(controllerdDevObject.DeviceIdentification, deviceId, true, true, out IDiaFieldbusAdapterProperty adapterProperty) &&
                adapterProperty.FieldbusType == busType &&
                adapterProperty.NodeRole == FieldbusNodeRole.Master;
        }

        /// <summary>
        /// 卸载时调用
        /// </summary>
        /// <returns></returns>
        public bool Match(IMetaObjectStub mos, IDeviceDescription devdesc, IRepositorySource source, out bool bDoNotShowDevice)
        {
            // 1.初始值，bDoNotShowDevice符合条件控制是否插入到右击菜单的Add Device中
            bDoNotShowDevice = false;

            // 在卸载时设置为false，使得在以太网设备卸载是能正常删除子节点
            return false;
        }

        /// <summary>
        /// 判断是否满足数量条件
        /// </summary>
        /// <param name="limit"></param>
        /// <returns></returns>
        private bool CheckNum(IMetaObjectStub mos, AddDeviceContext context, IDeviceDescription devdesc, int limit)
        {
            // Match calls this only for the two handled contexts, so parentGuid is always replaced
            // below.
            Guid parentGuid = Guid.Empty;
            if (context == AddDeviceContext.DevDeskAddDeviceByRepository)
            {
                parentGuid = mos.ObjectGuid;
            }
            if (context == AddDeviceContext.DeviceEditor)
            {
                parentGuid = mos.ParentObjectGuid; // 设备编辑界面多语言语言切换时 会创建当前设备节点的对象，所以需要向上获取父级节点计算子设备个数
            }

            // modbusTCPmaster和profinetmaster都是挂在以太网接口的，所以不仅仅要满足mdeviceodbusTCPMaster和profinetMaster的最大数值限制，也要满足以太网的最大数值限制
            // modbusTCP和profinet支持主从BasicEthernet[AdapterType.BasicEthernet]的，所以不能用一样的条件命名来区分是否是主从一体的设备
            Guid controllerGuid = PSHelper.GetControllerGuid(PSHelper.FindNode(mos.ObjectGuid, mos.ProjectHandle));
            IDeviceObject deviceObject = APEnvironment.DeviceObjectHelper.GetDeviceObject(controllerGuid, mos.ProjectHandle) as IDeviceObject5;
            APEnvironment.DiaDeviceRepo.GetDeviceProperty(deviceObject.DeviceIdentification, out IDiaDeviceProperty devProp);
            uint devNum = 0;

            // A child counts when its type and id equal the candidate's; versions are not
            // compared.
            System.Collections.Generic.IList<IPSNode> ListChildren = PSHelper.GetAllChildren<IDeviceObject>(mos.ProjectHandle, parentGuid);
            foreach (IPSNode node in ListChildren)
            {
                var deviceObj = APEnvironment.DeviceObjectHelper.GetDeviceObject(node.ObjectGuid);

                if (DeviceTypeHelper.IsSameDevice(deviceObj, devdesc.DeviceIdentification.Type, devdesc.DeviceIdentification.Id))
                {
                    devNum++;
                }
            }
            // Existing matches must stay below the limit. With limit 2, one match passes, while
            // two give devNum 2 and fail. A limit of 0 or less always fails.
            if (devNum >= limit)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 判断设备是否满足id和type条件
        /// </summary>
        /// <param name="mos"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        private bool CheckDevice(IMetaObjectStub mos, AddDeviceContext context)
        {
            // A null stub counts as not Ethernet, so Match returns false.
            if (mos == null)
            {
                return false;
            }

            IDeviceObject devObj = null;

            // 获取设备编辑器中的当前设备
            if (context == AddDeviceContext.DevDeskAddDeviceByRepository)
            {
                devObj = APEnvironment.DeviceObjectHelper.GetDeviceObject(mos.ObjectGuid) as IDeviceObject5;
            }

            // 获取右键菜单当前选中的父设备
            if (context == AddDeviceContext.DeviceEditor)
            {
                devObj = APEnvironment.DeviceObjectHelper.GetDeviceObject(mos.ParentObjectGuid) as IDeviceObject5;
            }

            // devObj is null when no IDeviceObject5 was found. The ?. operator then passes a null
            // identification instead of throwing.
            return DeviceTypeHelper.IsSameDevice(devObj?.DeviceIdentification, ETHERNET_TYPE_ID, ETHERNET_ID);
        }

        private IProjectStructureHelper PSHelper => APEnvironment.PSHelper;
        private IDeviceTypeHelper DeviceTypeHelper => APEnvironment.DeviceTypeHelper;

        /// <summary>
        /// 检测是否为AX8Basic控制器下插入的ModbusTCP master。
        /// </summary>        
        private bool IsModbusTCPMasterUnderAX8Basic(IDeviceObject controllerdDevObject, IDeviceDescription deviceDes)
        {
            // Returns true only for an AX8Basic-series controller with a candidate whose id and
            // type both equal the ModbusTCP master constants.
            return APEnvironment.DeviceTypeHelper.IsSameDevice(controllerdDevObject, Core.Interface.Constants.DeviceTypeConstants.AX8Basic_DEVICE_SERIES)
                && deviceDes.DeviceIdentification.Id == MDBUSTCP_MASTER_ID && deviceDes.DeviceIdentification.Type == DMDBUSTCP_MASTER_TYPE;
        }
    }
}
