/*
 * Defines a device category for HSP5 devices with a fixed category number, name, description and
 * icon, placed beneath the category identified by GUID_FieldbusDeviceCategory. The master and
 * slave categories return GUID_HSP5DeviceCategory as their parent, which nests them under this
 * one.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;

namespace ALDARIO.Combivis.Base.Customizing
{
    [TypeGuid("{03D5E7F1-8A90-4AFA-9826-18DCEF1BB50B}")]
    class HSP5DeviceCategory : IDeviceCategory
    {
        /// <summary>
        /// Equals the TypeGuid attribute on this class, so children that return this field point at
        /// this category's own identifier.
        /// </summary>
        public static readonly Guid GUID_HSP5DeviceCategory = new Guid("{03D5E7F1-8A90-4AFA-9826-18DCEF1BB50B}");
        public static readonly Guid GUID_FieldbusDeviceCategory = new Guid("{8c798324-0957-4afd-8dd6-8d2d0752322d}");

        public int Category
        {
            get { return 10100002; }
        }

        public string Description
        {
            get { return "HSP5 Devices"; }
        }

        public Icon LargeIcon
        {
            // Reuses SmallIcon, so both sizes show the same image.
            get { return SmallIcon; }
        }

        public string Name
        {
            get { return "ALDARIO HSP5"; }
        }

        public Guid ParentDeviceCategory
        {
            get { return GUID_FieldbusDeviceCategory; }
        }

        public Icon SmallIcon
        {
            get { return Utilities.Icons.IconList.ALDARIO_HSP5; }
        }
    }
}
