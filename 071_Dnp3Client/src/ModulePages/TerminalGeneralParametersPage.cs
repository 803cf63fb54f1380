/*
 * Editor page that wraps a TerminalGeneralParametersControl built from the device editor frame.
 * Reload, Save, Select and CanSelect forward to the control, while standard commands are never
 * offered and marking does nothing. Dispose releases the control once and clears the field, so a
 * second call does nothing, but the forwarding members must not be called afterwards.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditor;
using System;
using System.Windows.Forms;

namespace Dnp3.Client.ModulePages
{
    [TypeGuid("{30ca2af5-bc6a-4e47-84ca-50b9bf096134}")]
    public class TerminalGeneralParametersPage : CodeBaseUI.DeviceEditor.ICodeBaseEditorPage
    {
        private TerminalGeneralParametersControl _control;

        public TerminalGeneralParametersPage(IDeviceEditorFrame deviceEditorFrame)
        {
            _control = new TerminalGeneralParametersControl(deviceEditorFrame);
        }

        public Control Control { get { return _control; } }
        public System.Drawing.Icon Icon { get { return null; } }
        public string PageName { get { return Strings.TerminalGeneralParameters_PageName; } }
        public string PageIdentifier { get { return "TerminalGeneralParameters"; } }

        public void Reload()
        {
            _control.Reload();
        }
        public void Save()
        {
            _control.Save();
        }
        /// <summary>
        /// Standard commands are never enabled, so ExecuteStandardCommand is left empty.
        /// </summary>
        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            return false;
        }
        public void ExecuteStandardCommand(Guid commandGuid)
        {
        }
        public void Mark(long nPosition, int nLength, object tag)
        {
        }
        public void Select(long nPosition, int nLength)
        {
            _control.SelectPosition(nPosition, nLength);
        }
        public void UnmarkAll(object tag)
        {
        }
        /// <summary>
        /// Reports no selection: position -1 with zero offset and length, whatever Select last
        /// received.
        /// </summary>
        public void GetSelection(out long lPosition, out short sOffset, out int nLength)
        {
            lPosition = -1;
            sOffset = 0;
            nLength = 0;
        }
        public bool CanSelect(long position, int length)
        {
            return _control.CanSelectPosition(position, length);
        }
        public void Dispose() { Dispose(true); GC.SuppressFinalize(this); }
        /// <summary>
        /// The null check makes repeated disposal a no-op, and a call with disposing false releases
        /// nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing && _control != null)
            {
                _control.Dispose();
                _control = null;
            }
        }
    }
}
