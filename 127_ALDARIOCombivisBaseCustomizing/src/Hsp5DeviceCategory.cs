/*
 * Device category for HSP5 devices, placed under the fieldbus category through the GUID resolved
 * by APEnvironment. Its own TypeGuid is the one the master and slave categories name as their
 * parent.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using ALDARIO.Utilities.Icons;
using System;
using System.Drawing;

namespace ALDARIO.Combivis.Base.Customizing
{
    [TypeGuid("{03D5E7F1-8A90-4AFA-9826-18DCEF1BB50B}")]
    class Hsp5DeviceCategory : IDeviceCategory
    {
        public int Category => 10100002;
        public string Description => "HSP5 Devices";
        public Icon LargeIcon => SmallIcon;
        public string Name => "ALDARIO HSP5";
        public Guid ParentDeviceCategory => APEnvironment.FieldbusDeviceCategoryTypeGuid;
        public Icon SmallIcon => IconList.ALDARIO_HSP5;
    }
}
