// Stand-in of the host (IDE core) type AddLanguageModelEventHandler: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public delegate void AddLanguageModelEventHandler(object sender, AddLanguageModelEventArgs e);
}
