// Stand-in of the host (IDE core) type IEngine3: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core
{
    public interface IEngine3 : IEngine2
    {
        /// <summary>The vendor's customization values of the installed product.</summary>
        IOEMCustomization OEMCustomization { get; }

        /// <summary>Raised when the engine has been initialized.</summary>
        event EngineStateHandler Initialized;
    }
}
