// Missing vendor code (FDT 1.2 interfaces), written for this build with only the members the callers use; not the vendor library.
namespace Jigfdt.Fdt100
{
    /// <summary>The parameters of a DTM as an FDT XML document (read and written below a parameter path).</summary>
    public interface IDtmParameter
    {
        string GetParameters(string parameterPath);

        bool SetParameters(string parameterPath, string xmlDocument);
    }
}
