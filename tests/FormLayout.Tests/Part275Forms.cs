using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Trace;
using PELTELOR.ElreVia.TraceObject;

namespace FormLayout.Tests
{
    public partial class FormLayoutTests
    {
        /// <summary>275's trace configuration dialog, opened as the trace editor opens it on a record of two signals: on the
        /// record (its record page), and on a selected signal (the variable settings page in the dialog), without and with a
        /// trace manager (the page shows the variable label, or the variable/parameter choice in its place).</summary>
        static IEnumerable<Func<Control>> Forms275()
        {
            yield return () => TraceConfigDialog275(false, false);
            yield return () => TraceConfigDialog275(true, false);
            yield return () => TraceConfigDialog275(true, true);
        }

        static Control TraceConfigDialog275(bool bSignalSelected, bool bParameters)
        {
            IObjectManager objectMgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
            int nProject = PELTELOR.ElreVia.Core.SystemInstances.Engine.Projects.CreateProject("trace" + Guid.NewGuid().ToString("N") + ".project", true).Handle;
            var traceObject = (IObject)ComponentManager.Singleton.CreateInstance(new Guid("{B6A18D24-A045-4a81-A2AC-7044C6F553C0}"));
            Guid guid = objectMgr.AddObject(nProject, Guid.Empty, Guid.NewGuid(), traceObject, "Trace", -1);
            var record = new TraceRec("Trace", false);
            foreach (string stName in new[] { "PLC_PRG.a", "PLC_PRG.b" })
                record.Signals.Add(new TraceSignal(((ITraceObject5)traceObject).CreateTraceVariable(), false) { VariableName = stName, Visible = true });
            var editor = new TraceEditorView(objectMgr.GetObjectToRead(nProject, guid), record, bParameters ? new TraceManager() : null);
            if (bSignalSelected)
                editor.SelectedSignal = record.Signals[0];
            return new TraceConfigDialog(record, editor, EditAction.None, 100);
        }
    }
}
