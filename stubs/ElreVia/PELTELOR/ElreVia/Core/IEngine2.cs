// Stand-in of the host (IDE core) type IEngine2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core
{
    public interface IEngine2 : IEngine
    {
        /// <summary>Replaces the message service (e.g. by a console one without a window).</summary>
        void SetMessageService(IMessageService messageService);

        /// <summary>Null when the object may be accessed so; else the exception that tells why not.</summary>
        System.Exception CheckObjectAccess(int nProjectHandle, System.Guid objectGuid, ObjectPermissionKind permissionKind);

        /// <summary>Brings the object's language model up to date.</summary>
        void UpdateLanguageModel(int nProjectHandle, System.Guid objectGuid);
    }
}
