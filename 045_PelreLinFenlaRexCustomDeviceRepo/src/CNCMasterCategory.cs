/*
 * Defines the CNC master category as a child of the CNC category, numbered by
 * Constants.CNC_MASTER_CATEGORY, with one resource string as both name and description.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.CustomDeviceRepository
{

    [TypeGuid("{5AC84528-3AD2-4D72-8B30-7AF6BDF787CD}")]
    internal class CNCMasterCategory : DeviceCategory
    {
        /// <summary>
        /// Must stay equal to the TypeGuid on CNCCategory; changing either value alone breaks the
        /// link between master and CNC category.
        /// </summary>
        private Guid ParentGuid = new Guid("{7C58A575-342F-4D2E-A478-7387E062836E}");
        public override Guid ParentDeviceCategory
        {
            get { return ParentGuid; }
        }

        public override string Description
        {
            get { return Resources.CNC_MASTER_NAME; }
        }

        public override string Name
        {
            get { return Resources.CNC_MASTER_NAME; }
        }

        public override int Category
        {
            get { return Constants.CNC_MASTER_CATEGORY; }
        }
    }
}
