using System;
using System.Linq;
using System.Reflection;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using Xunit;

namespace PELTELOR.ElreVia.SFCObject.Tests
{
    public class SFCObjectTests
    {
        static readonly Assembly Part = typeof(SfcSecondLevelResolution).Assembly;

        static SFCObjectTests()
        {
            ComponentManager.Singleton.CreateSystemInstances(null);
        }

        // The collector of the POU "Main" after a first pass over the chart and one pass for each target step,
        // as the SFC plug-in drives it.
        static object Collect(ISFCSegment chart, params ISFCStep[] targets)
        {
            int nProject = SystemInstances.Engine.Projects.CreateProject(System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid() + ".project"), false).Handle;
            var pou = new PlainObject();
            SystemInstances.ObjectMgr.AddObject(nProject, Guid.Empty, Guid.NewGuid(), pou, "Main");
            object collector = Activator.CreateInstance(Part.GetType("PELTELOR.ElreVia.SFCObject.MetaStepsCollector"), "", pou);
            chart.Accept((ISFCElementVisitor)collector);
            foreach (ISFCStep target in targets)
            {
                collector.GetType().GetProperty("TargetStep", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(collector, target);
                chart.Accept((ISFCElementVisitor)collector);
            }
            return collector;
        }

        static string Call(object collector, string stMethod)
        {
            return (string)collector.GetType().GetMethod(stMethod).Invoke(collector, null);
        }

        [Fact]
        public void MetaSteps_DeclaresEachStepsNeighboursAndGivesThePouItsMetadataType()
        {
            var init = new Step("Init");
            var s2 = new Step("S2");
            object collector = Collect(new Segment(init, new Transition("T1"), s2, new Transition("T2")), init);

            string stDeclarations = Call(collector, "GetDeclarationSnippetExtension");
            string stImplementation = Call(collector, "GetImplementationSnippetExtension");
            var type = (ILanguageModelProvider)collector.GetType().GetProperty("SFCMetaStepsType", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(collector);

            Assert.Contains("\t__S2_PreTransitions : ARRAY[0..1] OF STEPMETADATA_FOR_BASIC_TRANSITION_WITH_DETAILS;", stDeclarations);
            Assert.Contains("\t _MetaSteps : ARRAY[0..1] of STEPMETADATA_FOR_MAIN;", stDeclarations);
            Assert.Contains("\t__Init_FollowerSteps[0].pValue := ADR(S2);", stImplementation);
            Assert.Contains("\t__Init_FollowerTransitions[1].pValue := ADR(_T2);", stImplementation);
            string stModel = type.GetLanguageModel();
            Assert.Contains("name=\"STEPMETADATA_FOR_Main\"", stModel);
            Assert.Contains("FollowerTransitions: POINTER TO ARRAY[0..1] OF STEPMETADATA_FOR_BASIC_TRANSITION_WITH_DETAILS;", stModel);
            Assert.Contains("pValue : POINTER TO BOOL;", stModel);
        }

        [Fact]
        public void MetaSteps_TheArrayOfTheStepsHoldsEveryStep()
        {
            var s2 = new Step("S2");
            object collector = Collect(new Segment(new Step("Init"), new Transition("T1"), s2, new Transition("T2"), new Step("S3"), new Transition("T3")), s2);

            Assert.Contains("\t _MetaSteps : ARRAY[0..2] of STEPMETADATA_FOR_MAIN;", Call(collector, "GetDeclarationSnippetExtension"));
            Assert.Contains("\t _MetaSteps[2].OwnStep := __S3_OwnStep;", Call(collector, "GetImplementationSnippetExtension"));
        }

        [Fact]
        public void MetaSteps_AParallelBranchGivesNoMetadata()
        {
            var init = new Step("Init");
            object collector = Collect(new Segment(init, new Branch(true, new Segment(new Step("A")), new Segment(new Step("B")))), init);

            Assert.Equal(string.Empty, Call(collector, "GetDeclarationSnippetExtension"));
            Assert.Equal(string.Empty, Call(collector, "GetImplementationSnippetExtension"));
        }

        [Fact]
        public void MetaStepsType_CreatedByTheComponentModelBeforeItIsComputed_GivesNoLanguageModel()
        {
            Guid guid = TypeGuidAttribute.FromType(Part.GetType("PELTELOR.ElreVia.SFCObject.MetaStepsType")).Guid;

            Assert.Null(ComponentManager.Singleton.CreateInstance<ILanguageModelProvider>(guid).GetLanguageModel());
        }

        [Fact]
        public void OptionProviders_KeepEditsUntilFlushed()
        {
            Type providerType = Part.GetType("PELTELOR.ElreVia.SFCObject.OptionsFlagsProvider");
            var flags = (FlagsProvider)Activator.CreateInstance(providerType, true);
            bool bWasUsed = flags[0].Use;
            var build = new OptionsBuildOptionsProvider();
            Assert.Equal("4.1.0.0", build.LibVersion);

            flags[0].Use = !bWasUsed;
            build.LibVersion = "4.2.0.0";
            Assert.Equal(bWasUsed, ((FlagsProvider)Activator.CreateInstance(providerType, true))[0].Use);
            Assert.Equal("4.1.0.0", new OptionsBuildOptionsProvider().LibVersion);

            providerType.GetMethod("Flush").Invoke(flags, null);
            build.Flush();
            Assert.Equal(!bWasUsed, ((FlagsProvider)Activator.CreateInstance(providerType, true))[0].Use);
            Assert.Equal("4.2.0.0", new OptionsBuildOptionsProvider().LibVersion);
            build.LibVersion = "4.1.0.0";
            build.Flush();
        }

        [Fact]
        public void SecondLevelResolution_ResolvesTheSfcPlaceholdersOnly()
        {
            var resolvers = ComponentManager.Singleton.PlugInCache.GetTypes(typeof(ISecondLevelPlaceholderResolution).FullName)
                .Select(guid => ComponentManager.Singleton.CreateInstance<ISecondLevelPlaceholderResolution2>(guid)).ToArray();
            string stNamespace, stInfo;

            Assert.Equal("IecSfc, 4.1.0.0 (System)", resolvers.Single().ResolvePlaceholder(null, Guid.Empty, "IecSfc", null, out stNamespace, out stInfo));
            Assert.Equal("IecSfc", stNamespace);
            Assert.Null(resolvers.Single().ResolvePlaceholder(null, Guid.Empty, "Standard", null, out stNamespace));
        }
    }
}
