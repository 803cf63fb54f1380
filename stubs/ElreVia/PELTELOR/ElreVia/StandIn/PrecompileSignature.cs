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
    internal class PrecompileSignature : ISignature6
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

        internal List<PrecompileVariable> Variables
        {
            get { return _variables; }
        }

        public Guid ObjectGuid
        {
            get { return MetaObject.ObjectGuid; }
        }

        public Guid ParentObjectGuid
        {
            get { return MetaObject.ParentObjectGuid; }
        }

        public Guid MessageGuid
        {
            get { return MetaObject.ObjectGuid; }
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
        public bool HasAttribute(string stAttribute)
        {
            return false;
        }

        public string GetAttributeValue(string stAttribute)
        {
            return null;
        }

        public string LibraryPath
        {
            get { return null; }
        }

        internal PrecompileVariable FindVariable(string stName)
        {
            return _variables.FirstOrDefault(v => string.Equals(v.OrgName, stName, StringComparison.OrdinalIgnoreCase));
        }
    }
}
