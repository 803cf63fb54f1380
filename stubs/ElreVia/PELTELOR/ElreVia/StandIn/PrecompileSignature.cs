// Stand-in of the host (IDE core): a signature of the stand-in's precompiled model; not the real host.
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TextDocument;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>The signature of a POU (program, function block, function) read from its textual declaration.</summary>
    internal class PrecompileSignature : ISignature7, ISignature6, ISignature2, ISignature4, PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces._ISignature
    {
        readonly List<PrecompileVariable> _variables = new List<PrecompileVariable>();

        public PrecompileSignature(int nPrecompileId, string stName, Operator pouType, int nNameOffset, IMetaObject metaObject, ITextDocument declaration, ITextDocument implementation)
        {
            PrecompileId = nPrecompileId;
            OrgName = stName;
            POUType = pouType;
            NameOffset = nNameOffset;
            MetaObject = metaObject;
            Declaration = declaration;
            Implementation = implementation;
        }

        public int PrecompileId { get; }

        public int PrecompileParentId
        {
            get { return -1; }
        }

        /// <summary>The stand-in precompiles the project's own POUs only.</summary>
        public bool IsCompiledLibraryObject
        {
            get { return false; }
        }

        public string OrgName { get; }

        public string Name
        {
            get { return OrgName.ToUpperInvariant(); }
        }

        public Operator POUType { get; }

        internal int NameOffset { get; }

        internal IMetaObject MetaObject { get; }

        internal ITextDocument Declaration { get; }

        /// <summary>The structured text implementation, else null.</summary>
        internal ITextDocument Implementation { get; }

        /// <summary>The variables, as the internal interface hands them (219).</summary>
        public IList<PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces._IVariable> AllVariables
        {
            get { return _variables.Cast<PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces._IVariable>().ToList(); }
        }

        internal List<PrecompileVariable> Variables
        {
            get { return _variables; }
        }

        public Guid ObjectGuid
        {
            get { return MetaObject == null ? Guid.Empty : MetaObject.ObjectGuid; }
        }

        public Guid ParentObjectGuid
        {
            get { return MetaObject == null ? Guid.Empty : MetaObject.ParentObjectGuid; }
        }

        public Guid MessageGuid
        {
            get { return MetaObject == null ? Guid.Empty : MetaObject.ObjectGuid; }
        }

        public IVariable[] All
        {
            get { return _variables.ToArray(); }
        }

        public IVariable[] AllOutputs
        {
            get { return _variables.Where(v => v.GetFlag(VarFlag.Output)).ToArray(); }
        }

        public int Id
        {
            get { return PrecompileId; }
        }

        public int ParentSignatureId
        {
            get { return -1; }
        }

        /// <summary>The stand-in precompiler reads no methods or actions.</summary>
        public ISignature[] SubSignatures
        {
            get { return new ISignature[0]; }
        }

        public bool GetFlag(SignatureFlag flag)
        {
            return false;
        }

        /// <summary>The stand-in precompiler reads no attributes.</summary>
        /// <summary>Where the signature is named (called) in the structured text of the POU with that precompile id.</summary>
        public ICrossReference[] GetCrossReference(int nPrecompileId)
        {
            return CodeCrossReferences.Find(nPrecompileId, e => string.Equals(e.Name, OrgName, StringComparison.OrdinalIgnoreCase) && e.PrecompileVariableId < 0);
        }

        public bool HasAttribute(string stAttribute)
        {
            return false;
        }

        public string GetAttributeValue(string stAttribute)
        {
            return null;
        }

        /// <summary>A POU of the project itself: no library (empty).</summary>
        public string LibraryPath
        {
            get { return string.Empty; }
        }

        /// <summary>The stand-in precompiler reads no inheritance (the composer's compile information reads the header itself): null.</summary>
        public IExpression BaseExpression
        {
            get { return null; }
        }

        /// <summary>The stand-in precompiler keeps the name as text only (<see cref="OrgName"/>): null.</summary>
        public IExpression NameExpression
        {
            get { return null; }
        }

        /// <summary>The stand-in precompiler reads no inheritance: none.</summary>
        public IExpression[] InterfaceExpressions
        {
            get { return new IExpression[0]; }
        }

        public IVariable4 GetVariableForPrecompileId(int nPrecompileId)
        {
            return _variables.FirstOrDefault(v => v.PrecompileId == nPrecompileId);
        }

        /// <summary>Inserts a variable of the stand-in's precompiled model at the index.</summary>
        public void InsertVariable(PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces._IVariable variable, int nIndex)
        {
            var precompiled = variable as PrecompileVariable;
            if (precompiled == null)
                throw new ArgumentException("The variable is no variable of the stand-in's precompiled model.", "variable");
            _variables.Insert(nIndex, precompiled);
        }

        internal PrecompileVariable FindVariable(string stName)
        {
            return _variables.FirstOrDefault(v => string.Equals(v.OrgName, stName, StringComparison.OrdinalIgnoreCase));
        }
        /// <summary>The size of its variables' data (of the elementary ones; the precompiled model lays out no user types).</summary>
        public int Size
        {
            get { return _variables.Sum(v => v.CompiledType.Size(null)); }
        }

        /// <summary>The precompiled model lays out no stack frames: 0.</summary>
        public int CalleeSize
        {
            get { return 0; }
        }

        public IVariable[] Outputs
        {
            get { return AllOutputs; }
        }

        public IVariable[] AllInputs
        {
            get { return _variables.Where(v => v.GetFlag(VarFlag.Input)).ToArray(); }
        }

        /// <summary>The variable of that id (its precompile id); null when the signature has none.</summary>
        public IVariable this[int nId]
        {
            get { return Variables.Find(v => v.PrecompileId == nId); }
        }

        public IVariable this[string stName]
        {
            get { return FindVariable(stName); }
        }

        /// <summary>The precompiled model places no code: null.</summary>
        public IDataLocation FPDataLocation
        {
            get { return null; }
        }
        /// <summary>The stand-in precompiler reports no syntax messages: none.</summary>
        public PELTELOR.ElreVia.Core.Messages.IMessage[] Messages
        {
            get { return new PELTELOR.ElreVia.Core.Messages.IMessage[0]; }
        }

        /// <summary>A CRC-32 over the variables' names, types and initial values (the layout and initialisation the list stands for).</summary>
        public uint Checksum
        {
            get { return Crc(true); }
        }

        /// <summary>The same without the initial values.</summary>
        public uint ChecksumNoInit
        {
            get { return Crc(false); }
        }

        uint Crc(bool bWithInit)
        {
            var sb = new System.Text.StringBuilder();
            foreach (PrecompileVariable variable in _variables)
                sb.Append(variable.Name).Append(':').Append(variable.TypeName.ToUpperInvariant()).Append(bWithInit ? ":=" + variable.InitialText : string.Empty).Append(';');
            uint crc = 0xFFFFFFFF;
            foreach (byte b in System.Text.Encoding.UTF8.GetBytes(sb.ToString()))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
            }
            return ~crc;
        }

        /// <summary>The stand-in precompiler reads no pack mode: -1.</summary>
        public int PackMode
        {
            get { return -1; }
        }
    }
}
