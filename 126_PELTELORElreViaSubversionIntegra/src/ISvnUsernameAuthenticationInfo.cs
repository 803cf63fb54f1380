/*
 * Authentication info in which the user supplies only a settable user name.
 */
namespace PELTELOR.ElreVia.SubversionIntegration
{
    [PELTELOR.ElreVia.Core.Components.ReleasedInterfaceAttribute]
    public interface ISvnUsernameAuthenticationInfo : ISvnAuthenticationInfo
    {
        string Username { get; set; }
    }
}
