using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;

namespace PelreLin.FenlaRex.HarmonyExtension.Tests
{
    using PELTELOR.ElreVia.RecipeManObject;

    /// <summary>An online recipe variable whose expression is a reference to INT.</summary>
    class ReferenceRecipeVariable : IRecipeOnlineVariable, IOnlineVarRef, IExpression, ICompiledType
    {
        public IOnlineVarRef OnlineVarRef => this;
        public IExpression Expression => this;
        public ICompiledType Type => this;
        public TypeClass Class => TypeClass.V_INVALID;
        public ICompiledType BaseType => new IntType();
        public ICompiledType DeRefType => BaseType;

        public VarRefState State => default(VarRefState);
        public object Value => (short)7;
        public event OnlineVarRefEventHandler Changed { add { } remove { } }
        public void SuspendMonitoring() { }
        public void ResumeMonitoring() { }
        public void Release() { }
        public bool Forced => false;
        public System.DateTime Timestamp => System.DateTime.MinValue;
        public byte[] RawValue => null;
        public object PreparedValue { get; set; }
        public ILiteralValue Literal(IScope scope) => null;
        public bool IsLiteral => false;
        public IDataLocation DataLocation(IScope scope) => null;
        public ICodeGeneratorAttributes CGAttributes { get; set; }
        public void AcceptVisitor(IExprVisitor visitor) { }
        public ISourcePosition Position => null;
        public int Size(IScope scope) => throw new NotSupportedException();

        class IntType : ICompiledType
        {
            public TypeClass Class => TypeClass.INT;
            public ICompiledType DeRefType => this;
            public ICompiledType BaseType => this;
            public int Size(IScope scope) => 2;
        }
    }
}
