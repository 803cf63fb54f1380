// Stand-in of the host (IDE core) type ICPPCompatibleBackEnd: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A back end that generates POUs callable from C++ code.</summary>
    public interface ICPPCompatibleBackEnd
    {
        /// <summary>The granularity of an input of the type for a C++ call, or -1.</summary>
        int GetExternalInputGranularity(IType type);

        /// <summary>Loads the instance pointer of a C++ compatible POU from its frame slot.</summary>
        void InitCPPInstancePointer(int nInstancePtrOffset);
    }
}
