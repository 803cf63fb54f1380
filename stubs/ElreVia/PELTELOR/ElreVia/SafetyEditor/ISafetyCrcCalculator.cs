// Stand-in of the host (IDE core) type ISafetyCrcCalculator: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.SafetyEditor
{
    /// <summary>The CRC of safety code, chained from a start value.</summary>
    public interface ISafetyCrcCalculator
    {
        uint CalculateEther32Crc(uint uiStart, byte[] abyData);

        uint CalculateEther32Crc(uint uiStart, int nCodeword);
    }
}
