// Stand-in of the host's application composer (an IDE core plug-in) type IModule: a plain replacement so the parts compile and run; not the real host.

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>A module: its declaration as read and analysed, and the extension declarations made from it.</summary>
    public interface IModule
    {
        IMDecl Declaration { get; }

        /// <summary>The function block that implements the module; null when none is found.</summary>
        IDecl FBDeclaration { get; }

        /// <summary>The IOs it declares (std.Io).</summary>
        System.Collections.Generic.IList<IModuleIoDecl> Ios { get; }

        /// <summary>The parameters it declares (std.Parameters).</summary>
        System.Collections.Generic.IList<IModuleParamDecl> Params { get; }

        /// <summary>The slots it declares (std.Slots).</summary>
        System.Collections.Generic.IList<IModuleSlotDecl> Slots { get; }

        /// <summary>What it declares for its use as toplevel instance (std.Toplevel); null when it has no such section.</summary>
        IModuleToplevelInfo ToplevelInfo { get; }

        /// <summary>The declaration that the extension's creator of that id made from the module's declaration; null when none.</summary>
        IExtensionDecl GetExtensionDecl(string stId);

        /// <summary>The module's name as declared.</summary>
        string ModuleName { get; }

        /// <summary>The instance references (the InstRef sections of std.InstRefs).</summary>
        System.Collections.Generic.IList<IModuleInstRefDecl> InstanceRefs { get; }

        /// <summary>The variable arrays (the VarArray sections of std.VarArrays).</summary>
        System.Collections.Generic.IList<IModuleVarArray> VarArrays { get; }

        /// <summary>The description of the module (std.Meta; empty texts when it has none).</summary>
        IModuleMetaData MetaData { get; }

        /// <summary>The proxies (the Proxy sections of std.Proxies).</summary>
        System.Collections.Generic.IList<IModuleProxyDecl> ProxyDecls { get; }

        EModuleFlags Flags { get; }
    }
}
