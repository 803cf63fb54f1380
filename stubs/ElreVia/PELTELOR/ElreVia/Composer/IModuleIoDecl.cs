// Stand-in of the host's application composer (an IDE core plug-in) type IModuleIoDecl: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Composer
{
    /// <summary>An IO a module declares (a section Input or Output in std.Io; its target is the IO's id).</summary>
    public interface IModuleIoDecl
    {
        string Id { get; }

        EModuleIo Dir { get; }

        /// <summary>The name shown (Name := "..."; else the id).</summary>
        string DisplayName { get; }

        string Description { get; }

        /// <summary>The IEC type of the IO's variable.</summary>
        string Type { get; }

        /// <summary>The path of the IO's variable in the function block, as written.</summary>
        string VarPath { get; }
    }
}
