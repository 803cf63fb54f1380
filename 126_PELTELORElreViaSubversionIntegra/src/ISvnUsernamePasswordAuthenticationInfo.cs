/*
 * Authentication info with a read-only initial user name and a settable user name and password to
 * fill in.
 */
namespace PELTELOR.ElreVia.SubversionIntegration
{
    [PELTELOR.ElreVia.Core.Components.ReleasedInterfaceAttribute]
    public interface ISvnUsernamePasswordAuthenticationInfo : ISvnAuthenticationInfo
    {
        string InitialUsername { get; }

        string Username { get; set; }

        string Password { get; set; }
    }
}
