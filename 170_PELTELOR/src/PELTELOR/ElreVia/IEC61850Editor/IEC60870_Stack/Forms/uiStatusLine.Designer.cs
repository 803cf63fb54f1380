namespace PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Forms
{
    partial class uiStatusLine
    {
        /// <summary> 
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Komponenten-Designer generierter Code

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(uiStatusLine));
            this.lblBottomLablel7 = new System.Windows.Forms.Label();
            this.tbxBottomBox7 = new System.Windows.Forms.TextBox();
            this.lblBottomLablel6 = new System.Windows.Forms.Label();
            this.tbxBottomBox6 = new System.Windows.Forms.TextBox();
            this.lblBottomLablel5 = new System.Windows.Forms.Label();
            this.lblBottomLablel4 = new System.Windows.Forms.Label();
            this.lblBottomLablel3 = new System.Windows.Forms.Label();
            this.lblBottomLablel2 = new System.Windows.Forms.Label();
            this.lblBottomLablel1 = new System.Windows.Forms.Label();
            this.tbxBottomBox5 = new System.Windows.Forms.TextBox();
            this.tbxBottomBox4 = new System.Windows.Forms.TextBox();
            this.tbxBottomBox3 = new System.Windows.Forms.TextBox();
            this.tbxBottomBox2 = new System.Windows.Forms.TextBox();
            this.tbxBottomBox1 = new System.Windows.Forms.TextBox();
            this.ttTooltip = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // lblBottomLablel7
            // 
            this.lblBottomLablel7.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.lblBottomLablel7, "lblBottomLablel7");
            this.lblBottomLablel7.Name = "lblBottomLablel7";
            // 
            // tbxBottomBox7
            // 
            this.tbxBottomBox7.BackColor = System.Drawing.Color.Gainsboro;
            resources.ApplyResources(this.tbxBottomBox7, "tbxBottomBox7");
            this.tbxBottomBox7.Name = "tbxBottomBox7";
            this.tbxBottomBox7.ReadOnly = true;
            // 
            // lblBottomLablel6
            // 
            this.lblBottomLablel6.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.lblBottomLablel6, "lblBottomLablel6");
            this.lblBottomLablel6.Name = "lblBottomLablel6";
            // 
            // tbxBottomBox6
            // 
            this.tbxBottomBox6.BackColor = System.Drawing.Color.Gainsboro;
            resources.ApplyResources(this.tbxBottomBox6, "tbxBottomBox6");
            this.tbxBottomBox6.Name = "tbxBottomBox6";
            this.tbxBottomBox6.ReadOnly = true;
            // 
            // lblBottomLablel5
            // 
            this.lblBottomLablel5.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.lblBottomLablel5, "lblBottomLablel5");
            this.lblBottomLablel5.Name = "lblBottomLablel5";
            // 
            // lblBottomLablel4
            // 
            resources.ApplyResources(this.lblBottomLablel4, "lblBottomLablel4");
            this.lblBottomLablel4.Name = "lblBottomLablel4";
            // 
            // lblBottomLablel3
            // 
            resources.ApplyResources(this.lblBottomLablel3, "lblBottomLablel3");
            this.lblBottomLablel3.Name = "lblBottomLablel3";
            // 
            // lblBottomLablel2
            // 
            resources.ApplyResources(this.lblBottomLablel2, "lblBottomLablel2");
            this.lblBottomLablel2.Name = "lblBottomLablel2";
            // 
            // lblBottomLablel1
            // 
            resources.ApplyResources(this.lblBottomLablel1, "lblBottomLablel1");
            this.lblBottomLablel1.Name = "lblBottomLablel1";
            // 
            // tbxBottomBox5
            // 
            this.tbxBottomBox5.BackColor = System.Drawing.Color.Gainsboro;
            resources.ApplyResources(this.tbxBottomBox5, "tbxBottomBox5");
            this.tbxBottomBox5.Name = "tbxBottomBox5";
            this.tbxBottomBox5.ReadOnly = true;
            // 
            // tbxBottomBox4
            // 
            this.tbxBottomBox4.BackColor = System.Drawing.Color.Gainsboro;
            resources.ApplyResources(this.tbxBottomBox4, "tbxBottomBox4");
            this.tbxBottomBox4.Name = "tbxBottomBox4";
            this.tbxBottomBox4.ReadOnly = true;
            // 
            // tbxBottomBox3
            // 
            this.tbxBottomBox3.BackColor = System.Drawing.Color.Gainsboro;
            resources.ApplyResources(this.tbxBottomBox3, "tbxBottomBox3");
            this.tbxBottomBox3.Name = "tbxBottomBox3";
            this.tbxBottomBox3.ReadOnly = true;
            // 
            // tbxBottomBox2
            // 
            this.tbxBottomBox2.BackColor = System.Drawing.Color.Gainsboro;
            resources.ApplyResources(this.tbxBottomBox2, "tbxBottomBox2");
            this.tbxBottomBox2.Name = "tbxBottomBox2";
            this.tbxBottomBox2.ReadOnly = true;
            // 
            // tbxBottomBox1
            // 
            this.tbxBottomBox1.BackColor = System.Drawing.Color.Gainsboro;
            resources.ApplyResources(this.tbxBottomBox1, "tbxBottomBox1");
            this.tbxBottomBox1.Name = "tbxBottomBox1";
            this.tbxBottomBox1.ReadOnly = true;
            // 
            // ttTooltip
            // 
            this.ttTooltip.AutoPopDelay = 5000;
            this.ttTooltip.InitialDelay = 5;
            this.ttTooltip.ReshowDelay = 10;
            // 
            // uiStatusLine
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lblBottomLablel7);
            this.Controls.Add(this.tbxBottomBox7);
            this.Controls.Add(this.lblBottomLablel6);
            this.Controls.Add(this.tbxBottomBox6);
            this.Controls.Add(this.lblBottomLablel5);
            this.Controls.Add(this.lblBottomLablel4);
            this.Controls.Add(this.lblBottomLablel3);
            this.Controls.Add(this.lblBottomLablel2);
            this.Controls.Add(this.lblBottomLablel1);
            this.Controls.Add(this.tbxBottomBox5);
            this.Controls.Add(this.tbxBottomBox4);
            this.Controls.Add(this.tbxBottomBox3);
            this.Controls.Add(this.tbxBottomBox2);
            this.Controls.Add(this.tbxBottomBox1);
            this.Name = "uiStatusLine";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lblBottomLablel7;
        private System.Windows.Forms.TextBox tbxBottomBox7;
        private System.Windows.Forms.Label lblBottomLablel6;
        private System.Windows.Forms.TextBox tbxBottomBox6;
        private System.Windows.Forms.Label lblBottomLablel5;
        private System.Windows.Forms.Label lblBottomLablel4;
        private System.Windows.Forms.Label lblBottomLablel3;
        private System.Windows.Forms.Label lblBottomLablel2;
        private System.Windows.Forms.Label lblBottomLablel1;
        private System.Windows.Forms.TextBox tbxBottomBox5;
        private System.Windows.Forms.TextBox tbxBottomBox4;
        private System.Windows.Forms.TextBox tbxBottomBox3;
        private System.Windows.Forms.TextBox tbxBottomBox2;
        private System.Windows.Forms.TextBox tbxBottomBox1;
        private System.Windows.Forms.ToolTip ttTooltip;

    }
}
