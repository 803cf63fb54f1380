// Stand-in of the host (IDE core) type IDevGenDecl: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>What the composer's device generator makes of a module's declaration (the extension declaration "dvg"): devices, IOs, instance references and parameters to generate.</summary>
    public interface IDevGenDecl : IExtensionDecl
    {
        IList<IGenDevDeviceDecl> GeneratedDevices { get; }
        IList<IGenDevIODecl> GeneratedIOs { get; }
        IList<IGenDevInstRefDecl> GeneratedInstRefs { get; }
        /// <summary>The parameters to generate, by the id of the device they go to.</summary>
        IDictionary<string, IList<IGenDevParameterDecl>> GeneratedParameters { get; }
    }
}
