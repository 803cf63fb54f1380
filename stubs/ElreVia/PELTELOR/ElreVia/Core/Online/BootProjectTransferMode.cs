// Stand-in of the host (IDE core) type BootProjectTransferMode: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>How the boot application is made on a download.</summary>
    public enum BootProjectTransferMode
    {
        /// <summary>The boot application is made, without the source code.</summary>
        CreateWithoutSourceCode,

        /// <summary>The application's own boot application settings decide.</summary>
        LetController,

        /// <summary>The compile information of the application is transferred with it.</summary>
        CompileInfoReload
    }
}
