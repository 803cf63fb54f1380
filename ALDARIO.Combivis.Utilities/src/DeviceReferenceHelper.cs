// Missing vendor code (ALDARIO.Combivis.Utilities), written for part 086: the reference numbers of the ALDARIO devices.
using System.Linq;

namespace ALDARIO.Combivis.Utilities
{
    /// <summary>Hands out the project-wide reference numbers of the ALDARIO devices.</summary>
    public class DeviceReferenceHelper
    {
        /// <summary>One more than the highest reference number of the project's ALDARIO devices; 1 when there is none.</summary>
        public ushort GetNextUniqueDeviceReferenceNumber(int projectHandle)
        {
            ushort[] references = ALDARIOUtilities.ObjectAndDeviceTreeHelper.GetAllDeviceReferences(projectHandle);
            return references.Length == 0 ? (ushort)1 : (ushort)(references.Max() + 1);
        }
    }
}
