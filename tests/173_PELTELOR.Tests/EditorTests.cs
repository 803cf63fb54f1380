using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.STObject;
using PELTELOR.ElreVia.TextDocument;
using Xunit;

namespace PELTELOR.ElreVia.AutoDeclare.Tests
{
    public class EditorTests
    {
        static readonly Guid GUID_IECTEXTEDITOR = new Guid("{92EABB95-1C9A-4b26-9012-3D9E8A470BE5}");

        class PouEditor : IEditor
        {
            public int ProjectHandle { get; set; }
            public Guid ObjectGuid { get; set; }
            public void Save(bool bCommit) { }
            public IMetaObject GetObjectToRead() { return Host.ObjectMgr.GetObjectToRead(ProjectHandle, ObjectGuid); }
            public IMetaObject GetObjectToModify() { return GetObjectToRead(); }
        }

        class ImplementationProvider : ITextDocumentProvider
        {
            public ITextDocument GetTextDocument(IObject obj) { return ((ISTImplementationObject)((IPOUObject)obj).Implementation).TextDocument; }
        }

        /// <summary>The job "from an editor": as the IEC text editor asks it (the service by its guid, for the editor view, with a
        /// preselected name and type), the dialog shows them and OK declares the variable in the editor's POU.</summary>
        [Fact]
        public void FromAnEditor_ThePreselectedVariableIsDeclaredInTheEditorsPou()
        {
            var host = new Host();
            var editor = (IECTextEditor.IECTextEditor)ComponentManager.Singleton.CreateInstance(GUID_IECTEXTEDITOR);
            editor.Initialize(new PouEditor { ProjectHandle = host.ProjectHandle, ObjectGuid = host.PlcPrg }, null, null, new ImplementationProvider(), MonitoringMode.Monitoring, false);
            SystemInstances.Engine.Frame.Form.Controls.Add(editor);
            editor.Reload();
            string stName = null, stType = null;
            Host.WhenDialogOpens(dialog =>
            {
                stName = Host.Find<TextBox>(dialog, "_tbName").Text;
                stType = Host.Find<TextBox>(dialog, "_tbType").Text;
                Host.Find<Button>(dialog, "_btnOK").PerformClick();
            });

            var service = ComponentManager.Singleton.CreateInstance<IAutoDeclareService3>(Host.GUID_SERVICE);
            IAutoDeclare declared = service.Invoke((IEditorView)editor, "BOOL", "bReady");

            SystemInstances.Engine.Frame.Form.Controls.Remove(editor);
            Assert.Equal(new[] { "bReady", "BOOL" }, new[] { stName, stType });
            Assert.Equal("bReady", declared.Name);
            Assert.Equal("PROGRAM PLC_PRG\nVAR\n\tnCounter : INT;\n\tbReady : BOOL;\nEND_VAR", host.Declaration(host.PlcPrg));
        }
    }
}
