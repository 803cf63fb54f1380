/*
 * Describes a top-level device category with a fixed numeric ID, a name and description taken from
 * resources, and one overlay icon used for both icon sizes.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using ALDARIO.Combivis.Base.Customizing.Properties;
using ALDARIO.Utilities.Icons;

namespace ALDARIO.Combivis.Base.Customizing
{
    /// <summary>
    /// This type GUID is the same string that DependencyBag injects as
    /// ALDARIODeviceCategoryTypeInfo, so APEnvironment.ALDARIODeviceCategoryTypeGuid identifies
    /// this class.
    /// </summary>
    [TypeGuid("{5F33F107-7C7E-4F15-9E6C-B743BF18FF66}")]
    class ALDARIODeviceCategory : IDeviceCategory
    {
        private const int ALDARIODeviceCategoryID = 10100001;

        public int Category => ALDARIODeviceCategoryID;
        public string Description => Resources.rsALDARIODeviceCategoryDescription;
        public Icon LargeIcon => SmallIcon;
        public string Name => Resources.rsALDARIODeviceCategoryName;
        public Guid ParentDeviceCategory => Guid.Empty;
        public Icon SmallIcon => IconList.ALDARIO_Overlay;
    }
}
