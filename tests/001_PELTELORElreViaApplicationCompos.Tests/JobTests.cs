using System;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.ComposerEngine;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.STObject;
using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.VarDeclObject;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;
using Xunit;

namespace PELTELOR.ElreVia.ApplicationComposerAlarmGenerator.Tests
{
    /// <summary>One test per job of 001: the composer's generation run (the host's) calls the alarm generator as the program does.</summary>
    public class JobTests
    {
        internal const string TANK_FB = "FUNCTION_BLOCK FB_Tank\nVAR_INPUT\n\trLevel : REAL;\n\txAck : BOOL;\nEND_VAR\n";

        internal const string TANK = @"MODULE Tank IMPLEMENTED_BY FB_Tank
SEC std.Toplevel
END_SEC
SEC alg.Alarm
    SEC SetAlarm : HighLevel
        Class := Warning;
        Message := TankTexts.HighLevel;
        SEC UpperLimit
            Expression := 'rLevel';
            IncludeBorder := TRUE;
            UpperExpression := '90';
        END_SEC
    END_SEC
END_SEC
";

        /// <summary>The project of a tank: its function block, module, text list, alarm class template and an instance Tank1 in App.</summary>
        internal static Guid Tank(Host host, string stModule = TANK)
        {
            Guid app = host.Application();
            host.FunctionBlock(TANK_FB);
            host.Module(stModule);
            host.TextList("TankTexts", "HighLevel", "Level too high");
            host.ClassTemplate("Warning", 5, AcknowledgeMethod.ToInactive);
            host.Toplevel("Tank1", "Tank", app);
            return app;
        }

        [Fact]
        public void Generate_WritesTheAlarmConfiguration_AndItsCode()
        {
            using (var host = new Host())
            {
                Guid app = Tank(host);

                var run = host.Run();
                Assert.True(run.Run(), string.Join("\n", Host.Errors(run)));

                Guid config = host.Children<IAlarmConfigurationObject>(app).Single().MetaObject.ObjectGuid;
                IAlarmClassObject warning = host.Get<IAlarmClassObject>(host.Child(config, "Warning"));
                Assert.IsNotType<AlarmClassTemplateObject>(warning);
                Assert.Equal(5, warning.Priority);
                // the class calls the generated notifier
                ICallNotifiable call = (ICallNotifiable)warning.NotificationActions.Single().Executable;
                Assert.Equal("AC_Alarming_Globals.g_AlarmNotifier", call.FunctionblockInstance);

                IAlarmGroupObject group = host.Get<IAlarmGroupObject>(host.Child(config, "AC_AlarmGroup"));
                IAlarm alarm = group.Alarms.Single();
                Assert.Equal("0", alarm.ID);
                Assert.Same(warning, alarm.GetAlarmClass(host.Project));
                var upper = (IUpperLimitObservation)alarm.ObservationType;
                Assert.Equal("Tank1.rLevel", upper.Expression);
                Assert.Equal("90", upper.ExpressionToCompare);
                Assert.Equal(Operator.GreaterEqual, upper.Comparison);
                ITextListRow text = Enumerable.Range(0, group.TextList.Count).Select(group.TextList.GetTextListRowAt).Single(r => r.ID == "0");
                Assert.Equal("Level too high", text.Default);

                // the code: the module calls of the alarms and their initialization through the alarm extender (index 0)
                Guid folder = host.Child(app, "AC_Alarming");
                string stGlobals = ((ITextVarDeclObject)host.Get<IGVLObject>(host.Child(folder, "AC_Alarming_Globals")).Interface).TextDocument.Text;
                Assert.Contains("g_AlarmingModuleCalls : ARRAY [0..0] OF AC_Alarming.ModuleCall;", stGlobals);
                IPOUObject init = host.Get<IPOUObject>(host.Child(folder, "AC_AlarmingInit"));
                string stInit = ((ISTImplementationObject)init.Implementation).TextDocument.Text;
                Assert.Contains("g_AlarmingModuleCalls[0].inst := Tank1;", stInit);
                Assert.Contains("__QUERYINTERFACE(AC_Environment.exts[0], alarmExtender);", stInit);
            }
        }

