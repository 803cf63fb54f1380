using System;
using System.IO;
using PELTELOR.ElreVia.BuildCommands;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces;
using PELTELOR.ElreVia.LanguageModelManager.Signature;
using PELTELOR.ElreVia.RecipeManObject;
using PelreLin.FenlaRex.HarmonyHub.Itf;
using Xunit;

namespace PelreLin.FenlaRex.HarmonyExtension.LoadProjectPatch.Tests
{
    public class UiReadyPatcherTests
    {
        class Variable : _IVariable
        {
            public bool IsProperty => false;
            public int Id => 0;
            public bool GetFlag(PELTELOR.ElreVia.Core.LanguageModel.VarFlag flag) => false;
            // _IVariable is a variable of the language model (since 219): the rest of IVariable, empty.
            public string OrgName => "v";
            public string Name => "v";
            public bool HasFlag(PELTELOR.ElreVia.Core.LanguageModel.VarFlag flag) => false;
            public IType Type => null;
            public IType OriginalType => null;
            public string Comment => null;
            public IExpression Initial => null;
            public IDirectVariable Address => null;
            public bool HasAttribute(string stAttribute) => false;
            public string GetAttributeValue(string stAttribute) => null;
            public ICompiledType CompiledType => null;
            public IDataLocation DataLocation => null;
            public ISourcePosition SourcePosition => null;
        }

        static UiReadyPatcherTests()
        {
            PatchHub.Raise(EventId.UIReady);
        }

        [Fact]
        public void SecondCodeGenerationDuringOneIsDroppedAndErrorsAreSwallowed()
        {
            var languageModel = ComponentManager.Singleton.GetSystemInstance<ILanguageModelManager>();
            Guid application = Guid.NewGuid();
            int nGenerations = 0;
            CompileEventHandler generating = (sender, e) =>
            {
                nGenerations++;
                BuildCommandHelper.GenerateCode(application);
                throw new InvalidOperationException("code generation failed");
            };
            languageModel.BeforeCompile += generating;
            try
            {
                BuildCommandHelper.GenerateCode(application);
            }
            finally
            {
                languageModel.BeforeCompile -= generating;
            }

            Assert.Equal(1, nGenerations);
        }

        [Fact]
        public void SettingSignatureVariablesClearsThemInOneStep()
        {
            var signature = new Signature();
            signature.AllVariables = new _IVariable[] { new Variable(), new Variable(), new Variable() };
            int nChanges = 0;
            signature.Changed += (sender, e) => nChanges++;
            var variables = new _IVariable[] { new Variable(), new Variable() };

            signature.AllVariables = variables;

            Assert.Equal(variables, signature.AllVariables);
            Assert.Equal(2, nChanges);
        }

        [Fact]
        public void RecipeManagerGivesItsLanguageModelOnlyOnceThePrimaryProjectIsThere()
        {
            var recipeManager = new RecipeManObject();
            string stBeforeProject = recipeManager.GetLanguageModel();
            SystemInstances.Engine.Projects.CreateProject(Path.Combine(Path.GetTempPath(), "Recipes.project"), true);

            Assert.Equal(string.Empty, stBeforeProject);
            Assert.Contains("RecipeMan", recipeManager.GetLanguageModel());
        }
    }
}
