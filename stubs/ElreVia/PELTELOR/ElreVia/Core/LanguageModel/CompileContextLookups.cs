// Stand-in of the host (IDE core): ICompileContext.GetSignature(string), GVLSignatures and SubElements, as extension members (the stand-in's interface has implementers without them).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>
    /// Lookups in a compile context by name. The stand-in's compile contexts are the compiled applications a caller
    /// declares, which hold variables by path and no signatures: no signature has a name there, and no element has
    /// sub-elements.
    /// </summary>
    public static class CompileContextLookups
    {
        extension(ICompileContext context)
        {
            /// <summary>The compiled signature of that name (none in the stand-in's compile contexts).</summary>
            public ISignature GetSignature(string stName)
            {
                return null;
            }

            /// <summary>The signatures of the global variable lists of the compiled application (none in the stand-in's compile contexts).</summary>
            public ISignature[] GVLSignatures
            {
                get { return new ISignature[0]; }
            }

            /// <summary>The element paths below the element of the signature (none in the stand-in's compile contexts).</summary>
            public string[] SubElements(string stSignatureName, string stElement, out bool bFound)
            {
                bFound = false;
                return new string[0];
            }
        }

        extension(IPreCompileContext context)
        {
            /// <summary>FindSubelements with the success flag passed by reference (as some callers spell it).</summary>
            public IIdentifierInfo[] FindSubelements(System.Guid objectGuid, string stAccessPath, FindSubelementsFlags flags, ref bool bSuccessfulFinally)
            {
                bool bFound;
                IIdentifierInfo[] infos = context.FindSubelements(objectGuid, stAccessPath, flags, out bFound);
                bSuccessfulFinally = bFound;
                return infos;
            }
        }
    }
}
