// Stand-in of the host's application composer (an IDE core plug-in, not in the repository), type ComposerCompileHelpers: a plain replacement so the parts compile and run; not the real host.
using System.Linq;
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.StandIn;

namespace PELTELOR.ElreVia.ComposerEngine
{
    /// <summary>The composer's helpers around the declarations.</summary>
    public class ComposerCompileHelpers : ICompileHelpers
    {
        public ICompileInfo5 GetCompileInfo()
        {
            return new ComposerCompileInfo();
        }

        /// <summary>The variable of the path: each component a variable of the function block the one before is an instance of.</summary>
        public IVar FindVar(IDecl fb, IInstanceAccess access)
        {
            var decl = fb as Decl;
            var path = access as InstanceAccess;
            if (decl == null || path == null)
                return null;
            PrecompileSignature signature = decl.Signature;
            PrecompileVariable variable = null;
            ISourcePos pos = decl.Pos;
            foreach (string stName in path.Names)
            {
                if (signature == null)
                    return null;
                variable = signature.FindVariable(stName);
                if (variable == null)
                    return null;
                pos = new SourcePos(decl.Context.ProjectHandle, signature.ObjectGuid, 0, 0, 0);
                signature = decl.Context.FindSignatureByName(variable.TypeName);
            }
            return variable == null ? null : new Var(variable, pos);
        }
    }
}
