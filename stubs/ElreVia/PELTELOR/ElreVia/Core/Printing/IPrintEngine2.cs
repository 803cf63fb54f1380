// Stand-in of the host (IDE core) type IPrintEngine2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Printing
{
    /// <summary>The print engine with its settings.</summary>
    public interface IPrintEngine2 : IPrintEngine
    {
        IProjectSpecificPrinterSettings ProjectSpecificPrinterSettings { get; }

        IUserSpecificPrinterSettings UserSpecificPrinterSettings { get; }
    }
}
