// Stand-in of the host (IDE core) type ITryCatchBackEnd: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A back end that generates the subroutines of try blocks.</summary>
    public interface ITryCatchBackEnd
    {
        void GenerateTryProlog();

        void GenerateTryEpilog();
    }
}
