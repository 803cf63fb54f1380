/*
 * Adds a read-only initial user name alongside the settable Username.
 */
namespace PELTELOR.ElreVia.SubversionIntegration
{
    [PELTELOR.ElreVia.Core.Components.ReleasedInterfaceAttribute]
    public interface ISvnUsernameAuthenticationInfo2 : ISvnUsernameAuthenticationInfo
    {
        string InitialUsername { get; }
    }
}
