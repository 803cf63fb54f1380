// Stand-in of the host's application composer (an IDE core plug-in) type ICompileHelpers: a plain replacement so the parts compile and run; not the real host.

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>Helpers of the composer around the compiled declarations.</summary>
    public interface ICompileHelpers
    {
        /// <summary>The compile information of the primary project (the newest version).</summary>
        ICompileInfo5 GetCompileInfo();

        /// <summary>The variable the instance access names in the function block (through nested instances); null when there is none.</summary>
        IVar FindVar(IDecl fb, IInstanceAccess access);
    }
}
