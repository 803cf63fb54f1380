using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Trace;
using PELTELOR.ElreVia.TraceObject;
using PELTELOR.ElreVia.TraceObject.Refactoring;
using PelreLin.FenlaRex.HarmonyHub.Itf;
using Xunit;

namespace PelreLin.FenlaRex.HarmonyExtension.TraceRefactorPatch.Tests
{
    public class UiReadyPatcherTests
    {
        class Record : ITraceRecord6
        {
            public int Assured;
            public bool AssureDiagramConfiguration() => ++Assured == 1;
        }

        class Trace : ITraceObject6
        {
            public ITraceRecord6 Record { get; } = new Record();
        }

        class Node : ICrossReferenceNode
        {
            public long Position => 1;
            public short PositionOffset => 0;
            public short Length => 4;
            public IAccessInfo AccessInfo => null;
            public int ProjectHandle => 0;
            public Guid ObjectGuid => Guid.Empty;
            public ISignature Signature => null;
            public IVariable Variable => null;
            public PELTELOR.ElreVia.Core.Objects.IMetaObject MetaObject => null;
            public string NameText => null;
            public string AccessText => null;
            public string TypeText => null;
            public string AddressText => null;
            public string Location => null;
            public string CommentText => null;
            public CrossReferenceMatchType MatchType => CrossReferenceMatchType.Full;
            public CrossReferenceScopeType ScopeType => CrossReferenceScopeType.Document;
        }

        class References : ICrossRefCollection
        {
            readonly ICrossReferenceNode[] _nodes;
            public References(params ICrossReferenceNode[] nodes) => _nodes = nodes;
            public IEnumerator<ICrossReferenceNode> GetEnumerator() => ((IEnumerable<ICrossReferenceNode>)_nodes).GetEnumerator();
            IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
            public PELTELOR.ElreVia.Refactoring.IRefactoringOperation this[ICrossReferenceNode node] => null;
            public PELTELOR.ElreVia.Refactoring.IRefactoringOperation GetOperationFor(ICrossReferenceNode node) => null;
            public ICrossRefCollection GetUnion(ICrossRefCollection other) => new References(_nodes.Concat(other).ToArray());
            public IDictionary<long, ICrossRefCollection> SplitByPositionId() => _nodes.GroupBy(n => n.Position).ToDictionary(g => g.Key, g => (ICrossRefCollection)new References(g.ToArray()));
        }

        static UiReadyPatcherTests()
        {
            PatchHub.Raise(EventId.UIReady);
        }

        [Fact]
        public void FinishingTraceCompareAssuresDiagramConfiguration()
        {
            var trace = new Trace();

            new TraceDiffContentProvider(trace).Finish();

            Assert.Equal(1, ((Record)trace.Record).Assured);
        }

        [Fact]
        public void TraceRefactoringUpdatesARepeatedReferenceOnce()
        {
            var node = new Node();
            var refactoring = new TraceRefactoring();

            refactoring.Perform(null, null, new References(node, node));

            Assert.Equal(1, refactoring.UpdatedReferences);
        }
    }
}
