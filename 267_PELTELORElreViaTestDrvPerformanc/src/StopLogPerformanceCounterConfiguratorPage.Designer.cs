namespace PELTELOR.ElreVia.TestDrvPerformance
{
    partial class StopLogPerformanceCounterConfiguratorPage
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Code generiert vom Komponenten-Designer

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StopLogPerformanceCounterConfiguratorPage));
            this._performanceCounterSelectionControl = new PELTELOR.ElreVia.TestDrvPerformance.PerformanceCounterSelectionControl();
            System.Windows.Forms.GroupBox groupBox1 = new System.Windows.Forms.GroupBox();
            groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            groupBox1.Controls.Add(this._performanceCounterSelectionControl);
            resources.ApplyResources(groupBox1, "groupBox1");
            groupBox1.Name = "groupBox1";
            groupBox1.TabStop = false;
            // 
            // _performanceCounterSelectionControl
            // 
            resources.ApplyResources(this._performanceCounterSelectionControl, "_performanceCounterSelectionControl");
            this._performanceCounterSelectionControl.Name = "_performanceCounterSelectionControl";
            // 
            // StopLogPerformanceCounterConfiguratorPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(groupBox1);
            this.Name = "StopLogPerformanceCounterConfiguratorPage";
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private PELTELOR.ElreVia.TestDrvPerformance.PerformanceCounterSelectionControl _performanceCounterSelectionControl;


    }
}
