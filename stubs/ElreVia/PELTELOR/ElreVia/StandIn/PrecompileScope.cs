// Stand-in of the host (IDE core): a scope of the stand-in's precompiled model; not the real host.
using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>The names seen from a POU: its own variables, then the POUs of the project.</summary>
    internal class PrecompileScope : IPrecompileScope5
    {
        readonly PreCompileContext _context;
        readonly Guid _objectGuid;

        public PrecompileScope(PreCompileContext context, Guid objectGuid)
        {
            _context = context;
            _objectGuid = objectGuid;
        }

        public ISignature FindSignatureGlobal(string stName)
        {
            return _context.FindSignatureByName(stName);
        }

        /// <summary>The POU a plain name expression names (its text is the name used).</summary>
        public ISignature FindSignatureGlobal(IExpression nameExpression, out string stUsedName)
        {
            stUsedName = nameExpression == null ? null : nameExpression.ToString();
            return stUsedName == null ? null : _context.FindSignatureByName(stUsedName);
        }

        public IIdentifierInfo[] GetIdentifierInfo(string stIdentifier)
        {
            return _context.GetIdentifierInfoFast(_objectGuid, stIdentifier);
        }
    }
}