        [Fact]
        public void Generate_PrefixesEachVariableOfTheCondition_Once()
        {
            using (var host = new Host())
            {
                Guid app = host.Application();
                host.FunctionBlock(TANK_FB.Replace("\txAck : BOOL;", "\txAck : BOOL;\n\trLevelMax : REAL;"));
                host.Module(TANK.Replace("Expression := 'rLevel';", "Expression := 'rLevel / rLevelMax';"));
                host.TextList("TankTexts", "HighLevel", "Level too high");
                host.ClassTemplate("Warning", 5, AcknowledgeMethod.ToInactive);
                host.Toplevel("Tank1", "Tank", app);

                var run = host.Run();
                Assert.True(run.Run(), string.Join("\n", Host.Errors(run)));

                Guid config = host.Children<IAlarmConfigurationObject>(app).Single().MetaObject.ObjectGuid;
                IAlarm alarm = host.Get<IAlarmGroupObject>(host.Child(config, "AC_AlarmGroup")).Alarms.Single();
                Assert.Equal("(Tank1.rLevel / Tank1.rLevelMax)", ((IUpperLimitObservation)alarm.ObservationType).Expression);
            }
        }

        [Fact]
        public void PrepareCondition_ChecksTheExpressionOfAnExpressionStatement()
        {
            using (new Host())
            {
                IExpression expr = EH.ParseExpression("1 + 2");
                var preparer = new AlarmExpressionPreparer(0, null, null, expr.ToString());
                new PELTELOR.ElreVia.StandIn.ExpressionStatement(expr).AcceptVisitor(preparer);
                Assert.True(preparer.IsPreparationOK, preparer.ErrorText);
                Assert.Equal(expr.ToString(), preparer.PreparedExpression);
            }
        }

        [Fact]
        public void Generate_WithoutTheAlarmingLibrary_Fails()
        {
            using (var host = new Host())
            {
                Guid app = Tank(host);
                LibMan libMan = host.Children<LibMan>(Guid.Empty).Single();
                libMan.Remove(libMan.GetAllLibraries().Single(l => l.Name.StartsWith("AC_Alarming")));

                var run = host.Run();
                Assert.False(run.Run());
                Assert.Contains("Please add the library AC_Alarming to the project.", Host.Errors(run));
                Assert.Empty(host.Children<IAlarmConfigurationObject>(app));
            }
        }

