/*
 * Models device categories as a two-level tree for the device object layer through
 * IDeviceCategory. Each concrete class overrides only the getters it needs, and the base class
 * supplies type defaults for the rest. A child category names its parent by returning a Guid that
 * equals the parent's TypeGuid: the CNC master and node categories sit under CNCCategory, and the
 * AIO, DIO, NIO and PIO cards sit under IOModulesCategory. The card categories load their small
 * icon from files under ComponentManager.Singleton.RootFolder through GetDeviceCategoryIcon.
 * Category numbers come from Constants.
 */
using System;
using System.Drawing;
using System.IO;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.CustomDeviceRepository
{

    /// <summary>
    /// Every category class here derives from this type, so a getter it does not override returns
    /// null for icons and strings, the default Guid for the parent, and -1 for Category.
    /// </summary>
    internal abstract class DeviceCategory : IDeviceCategory
	{
		protected DeviceCategory()
		{
		}

        /// <summary>
        /// These getter-only auto-properties have no setter, so a subclass changes a value only by
        /// overriding the getter; no class here overrides LargeIcon.
        /// </summary>
        public virtual Guid ParentDeviceCategory { get; }
        public virtual Icon LargeIcon { get; }
        public virtual string Description { get; }
        public virtual string Name { get; }
        public virtual Icon SmallIcon { get; }

        public virtual int Category
        {
            // This fallback is what CNCCategory and IOModulesCategory return, since neither
            // overrides Category.
            get { return -1; }
        }

        #region 路径信息

        public string DeviceDataPath
        {
            // Built again on each read from the current RootFolder; a root R gives
            // R\Common\DeviceData.
            get { return Path.Combine(ComponentManager.Singleton.RootFolder, "Common", "DeviceData"); }
        }

        #endregion

        #region 提供方法
        public Icon GetDeviceCategoryIcon(string iconPath)
        {
            // Only existence is checked, so a missing file gives null and SmallIcon can be null,
            // while a file that exists but is not a valid icon still reaches the Icon constructor.
            if(File.Exists(iconPath))
            {
                // Each call reads the file and returns a new Icon, so every SmallIcon read opens
                // the file again and hands the caller a fresh disposable object.
                return new Icon(iconPath);
            }
            return null;

        }
        #endregion
    }

    #region 设备类型
    /// <summary>
    /// 功能卡类型
    /// </summary>
    [TypeGuid("{B978E6D5-F0AD-49F0-A71E-A0A73898B5D4}")]
    internal class FunctionCardCategory : DeviceCategory
    {
        public override string Description
        {
            get { return Resources.FUNCTION_CARD_NAME; }
        }

        public override string Name
        {
            get { return Resources.FUNCTION_CARD_NAME; }
        }

        /// <summary>
        /// FunctionCardCategory, LocalbusMasterCategory and PowerCategory give a Category number
        /// but no parent, so they stay at the top level.
        /// </summary>
        public override int Category
        {
            get { return Constants.FUNCTION_CARD_CATEGORY; }
        }
    }
    /// <summary>
    /// AIO卡类型
    /// </summary>
    /// <exclude />
    [TypeGuid("{D12D711F-3891-49A9-ADE1-57367EE93A45}")]
    internal class AIODeviceCategory : DeviceCategory
    {
        /// <summary>
        /// Equals the TypeGuid on IOModulesCategory; DIO, NIO and PIO use the same value, so all
        /// four card types share that one parent.
        /// </summary>
        private Guid ParentGuid = new Guid("{174E7BFC-E9E2-4A61-8FE5-EEF278DA8727}");

        public override Guid ParentDeviceCategory
        {
            get { return ParentGuid; }
        }

        public override string Description
        {
            get { return Resources.AIO_NAME; }
        }

        public override string Name
        {
            get { return Resources.AIO_NAME; }
        }

        public override Icon SmallIcon
        {
            // The AIO, DIO, NIO and PIO categories all resolve the same bop_controller.ico
            // relative to DeviceDataPath.
            get { return GetDeviceCategoryIcon(Path.Combine(DeviceDataPath, @"Images\Platform\bop_controller.ico")); }
        }

        public override int Category
        {
            get { return Constants.AIO_DEVICE_CATEGORY; }
        }
    }

    /// <summary>
    /// DIO卡类型
    /// </summary>
    /// <exclude />
    [TypeGuid("{93F31F9F-B1F6-457F-A8B2-58B46C2C3C56}")]
    internal class DIODeviceCategory : DeviceCategory
    {
        /// <summary>
        /// Must match IOModulesCategory's TypeGuid like the other card categories; a different
        /// value would separate DIO from its siblings.
        /// </summary>
        private Guid ParentGuid = new Guid("{174E7BFC-E9E2-4A61-8FE5-EEF278DA8727}");

        public override Guid ParentDeviceCategory
        {
            get { return ParentGuid; }
        }

        public override string Description
        {
            get { return Resources.DIO_NAME; }
        }

        public override string Name
        {
            get { return Resources.DIO_NAME; }
        }

        public override Icon SmallIcon
        {
            get { return GetDeviceCategoryIcon(Path.Combine(DeviceDataPath, @"Images\Platform\bop_controller.ico")); }
        }

        public override int Category
        {
            get { return Constants.DIO_DEVICE_CATEGORY; }
        }
    }

    /// <summary>
    /// IO卡类型
    /// </summary>
    /// <exclude />
    [TypeGuid("{174E7BFC-E9E2-4A61-8FE5-EEF278DA8727}")]
    internal class IOModulesCategory : DeviceCategory
    {
        /// <summary>
        /// IOModulesCategory is the parent of four card categories but overrides neither
        /// ParentDeviceCategory nor Category, so it keeps the base defaults.
        /// </summary>
        public override string Description
        {
            get { return Resources.IO_MODULES_NAME; }
        }

        public override string Name
        {
            get { return Resources.IO_MODULES_NAME; }
        }
    }

    /// <summary>
    /// NIO卡类型
    /// </summary>
    /// <exclude />
    [TypeGuid("{226E169F-51C7-4E71-A092-D8ED0B104045}")]
    internal class NIODeviceCategory : DeviceCategory
    {
        /// <summary>
        /// Points to IOModulesCategory by the same shared Guid used by the AIO, DIO and PIO
        /// classes.
        /// </summary>
        private Guid ParentGuid = new Guid("{174E7BFC-E9E2-4A61-8FE5-EEF278DA8727}");

        public override Guid ParentDeviceCategory
        {
            get { return ParentGuid; }
        }

        public override string Description
        {
            get { return Resources.NIO_NAME; }
        }

        public override string Name
        {
            get { return Resources.NIO_NAME; }
        }

        public override Icon SmallIcon
        {
            get { return GetDeviceCategoryIcon(Path.Combine(DeviceDataPath, @"Images\Platform\bop_controller.ico")); }
        }

        public override int Category
        {
            get { return Constants.NIO_DEVICE_CATEGORY; }
        }
    }

    /// <summary>
    /// PIO卡类型
    /// </summary>
    /// <exclude />
    [TypeGuid("{D54623BB-653B-42A8-BAC7-6D607756E951}")]
    internal class PIODeviceCategory : DeviceCategory
    {
        private Guid ParentGuid = new Guid("{174E7BFC-E9E2-4A61-8FE5-EEF278DA8727}");

        public override Guid ParentDeviceCategory
        {
            get { return ParentGuid; }
        }

        public override string Description
        {
            get { return Resources.PIO_NAME; }
        }

        public override string Name
        {
            get { return Resources.PIO_NAME; }
        }

        public override Icon SmallIcon
        {
            get { return GetDeviceCategoryIcon(Path.Combine(DeviceDataPath, @"Images\Platform\bop_controller.ico")); }
        }

        public override int Category
        {
            get { return Constants.PIO_DEVICE_CATEGORY; }
        }
    }

    /// <summary>
    /// Localbus的Master类型
    /// </summary>
    /// <exclude />
    [TypeGuid("{302FF579-BAE3-4D5C-9647-8F39B1DE9CF3}")]
    internal class LocalbusMasterCategory : DeviceCategory
    {
        public override string Description
        {
            get { return Resources.LOCALBUS_NAME; }
        }

        public override string Name
        {
            get { return Resources.LOCALBUS_NAME; }
        }

        /// <summary>
        /// Category numbers are read from Constants, where the Localbus master value is kept apart
        /// from the card and power values.
        /// </summary>
        public override int Category
        {
            get { return Constants.LOCALBUS_MASTER_CATEGORY; }
        }
    }

    /// <summary>
    /// 电源模块类型
    /// </summary>
    /// <exclude />
    [TypeGuid("{8F4DD2E4-A1FF-4618-A863-7A7339394CBF}")]
    internal class PowerCategory : DeviceCategory
    {
        public override string Description
        {
            get { return Resources.POWER_NAME; }
        }

        public override string Name
        {
            get { return Resources.POWER_NAME; }
        }

        /// <summary>
        /// Like the other top-level categories, PowerCategory adds no icon, so both of its icons
        /// stay null.
        /// </summary>
        public override int Category
        {
            get { return Constants.POWER_DEVICE_CATEGORY; }
        }
    }
    #endregion
}
