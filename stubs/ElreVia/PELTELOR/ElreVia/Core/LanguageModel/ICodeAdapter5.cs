// Stand-in of the host (IDE core) type ICodeAdapter5: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ICodeAdapter5 : ICodeAdapter4
    {
        /// <summary>
        /// The bytes of a string constant as the target holds it: its characters (one byte each for STRING, two
        /// for WSTRING in the target's byte order), the terminating zero, padded with zeros to the alignment.
        /// </summary>
        byte[] GetStringBytes(string st, TypeClass tc, bool bMotorolaByteOrder, int nAlignment);
    }
}
