using System;
using System.Linq;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PelreLin.FenlaRex.ResourceMonitor.Tests
{
    /// <summary>A POU's signature as a compile gives it: its variables (test double of the language model's signature).</summary>
    class PouSignature : ISignature
    {
        public PouSignature(string name, params IVariable[] variables) { Name = OrgName = name; All = variables; }

        public Guid ObjectGuid { get; } = Guid.NewGuid();
        public string OrgName { get; }
        public Operator POUType => Operator.KProgramDecl;
        public bool GetFlag(SignatureFlag flag) => false;
        public string Name { get; }
        public bool HasAttribute(string stAttribute) => false;
        public string GetAttributeValue(string stAttribute) => null;
        public string LibraryPath => null;
        public Guid ParentObjectGuid => Guid.Empty;
        public IVariable[] All { get; }
        public int Id => 1;
        public int ParentSignatureId => -1;
        public ISignature[] SubSignatures => new ISignature[0];
        public Guid MessageGuid => ObjectGuid;
        public int Size => All.Sum(v => v.CompiledType.Size(null));
        public int CalleeSize => 0;
        public IVariable[] Outputs => new IVariable[0];
        public IVariable this[string stName] => All.FirstOrDefault(v => v.Name == stName);
        public IVariable[] AllInputs => new IVariable[0];
        public IDataLocation FPDataLocation => null;
    }

    /// <summary>A variable at a direct address ("%IX0.0", "%IB1", "%IW1", ...) of a type of that many bytes.</summary>
    class LocatedVariable : IVariable
    {
        public LocatedVariable(string name, string address, DirectVariableSize size, TypeClass type, int bytes)
        {
            Name = OrgName = name;
            Address = new DirectAddress(address, size);
            CompiledType = new Compiled(type, bytes);
        }

        public string OrgName { get; }
        public bool GetFlag(VarFlag flag) => flag == VarFlag.LOCATED;
        public bool HasFlag(VarFlag flag) => GetFlag(flag);
        public string Name { get; }
        public IType Type => CompiledType;
        public IType OriginalType => CompiledType;
        public string Comment => null;
        public IExpression Initial => null;
        public IDirectVariable Address { get; }
        public bool HasAttribute(string stAttribute) => false;
        public string GetAttributeValue(string stAttribute) => null;
        public ICompiledType CompiledType { get; }
        public IDataLocation DataLocation => null;
        public ISourcePosition SourcePosition { get; } = new NoPosition();

        class DirectAddress : IDirectVariable
        {
            readonly string _text;
            public DirectAddress(string text, DirectVariableSize size) { _text = text; Size = size; }
            public DirectVariableLocation Location => _text[1] == 'I' ? DirectVariableLocation.Input : _text[1] == 'Q' ? DirectVariableLocation.Output : DirectVariableLocation.Memory;
            public DirectVariableSize Size { get; }
            public bool Incomplete => false;
            public int[] Components => _text.Substring(3).Split('.').Select(int.Parse).ToArray();
            public ICompiledType Type => null;
            public ILiteralValue Literal(IScope scope) => null;
            public bool IsLiteral => false;
            public IDataLocation DataLocation(IScope scope) => null;
            public ICodeGeneratorAttributes CGAttributes { get; set; }
            public void AcceptVisitor(IExprVisitor visitor) { }
            public ISourcePosition Position => null;
            public override string ToString() => _text;
        }

        class Compiled : ICompiledType
        {
            readonly int _bytes;
            public Compiled(TypeClass type, int bytes) { Class = type; _bytes = bytes; }
            public TypeClass Class { get; }
            public ICompiledType DeRefType => null;
            public ICompiledType BaseType => null;
            public int Size(IScope scope) => _bytes;
            public override string ToString() => Class.ToString();
        }

        class NoPosition : ISourcePosition
        {
            public int ProjectHandle => -1;
            public Guid ObjectGuid => Guid.Empty;
            public long Position => 0;
            public short PositionOffset => 0;
            public long PositionCombination => 0;
            public short Length => 0;
        }
    }
}
