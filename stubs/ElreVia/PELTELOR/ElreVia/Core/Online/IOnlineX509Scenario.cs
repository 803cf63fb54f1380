// Stand-in of the host (IDE core) type IOnlineX509Scenario: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>A use of certificates on a controller (a component and the certificate it uses).</summary>
    public interface IOnlineX509Scenario
    {
        ushort ID { get; }
        string Name { get; }
        string Component { get; }
        /// <summary>The thumbprint of the certificate the controller uses for it, as text (empty: none).</summary>
        string PlcThumbprint { get; }
        OnlineX509TrustLevel TrustLevel { get; }
        /// <summary>The same thumbprint as bytes.</summary>
        byte[] AccessPlcThumbprint();
    }
}
