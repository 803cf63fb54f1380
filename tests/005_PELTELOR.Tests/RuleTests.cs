using System;
using System.Linq;
using PELTELOR.ElreVia.ComposerEngine;
using PELTELOR.ElreVia.TrendRecordingObjects;
using Xunit;

namespace PELTELOR.ElreVia.ApplicationComposerTrendGenerator.Tests
{
    /// <summary>The rules the trend generator's jobs rest on: the checks of its declarations, of the recordings' visus, of the
    /// variables' recordings, and variables of sub-modules recorded above.</summary>
    public class RuleTests
    {
        /// <summary>The part's text of the name (its resources).</summary>
        static string R(string stName) => new System.Resources.ResourceManager("PELTELOR.ElreVia.ApplicationComposerTrendGenerator.Properties.Resources", typeof(TrendGenerator).Assembly).GetString(stName);

        [Fact]
        public void Declaration_WithVariablesOfWrongTypes_ALineOutOfRange_OrAWarningNeitherMaxNorMin_IsRefused()
        {
            using (var host = new Host())
            {
                Guid app = host.Application();
                host.Tank(app, Host.TANK
                    .Replace("RecordCondition := xRecord;", "RecordCondition := rLevel;")
                    .Replace("LineWidth := 2;", "LineWidth := 300;")
                    .Replace("SEC Warning : MAX", "SEC Warning : MID")
                    .Replace("  SEC TrendVariable : Lvl", "  SEC TrendVariable : Name\n    Variable := sName;\n    TrendRecording := Level;\n  END_SEC\n  SEC TrendVariable : Lvl"));

                var run = host.Run();
                Assert.False(run.Run());
                string[] errors = Host.Errors(run);
                Assert.Contains(errors, e => e.EndsWith(string.Format(R("Err_InstVarNotOfNeededType_3"), "rLevel", PELTELOR.ElreVia.Core.LanguageModel.TypeClass.BOOL, "RecordCondition")));
                Assert.Contains(errors, e => e.EndsWith(string.Format(R("Err_LineWidthNotInRange"), 300)));
                Assert.Contains(errors, e => e.EndsWith(R("Err_NoValidMinMax")));
                Assert.Contains(errors, e => e.EndsWith(string.Format(R("Err_InstVarWrongType"), "sName", PELTELOR.ElreVia.Core.LanguageModel.TypeClass.STRING)));
                Assert.Equal(Guid.Empty, host.Child(app, "AC_Trend"));
            }
        }

        [Fact]
        public void Declaration_OfAVisuWithAPlaceholderName_OrATemplateWithoutTrendPlaceholder_IsRefused()
        {
            using (var host = new Host())
            {
                Guid app = host.Application();
                host.Tank(app, Host.TANK.Replace("    RecordCondition := xRecord;\n", "    RecordCondition := xRecord;\n" + Host.VISU.Replace("'TrendArea'", "'Placeholder_1'")));
                host.Visualization("TrendTemplate", "Rectangle", "Chart", "Rectangle", "TrendLegend");

                var run = host.Run();
                Assert.False(run.Run());
                string[] errors = Host.Errors(run);
                Assert.Contains(errors, e => e.EndsWith(R("Err_InvalidPlaceholder")));
                Assert.Contains(errors, e => e.EndsWith(string.Format(R("Err_NoValidTrendTemplate"), "TrendTemplate")));
                Assert.Contains(errors, e => e.EndsWith(string.Format(R("Err_WrongTypeVisuElem"), "TrendTemplate", "TrendLegend", R("Legend"), "Rectangle")));
            }
        }

        [Fact]
        public void Check_VariableOfARecordingDeclaredNowhereAbove_FailsTheRun()
        {
            using (var host = new Host())
            {
                Guid app = host.Application();
                host.Tank(app, Host.TANK.Replace("TrendRecording := Level;", "TrendRecording := Pressure;"));

                var run = host.Run();
                Assert.False(run.Run());
                Assert.Contains(string.Format(R("Err_UnableToFindParent"), "Pressure", "Lvl", "Tank1"), Host.Errors(run));
                Assert.Equal(Guid.Empty, host.Child(app, "AC_Trend"));
            }
        }

        [Fact]
        public void VariableOfASubModule_IsRecordedInTheRecordingAbove_WithItsFullPath()
        {
            using (var host = new Host())
            {
                Guid app = host.Application();
                ModuleInstanceObject tank1 = host.Tank(app);
                host.Pou("FUNCTION_BLOCK PumpFB\nVAR_INPUT\n\trSpeed : LREAL;\nEND_VAR\n");
                host.Module("MODULE Pump IMPLEMENTED_BY PumpFB\nSEC tre.Trend\n  SEC TrendVariable : Spd\n    Variable := rSpeed;\n    TrendRecording := Level;\n  END_SEC\nEND_SEC\n");
                Guid slot = host.Add(tank1.InstanceGuid, new ModuleSlotObject(), "Pumps");
                host.Add(slot, new ModuleInstanceObject { ModulePath = "Pump" }, "P1");

                var run = host.Run();
                Assert.True(run.Run(), string.Join("\n", Host.Errors(run)));
                ITraceMgrPacket packet = JobTests.Recording(host, app, "Tank1_Level").Packet;
                Assert.Equal(new[] { "Tank1.rLevel", "Tank1.P1.rSpeed" }, packet.Variables.Select(v => v.VariableName).ToArray());
            }
        }
    }
}
