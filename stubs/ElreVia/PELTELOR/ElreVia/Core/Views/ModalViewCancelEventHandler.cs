// Stand-in of the host (IDE core) type ModalViewCancelEventHandler: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Views
{
    public delegate void ModalViewCancelEventHandler(object sender, ModalViewCancelEventArgs e);
}
