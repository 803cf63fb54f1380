// Written for this build: IVisuRedundancySettingsTCP, an interface of the redundancy plug-ins (not shipped), with the members its callers use.
namespace PELTELOR.ElreVia.Redundancy.VisuRedundancy
{
    /// <summary>The TCP settings of the visualization redundancy.</summary>
    public interface IVisuRedundancySettingsTCP
    {
        string IpAddressSwitchOver1 { get; set; }
        ushort PortSwitchOver1 { get; set; }
        string IpAddressSwitchOver2 { get; set; }
        ushort PortSwitchOver2 { get; set; }
        uint ConnLineBreakTimeout { get; set; }
        uint ConnActiveTimeout { get; set; }
        bool UseTLS { get; set; }
        bool UseCertificate { get; set; }
        string Plc1CertificateName { get; set; }
        string Plc2CertificateName { get; set; }
        bool UseRedundParam { get; set; }

        bool IsEqual(IVisuRedundancySettingsTCP settings);
    }
}
