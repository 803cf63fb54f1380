/*
 * Defines the top-level CNC device category; it keeps the base parent Guid and the Category of -1,
 * and uses one resource string for both name and description.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.CustomDeviceRepository
{
 
        [TypeGuid("{7C58A575-342F-4D2E-A478-7387E062836E}")]
        internal class CNCCategory : DeviceCategory
        {
            public override string Description
            {
                get { return Resources.CNC_NAME; }
            }

            public override string Name
            {
                get { return Resources.CNC_NAME; }
            }
        }
   
}
