// Stand-in of the host (IDE core) type OemExtensionItem: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.FdtOemFrameManager
{
    /// <summary>The extension items an OEM frame manager is asked for.</summary>
    public enum OemExtensionItem
    {
        /// <summary>The description of an external module (arguments: the DTM's program id and the module name); a string.</summary>
        ExternalModuleDescription
    }
}
