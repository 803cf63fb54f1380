// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
namespace OEMFDTContainer.Runtime
{
    /// <summary>The FDT user roles (what a user may do with the DTMs).</summary>
    public enum UserRoleEnum
    {
        Observer,
        Operator,
        AdvancedOperator,
        MaintenanceTechnician,
        PlanningEngineer,
        Administrator,
        OEMService
    }
}
