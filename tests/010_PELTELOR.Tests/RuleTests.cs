using System;
using System.Linq;
using PELTELOR.ElreVia.CloneDetection;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.TextDocument;
using Xunit;

namespace CloneDetection.Tests
{
    /// <summary>Rules of the clone detection: what counts as a clone, where it is, and what is left out.</summary>
    public class RuleTests
    {
        static CloneScanResult Scan()
        {
            IProgressCallback progress = SystemInstances.Engine.StartLengthyOperation();
            try
            {
                var lmm = (ILanguageModelManager24)PELTELOR.ElreVia.Core.Components.ComponentManager.Singleton.GetSystemInstance<ILanguageModelManager>();
                Assert.True(lmm.PrecompileInformationUpToDate);
                return CloneDetector.ScanForClones(20, progress);
            }
            finally
            {
                progress.Finish();
            }
        }

        [Fact]
        public void Clone_IsTheSharedStatements_AtTheirPlaceInEachProgram()
        {
            using (var host = new Host())
            {
                host.Program("PLC_A", JobTests.VARIABLES, JobTests.Code("nA := 1;"));
                host.Program("PLC_B", JobTests.VARIABLES, "// the same block, after a line more\nnB := 2;\n" + JobTests.Code("nA := nB;"));
                CloneScanResult result = Scan();
                Assert.Equal(2, result.NumOfScannedPOUs);
                Clonelist list = result.CloneLists.Single();
                Assert.Equal(2, list.ClonedCodeSequences.Count);
                foreach (Clone clone in list.ClonedCodeSequences)
                {
                    Assert.Equal(2, clone.StatementList.Count);
                    ITextDocument document;
                    ISourcePosition position;
                    int nLength;
                    Assert.True(clone.GetClonedText(out document, out position, out nLength));
                    string stCloned = document.Text.Substring(clone.GetOffsetWithintTextDocument(position), nLength);
                    Assert.StartsWith("nSum := 0;", stCloned);
                    Assert.EndsWith("END_FOR", stCloned);
                }
            }
        }

        [Fact]
        public void Clones_ThatDifferInVariableNamesOnly_AreFound_AndToldApart()
        {
            using (var host = new Host())
            {
                host.Program("PLC_A", JobTests.VARIABLES, JobTests.Code("nA := 1;"));
                host.Program("PLC_B", JobTests.VARIABLES.Replace("nSum", "nTotal"), JobTests.Code("nA := 1;").Replace("nSum", "nTotal"));
                Clone[] clones = Scan().CloneLists.Single().ClonedCodeSequences.ToArray();
                Assert.Equal(clones[0].EqualityHash, clones[1].EqualityHash);
                Assert.NotEqual(clones[0].HashIncludingVariableNames, clones[1].HashIncludingVariableNames);
                Assert.Equal(clones[0].HashIncludingLiteralValues, clones[1].HashIncludingLiteralValues);
            }
        }

        [Fact]
        public void Code_OnVariablesOfOtherTypes_IsNoClone()
        {
            using (var host = new Host())
            {
                host.Program("PLC_A", JobTests.VARIABLES, JobTests.Code("nA := 1;"));
                host.Program("PLC_B", JobTests.VARIABLES.Replace("nSum : INT", "nSum : REAL"), JobTests.Code("nA := 1;"));
                Assert.Empty(Scan().CloneLists);
            }
        }

        [Fact]
        public void SmallDuplicates_AndGeneratedPOUs_AreLeftOut()
        {
            using (var host = new Host())
            {
                host.Program("PLC_A", JobTests.VARIABLES, "nA := nB + 1;\nnSum := nA;\n");
                host.Program("PLC_B", JobTests.VARIABLES, "nA := nB + 1;\nnSum := nA;\n");
                host.Program("__PLC_C", JobTests.VARIABLES, JobTests.Code("nA := 1;"));
                host.Program("PLC_D", JobTests.VARIABLES, JobTests.Code("nA := 2;"));
                CloneScanResult result = Scan();
                Assert.Equal(3, result.NumOfScannedPOUs);
                Assert.Empty(result.CloneLists);
            }
        }
    }
}
