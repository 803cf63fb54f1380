using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.AlarmConfigurationObjects.RemoteAlarms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.TextList;
using Xunit;

// The tests share the host (its system instances, main window and message service).
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Tests
{
    /// <summary>The rules, refusals and error paths the jobs of 116 rest on.</summary>
    public class RuleTests
    {
        /// <summary>An alarm group with a text list, alarms 1 and 2 of class Warning, opened in the group editor.</summary>
        static (int project, AlarmGroupObject group, TextListObject texts, AlarmClassObject warning, Control view) OpenGroup()
        {
            Host.Start();
            int nProject = Host.CreateProject();
            TextListObject texts = Host.TextList(nProject, "AlarmTexts", "1", "Too hot", "2", "Too cold");
            var warning = new AlarmClassObject();
            Host.Add(nProject, warning, "Warning");
            var group = new AlarmGroupObject();
            group.SetTextList(texts);
            group.AddAlarm(Host.DigitalAlarm("1", "bHot", warning));
            group.AddAlarm(Host.DigitalAlarm("2", "bCold", warning));
            Guid groupGuid = Host.Add(nProject, group, "Group");
            return (nProject, group, texts, warning, Host.Open(Host.ALARMGROUP_VIEWFACTORY, nProject, groupGuid));
        }

        static void Import(params string[] lines)
        {
            string stFile = Path.Combine(Path.GetTempPath(), "116import_" + Guid.NewGuid().ToString("N") + ".csv");
            File.WriteAllLines(stFile, lines);
            try
            {
                Host.Engine.CommandManager.GetBatchCommand(new[] { "AlarmConfig", "importAlarms" }).ExecuteBatch(new[] { stFile });
            }
            finally
            {
                File.Delete(stFile);
            }
        }

        static string TextOf(TextListObject texts, string stID)
        {
            return Enumerable.Range(0, texts.Count).Select(i => texts.GetTextListRowAt(i)).Where(r => r.ID == stID).Select(r => r.Default).SingleOrDefault();
        }

        [Fact]
        public void AlarmGroupEditor_RefusesTheIdOfAnotherAlarm_AndAnIdWithTheCsvDelimiter()
        {
            var g = OpenGroup();
            ITreeTableNode row = Host.Find<ColumnWidthPreservingTreeTable>(g.view, "_tblAlarms").Model.Sentinel.GetChild(0);

            row.SetValue(0, "2");
            row.SetValue(0, "3;4");

            Assert.Equal(new[] { "1", "2" }, g.group.Alarms.Select(a => a.ID).OrderBy(s => s));
            Assert.Equal(new[] { "Too hot", "Too cold" }, new[] { TextOf(g.texts, "1"), TextOf(g.texts, "2") });
            Assert.Equal(2, Host.Messages.All.Count(m => m.StartsWith("Error: ")));
            Assert.False(Host.UndoManager(g.project).CanUndo);
        }

        [Fact]
        public void AlarmGroupEditor_RefusesDetailsThatNoObservationDerives_AndKeepsTheAlarmsObservation()
        {
            var g = OpenGroup();
            ITreeTableNode row = Host.Find<ColumnWidthPreservingTreeTable>(g.view, "_tblAlarms").Model.Sentinel.GetChild(0);

            // an AND without bounds: the area observations take the operator but derive nothing from it
            row.SetValue(2, "bHot AND bCold");

            Assert.Equal("bHot = TRUE", g.group.GetAlarm("1").ObservationType.Details);
            Assert.Contains(Host.Messages.All, m => m.StartsWith("Error: "));
        }

        [Fact]
        public void ColumnCommands_LeaveTheFirstMessageAndTheTwoFixedLatchVariables_AndAskBeforeAddingALatchVariable()
        {
            var g = OpenGroup();
            ICommandManager commands = Host.Engine.CommandManager;
            var table = Host.Find<ColumnWidthPreservingTreeTable>(g.view, "_tblAlarms");
            IAlarm3 alarm = (IAlarm3)g.group.GetAlarm("1");

            // message 1 (column 5) and latch variable 2 (column 8: after message 1 and the minimum pending time)
            table.Nodes[0].Focus(5);
            ICommand removeMessage = commands.GetBatchCommand(new[] { "AlarmConfig", "RemoveMessageColumn" });
            Assert.False(((IStandardCommand)removeMessage).Enabled);
            removeMessage.ExecuteBatch(new string[0]);
            table.Nodes[0].Focus(8);
            ICommand removeLatch = commands.GetBatchCommand(new[] { "AlarmConfig", "RemoveLatchVarColumn" });
            Assert.False(((IStandardCommand)removeLatch).Enabled);
            removeLatch.ExecuteBatch(new string[0]);

            Host.Messages.PromptAnswer = PromptResult.No;
            commands.GetBatchCommand(new[] { "AlarmConfig", "AddLatchVarColumn" }).ExecuteBatch(new string[0]);

            Assert.Equal(new[] { 1, 2 }, new[] { alarm.CountMessages, alarm.CountLatchVariables });
            Assert.Contains(Host.Messages.All, m => m.StartsWith("Prompt: "));
            Assert.False(Host.UndoManager(g.project).CanUndo);
        }

        [Fact]
        public void PasteOfAnAlarmWithMoreMessagesThanTheGroup_IsUndoneAndRedoneAgain()
        {
            var g = OpenGroup();
            TextListObject sourceTexts = Host.TextList(g.project, "SourceTexts", "5", "Door open", "5_2", "Close the door");
            var source = new AlarmGroupObject();
            source.SetTextList(sourceTexts);
            Alarm alarm = Host.DigitalAlarm("5", "bDoor", g.warning);
            alarm.AddMessage();
            alarm.SetMessageID(2, "5_2");
            source.AddAlarm(alarm);
            Control sourceView = Host.Open(Host.ALARMGROUP_VIEWFACTORY, g.project, Host.Add(g.project, source, "Source"));
            Host.Find<ColumnWidthPreservingTreeTable>(sourceView, "_tblAlarms").Nodes[0].Selected = true;
            ((AlarmGroupObjectEditorView)sourceView).ExecuteStandardCommand(EDIT_COPY);

            Host.Find<ColumnWidthPreservingTreeTable>(g.view, "_tblAlarms").Nodes[0].Selected = true;
            ((AlarmGroupObjectEditorView)g.view).ExecuteStandardCommand(EDIT_PASTE);
            IUndoManager undo = Host.UndoManager(g.project);
            undo.Undo();
            undo.Redo();

            // the group's alarms have one message, so the pasted one keeps only its first
            IAlarm3 pasted = (IAlarm3)g.group.Alarms.Single(a => a.ID != "1" && a.ID != "2");
            Assert.Equal(3, g.group.Alarms.Length);
            Assert.Equal(1, pasted.CountMessages);
            Assert.Equal("Door open", TextOf(g.texts, ((IAlarm)pasted).ID));
        }

        [Fact]
        public void AlarmGroupEditor_UndoOfAnIdChangeWhileTheTextListIsLocked_StillRevertsTheReferences_AndSaysSo()
        {
            var g = OpenGroup();
            g.group.GetAlarm("2").HigherPrioAlarm = "1";
            Host.Find<ColumnWidthPreservingTreeTable>(g.view, "_tblAlarms").Model.Sentinel.GetChild(0).SetValue(0, "10");
            Assert.Equal("10", g.group.GetAlarm("2").HigherPrioAlarm);

            var objectMgr = (IObjectManager21)Host.ObjectMgr;
            ObjectCancelEventHandler locked = (sender, e) => { if (e.ObjectGuid == g.texts.MetaObject.ObjectGuid) e.Cancel(null); };
            objectMgr.ObjectModificationRequested += locked;
            try
            {
                Host.UndoManager(g.project).Undo();
            }
            finally
            {
                objectMgr.ObjectModificationRequested -= locked;
            }

            Assert.NotNull(g.group.GetAlarm("1"));
            Assert.Equal("1", g.group.GetAlarm("2").HigherPrioAlarm);
            Assert.Contains(Host.Messages.All, m => m.StartsWith("Error: "));
        }

        static readonly Guid EDIT_COPY = new Guid("{E76B8E0B-9247-41e7-93D5-80FE36AF9449}");
        static readonly Guid EDIT_PASTE = new Guid("{73A7678B-2707-44f6-963B-8A4B3C05A331}");

        [Fact]
        public void ImportAlarms_WithFaultyLines_WritesOnlyWhenTheUserAgrees_AndIsUndoneAsOneStep()
        {
            var g = OpenGroup();
            string[] file =
            {
                "ID;Class;Message;ObservationType;Details",
                "7;Warning;Too hot;Digital;bHot;=;TRUE",
                "7;Warning;Overwritten;Digital;bHot2;=;TRUE",
                "8;Fatal;Door open;Digital;bDoor;=;TRUE",
            };

            Host.Messages.PromptAnswer = PromptResult.No;
            Import(file);
            Assert.Equal(new[] { "1", "2" }, g.group.Alarms.Select(a => a.ID).OrderBy(s => s));
            string[] errors = Host.MessagesOf("Alarm import");
            Assert.Contains(errors, m => m.StartsWith("Error") && m.Contains("'7' stands twice"));
            Assert.Contains(errors, m => m.StartsWith("Error") && m.Contains("Unknown alarm class 'Fatal'"));

            Host.Messages.PromptAnswer = PromptResult.Yes;
            Import(file);
            // the line of the ID that stands twice comes in without an ID, and its text is not taken
            Assert.Equal(new[] { "7", null, "8" }, g.group.Alarms.Select(a => a.ID));
            Assert.Equal("Too hot", TextOf(g.texts, "7"));
            Assert.Null(g.group.Alarms[2].GetAlarmClass(g.project));

            Host.UndoManager(g.project).Undo();
            Assert.Equal(new[] { "1", "2" }, g.group.Alarms.Select(a => a.ID).OrderBy(s => s));
            Assert.Equal(new[] { "Too hot", "Too cold", null }, new[] { TextOf(g.texts, "1"), TextOf(g.texts, "2"), TextOf(g.texts, "7") });
        }

        [Fact]
        public void ImportAlarms_RejectsAHeaderWithDetailsBeforeTheObservationType()
        {
            var g = OpenGroup();

            Import("ID;Details;ObservationType", "7;bHot;=;TRUE;Digital");

            Assert.Equal(new[] { "1", "2" }, g.group.Alarms.Select(a => a.ID).OrderBy(s => s));
            Assert.Contains(Host.MessagesOf("Alarm import"), m => m.StartsWith("Error") && m.Contains("ObservationType") && m.Contains("Details"));
        }

        [Fact]
        public void AlarmClassEditor_AnotherAcknowledgeMethod_KeepsTheNotificationActions_AndIsUndone()
        {
            Host.Start();
            int nProject = Host.CreateProject();
            var alarmClass = new AlarmClassObject { AcknowledgeMethod = AcknowledgeMethod.ACK };
            var action = new AlarmNotificationAction(AcknowledgeMethod.ACK) { Executable = new MessageNotifiable { Message = "boiler" } };
            action.AddRelevantTransition(AlarmStateTransition.Coming);
            alarmClass.AddNotificationAction(action);
            Guid classGuid = Host.Add(nProject, alarmClass, "Warning");
            Control view = Host.Open(Host.ALARMCLASS_VIEWFACTORY, nProject, classGuid);

            Host.Find<ComboBox>(view, "_cmbAcknownledgement").SelectedItem = AcknowledgeMethod.REP;

            Assert.Equal(AcknowledgeMethod.REP, alarmClass.AcknowledgeMethod);
            IAlarmNotificationAction kept = alarmClass.NotificationActions.Single();
            Assert.Equal("boiler", ((IMessageNotifiable)kept.Executable).Message);
            Assert.True(kept.IsRelevantTransition(AlarmStateTransition.Coming));

            Host.UndoManager(nProject).Undo();
            Assert.Equal(AcknowledgeMethod.ACK, alarmClass.AcknowledgeMethod);
            Assert.Equal("boiler", ((IMessageNotifiable)alarmClass.NotificationActions.Single().Executable).Message);
        }

        [Fact]
        public void AlarmGroupDiffViewer_TakesAnAlarmOnlyTheRightGroupHasOver()
        {
            Host.Start();
            int nLeft = Host.CreateProject(), nRight = Host.CreateProject();
            var left = new AlarmGroupObject();
            left.SetTextList(Host.TextList(nLeft, "AlarmTexts"));
            left.AddAlarm(Host.DigitalAlarm("1", "bHot", null));
            var right = new AlarmGroupObject();
            right.SetTextList(Host.TextList(nRight, "AlarmTexts"));
            right.AddAlarm(Host.DigitalAlarm("1", "bHot", null));
            right.AddAlarm(Host.DigitalAlarm("2", "bCold", null));
            Guid leftGuid = Host.Add(nLeft, left, "Group");
            Guid rightGuid = Host.Add(nRight, right, "Group");
            var factory = (IEmbeddedDiffViewerFactory)ComponentManager.Singleton.CreateInstance(new Guid("{7CF6668D-9079-4399-9105-0EAFD20D4886}"));

            IEmbeddedDiffViewer viewer = factory.Create(nLeft, leftGuid, nRight, rightGuid, false, false, false, "left", "right");
            viewer.UpdateContents(false);
            // the alarm the left group lacks (with its values) counts as deleted there; nothing else differs
            Assert.Equal(new[] { 0, 0 }, new[] { viewer.ChangesCount, viewer.AdditionsCount });
            Assert.NotEqual(0, viewer.DeletionsCount);
            ((GenericDiffView)viewer).SetAllAcceptStates(AcceptState.Yes);
            viewer.Finish(true);

            Assert.Equal(new[] { "1", "2" }, left.Alarms.Select(a => a.ID));
            Assert.Equal("bCold", ((IDigitalObservation)left.GetAlarm("2").ObservationType).Expression);
        }

        [Fact]
        public void RemoteAlarmsDiffViewer_TakesADeviceInsertedBeforeAndOneDeletedAfterAKeptOneOver()
        {
            Host.Start();
            int nLeft = Host.CreateProject(), nRight = Host.CreateProject();
            var left = new RemoteAlarmsObject();
            left.InsertRemoteDevice(0, "B", null);
            left.InsertRemoteDevice(1, "A", null);
            var right = new RemoteAlarmsObject();
            right.InsertRemoteDevice(0, "X", null);
            right.InsertRemoteDevice(1, "B", null);
            Guid leftGuid = Host.Add(nLeft, left, "Remote");
            Guid rightGuid = Host.Add(nRight, right, "Remote");
            var factory = (IEmbeddedDiffViewerFactory)ComponentManager.Singleton.CreateInstance(new Guid("{601ED0A6-4494-4633-8800-8A70F47362DE}"));

            IEmbeddedDiffViewer viewer = factory.Create(nLeft, leftGuid, nRight, rightGuid, false, false, false, "left", "right");
            viewer.UpdateContents(false);
            ((GenericDiffView)viewer).SetAllAcceptStates(AcceptState.Yes);
            viewer.Finish(true);

            Assert.Equal(new[] { "X", "B" }, left.RemoteDevices.Select(d => d.Name));
        }
    }
}
