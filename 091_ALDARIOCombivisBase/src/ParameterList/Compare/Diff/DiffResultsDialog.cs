/*
 * Windows form hosting a ParameterDiffResultsDisplay that fills its client area.
 * ShowParameterListDiff wraps both parameter sequences in DiffLists, runs a medium-level diff
 * engine over them, passes the lists and the span report to the display through Init, and then
 * shows the form without blocking. Any exception along this path is reported through the host
 * engine's message service with its stack trace instead of propagating, and in that case the form
 * is not shown. Init can also be called directly when a report has already been computed.
 */
using ALDARIO.Utilities.Icons;
using ALDARIO.Utilities.Diff;
using ALDARIO.Utilities.Diff.Engine;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace ALDARIO.Combivis.Base.ParameterList.Compare.Diff
{
    public class DiffResultsDialog : Form
    {
        #region Construction
        public DiffResultsDialog()
        {
            InitializeComponent();

            this.Icon = IconList.ALDARIO_Parameterlist;
        }
        #endregion

        #region Methods
        public void Init(DiffList<DiffParameter> source, DiffList<DiffParameter> destination, List<DiffResultSpan> diffReport, string listName1, string listName2, ParameterListDiffOptions diffOptions)
        {
            // Passes all arguments through unchanged; the display does the rendering.
            this.parameterDiffResultsDisplay1.Init(source, destination, diffReport, listName1, listName2, diffOptions);
        }

        public void ShowParameterListDiff(IEnumerable<DiffParameter> src, IEnumerable<DiffParameter> dst,
           string listName1, string listName2, ParameterListDiffOptions diffOptions)
        {
            DiffList<DiffParameter> sourceDiffList = null;
            DiffList<DiffParameter> destinationDiffList = null;
            try
            {
                sourceDiffList = new DiffList<DiffParameter>(src);
                destinationDiffList = new DiffList<DiffParameter>(dst);

                DiffEngine<DiffParameter> engine = new DiffEngine<DiffParameter>();
                // The report is read from the same engine afterwards, so ProcessDiff has to run
                // first.
                engine.ProcessDiff(sourceDiffList, destinationDiffList, DiffEngineLevel.Medium);
                var report = engine.DiffReport();
                this.Init(sourceDiffList, destinationDiffList, report, listName1, listName2, diffOptions);
                // Show is non-modal and returns at once; the caller does not wait for the dialog
                // to close.
                this.Show();
            }
            catch (System.Exception ex)
            {
                // Format argument {1} is reused, so the text is the message, a blank line,
                // "***STACK***", a new line and the stack trace.
                string str = string.Format("{0}{1}{1}***STACK***{1}{2}", ex.Message, System.Environment.NewLine, ex.StackTrace);
                PELTELOR.ElreVia.Core.SystemInstances.Engine.MessageService.Error(str);
            }
        }
        #endregion

        #region Overrides
        protected override void Dispose(bool disposing)
        {
            // Managed resources are released only on an explicit Dispose; the base class disposes
            // the hosted controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.parameterDiffResultsDisplay1 = new ALDARIO.Utilities.Diff.Display.ParameterDiffResultsDisplay();
            this.SuspendLayout();
            // 
            // parameterDiffResultsDisplay1
            // 
            this.parameterDiffResultsDisplay1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.parameterDiffResultsDisplay1.Location = new System.Drawing.Point(0, 0);
            this.parameterDiffResultsDisplay1.Name = "parameterDiffResultsDisplay1";
            this.parameterDiffResultsDisplay1.Size = new System.Drawing.Size(1049, 563);
            this.parameterDiffResultsDisplay1.TabIndex = 0;
            // 
            // DiffResultsDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1049, 563);
            this.Controls.Add(this.parameterDiffResultsDisplay1);
            this.MinimizeBox = false;
            this.Name = "DiffResultsDialog";
            this.Text = "Diff Results";
            this.ResumeLayout(false);

        }
        #endregion

        private IContainer components;
        private ALDARIO.Utilities.Diff.Display.ParameterDiffResultsDisplay parameterDiffResultsDisplay1;
    }
}
