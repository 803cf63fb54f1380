/*
 * Declares a status cache that is enabled per project handle and queried either by project handle
 * and object GUID or by object id.
 */
namespace PELTELOR.ElreVia.SubversionIntegration
{
  [PELTELOR.ElreVia.Core.Components.ReleasedInterfaceAttribute]
  public interface ISvnStatusCache
  {
    void EnableForProject(int nProjectHandle);
    bool IsEnabledForProject(int nProjectHandle);    
    ISvnCachedStatus GetStatus(int nProjectHandle, System.Guid objectGuid);
    ISvnCachedStatus GetStatus(ISvnObjectId id);
  }
}
