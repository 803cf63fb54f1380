/*
 * Extends an existing dialog with an auto-save settings panel. It finds the dialog's buttons and
 * inserts an AutoSaveTraceConfigUserControl just above the OK button. It then grows the dialog by
 * the panel's height and pushes every button below the panel.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace PelreLin.FenlaRex.Trace
{
    class AdvancedSettingsDialogModifier
    {
        public AdvancedSettingsDialogModifier(Form advancedSettingsDialog, Guid traceGuid)
        {
            AdvancedSettingsDialog = advancedSettingsDialog;
            TraceGuid = traceGuid;
        }

        private Form AdvancedSettingsDialog { get; }

        private Guid TraceGuid { get; }

        private AutoSaveTraceConfigUserControl AutoSaveConfigCtrl { get; set; }

        /// <summary>
        /// Does nothing when the dialog holds no buttons. Positions are read now, but the panel is
        /// built later through BeginInvoke, which queues the work on the dialog's UI thread.
        /// </summary>
        internal void UpdateUI()
        {
            if (!TryGetButtons(AdvancedSettingsDialog.Controls, out var buttons))
            {
                return;
            }
            var height = AdvancedSettingsDialog.Height + 10;

            var positionX = AdvancedSettingsDialog.Controls.Count > 0
                ? AdvancedSettingsDialog.Controls[0].Location.X
                : 0;
            Button okBtn = buttons.FirstOrDefault(b => b.DialogResult.Equals(DialogResult.OK));
            // The panel starts 15 pixels above the OK button; e.g. OK at Y=200 and a panel 80 high
            // put every button at 185+80=265.
            var btnPositionY = okBtn.Location.Y - 15;

            AdvancedSettingsDialog.SuspendLayout();
            AdvancedSettingsDialog.BeginInvoke(new System.Action(() =>
            {
                AutoSaveConfigCtrl = new AutoSaveTraceConfigUserControl(TraceGuid, okBtn);
                AutoSaveConfigCtrl.InitUI(AdvancedSettingsDialog.Width, positionX, btnPositionY);
                AdvancedSettingsDialog.Height = height + AutoSaveConfigCtrl.Height;
                AdvancedSettingsDialog.Controls.Add(AutoSaveConfigCtrl);

                foreach (var button in buttons)
                {
                    button.Location = new Point(button.Location.X, btnPositionY + AutoSaveConfigCtrl.Height);
                }
            }));

            AdvancedSettingsDialog.ResumeLayout();
        }

        /// <summary>
        /// Only direct children are scanned, not nested containers; returns false when none of them
        /// is a Button.
        /// </summary>
        private bool TryGetButtons(Control.ControlCollection controls, out IList<Button> buttons)
        {
            buttons = new List<Button>();
            foreach (Control control in controls)
            {
                var button = control as Button;
                if (button != null)
                {
                    buttons.Add(button);
                }
            }

            return (buttons.Any());
        }
    }
}
