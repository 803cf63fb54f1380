namespace PELTELOR.ElreVia.TMBase.ConfigPages
{
    partial class ExecuteExternalCommand
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExecuteExternalCommand));
            this._lblCommand = new System.Windows.Forms.Label();
            this._tbCommand = new System.Windows.Forms.TextBox();
            this._lblArguments = new System.Windows.Forms.Label();
            this._tbArguments = new System.Windows.Forms.TextBox();
            this._lblWaitForExit = new System.Windows.Forms.Label();
            this._tbWaitForExit = new System.Windows.Forms.TextBox();
            this._lblExplanationExitWaitTime = new System.Windows.Forms.Label();
            this._tbExitCode = new System.Windows.Forms.TextBox();
            this._lblExitCode = new System.Windows.Forms.Label();
            this._tbStdOut = new System.Windows.Forms.TextBox();
            this._cbStdOut = new System.Windows.Forms.CheckBox();
            this._tbWorkingDirectory = new System.Windows.Forms.TextBox();
            this._lblWorkingDirectory = new System.Windows.Forms.Label();
            this._lblExplanationExitCode = new System.Windows.Forms.Label();
            this._lblTip = new System.Windows.Forms.Label();
            this._cbContains = new System.Windows.Forms.CheckBox();
            this._lblSaveToStdOut = new System.Windows.Forms.Label();
            this._tbStdOutVariable = new System.Windows.Forms.TextBox();
            this._lblExplanationSaveToStdOut = new System.Windows.Forms.Label();
            this._gbCommand = new System.Windows.Forms.GroupBox();
            this._lbProcessOutVar = new System.Windows.Forms.Label();
            this._tbProcessOutVariable = new System.Windows.Forms.TextBox();
            this._cbIgnoreExitTimeout = new System.Windows.Forms.CheckBox();
            this._gbCheckResult = new System.Windows.Forms.GroupBox();
            this._lblStdOut = new System.Windows.Forms.Label();
            this._tbProcessInVariable = new System.Windows.Forms.TextBox();
            this._cbCheckPrevious = new System.Windows.Forms.CheckBox();
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            this._gbCommand.SuspendLayout();
            this._gbCheckResult.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            this.SuspendLayout();
            // 
            // _lblCommand
            // 
            this._lblCommand.AutoSize = true;
            this._lblCommand.Location = new System.Drawing.Point(13, 16);
            this._lblCommand.Name = "_lblCommand";
            this._lblCommand.Size = new System.Drawing.Size(60, 13);
            this._lblCommand.TabIndex = 0;
            this._lblCommand.Text = "Executable";
            // 
            // _tbCommand
            // 
            this._tbCommand.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._tbCommand.Location = new System.Drawing.Point(119, 13);
            this._tbCommand.Name = "_tbCommand";
            this._tbCommand.Size = new System.Drawing.Size(398, 20);
            this._tbCommand.TabIndex = 1;
            this._tbCommand.TextChanged += new System.EventHandler(this._tbCommand_TextChanged);
            // 
            // _lblArguments
            // 
            this._lblArguments.AutoSize = true;
            this._lblArguments.Location = new System.Drawing.Point(13, 42);
            this._lblArguments.Name = "_lblArguments";
            this._lblArguments.Size = new System.Drawing.Size(57, 13);
            this._lblArguments.TabIndex = 2;
            this._lblArguments.Text = "Arguments";
            // 
            // _tbArguments
            // 
            this._tbArguments.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._tbArguments.Location = new System.Drawing.Point(119, 39);
            this._tbArguments.Name = "_tbArguments";
            this._tbArguments.Size = new System.Drawing.Size(398, 20);
            this._tbArguments.TabIndex = 3;
            // 
            // _lblWaitForExit
            // 
            this._lblWaitForExit.AutoSize = true;
            this._lblWaitForExit.Location = new System.Drawing.Point(8, 22);
            this._lblWaitForExit.Name = "_lblWaitForExit";
            this._lblWaitForExit.Size = new System.Drawing.Size(85, 13);
            this._lblWaitForExit.TabIndex = 0;
            this._lblWaitForExit.Text = "Wait for exit [ms]";
            // 
            // _tbWaitForExit
            // 
            this._tbWaitForExit.Location = new System.Drawing.Point(119, 19);
            this._tbWaitForExit.Name = "_tbWaitForExit";
            this._tbWaitForExit.Size = new System.Drawing.Size(188, 20);
            this._tbWaitForExit.TabIndex = 1;
            // 
            // _lblExplanationExitWaitTime
            // 
            this._lblExplanationExitWaitTime.AutoSize = true;
            this._lblExplanationExitWaitTime.Location = new System.Drawing.Point(315, 22);
            this._lblExplanationExitWaitTime.Name = "_lblExplanationExitWaitTime";
            this._lblExplanationExitWaitTime.Size = new System.Drawing.Size(214, 13);
            this._lblExplanationExitWaitTime.TabIndex = 2;
            this._lblExplanationExitWaitTime.Text = "(leave blank and the caller waits indefinitely)";
            // 
            // _tbExitCode
            // 
            this._tbExitCode.Location = new System.Drawing.Point(119, 45);
            this._tbExitCode.Name = "_tbExitCode";
            this._tbExitCode.Size = new System.Drawing.Size(186, 20);
            this._tbExitCode.TabIndex = 4;
            // 
            // _lblExitCode
            // 
            this._lblExitCode.AutoSize = true;
            this._lblExitCode.Location = new System.Drawing.Point(8, 48);
            this._lblExitCode.Name = "_lblExitCode";
            this._lblExitCode.Size = new System.Drawing.Size(51, 13);
            this._lblExitCode.TabIndex = 3;
            this._lblExitCode.Text = "Exit code";
            // 
            // _tbStdOut
            // 
            this._tbStdOut.AcceptsReturn = true;
            this._tbStdOut.AcceptsTab = true;
            this._tbStdOut.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._tbStdOut.Location = new System.Drawing.Point(119, 124);
            this._tbStdOut.Multiline = true;
            this._tbStdOut.Name = "_tbStdOut";
            this._tbStdOut.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this._tbStdOut.Size = new System.Drawing.Size(401, 87);
            this._tbStdOut.TabIndex = 12;
            // 
            // _cbStdOut
            // 
            this._cbStdOut.AutoSize = true;
            this._cbStdOut.Location = new System.Drawing.Point(11, 97);
            this._cbStdOut.Name = "_cbStdOut";
            this._cbStdOut.Size = new System.Drawing.Size(140, 17);
            this._cbStdOut.TabIndex = 9;
            this._cbStdOut.Text = "Check result from stdout";
            this._cbStdOut.UseVisualStyleBackColor = true;
            this._cbStdOut.CheckedChanged += new System.EventHandler(this._cbStdOut_CheckedChanged);
            // 
            // _tbWorkingDirectory
            // 
            this._tbWorkingDirectory.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._tbWorkingDirectory.Location = new System.Drawing.Point(119, 65);
            this._tbWorkingDirectory.Name = "_tbWorkingDirectory";
            this._tbWorkingDirectory.Size = new System.Drawing.Size(398, 20);
            this._tbWorkingDirectory.TabIndex = 5;
            // 
            // _lblWorkingDirectory
            // 
            this._lblWorkingDirectory.AutoSize = true;
            this._lblWorkingDirectory.Location = new System.Drawing.Point(13, 68);
            this._lblWorkingDirectory.Name = "_lblWorkingDirectory";
            this._lblWorkingDirectory.Size = new System.Drawing.Size(90, 13);
            this._lblWorkingDirectory.TabIndex = 4;
            this._lblWorkingDirectory.Text = "Working directory";
            // 
            // _lblExplanationExitCode
            // 
            this._lblExplanationExitCode.AutoSize = true;
            this._lblExplanationExitCode.Location = new System.Drawing.Point(315, 48);
            this._lblExplanationExitCode.Name = "_lblExplanationExitCode";
            this._lblExplanationExitCode.Size = new System.Drawing.Size(176, 13);
            this._lblExplanationExitCode.TabIndex = 5;
            this._lblExplanationExitCode.Text = "(leave blank to ignore the exit code)";
            // 
            // _lblTip
            // 
            this._lblTip.AutoSize = true;
            this._lblTip.Location = new System.Drawing.Point(4, 375);
            this._lblTip.Name = "_lblTip";
            this._lblTip.Size = new System.Drawing.Size(462, 65);
            this._lblTip.TabIndex = 4;
            this._lblTip.Text = resources.GetString("_lblTip.Text");
            // 
            // _cbContains
            // 
            this._cbContains.AutoSize = true;
            this._cbContains.Location = new System.Drawing.Point(157, 97);
            this._cbContains.Name = "_cbContains";
            this._cbContains.Size = new System.Drawing.Size(91, 17);
            this._cbContains.TabIndex = 10;
            this._cbContains.Text = "Contain mode";
            this._cbContains.UseVisualStyleBackColor = true;
            this._cbContains.CheckedChanged += new System.EventHandler(this._cbContains_CheckedChanged);
            // 
            // _lblSaveToStdOut
            // 
            this._lblSaveToStdOut.AutoSize = true;
            this._lblSaveToStdOut.Location = new System.Drawing.Point(6, 74);
            this._lblSaveToStdOut.Name = "_lblSaveToStdOut";
            this._lblSaveToStdOut.Size = new System.Drawing.Size(76, 13);
            this._lblSaveToStdOut.TabIndex = 6;
            this._lblSaveToStdOut.Text = "Save stdout to";
            // 
            // _tbStdOutVariable
            // 
            this._tbStdOutVariable.Location = new System.Drawing.Point(119, 71);
            this._tbStdOutVariable.Name = "_tbStdOutVariable";
            this._tbStdOutVariable.Size = new System.Drawing.Size(186, 20);
            this._tbStdOutVariable.TabIndex = 7;
            // 
            // _lblExplanationSaveToStdOut
            // 
            this._lblExplanationSaveToStdOut.AutoSize = true;
            this._lblExplanationSaveToStdOut.Location = new System.Drawing.Point(315, 74);
            this._lblExplanationSaveToStdOut.Name = "_lblExplanationSaveToStdOut";
            this._lblExplanationSaveToStdOut.Size = new System.Drawing.Size(166, 13);
            this._lblExplanationSaveToStdOut.TabIndex = 8;
            this._lblExplanationSaveToStdOut.Text = "(variable name or empty to ignore)";
            // 
            // _gbCommand
            // 
            this._gbCommand.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._gbCommand.Controls.Add(this._lbProcessOutVar);
            this._gbCommand.Controls.Add(this._tbProcessOutVariable);
            this._gbCommand.Controls.Add(this._cbIgnoreExitTimeout);
            this._gbCommand.Controls.Add(this._lblCommand);
            this._gbCommand.Controls.Add(this._tbCommand);
            this._gbCommand.Controls.Add(this._lblArguments);
            this._gbCommand.Controls.Add(this._tbArguments);
            this._gbCommand.Controls.Add(this._tbWorkingDirectory);
            this._gbCommand.Controls.Add(this._lblWorkingDirectory);
            this._gbCommand.Location = new System.Drawing.Point(7, 3);
            this._gbCommand.Name = "_gbCommand";
            this._gbCommand.Size = new System.Drawing.Size(537, 122);
            this._gbCommand.TabIndex = 0;
            this._gbCommand.TabStop = false;
            this._gbCommand.Text = "Command";
            // 
            // _lbProcessOutVar
            // 
            this._lbProcessOutVar.AutoSize = true;
            this._lbProcessOutVar.Location = new System.Drawing.Point(116, 96);
            this._lbProcessOutVar.Name = "_lbProcessOutVar";
            this._lbProcessOutVar.Size = new System.Drawing.Size(235, 13);
            this._lbProcessOutVar.TabIndex = 7;
            this._lbProcessOutVar.Text = "Save process to variable (leave blank to ignore):";
            // 
            // _tbProcessOutVariable
            // 
            this._tbProcessOutVariable.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._tbProcessOutVariable.Location = new System.Drawing.Point(369, 93);
            this._tbProcessOutVariable.Name = "_tbProcessOutVariable";
            this._tbProcessOutVariable.Size = new System.Drawing.Size(148, 20);
            this._tbProcessOutVariable.TabIndex = 8;
            // 
            // _cbIgnoreExitTimeout
            // 
            this._cbIgnoreExitTimeout.AutoSize = true;
            this._cbIgnoreExitTimeout.Location = new System.Drawing.Point(16, 95);
            this._cbIgnoreExitTimeout.Name = "_cbIgnoreExitTimeout";
            this._cbIgnoreExitTimeout.Size = new System.Drawing.Size(70, 17);
            this._cbIgnoreExitTimeout.TabIndex = 6;
            this._cbIgnoreExitTimeout.Text = "Only start";
            this._cbIgnoreExitTimeout.UseVisualStyleBackColor = true;
            this._cbIgnoreExitTimeout.CheckedChanged += new System.EventHandler(this._cbIgnoreExitTimeout_CheckedChanged);
            // 
            // _gbCheckResult
            // 
            this._gbCheckResult.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._gbCheckResult.Controls.Add(this._lblStdOut);
            this._gbCheckResult.Controls.Add(this._lblExitCode);
            this._gbCheckResult.Controls.Add(this._tbExitCode);
            this._gbCheckResult.Controls.Add(this._tbStdOut);
            this._gbCheckResult.Controls.Add(this._lblExplanationSaveToStdOut);
            this._gbCheckResult.Controls.Add(this._cbStdOut);
            this._gbCheckResult.Controls.Add(this._lblExplanationExitWaitTime);
            this._gbCheckResult.Controls.Add(this._tbWaitForExit);
            this._gbCheckResult.Controls.Add(this._lblWaitForExit);
            this._gbCheckResult.Controls.Add(this._tbStdOutVariable);
            this._gbCheckResult.Controls.Add(this._lblExplanationExitCode);
            this._gbCheckResult.Controls.Add(this._lblSaveToStdOut);
            this._gbCheckResult.Controls.Add(this._cbContains);
            this._gbCheckResult.Location = new System.Drawing.Point(7, 155);
            this._gbCheckResult.Name = "_gbCheckResult";
            this._gbCheckResult.Size = new System.Drawing.Size(537, 217);
            this._gbCheckResult.TabIndex = 3;
            this._gbCheckResult.TabStop = false;
            this._gbCheckResult.Text = "Result";
            // 
            // _lblStdOut
            // 
            this._lblStdOut.AutoSize = true;
            this._lblStdOut.Location = new System.Drawing.Point(8, 123);
            this._lblStdOut.Name = "_lblStdOut";
            this._lblStdOut.Size = new System.Drawing.Size(83, 13);
            this._lblStdOut.TabIndex = 11;
            this._lblStdOut.Text = "Result conforms";
            // 
            // _tbProcessInVariable
            // 
            this._tbProcessInVariable.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._tbProcessInVariable.Location = new System.Drawing.Point(235, 129);
            this._tbProcessInVariable.Name = "_tbProcessInVariable";
            this._tbProcessInVariable.Size = new System.Drawing.Size(298, 20);
            this._tbProcessInVariable.TabIndex = 2;
            this._tbProcessInVariable.TextChanged += new System.EventHandler(this._tbProcessInVariable_TextChanged);
            // 
            // _cbCheckPrevious
            // 
            this._cbCheckPrevious.AutoSize = true;
            this._cbCheckPrevious.Location = new System.Drawing.Point(23, 131);
            this._cbCheckPrevious.Name = "_cbCheckPrevious";
            this._cbCheckPrevious.Size = new System.Drawing.Size(206, 17);
            this._cbCheckPrevious.TabIndex = 1;
            this._cbCheckPrevious.Text = "Check previous process from variable:";
            this._cbCheckPrevious.UseVisualStyleBackColor = true;
            this._cbCheckPrevious.CheckedChanged += new System.EventHandler(this._cbCheckPrevious_CheckedChanged);
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            // 
            // ExecuteExternalCommand
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this._tbProcessInVariable);
            this.Controls.Add(this._gbCheckResult);
            this.Controls.Add(this._cbCheckPrevious);
            this.Controls.Add(this._gbCommand);
            this.Controls.Add(this._lblTip);
            this.Name = "ExecuteExternalCommand";
            this.Size = new System.Drawing.Size(553, 447);
            this._gbCommand.ResumeLayout(false);
            this._gbCommand.PerformLayout();
            this._gbCheckResult.ResumeLayout(false);
            this._gbCheckResult.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        #region Local GUI Fields

        /// <summary>
        /// Label of ExitWaitTime
        /// </summary>
        private System.Windows.Forms.Label _lblWaitForExit;

        /// <summary>
        /// command label
        /// </summary>
        private System.Windows.Forms.Label _lblCommand;
        /// <summary>
        /// Command TextBox
        /// </summary>
        private System.Windows.Forms.TextBox _tbCommand;

        /// <summary>
        /// Arguments label
        /// </summary>
        private System.Windows.Forms.Label _lblArguments;
        /// <summary>
        /// Arguments TextBox
        /// </summary>
        private System.Windows.Forms.TextBox _tbArguments;

        /// <summary>
        /// Exit waiting time
        /// </summary>
        private System.Windows.Forms.TextBox _tbWaitForExit;

        /// <summary>
        /// ExitWaitTime explanation label
        /// </summary>
        private System.Windows.Forms.Label _lblExplanationExitWaitTime;

        /// <summary>
        /// ExitCode TextBox
        /// </summary>
        private System.Windows.Forms.TextBox _tbExitCode;

        /// <summary>
        /// ExitCode label
        /// </summary>
        private System.Windows.Forms.Label _lblExitCode;

        /// <summary>
        /// StdOut expected messages
        /// </summary>
        private System.Windows.Forms.TextBox _tbStdOut;

        /// <summary>
        /// Check StdOut?
        /// </summary>
        private System.Windows.Forms.CheckBox _cbStdOut;

        /// <summary>
        /// Working directory TextBox
        /// </summary>
        private System.Windows.Forms.TextBox _tbWorkingDirectory;

        /// <summary>
        /// Working directory label
        /// </summary>
        private System.Windows.Forms.Label _lblWorkingDirectory;

        /// <summary>
        /// Explaining why exit code is empty
        /// </summary>
        private System.Windows.Forms.Label _lblExplanationExitCode;

        /// <summary>
        /// Small text in full label
        /// </summary>
        private System.Windows.Forms.Label _lblTip;

        /// <summary>
        /// Do we need contains or normal completion?
        /// </summary>
        private System.Windows.Forms.CheckBox _cbContains;

        /// <summary>
        /// Label save stdout to ...
        /// </summary>
        private System.Windows.Forms.Label _lblSaveToStdOut;

        /// <summary>
        /// Describes the variable where the stdout is saved
        /// </summary>
        private System.Windows.Forms.TextBox _tbStdOutVariable;

        /// <summary>
        /// The description of the operation to save stdout to a variable
        /// </summary>
        private System.Windows.Forms.Label _lblExplanationSaveToStdOut;

        /// <summary>
        /// Command groupbox
        /// </summary>
        private System.Windows.Forms.GroupBox _gbCommand;

        /// <summary>
        /// Check Results groupbox
        /// </summary>
        private System.Windows.Forms.GroupBox _gbCheckResult;

        /// <summary>
        /// The stdout check label
        /// </summary>
        private System.Windows.Forms.Label _lblStdOut;

        /// <summary>
        /// If we need to save the process in a varaible
        /// </summary>
        private System.Windows.Forms.TextBox _tbProcessOutVariable;
        /// <summary>
        /// If check previous process is true, then the input process varaible
        /// </summary>
        private System.Windows.Forms.TextBox _tbProcessInVariable;
        /// <summary>
        /// Whether check previous process started or not; need to run at least one check/save/start process action
        /// </summary>
        private System.Windows.Forms.CheckBox _cbCheckPrevious;
        /// <summary>
        /// Only start the process without waiting for its exit?
        /// </summary>
        private System.Windows.Forms.CheckBox _cbIgnoreExitTimeout;
        /// <summary>
        /// The out variable label
        /// </summary>
        private System.Windows.Forms.Label _lbProcessOutVar;

        /// <summary>
        /// the error provider
        /// </summary>
        private System.Windows.Forms.ErrorProvider errorProvider1;

        #endregion
    }
}
