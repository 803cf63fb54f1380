// Stand-in of the host (IDE core) type IPreCompileContext12: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IPreCompileContext12 : IPreCompileContext2
    {
        /// <summary>The signatures of the global variable lists of the application.</summary>
        ISignature[] GVLSignatures { get; }

        /// <summary>All signatures of the context, the sub signatures (methods, actions, ...) beside their parents.</summary>
        ISignature[] GetAllSignaturesFlat();

        /// <summary>What the identifier names in the object's scope (as GetIdentifierInfo, without typifying).</summary>
        IIdentifierInfo[] GetIdentifierInfoFast(System.Guid objectGuid, string stIdentifier);
    }
}
