using System;
using System.Linq;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.VarDeclObject.Tests
{
    // The signature that a compile would give a function block (the stand-in host has no compiler): its name, its
    // variables and its attributes.
    class Signature : ISignature
    {
        readonly string _stAttribute, _stAttributeValue;

        public Signature(string stName, string stAttribute, string stAttributeValue, params string[] variables)
        {
            OrgName = stName;
            _stAttribute = stAttribute;
            _stAttributeValue = stAttributeValue;
            All = variables.Select(v => (IVariable)new Variable(v)).ToArray();
        }

        public Guid ObjectGuid { get { throw new NotSupportedException(); } }
        public string OrgName { get; }
        public Operator POUType { get { throw new NotSupportedException(); } }
        public bool GetFlag(SignatureFlag flag) { throw new NotSupportedException(); }
        public string Name { get { return OrgName.ToUpperInvariant(); } }
        public bool HasAttribute(string stAttribute) { return stAttribute == _stAttribute; }
        public string GetAttributeValue(string stAttribute) { return HasAttribute(stAttribute) ? _stAttributeValue : null; }
        public string LibraryPath { get { throw new NotSupportedException(); } }
        public Guid ParentObjectGuid { get { throw new NotSupportedException(); } }
        public IVariable[] All { get; }
        public int Id { get { throw new NotSupportedException(); } }
        public int ParentSignatureId { get { throw new NotSupportedException(); } }
        public ISignature[] SubSignatures { get { throw new NotSupportedException(); } }
        public Guid MessageGuid { get { throw new NotSupportedException(); } }
        public int Size { get { throw new NotSupportedException(); } }
        public int CalleeSize { get { throw new NotSupportedException(); } }
        public IVariable[] Outputs { get { throw new NotSupportedException(); } }
        public IVariable[] AllInputs { get { throw new NotSupportedException(); } }
        public IVariable this[string stName] { get { throw new NotSupportedException(); } }
        public IDataLocation FPDataLocation { get { throw new NotSupportedException(); } }

        class Variable : IVariable
        {
            public Variable(string stName) { OrgName = stName; }
            public string OrgName { get; }
            public bool GetFlag(VarFlag flag) { throw new NotSupportedException(); }
            public bool HasFlag(VarFlag flag) { throw new NotSupportedException(); }
            public string Name { get { return OrgName.ToUpperInvariant(); } }
            public IType Type { get { throw new NotSupportedException(); } }
            public IType OriginalType { get { throw new NotSupportedException(); } }
            public string Comment { get { throw new NotSupportedException(); } }
            public IExpression Initial { get { throw new NotSupportedException(); } }
            public IDirectVariable Address { get { throw new NotSupportedException(); } }
            public ISourcePosition SourcePosition { get { throw new NotSupportedException(); } }
            public bool HasAttribute(string stAttribute) { throw new NotSupportedException(); }
            public string GetAttributeValue(string stAttribute) { throw new NotSupportedException(); }
            public ICompiledType CompiledType { get { throw new NotSupportedException(); } }
            public IDataLocation DataLocation { get { throw new NotSupportedException(); } }
        }
    }
}
