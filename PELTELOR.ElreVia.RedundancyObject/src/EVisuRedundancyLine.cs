// Written for this build: EVisuRedundancyLine, an interface of the redundancy plug-ins (not shipped), with the members its callers use.
namespace PELTELOR.ElreVia.Redundancy.VisuRedundancy
{
    /// <summary>The line the visualization redundancy talks over.</summary>
    public enum EVisuRedundancyLine
    {
        Simplex = 0,
        TCP = 1,
        TCPIP = 2,
    }
}
