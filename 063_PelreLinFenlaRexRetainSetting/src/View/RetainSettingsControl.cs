/*
 * WinForms panel in the device editor that shows the retain settings: a WPF RetainSettingView
 * inside a CustomizedElementHost, plus a button that clears memory addresses. The constructor
 * builds the view model from the editor's frame and decides once, through IsVisible, whether the
 * panel is shown. The clear button is enabled only while the retain mode is MDev. That state is
 * set at construction and kept in step through the view model's PropertyChanged, which is
 * unsubscribed when the window handle is destroyed. Dispose detaches and disposes the element
 * host.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.DeviceEditor;
using PelreLin.FenlaRex.RetainSetting.ViewModel;
using PelreLin.FenlaRex.RetainSetting.Resources;
using PelreLin;
using PelreLin.FenlaRex.ControlLib.CustomizedElementHost;

namespace PelreLin.FenlaRex.RetainSetting.View
{
    [AssociatedOnlineHelpTopic("BribeLor-AX.chm::/set_up_retain_persistent_variable.htm")]
    [AssociatedOnlineHelpTopic("BribeLor-AX.chm::/set_up_retain_persistent_variable.htm")]
    public class RetainSettingsControl : UserControl
    {
        private IDeviceEditor _controllerSettingEditor;
        private System.ComponentModel.IContainer components;
        private GroupBox groupBox;
        private CustomizedElementHost customizedElementHost;
        private Button _btn_clear_Maddress;
        private Label _lbl_clear_Maddress_caption;
        private Panel panel1;

        internal RetainSettingsControl(IDeviceEditor parent)
        {
            InitializeComponent();

            // オフライン修正 ローカライズ対応
            this._lbl_clear_Maddress_caption.Text = Resource.RETAIN_SETTING_CLEAR_BUTTON_LABEL;
            // These assignments must come after InitializeComponent, which sets placeholder texts
            // that would otherwise remain.
            this._btn_clear_Maddress.Text = Resource.RETAIN_SETTING_CLEAR_BUTTON;

            this._controllerSettingEditor = parent;
            this.groupBox.Text = Resource.RETAIN_SETTING_GROUP_NAME;
            // With no editor the panel stays hidden and RetainSettingsVM stays null, so code
            // reading it must expect null.
            if (_controllerSettingEditor == null)
            {
                IsVisible = false;
                return;
            }
            this.RetainSettingsVM = new RetainSettingsVM(_controllerSettingEditor.DeviceEditorFrame);
            // Visibility is decided here once, from the view model's support flag.
            IsVisible = this.RetainSettingsVM.IsSupported;
            this.RetainSettingsVM.PropertyChanged += OnPropertyChanged;
            // An unsupported panel gets no WPF view and no HandleDestroyed handler.
            if (!IsVisible)
            {
                return;
            }
            // オフライン修正 初期状態からモードを見てクリアボタン無効化
            this._btn_clear_Maddress.Enabled = (this.RetainSettingsVM.RetainMemoryMode.Equals(RetainMode.MDev));

            RetainSettingView view = new RetainSettingView(this.RetainSettingsVM);
            this.customizedElementHost.Child = view;
            this.HandleDestroyed += OnHandleDestroyed;
        }

        public RetainSettingsVM RetainSettingsVM { get; }

        /// Must never be changed after construction. If it must be changed, make sure
        /// to call IDeviceEditor.DeviceEditorFrame.RemoveControl() for this UserControl first.
        internal bool IsVisible { get; }

        #region クリアボタン
        private void OnClearBtnClick(object sender, EventArgs e)
        {
            // Cancel is the default choice; addresses are cleared only when the user picks OK.
            var result = APEnvironment.Engine.MessageService.Prompt(Resource.CLEAR_MADDRESS_CONFIRMATION, PromptChoice.OKCancel, PromptResult.Cancel);
            if (result == PromptResult.OK)
            {
                RetainSettingsVM.ClearMAddress();
            }
        }
        #endregion

        private void OnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Other property changes are ignored; only a retain mode change can alter the clear
            // button state.
            if (!e.PropertyName.Equals(nameof(RetainSettingsVM.RetainMemoryMode)))
            {
                return;
            }
            this._btn_clear_Maddress.Enabled = (this.RetainSettingsVM.RetainMemoryMode.Equals(RetainMode.MDev));
        }

        private void OnHandleDestroyed(object sender, EventArgs e)
        {
            // Removing the handler stops the view model's event from holding a reference to this
            // control after its window is gone.
            this.RetainSettingsVM.PropertyChanged -= OnPropertyChanged;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            //Fix Phase4.1:メモリリーク不具合修正
            if (disposing && customizedElementHost != null)
            {
                // The host is removed from the group box before disposal and the field is nulled
                // afterwards, so a second Dispose call skips this block.
                this.groupBox.Controls.Remove(customizedElementHost);
                this.customizedElementHost.Dispose();
                customizedElementHost.Parent = null;
                customizedElementHost = null;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-style layout. The texts set here are placeholders that the constructor
        /// overwrites with resource strings, and the button's Click is wired to OnClearBtnClick.
        /// </summary>
        private void InitializeComponent()
        {
            this.groupBox = new GroupBox();
            this.panel1 = new Panel();
            this._btn_clear_Maddress = new Button();
            this._lbl_clear_Maddress_caption = new Label();
            this.customizedElementHost = new CustomizedElementHost();
            this.groupBox.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox
            // 
            this.groupBox.Controls.Add(this.panel1);
            this.groupBox.Controls.Add(this.customizedElementHost);
            this.groupBox.Location = new System.Drawing.Point(0, 0);
            this.groupBox.Margin = new Padding(0);
            this.groupBox.Name = "groupBox";
            this.groupBox.Padding = new Padding(0);
            this.groupBox.Size = new System.Drawing.Size(481, 147);
            this.groupBox.TabIndex = 1;
            this.groupBox.TabStop = false;
            this.groupBox.Text = "groupBox1";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this._btn_clear_Maddress);
            this.panel1.Controls.Add(this._lbl_clear_Maddress_caption);
            this.panel1.Location = new System.Drawing.Point(6, 107);
            this.panel1.Margin = new Padding(0);
            this.panel1.MaximumSize = new System.Drawing.Size(481, 32);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(469, 27);
            this.panel1.TabIndex = 4;
            // 
            // _btn_clear_Maddress
            // 
            this._btn_clear_Maddress.Location = new System.Drawing.Point(328, 3);
            this._btn_clear_Maddress.Margin = new Padding(0, 3, 4, 3);
            this._btn_clear_Maddress.Name = "_btn_clear_Maddress";
            this._btn_clear_Maddress.Size = new System.Drawing.Size(138, 23);
            this._btn_clear_Maddress.TabIndex = 3;
            this._btn_clear_Maddress.Text = "button1";
            this._btn_clear_Maddress.UseVisualStyleBackColor = true;
            this._btn_clear_Maddress.Click += new EventHandler(this.OnClearBtnClick);
            // 
            // _lbl_clear_Maddress_caption
            // 
            this._lbl_clear_Maddress_caption.AutoSize = true;
            this._lbl_clear_Maddress_caption.Location = new System.Drawing.Point(12, 8);
            this._lbl_clear_Maddress_caption.Margin = new Padding(6);
            this._lbl_clear_Maddress_caption.Name = "_lbl_clear_Maddress_caption";
            this._lbl_clear_Maddress_caption.Size = new System.Drawing.Size(35, 13);
            this._lbl_clear_Maddress_caption.TabIndex = 2;
            this._lbl_clear_Maddress_caption.Text = "label1";
            // 
            // customizedElementHost
            // 
            this.customizedElementHost.Child = null;
            this.customizedElementHost.Location = new System.Drawing.Point(6, 16);
            this.customizedElementHost.MaximumSize = new System.Drawing.Size(469, 112);
            this.customizedElementHost.Name = "customizedElementHost";
            this.customizedElementHost.Padding = new Padding(3);
            this.customizedElementHost.Size = new System.Drawing.Size(469, 112);
            this.customizedElementHost.TabIndex = 1;
            // 
            // RetainSettingsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoScroll = true;
            this.Controls.Add(this.groupBox);
            this.Margin = new Padding(0);
            this.Name = "RetainSettingsControl";
            this.Size = new System.Drawing.Size(487, 147);
            this.groupBox.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
