// Stand-in of the host (IDE core) type IObjectManager8: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>Newer face of the object manager. (Members are added as parts need them.)</summary>
    public interface IObjectManager8 : IObjectManager7
    {
        /// <summary>Raised when a project is loaded completely.</summary>
        /// <summary>Makes the next save store the project in the newest storage format.</summary>
        void ForceUpgradeStorageProfile(int nProjectHandle);

        /// <summary>Moves the object below the new parent (Guid.Empty: to the top) at the index (-1: at the end).</summary>
        void MoveObject(int nProjectHandle, System.Guid objectGuid, System.Guid newParentGuid, int nIndex);
    }
}
