using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace PelreLin.FenlaRex.CoEParameterEditor.OptionSetting
{
    partial class OptionControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.ShowCoEParamsByCateCheckBox = new System.Windows.Forms.CheckBox();
            this.ShowCoEParamsByCateDesLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // ShowCoEParamsByCateCheckBox
            // 
            this.ShowCoEParamsByCateCheckBox.AutoSize = true;
            this.ShowCoEParamsByCateCheckBox.Location = new System.Drawing.Point(4, 4);
            this.ShowCoEParamsByCateCheckBox.Margin = new System.Windows.Forms.Padding(4);
            this.ShowCoEParamsByCateCheckBox.Name = "ShowCoEParamsByCateCheckBox";
            this.ShowCoEParamsByCateCheckBox.Size = new System.Drawing.Size(245, 21);
            this.ShowCoEParamsByCateCheckBox.TabIndex = 0;
            this.ShowCoEParamsByCateCheckBox.Text = "ShowCoEParamsByCateCheckBox";
            this.ShowCoEParamsByCateCheckBox.UseVisualStyleBackColor = true;
            // 
            // ShowCoEParamsByCateDesLabel
            // 
            this.ShowCoEParamsByCateDesLabel.AutoSize = true;
            this.ShowCoEParamsByCateDesLabel.Location = new System.Drawing.Point(25, 29);
            this.ShowCoEParamsByCateDesLabel.Margin = new System.Windows.Forms.Padding(4);
            this.ShowCoEParamsByCateDesLabel.Name = "ShowCoEParamsByCateLabel";
            this.ShowCoEParamsByCateDesLabel.Size = new System.Drawing.Size(151, 17);
            this.ShowCoEParamsByCateDesLabel.TabIndex = 1;
            this.ShowCoEParamsByCateDesLabel.Text = "ShowCoEParamsLabel";
            // 
            // OptionControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.ShowCoEParamsByCateDesLabel);
            this.Controls.Add(this.ShowCoEParamsByCateCheckBox);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "OptionControl";
            this.Size = new System.Drawing.Size(713, 345);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private CheckBox ShowCoEParamsByCateCheckBox;
        private Label ShowCoEParamsByCateDesLabel;
    }
}
