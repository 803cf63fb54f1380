// The safety online plug-in's own code that was not shipped with the part, written for this build.
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Safety;

namespace PELTELOR.ElreVia.SafetyOnline.SK1.Internal
{
    /// <summary>
    /// Shows the application on a safety device that is protected by a PIN (and, if given, the project's) and asks
    /// the user to confirm the login: OK confirms, Cancel rejects.
    /// </summary>
    [ConditionalActivateMessages("AP.Safety")]
    internal class DialogPinInfo : Form
    {
        readonly TableLayoutPanel _panel = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, AutoSize = true };
        readonly Button _okButton = new Button { Name = "_okButton", Text = "OK", DialogResult = DialogResult.OK };
        readonly Button _cancelButton = new Button { Name = "_cancelButton", Text = "Cancel", DialogResult = DialogResult.Cancel };
        bool _bAutoClose;

        internal DialogPinInfo()
        {
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = ShowInTaskbar = false;
            BackColor = CommonDefinitions.SafetyLightYellow;
            AcceptButton = _okButton;
            CancelButton = _cancelButton;
            Controls.Add(_panel);
        }

        /// <param name="stNodeName">The device's node name.</param>
        /// <param name="stInfo">A further line of information; not shown when empty.</param>
        /// <param name="appInfoDevice">The application on the device.</param>
        /// <param name="appInfoProject">The project's application, shown beside the device's; null to leave it out.</param>
        /// <param name="bShowPinCrc">Whether the PIN CRCs are shown.</param>
        /// <param name="bCanCancel">Whether the user can reject the login (else only OK is offered).</param>
        /// <param name="bAutoClose">Whether the dialog closes itself as soon as it is shown (module tests).</param>
        internal void Initialize(string stNodeName, string stInfo, IAppInfo appInfoDevice, IAppInfo appInfoProject,
                                 bool bShowPinCrc, bool bCanCancel, bool bAutoClose)
        {
            _bAutoClose = bAutoClose;
            Text = ResourcesSK1.DialogPinInfoTitle;

            AddRow(String.Format(ResourcesSK1.DialogPinInfoDescription, stNodeName), null);
            if (false == String.IsNullOrEmpty(stInfo))
            {
                AddRow(stInfo, null);
            }
            foreach (IAppInfo appInfo in new[] { appInfoDevice, appInfoProject })
            {
                if (null == appInfo) { continue; }
                AddRow(ResourcesSK1.GenericApplicationColon, appInfo.ValueAppName);
                if (bShowPinCrc)
                {
                    AddRow(ResourcesSK1.GenericPinCrcColon, appInfo.ValuePinCrc);
                }
            }

            var buttons = new FlowLayoutPanel { FlowDirection = FlowDirection.RightToLeft, AutoSize = true, Dock = DockStyle.Fill };
            if (bCanCancel)
            {
                buttons.Controls.Add(_cancelButton);
            }
            buttons.Controls.Add(_okButton);
            _panel.Controls.Add(buttons);
            _panel.SetColumnSpan(buttons, 2);
        }

        void AddRow(string stLabel, string stValue)
        {
            var label = new Label { Text = stLabel, AutoSize = true, MaximumSize = new System.Drawing.Size(420, 0) };
            _panel.Controls.Add(label);
            if (null == stValue)
            {
                _panel.SetColumnSpan(label, 2);
            }
            else
            {
                _panel.Controls.Add(new Label { Text = stValue, AutoSize = true });
            }
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            if (_bAutoClose)
            {
                Close();
            }
            else
            {
                InternalHelper.DoNothingButRespectCodingRules();
            }
        }
    }
}