        [Fact]
        public void Generate_EmbedsAnAlarmTable_IntoTheInstancesPageVisualization()
        {
            using (var host = new Host())
            {
                Guid app = Tank(host, TANK.Replace("END_SEC\nSEC alg.Alarm", @"END_SEC
SEC std.Visu
    PageVisus := [TankPage];
END_SEC
SEC alg.Alarm
    SEC EmbeddedAlarmVisu
        Placeholder := AlarmPlace;
        VisuTemplate := AlarmTemplate;
        AcknowledgeVar := xAck;
        PriorityRange := [2..10];
    END_SEC"));
                host.Visualization("TankPage", "", "AlarmPlace");
                host.Visualization("AlarmTemplate", "VAR_IN_OUT\n\tbAckSel : BOOL;\nEND_VAR\n", "Placeholder_AlarmTable");

                var run = host.Run();
                Assert.True(run.Run(), string.Join("\n", Host.Errors(run)));

                // the visu generator asks the extender (found by the program by its type guid) what to embed
                var extender = (IVisuGeneratorExtender3)ComponentManager.Singleton.CreateInstance(new Guid("{DB7F746A-6A76-47D9-BB3B-772919B46799}"));
                var tank1 = (IModuleInstance)host.Children<IModuleInstanceObject>(Guid.Empty).Single();
                ITargetEmbeddedVisuInfo embedded = extender.GetEmbeddedVisus(app, tank1).Single();
                Assert.Equal("AlarmPlace", embedded.Placeholder);
                var info = (IAdditionalEmbeddedVisuInfo2)embedded.EmbeddedVisuInfo;
                Assert.Equal("AlarmVisu_Tank1", info.VisuName);
                Assert.Equal("Tank1.xAck", info.FrameVariables["bAckSel"]);

                // the copy of the template: its placeholder replaced by the alarm table of the instance's settings
                IVisualObject visu = host.Get<IVisualObject>(host.Child(host.Child(app, "AC_Alarming"), "AlarmVisu_Tank1"));
                var table = (IVisualElem15)visu.VisualElemList.Single();
                Assert.Equal("VisuFbElemAlarmTable", table.TypeName);
                Assert.Equal("bAckSel", table.GetVisualElemMember("m_AcknowledgementConfiguration.pAcknowledgeSelectedVariable", false, null).Value);
                Assert.Equal(2, table.GetVisualElemMember("AlarmConfiguration.PriorityFrom", false, null).Value);
                Assert.Equal(10, table.GetVisualElemMember("AlarmConfiguration.PriorityTo", false, null).Value);
            }
        }

        [Fact]
        public void SettingsHash_SeesATabNameChangeAboveTheLowByte()
        {
            // two of a thousand names share the low byte of their string hash
            string[] names = Enumerable.Range(0, 1000).Select(i => "Alarms" + i)
                .GroupBy(n => AlarmGeneratorSettings.GetStringHashCode(n) & 0xFF).First(g => g.Count() > 1).ToArray();
            IGeneratorFactory factory = new GeneratorFactory();
            var first = (AlarmGeneratorSettings)factory.CreateDefaultSettings();
            var second = (AlarmGeneratorSettings)factory.CreateDefaultSettings();
            first.ToplevelTabName = names[0];
            second.ToplevelTabName = names[1];
            Assert.NotEqual(first.GetGeneratorSettingsHashCode(), second.GetGeneratorSettingsHashCode());
        }

        [Fact]
        public void SettingsEditor_EditsACopyOfTheSettings()
        {
            using (var host = new Host())
            {
                host.Application();
                // the composer's generator configuration gets the editor from the generator factory of the extension it loaded
                IGeneratorFactory factory = ComposerExtensions.GeneratorFactories.Single(f => f.Guid == GeneratorFactory.ALG_GEN_GUID);
                var settings = (AlarmGeneratorSettings)factory.CreateDefaultSettings();
                IGeneratorSettingsEditor editor = factory.CreateSettingsEditor();
                bool? bValid = null;
                editor.OnValidityChanged += (s, e) => bValid = e.Value;
                editor.Initialize(settings);
                Assert.True(bValid);

                Control control = editor.Control;
                ((CheckBox)control.Controls.Find("m_cbCreatePageVisu", true).Single()).Checked = false;
                ((CheckBox)control.Controls.Find("m_cbCreateSortedModuleAlarms", true).Single()).Checked = true;
                ((TextBox)control.Controls.Find("m_tbToplevelTabName", true).Single()).Text = "Alarms";

                var saved = (AlarmGeneratorSettings)editor.Save();
                Assert.False(saved.CreatePageVisu);
                Assert.True(saved.CreateSortedModuleAlarms);
                Assert.Equal("Alarms", saved.ToplevelTabName);
                Assert.Null(saved.AlarmStorageTempPath);
                Assert.True(settings.CreatePageVisu);
                Assert.NotEqual(settings.GetGeneratorSettingsHashCode(), saved.GetGeneratorSettingsHashCode());
            }
        }

        [Fact]
        public void Cleanup_RemovesTheGeneratedCode()
        {
            using (var host = new Host())
            {
                Guid app = Tank(host);
                var run = host.Run();
                Assert.True(run.Run(), string.Join("\n", Host.Errors(run)));
                Assert.NotEqual(Guid.Empty, host.Child(app, "AC_Alarming"));

                run.Clean();

                Assert.Equal(Guid.Empty, host.Child(app, "AC_Alarming"));
                // the alarm configuration stays (its group is filled anew by the next run)
                Assert.Single(host.Children<IAlarmConfigurationObject>(app));
            }
        }
    }
}
