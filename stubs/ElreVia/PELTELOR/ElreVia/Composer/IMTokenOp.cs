// Stand-in of the host's application composer (an IDE core plug-in) type IMTokenOp: a plain replacement so the parts compile and run; not the real host.

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>An operator token (e.g. ":=", ";", ".", "[", "..", "|").</summary>
    public interface IMTokenOp : IMToken
    {
        string Operator { get; }
    }
}
