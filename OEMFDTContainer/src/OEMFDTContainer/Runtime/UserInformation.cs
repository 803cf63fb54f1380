// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
using System.Globalization;

namespace OEMFDTContainer.Runtime
{
    /// <summary>The user the frame works for (name, FDT role, phase and language), handed to the DTMs.</summary>
    public class UserInformation
    {
        public string UserName { get; set; } = string.Empty;

        public UserRoleEnum UserRole { get; set; } = UserRoleEnum.Observer;

        public OperationPhaseEnum OperationPhase { get; set; } = OperationPhaseEnum.Engineering;

        public CultureInfo Culture { get; set; } = CultureInfo.InvariantCulture;

        /// <summary>Whether the role may change data (every role above operator).</summary>
        public bool MayWrite
        {
            get { return UserRole >= UserRoleEnum.MaintenanceTechnician; }
        }
    }
}
