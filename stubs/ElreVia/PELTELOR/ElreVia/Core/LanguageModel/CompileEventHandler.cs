// Stand-in of the host (IDE core) type CompileEventHandler: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public delegate void CompileEventHandler(object sender, CompileEventArgs e);
}
