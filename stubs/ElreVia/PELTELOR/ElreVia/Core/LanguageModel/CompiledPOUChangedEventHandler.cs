// Stand-in of the host (IDE core) type CompiledPOUChangedEventHandler: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public delegate void CompiledPOUChangedEventHandler(object sender, CompiledPOUChangedEventArgs e);
}
