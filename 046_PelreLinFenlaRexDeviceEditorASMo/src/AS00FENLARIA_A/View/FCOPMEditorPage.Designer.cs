namespace PelreLin.FenlaRex.DeviceEditor.ASModules.AS00FENLARIA_A.View
{
    using PELTELOR.ElreVia.Core.Components;
    using PelreLin.FenlaRex.ControlLib.CustomizedElementHost;
    using PelreLin.FenlaRex.DeviceEditor.ASModules.AS00FENLARIA_A.Interface;
    using PelreLin.FenlaRex.DeviceEditor.ASModules.Interface;
    using PelreLin.FenlaRex.DeviceEditor.ASModules.Views;
    using PELTELOR.ElreVia.DeviceEditor;
    using System.Windows.Forms;

    partial class FCOPMEditorPage
    {
        /// <summary> 
        /// 必要なデザイナー変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージド リソースが破棄される場合 true、破棄されない場合は false です。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_elementHost != null)
                {
                    _elementHost.Dispose();
                    _elementHost.Parent = null;
                    _elementHost = null;
                }
                if (ConfigPage != null)
                {
                    ConfigPage = null;
                }
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Generated Code

        /// <summary> 
        /// デザイナー サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディターで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            _elementHost = new CustomizedElementHost();
            SuspendLayout();
            // 
            // FCOPMEditorPage
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            Controls.Add(_elementHost);
            ResumeLayout(false);

            components = new System.ComponentModel.Container();
            AutoScaleMode = AutoScaleMode.Font;
            ImeMode = ImeMode.Disable;
        }

        #endregion

    }
}
