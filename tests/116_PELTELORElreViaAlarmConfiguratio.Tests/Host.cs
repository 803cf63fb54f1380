using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.TextList;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Tests
{
    /// <summary>The stand-in host as the program starts it (system instances, main window), with projects of alarm objects.</summary>
    internal static class Host
    {
        static readonly Guid FRAME = new Guid("{F9E83065-701C-4cb4-90D4-DDC4C1FB8EB6}");
        internal static readonly Guid ALARMCLASS_VIEWFACTORY = new Guid("{A6E13154-5D75-4260-B649-C6CA0E67203D}");
        internal static readonly Guid ALARMCLASSTEMPLATE_VIEWFACTORY = new Guid("{DF8BA1F9-8D8B-4BCB-B433-8A1BA59728EF}");
        internal static readonly Guid ALARMGROUP_VIEWFACTORY = new Guid("{6F2A9D14-83C5-4E07-B19A-D4E30C75B862}");

        internal static readonly MessageRecorder Messages = new MessageRecorder();

        static IFrame s_frame;

        internal static IObjectManager ObjectMgr => SystemInstances.ObjectMgr;

        internal static IEngine Engine => SystemInstances.Engine;

        /// <summary>Starts the host once (with its main window); closes the views of an earlier test.</summary>
        internal static IFrame Start()
        {
            if (s_frame == null)
            {
                ComponentManager.Singleton.CreateSystemInstances(null);
                s_frame = ComponentManager.Singleton.CreateInstance<IFrame>(FRAME);
                ((IEngine2)Engine).SetMessageService(Messages);
            }
            Engine.Frame = s_frame;
            foreach (IView view in s_frame.GetViews())
                s_frame.CloseView(view);
            Messages.Clear();
            return s_frame;
        }

        internal static int CreateProject()
        {
            return Engine.Projects.CreateProject("116test_" + Guid.NewGuid().ToString("N") + ".project", false).Handle;
        }

        internal static Guid Add(int nProject, IObject obj, string stName)
        {
            return ObjectMgr.AddObject(nProject, Guid.Empty, Guid.NewGuid(), obj, stName, -1);
        }

        /// <summary>A text list with rows of (id, text).</summary>
        internal static TextListObject TextList(int nProject, string stName, params string[] idsAndTexts)
        {
            var textList = new TextListObject();
            for (int i = 0; i + 1 < idsAndTexts.Length; i += 2)
            {
                textList.AddEmptyRow();
                ITextListRow row = textList.GetTextListRowAt(textList.Count - 1);
                row.ID = idsAndTexts[i];
                row.Default = idsAndTexts[i + 1];
            }
            Add(nProject, textList, stName);
            return textList;
        }

        /// <summary>A digital alarm "expression = TRUE" of the class.</summary>
        internal static Alarm DigitalAlarm(string stID, string stExpression, IAlarmClassObject alarmClass)
        {
            var alarm = new Alarm { ID = stID, ObservationType = new DigitalObservation { Expression = stExpression, ExpressionToCompare = "TRUE" } };
            alarm.SetAlarmClass(alarmClass);
            return alarm;
        }

        /// <summary>Opens the object in the view of the factory through the frame (which makes the view the active one).</summary>
        internal static Control Open(Guid viewFactory, int nProject, Guid objectGuid)
        {
            return (Control)s_frame.OpenEditorView(ObjectMgr.GetMetaObjectStub(nProject, objectGuid), viewFactory, null);
        }

        /// <summary>The control of the view with that name.</summary>
        internal static T Find<T>(Control view, string stName) where T : Control
        {
            return (T)view.Controls.Find(stName, true).Single();
        }

        internal static IUndoManager UndoManager(int nProject)
        {
            return ObjectMgr.GetUndoManager(nProject);
        }

        internal static string[] MessagesOf(string stCategory)
        {
            IMessageStorage storage = SystemInstances.MessageStorage;
            IMessageCategory category = storage.Categories.FirstOrDefault(c => c.Text == stCategory);
            return category == null ? new string[0] : storage.GetMessages(category).Select(m => m.Severity + ": " + m.Text).ToArray();
        }
    }

    /// <summary>Records the messages shown; answers prompts as told (else with their default).</summary>
    internal class MessageRecorder : IMessageService3
    {
        readonly List<string> _messages = new List<string>();

        internal PromptResult? PromptAnswer { get; set; }

        internal string[] All => _messages.ToArray();

        internal void Clear()
        {
            _messages.Clear();
            PromptAnswer = null;
        }

        public void Error(string stMessage) => _messages.Add("Error: " + stMessage);
        public void Warning(string stMessage) => _messages.Add("Warning: " + stMessage);
        public void Information(string stMessage) => _messages.Add("Information: " + stMessage);
        public void Error(string stMessage, string stMessageKey, params object[] messageArguments) => Error(stMessage);
        public void Warning(string stMessage, string stMessageKey, params object[] messageArguments) => Warning(stMessage);
        public void Information(string stMessage, string stMessageKey, params object[] messageArguments) => Information(stMessage);

        public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult)
        {
            _messages.Add("Prompt: " + stMessage);
            return PromptAnswer ?? defaultResult;
        }

        public PromptResult Prompt(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection)
        {
            selection = new bool[items == null ? 0 : items.Length];
            return Prompt(stMessage, choice, defaultResult);
        }

        public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey) => Prompt(stMessage, choice, defaultResult);
        public void ResetStoredResult(string stStoredResultKey) { }
        public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stMessageKey, params object[] messageArguments) => Prompt(stMessage, choice, defaultResult);
        public PromptResult Prompt(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection, string stMessageKey, params object[] messageArguments) => Prompt(stMessage, items, choice, defaultResult, out selection);
        public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey, string stMessageKey, params object[] messageArguments) => Prompt(stMessage, choice, defaultResult);
    }
}
