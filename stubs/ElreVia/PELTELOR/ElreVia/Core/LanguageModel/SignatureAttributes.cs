// Stand-in of the host (IDE core) type SignatureAttributes: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>
    /// The attributes of a signature as parts read them (ISignature.Attributes). ISignature has implementers in the
    /// repository without them (tests' doubles), so it is an extension member; the stand-in precompiler reads no
    /// attributes, so a signature has none.
    /// </summary>
    public static class SignatureAttributes
    {
        extension(ISignature signature)
        {
            /// <summary>The attributes (each as written, e.g. "name := value").</summary>
            public string[] Attributes
            {
                get { return new string[0]; }
            }
        }
    }
}
