// Stand-in of the host (IDE core) type TextListRowEventHandler: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.TextList
{
    public delegate void TextListRowEventHandler(object sender, TextListRowChangedEventArgs e);
}
