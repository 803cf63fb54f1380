using System;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LanguageModelUtilities;
using Xunit;

namespace PELTELOR.ElreVia.VarDeclObject.Tests
{
    public class VarDeclRefactoringSupportTests
    {
        // A function block of the project: its declaration is embedded in it and is its Interface.
        public class FunctionBlock : IObject
        {
            public IMetaObject MetaObject { get; set; }
            public VarDeclObject Interface { get; } = new VarDeclObject();
            public object[] EmbeddedObjects { get { return new object[] { Interface }; } }
        }

        [Fact]
        public void CrossReferences_FindTheVariableNamedInThePinOrderAttributeOfADeclaration()
        {
            ComponentManager.Singleton.CreateSystemInstances(null);
            IProject project = SystemInstances.Engine.Projects.CreateProject("pins.project", true);
            var fb = new FunctionBlock();
            fb.Interface.TextDocument.Insert(0, "{attribute 'pin_presentation_order_inputs' := 'xExecute, *'}\nFUNCTION_BLOCK FB_Move\nVAR_INPUT\n\txExecute : BOOL;\nEND_VAR");
            Guid guidFb = ComponentManager.Singleton.GetSystemInstance<IObjectManager>().AddObject(project.Handle, Guid.Empty, Guid.Empty, fb, "FB_Move");
            var languageModel = (StandIn.LanguageModelManager)ComponentManager.Singleton.GetSystemInstance<ILanguageModelManager>();
            languageModel.SetSignature(guidFb, new Signature("FB_Move", "pin_presentation_order_inputs", "xExecute, *", "xExecute"));
            var provider = ComponentManager.Singleton.CreateInstance(new Guid("{7AD8E823-8117-429A-BE22-FF7BACD4757B}")) as IAdditionalCrossReferenceProvider;

            ICrossReferenceNode node = provider.GetAdditionalCrossReferences("XEXECUTE", guidFb, CrossRefSearchType.Call, CrossRefOccurence.AlsoUsed, CrossReferenceMatchType.ExactMatch).Single();

            Assert.Equal(fb.Interface.TextDocument.GetLineId(0), node.Position);
            Assert.Equal(fb.Interface.TextDocument.GetLineText(0).IndexOf("xExecute"), node.PositionOffset);
            Assert.Equal(8, node.Length);
            Assert.Equal(AccessFlag.CicEvOtIp, node.AccessInfo.Access);
        }
    }
}
