/*
 * Device category for HSP5 masters, nested below the HSP5 device category by reading that
 * category's TypeGuid from APEnvironment, with one HSP5 icon for both sizes.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using ALDARIO.Utilities.Icons;
using System;
using System.Drawing;

namespace ALDARIO.Combivis.Base.Customizing
{
    [TypeGuid("{EE9839F5-EF60-49C3-90F0-10F43302901C}")]
    class Hsp5MasterCategory : IDeviceCategory
    {
        public int Category => 10100004;
        public string Description => "HSP5 Masters";
        public Icon LargeIcon => SmallIcon;
        public string Name => "HSP5 Master";
        public Guid ParentDeviceCategory => APEnvironment.Hsp5DeviceCategoryTypeGuid;
        public Icon SmallIcon => IconList.ALDARIO_HSP5;
    }
}
