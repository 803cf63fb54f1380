// Stand-in of the host (IDE core) type SignatureChangedEventHandler: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public delegate void SignatureChangedEventHandler(object sender, SignatureChangedEventArgs e);
}
