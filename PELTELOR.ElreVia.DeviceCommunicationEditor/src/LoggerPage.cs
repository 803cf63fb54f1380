// Written for this build: the device communication editor's own page of the controller's log (not shipped), in its plainest working form.
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceEditor;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    public class LoggerPage : UserControl, IEditorPage
    {
        DeviceCommunicationEditor _editor;

        public LoggerPage()
        {
            Name = "LoggerPage";
        }

        public void Initialize(DeviceCommunicationEditor editor)
        {
            _editor = editor;
        }

        /// <summary>The filter of the log entries shown (none: all).</summary>
        public ILoggerPageFilter LoggerFilter { get; set; }

        public Control Control { get { return this; } }

        public Icon Icon { get { return null; } }

        public string PageName { get { return Strings.LoggerPageName; } }
    }
}
