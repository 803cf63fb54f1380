// Stand-in of the host (IDE core) type IIECTextEditor7: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.IECTextEditor
{
    /// <summary>Seventh version: the implicit return at the end of the text may be hidden.</summary>
    public interface IIECTextEditor7 : IIECTextEditor6
    {
        void DisableImplicitReturn();

        /// <summary>The editor's control.</summary>
        System.Windows.Forms.Control Control { get; }

        /// <summary>Shows the text of its document anew.</summary>
        void Reload();
    }
}
