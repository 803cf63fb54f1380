// Written for this build: part 161's own missing code (from its callers, only the members they call).
namespace PELTELOR.ElreVia.FdtIntegration
{
    /// <summary>A function of a DTM is about to be added as a page to the device's editor (the editor and function are in the arguments).</summary>
    internal delegate void AddingDtmFunctionEventHandler(object sender, DtmFunctionEventArgs e);
}
