/*
 * Collects WinForms controls of a requested type from every page of every device editor in a
 * frame, in editor then page order; FindDeviceEditorControl returns the first one or null.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using PELTELOR.ElreVia.DeviceEditor;

namespace CodeBase.Helper
{
    public static class DeviceEditorViewHelper
    {
        public static IEnumerable<TEditorControl> FindAllDeviceEditorControls<TEditorControl>(IDeviceEditorFrame2 deviceEditorFrame)
            where TEditorControl : Control
        {
            // A null frame yields an empty sequence; otherwise the query is lazy, so the frame's
            // editors are read only when it is enumerated.
            if (deviceEditorFrame == null)
            {
                return Enumerable.Empty<TEditorControl>();
            }

            return deviceEditorFrame.BaseDeviceEditors
                .SelectMany(deviceEditor => deviceEditor.Pages)
                .Select(editorPage => editorPage.Control)
                .OfType<TEditorControl>();
        }

        public static TEditorControl FindDeviceEditorControl<TEditorControl>(IDeviceEditorFrame2 deviceEditorFrame)
            where TEditorControl : Control => FindAllDeviceEditorControls<TEditorControl>(deviceEditorFrame).FirstOrDefault();
    }
}
