// Stand-in of the host (IDE core) type OptionEventHandler: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Options
{
    public delegate void OptionEventHandler(object sender, OptionEventArgs e);
}
