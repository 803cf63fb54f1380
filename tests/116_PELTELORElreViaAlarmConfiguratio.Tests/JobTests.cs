using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Textlist;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.TextList;
using Xunit;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Tests
{
    /// <summary>One test per job of 116, each through the part's classes as the program creates them.</summary>
    public class JobTests
    {
        [Fact]
        public void AlarmClassEditor_ThePriorityEditedInTheView_ChangesTheClass_AndIsUndone()
        {
            Host.Start();
            int nProject = Host.CreateProject();
            var alarmClass = new AlarmClassObject { Priority = 1 };
            Guid classGuid = Host.Add(nProject, alarmClass, "Warning");
            var factory = (IEditorViewFactory)ComponentManager.Singleton.CreateInstance(Host.ALARMCLASS_VIEWFACTORY);
            Assert.True(factory.AcceptsObjectType(typeof(AlarmClassObject), null));
            Assert.False(factory.AcceptsObjectType(typeof(AlarmClassTemplateObject), null));

            Control view = Host.Open(Host.ALARMCLASS_VIEWFACTORY, nProject, classGuid);
            NumericUpDown priority = Host.Find<NumericUpDown>(view, "_nudPriority");
            Assert.Equal(1, priority.Value);
            priority.Value = 5;

            Assert.Equal(5, alarmClass.Priority);
            Host.UndoManager(nProject).Undo();
            Assert.Equal(1, alarmClass.Priority);
            Assert.Equal(1, priority.Value);
        }

        [Fact]
        public void AddObject_AlarmClassBelowAnAlarmConfiguration_OpensInTheAlarmClassEditor()
        {
            IFrame frame = Host.Start();
            int nProject = Host.CreateProject();
            Guid configGuid = Host.Add(nProject, new AlarmConfigurationObject(), "Alarm Configuration");
            IObjectFactory factory = Host.ObjectMgr.ObjectFactoryManager.Factories.Single(f => f.ObjectType == typeof(AlarmClassObject));

            Guid classGuid = Host.ObjectMgr.AddObject(nProject, configGuid, Guid.NewGuid(), factory.Create(), factory.ObjectBaseName, -1);
            factory.ObjectCreated(nProject, classGuid);
            var stub = Host.ObjectMgr.GetMetaObjectStub(nProject, classGuid);
            Guid viewFactory = frame.ViewFactoryManager.GetDefaultEditorViewFactory(stub.ObjectType, stub.EmbeddedObjectTypes);

            Assert.Equal(configGuid, stub.ParentObjectGuid);
            Assert.Equal(Host.ALARMCLASS_VIEWFACTORY, viewFactory);
            Assert.Equal(0, Host.Find<NumericUpDown>(Host.Open(viewFactory, nProject, classGuid), "_nudPriority").Value);
        }

        [Fact]
        public void AlarmGroupEditor_AnIdEditedInTheTable_RenamesTheAlarmAndItsText_AndIsUndone()
        {
            Host.Start();
            int nProject = Host.CreateProject();
            TextListObject texts = Host.TextList(nProject, "AlarmTexts", "1", "Too hot");
            var alarmClass = new AlarmClassObject();
            Host.Add(nProject, alarmClass, "Warning");
            var group = new AlarmGroupObject();
            group.SetTextList(texts);
            group.AddAlarm(Host.DigitalAlarm("1", "bHot", alarmClass));
            Guid groupGuid = Host.Add(nProject, group, "Group");

            Control view = Host.Open(Host.ALARMGROUP_VIEWFACTORY, nProject, groupGuid);
            ITreeTableNode row = Host.Find<ColumnWidthPreservingTreeTable>(view, "_tblAlarms").Model.Sentinel.GetChild(0);
            Assert.Equal("Too hot", ((ITextListRowAdapter)row.GetValue(5)).Default);
            row.SetValue(0, "10");

            Assert.NotNull(group.GetAlarm("10"));
            Assert.Equal("10", texts.GetTextListRowAt(0).ID);
            Host.UndoManager(nProject).Undo();
            Assert.NotNull(group.GetAlarm("1"));
            Assert.Equal("1", texts.GetTextListRowAt(0).ID);
        }

        /// <summary>The editor's check adds its message (which 181's message indicators of the window's navigators key by the category's type guid).</summary>
        [Fact]
        public void AlarmGroupEditor_InAProjectWithoutAlarmClasses_OpensAndListsTheChecksMessage()
        {
            Host.Start();
            int nProject = Host.CreateProject();
            Guid groupGuid = Host.Add(nProject, new AlarmGroupObject(), "Group");

            Assert.NotNull(Host.Find<ColumnWidthPreservingTreeTable>(Host.Open(Host.ALARMGROUP_VIEWFACTORY, nProject, groupGuid), "_tblAlarms"));
            Assert.Contains("Error: There are no alarm classes", Host.MessagesOf("Alarm configuration"));
        }

        [Fact]
        public void ColumnCommands_AddAndRemoveMessageAndLatchVariableColumns_OfTheAlarmGroupEditorInFront()
        {
            Host.Start();
            int nProject = Host.CreateProject();
            TextListObject texts = Host.TextList(nProject, "AlarmTexts", "1", "Too hot");
            var group = new AlarmGroupObject();
            group.SetTextList(texts);
            Alarm alarm = Host.DigitalAlarm("1", "bHot", null);
            group.AddAlarm(alarm);
            Guid groupGuid = Host.Add(nProject, group, "Group");
            Control view = Host.Open(Host.ALARMGROUP_VIEWFACTORY, nProject, groupGuid);
            ICommandManager commands = Host.Engine.CommandManager;

            ICommand addMessage = commands.GetBatchCommand(new[] { "AlarmConfig", "AddMessageColumn" });
            Assert.True(addMessage.IsVisible(true));
            addMessage.ExecuteBatch(new string[0]);
            Assert.Equal(2, alarm.CountMessages);
            Assert.Equal(new[] { "1", "1_2" }, Enumerable.Range(0, texts.Count).Select(i => texts.GetTextListRowAt(i).ID));

            Host.Messages.PromptAnswer = PromptResult.Yes;
            commands.GetBatchCommand(new[] { "AlarmConfig", "AddLatchVarColumn" }).ExecuteBatch(new string[0]);
            Assert.Equal(3, alarm.CountLatchVariables);

            // the focus in the column of message 2 (ID, type, details, deactivation, class, message 1, message 2)
            var table = Host.Find<ColumnWidthPreservingTreeTable>(view, "_tblAlarms");
            table.Nodes[0].Focus(6);
            ICommand removeMessage = commands.GetBatchCommand(new[] { "AlarmConfig", "RemoveMessageColumn" });
            Assert.True(removeMessage.Enabled);
            removeMessage.ExecuteBatch(new string[0]);
            Assert.Equal(1, alarm.CountMessages);
            Assert.Equal(new[] { "1" }, Enumerable.Range(0, texts.Count).Select(i => texts.GetTextListRowAt(i).ID));

            // the latch variable 3 after message 1 and the minimum pending time
            table.Nodes[0].Focus(9);
            commands.GetBatchCommand(new[] { "AlarmConfig", "RemoveLatchVarColumn" }).ExecuteBatch(new string[0]);
            Assert.Equal(2, alarm.CountLatchVariables);
        }

        [Fact]
        public void ImportAlarmsCommand_ReadsTheAlarmsAndTextsOfACsvFile_IntoTheGroup()
        {
            Host.Start();
            int nProject = Host.CreateProject();
            TextListObject texts = Host.TextList(nProject, "AlarmTexts", "1", "Old text");
            var warning = new AlarmClassObject();
            Host.Add(nProject, warning, "Warning");
            var group = new AlarmGroupObject();
            group.SetTextList(texts);
            group.AddAlarm(Host.DigitalAlarm("1", "bHot", warning));
            Guid groupGuid = Host.Add(nProject, group, "Group");
            Host.Open(Host.ALARMGROUP_VIEWFACTORY, nProject, groupGuid);
            string stFile = Path.Combine(Path.GetTempPath(), "116import_" + Guid.NewGuid().ToString("N") + ".csv");
            File.WriteAllLines(stFile, new[]
            {
                "# alarms of the boiler",
                "ID;Class;Message;Message_de;ObservationType;Details",
                "7;Warning;Too hot;Zu heiss;UpperLimit;rTemp;>=;80;2",
                "8;Warning;Door open;Tuer offen;Digital;bDoor;=;TRUE",
            });
            try
            {
                Host.Engine.CommandManager.GetBatchCommand(new[] { "AlarmConfig", "importAlarms" }).ExecuteBatch(new[] { stFile });
            }
            finally
            {
                File.Delete(stFile);
            }

            Assert.Equal(new[] { "7", "8" }, group.Alarms.Select(a => a.ID));
            var limit = (IUpperLimitObservation)group.GetAlarm("7").ObservationType;
            Assert.Equal(new object[] { "rTemp", Operator.GreaterEqual, "80", "2" }, new object[] { limit.Expression, limit.Comparison, limit.ExpressionToCompare, limit.Hysteresis });
            Assert.Same(warning, group.GetAlarm("8").GetAlarmClass(nProject));
            ITextListRow row7 = Enumerable.Range(0, texts.Count).Select(i => texts.GetTextListRowAt(i)).Single(r => r.ID == "7");
            Assert.Equal("Too hot", row7.Default);
            Assert.Equal("Zu heiss", row7.LanguageTexts[Array.IndexOf(texts.Languages, "de")]);
            Assert.DoesNotContain(Host.Messages.All, m => m.StartsWith("Prompt"));
        }

        [Fact]
        public void NewProject_ClosesTheEditorsOfTheProjectItTakesThePlaceOf()
        {
            IFrame frame = Host.Start();
            int nOld = Host.Engine.Projects.CreateProject("116old_" + Guid.NewGuid().ToString("N") + ".project", true).Handle;
            Control view = Host.Open(Host.ALARMCLASS_VIEWFACTORY, nOld, Host.Add(nOld, new AlarmClassObject(), "Warning"));
            string folder = Path.Combine(Path.GetTempPath(), "116new_" + Guid.NewGuid().ToString("N"));
            try
            {
                Host.Engine.CommandManager.GetBatchCommand("file", "new").ExecuteBatch(Path.Combine(folder, "New.project"));

                Assert.Null(Host.Engine.Projects.GetProjectByHandle(nOld));
                Assert.DoesNotContain((IView)view, frame.GetViews());
                Assert.True(view.IsDisposed);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void AlarmClassDiffViewer_TakesTheOtherClassesValuesOver_IntoTheLeftClass()
        {
            Host.Start();
            int nLeft = Host.CreateProject(), nRight = Host.CreateProject();
            var left = new AlarmClassObject { Priority = 1, Archiving = false };
            var right = new AlarmClassObject { Priority = 7, Archiving = true };
            Guid leftGuid = Host.Add(nLeft, left, "Warning");
            Guid rightGuid = Host.Add(nRight, right, "Warning");
            var factory = (IEmbeddedDiffViewerFactory)ComponentManager.Singleton.CreateInstance(new Guid("{B1A8A09D-5E41-45D6-9600-A15F2EF76963}"));
            Assert.True(factory.AcceptsObjectType(typeof(AlarmClassObject), null));
            Assert.False(factory.AcceptsObjectType(typeof(AlarmGroupObject), null));

            IEmbeddedDiffViewer viewer = factory.Create(nLeft, leftGuid, nRight, rightGuid, false, false, false, "left", "right");
            viewer.UpdateContents(false);
            Assert.Equal(2, viewer.ChangesCount);
            ((PELTELOR.ElreVia.ProjectCompare.GenericDiffView)viewer).SetAllAcceptStates(AcceptState.Yes);
            viewer.Finish(true);

            Assert.Equal(new object[] { (byte)7, true }, new object[] { left.Priority, left.Archiving });
        }
    }
}
