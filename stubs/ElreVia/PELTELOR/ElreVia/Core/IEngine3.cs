// Stand-in of the host (IDE core) type IEngine3: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core
{
    public interface IEngine3 : IEngine2
    {
        /// <summary>The vendor's customization values of the installed product.</summary>
        IOEMCustomization OEMCustomization { get; }

        /// <summary>Raised when the engine has been initialized.</summary>
        event EngineStateHandler Initialized;

        /// <summary>Hands the language model of the object (when it provides one) to the language model manager.</summary>
        void UpdateLanguageModel(int nProjectHandle, System.Guid objectGuid);
    }
}
