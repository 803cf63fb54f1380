// Written for this build: part of the EtherNet/IP (CIP) device editor's code that was not shipped with 022 (the kinds of assemblies of an EDS file).
namespace PELTELOR.ElreVia.DeviceEditorCIP
{
    /// <summary>The kind of an assembly, by the keyword an EDS file gives it under (AssemN, ProxyAssemN, ProxiedAssemN).</summary>
    public enum AssemblyType
    {
        /// <summary>An assembly of the device itself.</summary>
        Assem,
        /// <summary>An assembly an adapter holds for its modules.</summary>
        ProxyAssem,
        /// <summary>A module's assembly as the adapter above it serves it.</summary>
        ProxiedAssem
    }
}
