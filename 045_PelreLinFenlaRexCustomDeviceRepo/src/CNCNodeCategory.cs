/*
 * Defines the CNC node category, a sibling of the master category under the CNC category, numbered
 * by Constants.CNC_NODE_CATEGORY and named by one resource string.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.CustomDeviceRepository
{
    [TypeGuid("{9458AFDA-30B5-4A03-BCD0-2CC6DEB84177}")]
    internal class CNCNodeCategory : DeviceCategory
    {
        /// <summary>
        /// Same value as CNCCategory's TypeGuid, as in CNCMasterCategory; keep all three in step
        /// when editing any one of them.
        /// </summary>
        private Guid ParentGuid = new Guid("{7C58A575-342F-4D2E-A478-7387E062836E}");

        public override Guid ParentDeviceCategory
        {
            get { return ParentGuid; }
        }

        public override string Description
        {
            get { return Resources.CNC_NODE_NMAE; }
        }

        public override string Name
        {
            get { return Resources.CNC_NODE_NMAE; }
        }

        public override int Category
        {
            get { return Constants.CNC_NODE_CATEGORY; }
        }
    }
}
