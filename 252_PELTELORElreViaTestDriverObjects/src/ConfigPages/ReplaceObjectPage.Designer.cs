namespace PELTELOR.ElreVia.TestDriverObjects.ConfigPages
{
   partial class ReplaceObjectPage
   {
      /// <summary> 
      /// Erforderliche Designervariable.
      /// </summary>
      private System.ComponentModel.IContainer components = null;

      private System.Windows.Forms.TextBox _importFromFileTextBox;
      private System.Windows.Forms.ErrorProvider _errorProvider;
      private System.Windows.Forms.ToolTip _toolTip;
      private System.Windows.Forms.Button _importFromFileButton;
      private System.Windows.Forms.TableLayoutPanel _tableLayoutPanel;
      private System.Windows.Forms.Label _objectLabel;
      private System.Windows.Forms.Label _importFromFileLabel;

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
         System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ReplaceObjectPage));
         this._tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
         this._objectLabel = new System.Windows.Forms.Label();
         this._importFromFileTextBox = new System.Windows.Forms.TextBox();
         this._importFromFileButton = new System.Windows.Forms.Button();
         this._importFromFileLabel = new System.Windows.Forms.Label();
         this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
         this._toolTip = new System.Windows.Forms.ToolTip(this.components);
         this._tableLayoutPanel.SuspendLayout();
         ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
         this.SuspendLayout();
         // 
         // _tableLayoutPanel
         // 
         resources.ApplyResources(this._tableLayoutPanel, "_tableLayoutPanel");
         this._tableLayoutPanel.Controls.Add(this._objectLabel, 0, 0);
         this._tableLayoutPanel.Controls.Add(this._importFromFileTextBox, 1, 1);
         this._tableLayoutPanel.Controls.Add(this._importFromFileButton, 2, 1);
         this._tableLayoutPanel.Controls.Add(this._importFromFileLabel, 0, 1);
         this._tableLayoutPanel.Name = "_tableLayoutPanel";
         // 
         // _objectLabel
         // 
         resources.ApplyResources(this._objectLabel, "_objectLabel");
         this._objectLabel.Name = "_objectLabel";
         // 
         // _importFromFileTextBox
         // 
         resources.ApplyResources(this._importFromFileTextBox, "_importFromFileTextBox");
         this._importFromFileTextBox.Name = "_importFromFileTextBox";
         this._importFromFileTextBox.Validating += new System.ComponentModel.CancelEventHandler(OnValidating_SaveAndValidate);
         // 
         // _importFromFileButton
         // 
         resources.ApplyResources(this._importFromFileButton, "_importFromFileButton");
         this._importFromFileButton.Name = "_importFromFileButton";
         this._importFromFileButton.UseVisualStyleBackColor = true;
         this._importFromFileButton.Click += new System.EventHandler(this._importFromFileButton_Click);
         // 
         // _importFromFileLabel
         // 
         resources.ApplyResources(this._importFromFileLabel, "_importFromFileLabel");
         this._importFromFileLabel.Name = "_importFromFileLabel";
         // 
         // _errorProvider
         // 
         this._errorProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
         this._errorProvider.ContainerControl = this;
         // 
         // ReplaceObjectPage
         // 
         resources.ApplyResources(this, "$this");
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         this.Controls.Add(this._tableLayoutPanel);
         this.Name = "ReplaceObjectPage";
         this._tableLayoutPanel.ResumeLayout(false);
         this._tableLayoutPanel.PerformLayout();
         ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
         this.ResumeLayout(false);
         this.PerformLayout();

      }

      #endregion


   }
}
