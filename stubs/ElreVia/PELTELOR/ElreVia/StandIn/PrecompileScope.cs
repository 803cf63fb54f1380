// Stand-in of the host (IDE core): a scope of the stand-in's precompiled model; not the real host.
using System;
using System.Linq;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>The names seen from a POU: its own variables, then the POUs of the project.</summary>
    internal class PrecompileScope : IPrecompileScope5, IPrecompileScope4, IPrecompileScope2, PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces._IPrecompileScope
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

        /// <summary>The POU a name expression names (its text is the name).</summary>
        public ISignature FindSignatureGlobal(IExpression nameExpression)
        {
            string stUsedName;
            return FindSignatureGlobal(nameExpression, out stUsedName);
        }

        /// <summary>
        /// The variable a name stands for: one of the scope's own POU, else a global variable (the name alone, or
        /// qualified with its list's name); the signature and the scope it is declared in.
        /// </summary>
        public bool FindDeclaration(string stName, out IVariable variable, out ISignature signature, out IPrecompileScope scope)
        {
            variable = null;
            signature = null;
            scope = this;
            if (string.IsNullOrWhiteSpace(stName))
                return false;
            string stFind = stName.Trim();
            PrecompileSignature owner = _context.FindSignatureByObject(_objectGuid) ?? _context.GVLSignatures.OfType<PrecompileSignature>().FirstOrDefault(s => s.ObjectGuid == _objectGuid);
            PrecompileVariable own = owner == null ? null : owner.FindVariable(stFind);
            if (own != null)
            {
                variable = own;
                signature = owner;
                return true;
            }
            int nDot = stFind.IndexOf('.');
            foreach (PrecompileSignature gvl in _context.GVLSignatures.OfType<PrecompileSignature>())
            {
                if (nDot > 0 && !string.Equals(gvl.OrgName, stFind.Substring(0, nDot), StringComparison.OrdinalIgnoreCase))
                    continue;
                PrecompileVariable global = gvl.FindVariable(nDot > 0 ? stFind.Substring(nDot + 1) : stFind);
                if (global != null)
                {
                    variable = global;
                    signature = gvl;
                    scope = _context.CreatePrecompileScope(gvl.ObjectGuid);
                    return true;
                }
            }
            return false;
        }

        /// <summary>The signature of that name read below the scope's POU (a method; in a method's scope: below the method's POU), or null.</summary>
        public ISignature FindSignatureLocal(string stName)
        {
            if (string.IsNullOrWhiteSpace(stName))
                return null;
            PrecompileSignature own = _context.FindSignatureByObject(_objectGuid);
            Guid pou = own != null && own.POUType == Operator.METHOD ? own.ParentObjectGuid : _objectGuid;
            return _context.GetSubSignatures(pou).FirstOrDefault(s => string.Equals(s.OrgName, stName.Trim(), StringComparison.OrdinalIgnoreCase));
        }

        public IIdentifierInfo[] GetIdentifierInfo(string stIdentifier)
        {
            return _context.GetIdentifierInfoFast(_objectGuid, stIdentifier);
        }
    }
}
