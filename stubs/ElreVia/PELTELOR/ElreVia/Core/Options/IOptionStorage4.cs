// Stand-in of the host (IDE core) type IOptionStorage4: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Options
{
    /// <summary>Newer face of the option storage: options imported from a file (194 imports *.import.opt files at start).</summary>
    public interface IOptionStorage4 : IOptionStorage2
    {
        /// <summary>Imports options written by an export: the root, then its key tree (in the stand-in's own layout).</summary>
        void Import(System.IO.Stream stream);
    }
}
