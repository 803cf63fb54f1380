using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TextDocument;

namespace PELTELOR.ElreVia.IECTextEditor.Tests
{
    /// <summary>A text as lines with ids (a new line gets a new id), as an object's text document.</summary>
    internal class LineDocument : ITextDocument
    {
        readonly List<KeyValuePair<long, string>> _lines = new List<KeyValuePair<long, string>>();
        long _nNextId = 1;

        public LineDocument(string stText)
        {
            foreach (string stLine in stText.Split('\n'))
                _lines.Add(new KeyValuePair<long, string>(_nNextId++, stLine));
        }

        public string Text { get { return string.Join("\n", _lines.Select(l => l.Value)); } set { Remove(0, Length); Insert(0, value); } }
        public int Length { get { return Text.Length; } }
        public int LineCount { get { return _lines.Count; } }
        public int GetLineStartOffset(int nLine) { return _lines.Take(nLine).Sum(l => l.Value.Length + 1); }
        public int GetLineEndOffset(int nLine) { return GetLineStartOffset(nLine) + GetLineLength(nLine); }
        public int GetLineLength(int nLine) { return _lines[nLine].Value.Length; }
        public string GetLineText(int nLine) { return _lines[nLine].Value; }
        public string GetText(int nOffset, int nLength) { return Text.Substring(nOffset, nLength); }
        public long GetLineId(int nLine) { return _lines[nLine].Key; }
        public int FindLineById(long nLineId) { return _lines.FindIndex(l => l.Key == nLineId); }

        public int FindLineByOffset(int nOffset)
        {
            for (int i = 0; i < _lines.Count; i++)
                if (nOffset <= GetLineEndOffset(i))
                    return i;
            return -1;
        }

        public void Insert(int nOffset, string stText) { Replace(nOffset, 0, stText); }
        public void Remove(int nOffset, int nLength) { Replace(nOffset, nLength, string.Empty); }

        void Replace(int nOffset, int nLength, string stNew)
        {
            int nFirst = FindLineByOffset(nOffset);
            int nLast = FindLineByOffset(nOffset + nLength);
            int nStart = GetLineStartOffset(nFirst);
            string stOld = string.Join("\n", _lines.Skip(nFirst).Take(nLast - nFirst + 1).Select(l => l.Value));
            string[] newLines = stOld.Remove(nOffset - nStart, nLength).Insert(nOffset - nStart, stNew).Split('\n');
            long nFirstId = _lines[nFirst].Key;
            _lines.RemoveRange(nFirst, nLast - nFirst + 1);
            _lines.InsertRange(nFirst, newLines.Select((l, i) => new KeyValuePair<long, string>(i == 0 ? nFirstId : _nNextId++, l)));
        }
    }

    /// <summary>The IEC text editor as the program opens it for an object: created by its type guid, set up by the object's editor, shown in a window.</summary>
    internal sealed class EditorHost : IDisposable
    {
        static readonly Guid IECTEXTEDITOR = new Guid("{92EABB95-1C9A-4b26-9012-3D9E8A470BE5}");

        class TextObject : IObject
        {
            public IMetaObject MetaObject { get; set; }
            public LineDocument Document;
        }

        class DocumentProvider : ITextDocumentProvider
        {
            public ITextDocument GetTextDocument(IObject obj) { return ((TextObject)obj).Document; }
        }

        class ObjectEditor : IEditor
        {
            public int ProjectHandle { get; set; }
            public Guid ObjectGuid { get; set; }
            public void Save(bool bCommit) { }
            public IMetaObject GetObjectToRead() { return ComponentManager.Singleton.GetSystemInstance<IObjectManager>().GetObjectToRead(ProjectHandle, ObjectGuid); }
            public IMetaObject GetObjectToModify() { return GetObjectToRead(); }
        }

        readonly Form _form = new Form();

        public EditorHost(string stText, MonitoringMode monitoringMode = MonitoringMode.Monitoring)
        {
            ComponentManager.Singleton.CreateSystemInstances(null);
            IEngine engine = SystemInstances.Engine;
            ProjectHandle = engine.Projects.CreateProject("IECTextEditorTests" + Guid.NewGuid() + ".project", false).Handle;
            Document = new LineDocument(stText);
            ObjectGuid = ComponentManager.Singleton.GetSystemInstance<IObjectManager>().AddObject(ProjectHandle, Guid.Empty, Guid.NewGuid(), new TextObject { Document = Document }, "PLC_PRG", -1);

            Editor = (IECTextEditor)ComponentManager.Singleton.CreateInstance(IECTEXTEDITOR);
            Editor.Initialize(new ObjectEditor { ProjectHandle = ProjectHandle, ObjectGuid = ObjectGuid }, null, null, new DocumentProvider(), monitoringMode, false);
            Editor.Dock = DockStyle.Fill;
            _form.Controls.Add(Editor);
            _form.Show();
            Editor.Reload();
        }

        public IECTextEditor Editor { get; }
        public LineDocument Document { get; }
        public int ProjectHandle { get; }
        public Guid ObjectGuid { get; }

        /// <summary>The text control the editor shows (its pane).</summary>
        public SynEdControl TextControl { get { return (SynEdControl)Editor.Panes[0]; } }

        public void Dispose()
        {
            _form.Dispose();
        }
    }
}
