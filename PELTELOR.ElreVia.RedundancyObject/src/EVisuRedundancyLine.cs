// Written for this build: EVisuRedundancyLine, an interface of the redundancy plug-ins (not shipped), with the members its callers use.
namespace PELTELOR.ElreVia.Redundancy.VisuRedundancy
{
    /// <summary>The line the visualization redundancy talks over.</summary>
    [Core.Components.TypeGuid("{29031018-11D5-446E-AF6B-EB4C4497188C}")]
    public enum EVisuRedundancyLine
    {
        Simplex = 0,
        TCP = 1,
        TCPIP = 2,
    }
}
