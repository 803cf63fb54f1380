using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;

// Doubles of the host's internal recipe classes that 217 patches by name (not the host's code).
namespace PELTELOR.ElreVia.RecipeManObject
{
    public class RecipeVariableList
    {
        object _parentObject = null;

        public object ParentObject => _parentObject;

        public void AddRecipeVariableToCache(IRecipeVariable variable, int index, bool bFlag) { }

        public void InvalidateCaches(bool bAll) { }

        public void CreateCache() { }
    }

    public class VarPersistentValueStorage
    {
        public void SaveActualValues(int nProjectHandle, Guid objectGuid, ISignature2 signature) { }
    }

    public class RecipeDefinitionOnlineAccess
    {
        static object RecipeUtilities => new object();

        /// <summary>Reads the value unless the expression's type class is invalid.</summary>
        public string RetrieveSingleOnlineValue(object recipe, IRecipeOnlineVariable recipeOnline)
        {
            var utilities = RecipeUtilities;
            if (recipeOnline.OnlineVarRef.Expression.Type.Class == TypeClass.V_INVALID)
                return null;
            return "read";
        }
    }
}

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
        public object Value => null;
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

        class IntType : ICompiledType
        {
            public TypeClass Class => TypeClass.INT;
            public ICompiledType DeRefType => this;
            public ICompiledType BaseType => this;
        }
    }
}
