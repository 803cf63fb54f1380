/*
 * A WinForms panel that gathers the settings for generating a test POU and exposes them through
 * ITestPouFactoryArguments, each getter reading the live control state at the moment it is called.
 * The combo box's selected index decides the implementation type, and that type in turn enables
 * the group fields and decides whether Validate checks them. Validate passes each field to
 * APEnvironment.TestPouFactory in a fixed order and stops at the first rejection, naming the
 * control at fault.
 */
using System;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.TestDriverIECUnitTest;
using PELTELOR.ElreVia.TestDriverIECUnitTestShared;

using System.ComponentModel;


namespace PELTELOR.ElreVia.TestDriverIECUnitTestWin.TestGeneration
{
    public class TestPouObjectFactoryWizard : UserControl, ITestPouFactoryArguments, IValidateableControl
    {
        public TestPouObjectFactoryWizard()
        {
            // The controls must exist before FinalizeInitialization fills and configures them, so
            // this call has to come first.
            InitializeComponent();

            FinalizeInitialization();
        }

        private void FinalizeInitialization()
        {
            // Item order is significant: ImplementationType maps index 0 to TmTestCase and index 1
            // to TmBaseMultitest.
            m_cbImplementationType.Items.Add(Strings.Dialog_AddTestPou_Type_ExtendTmTestCase);
            m_cbImplementationType.Items.Add(Strings.Dialog_AddTestPou_Type_ExtendTmBaseMultitest);
            m_cbImplementationType.SelectedIndex = 0;

            // The handler is attached after the initial selection, so it does not run for index 0
            // and the group boxes keep the state the designer resources gave them.
            m_cbImplementationType.SelectedIndexChanged += ImplementationTypeChanged;
            // NumericUpDown rejects a Value outside its Minimum and Maximum by throwing, so the
            // default must stay within the designer limit of 32767.
            m_nupTestCaseTimeout.Value = Defaults.DefaultTimeout;
        }

        private void ImplementationTypeChanged(object sender, EventArgs e)
        {
            // If the sender is not a ComboBox, the comparison is null == 1, which is false, so
            // both group fields are disabled.
            m_tbTestCaseGroup.Enabled = (sender as ComboBox)?.SelectedIndex == 1;
            m_tbTestCaseGroupTimeout.Enabled = m_tbTestCaseGroup.Enabled;
        }


        #region IValidateableControl Members

        /// <summary>
        /// stMessage is overwritten by every check that runs, so on success it holds whatever the
        /// last ValidatePouName call returned.
        /// </summary>
        public bool Validate(ref string stMessage, ref Control failedControl)
        {
            //Validate TestCaseName
            if (!APEnvironment.TestPouFactory.ValidateAttribute(m_tbTestCaseName.Text, "testcasename", out stMessage))
            {
                failedControl = m_tbTestCaseName;
                return false;
            }

            //Validate TestCategory
            if (!APEnvironment.TestPouFactory.ValidateAttribute(m_tbTestCategories.Text, "testcategory", out stMessage))
            {
                failedControl = m_tbTestCategories;
                return false;
            }

            //Validate TestGroup
            if (ImplementationType == TestPouType.TmBaseMultitest)
            {
                if (!APEnvironment.TestPouFactory.ValidateAttribute(m_tbTestCaseGroup.Text, "testcasegroup", out stMessage))
                {
                    failedControl = m_tbTestCaseGroup;
                    return false;
                }

                if (!APEnvironment.TestPouFactory.ValidateAttribute(m_tbTestCaseGroupTimeout.Text, "testcasegrouptimeout", out stMessage))
                {
                    failedControl = m_tbTestCaseGroupTimeout;
                    return false;
                }
            }

            if (!APEnvironment.TestPouFactory.ValidatePouName(m_tbName.Text, out stMessage))
            {
                failedControl = m_tbName;
                return false;
            }

            return true;
        }

        public Control ObjectNameControl
        {
            get { return m_tbName; }
        }

        #endregion

        #region ITestPouFactoryArguments Members

        public TestPouType ImplementationType
        {
            get { return m_cbImplementationType.SelectedIndex == 1 ? TestPouType.TmBaseMultitest : TestPouType.TmTestCase; }
        }

        public string TestPouName
        {
            get { return ObjectNameControl.Text; }
        }

        public string TestCaseName
        {
            get { return m_tbTestCaseName.Text; }
        }

        public string[] TestCategories
        {
            // Entries are split on commas only and are not trimmed: "unit, io,," gives "unit" and
            // " io".
            get { return m_tbTestCategories.Text.Split(new char[]{','}, System.StringSplitOptions.RemoveEmptyEntries); }
        }

        public ulong TestCaseTimeout
        {
            // The decimal cast drops any fractional part; the value cannot exceed the control's
            // Maximum of 32767.
            get { return (ulong)m_nupTestCaseTimeout.Value; }
        }

        public string TestCaseGroup
        {
            // Returned even when the field is disabled, so callers should consult
            // ImplementationType before using it.
            get { return m_tbTestCaseGroup.Text; }
        }

        public string TestCaseGroupTimeout
        {
            // Kept as raw text; it is checked only by the "testcasegrouptimeout" attribute rule
            // and is never parsed as a number here.
            get { return m_tbTestCaseGroupTimeout.Text; }
        }

        public bool AddDefaultMethods
        {
            get { return m_cbGenerateMethods.Checked; }
        }

        public bool AddImplementationTemplate
        {
            get { return m_cbGenerateTemplate.Checked; }
        }
        public bool AddExplanatoryComments
        {
            get { return m_cbGenerateComments.Checked; }
        }
        #endregion

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components is disposed only when it is non-null; the child controls are released
            // through base.Dispose.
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
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(TestPouObjectFactoryWizard));
            this.m_tbName = new System.Windows.Forms.TextBox();
            this.m_lblName = new System.Windows.Forms.Label();
            this.m_lblImplementationType = new System.Windows.Forms.Label();
            this.m_cbImplementationType = new System.Windows.Forms.ComboBox();
            this.m_grpImplementation = new System.Windows.Forms.GroupBox();
            this.m_cbGenerateComments = new System.Windows.Forms.CheckBox();
            this.m_cbGenerateTemplate = new System.Windows.Forms.CheckBox();
            this.m_cbGenerateMethods = new System.Windows.Forms.CheckBox();
            this.m_grpAttributes = new System.Windows.Forms.GroupBox();
            this.m_tbTestCaseGroupTimeout = new System.Windows.Forms.TextBox();
            this.m_lblTestCaseGroupTimeout = new System.Windows.Forms.Label();
            this.m_tbTestCaseGroup = new System.Windows.Forms.TextBox();
            this.m_lblTestCaseGroup = new System.Windows.Forms.Label();
            this.m_lblMilliseconds = new System.Windows.Forms.Label();
            this.m_nupTestCaseTimeout = new System.Windows.Forms.NumericUpDown();
            this.m_lblTestCaseTimeout = new System.Windows.Forms.Label();
            this.m_tbTestCategories = new System.Windows.Forms.TextBox();
            this.m_lblTestCategories = new System.Windows.Forms.Label();
            this.m_tbTestCaseName = new System.Windows.Forms.TextBox();
            this.m_lblTestCaseName = new System.Windows.Forms.Label();
            this.m_grpImplementation.SuspendLayout();
            this.m_grpAttributes.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_nupTestCaseTimeout)).BeginInit();
            this.SuspendLayout();
            // 
            // m_tbName
            // 
            resources.ApplyResources(this.m_tbName, "m_tbName");
            this.m_tbName.Name = "m_tbName";
            // 
            // m_lblName
            // 
            resources.ApplyResources(this.m_lblName, "m_lblName");
            this.m_lblName.Name = "m_lblName";
            // 
            // m_lblImplementationType
            // 
            resources.ApplyResources(this.m_lblImplementationType, "m_lblImplementationType");
            this.m_lblImplementationType.Name = "m_lblImplementationType";
            // 
            // m_cbImplementationType
            // 
            resources.ApplyResources(this.m_cbImplementationType, "m_cbImplementationType");
            this.m_cbImplementationType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_cbImplementationType.FormattingEnabled = true;
            this.m_cbImplementationType.Name = "m_cbImplementationType";
            // 
            // m_grpImplementation
            // 
            this.m_grpImplementation.Controls.Add(this.m_cbGenerateComments);
            this.m_grpImplementation.Controls.Add(this.m_cbGenerateTemplate);
            this.m_grpImplementation.Controls.Add(this.m_cbGenerateMethods);
            this.m_grpImplementation.Controls.Add(this.m_lblImplementationType);
            this.m_grpImplementation.Controls.Add(this.m_cbImplementationType);
            resources.ApplyResources(this.m_grpImplementation, "m_grpImplementation");
            this.m_grpImplementation.Name = "m_grpImplementation";
            this.m_grpImplementation.TabStop = false;
            // 
            // m_cbGenerateComments
            // 
            resources.ApplyResources(this.m_cbGenerateComments, "m_cbGenerateComments");
            this.m_cbGenerateComments.Checked = true;
            this.m_cbGenerateComments.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_cbGenerateComments.Name = "m_cbGenerateComments";
            this.m_cbGenerateComments.UseVisualStyleBackColor = true;
            // 
            // m_cbGenerateTemplate
            // 
            resources.ApplyResources(this.m_cbGenerateTemplate, "m_cbGenerateTemplate");
            this.m_cbGenerateTemplate.Checked = true;
            this.m_cbGenerateTemplate.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_cbGenerateTemplate.Name = "m_cbGenerateTemplate";
            this.m_cbGenerateTemplate.UseVisualStyleBackColor = true;
            // 
            // m_cbGenerateMethods
            // 
            resources.ApplyResources(this.m_cbGenerateMethods, "m_cbGenerateMethods");
            this.m_cbGenerateMethods.Checked = true;
            this.m_cbGenerateMethods.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_cbGenerateMethods.Name = "m_cbGenerateMethods";
            this.m_cbGenerateMethods.UseVisualStyleBackColor = true;
            // 
            // m_grpAttributes
            // 
            this.m_grpAttributes.Controls.Add(this.m_tbTestCaseGroupTimeout);
            this.m_grpAttributes.Controls.Add(this.m_lblTestCaseGroupTimeout);
            this.m_grpAttributes.Controls.Add(this.m_tbTestCaseGroup);
            this.m_grpAttributes.Controls.Add(this.m_lblTestCaseGroup);
            this.m_grpAttributes.Controls.Add(this.m_lblMilliseconds);
            this.m_grpAttributes.Controls.Add(this.m_nupTestCaseTimeout);
            this.m_grpAttributes.Controls.Add(this.m_lblTestCaseTimeout);
            this.m_grpAttributes.Controls.Add(this.m_tbTestCategories);
            this.m_grpAttributes.Controls.Add(this.m_lblTestCategories);
            this.m_grpAttributes.Controls.Add(this.m_tbTestCaseName);
            this.m_grpAttributes.Controls.Add(this.m_lblTestCaseName);
            resources.ApplyResources(this.m_grpAttributes, "m_grpAttributes");
            this.m_grpAttributes.Name = "m_grpAttributes";
            this.m_grpAttributes.TabStop = false;
            // 
            // m_tbTestCaseGroupTimeout
            // 
            resources.ApplyResources(this.m_tbTestCaseGroupTimeout, "m_tbTestCaseGroupTimeout");
            this.m_tbTestCaseGroupTimeout.Name = "m_tbTestCaseGroupTimeout";
            // 
            // m_lblTestCaseGroupTimeout
            // 
            resources.ApplyResources(this.m_lblTestCaseGroupTimeout, "m_lblTestCaseGroupTimeout");
            this.m_lblTestCaseGroupTimeout.Name = "m_lblTestCaseGroupTimeout";
            // 
            // m_tbTestCaseGroup
            // 
            resources.ApplyResources(this.m_tbTestCaseGroup, "m_tbTestCaseGroup");
            this.m_tbTestCaseGroup.Name = "m_tbTestCaseGroup";
            // 
            // m_lblTestCaseGroup
            // 
            resources.ApplyResources(this.m_lblTestCaseGroup, "m_lblTestCaseGroup");
            this.m_lblTestCaseGroup.Name = "m_lblTestCaseGroup";
            // 
            // m_lblMilliseconds
            // 
            resources.ApplyResources(this.m_lblMilliseconds, "m_lblMilliseconds");
            this.m_lblMilliseconds.Name = "m_lblMilliseconds";
            // 
            // m_nupTestCaseTimeout
            // 
            this.m_nupTestCaseTimeout.AccessibleRole = System.Windows.Forms.AccessibleRole.Text;
            resources.ApplyResources(this.m_nupTestCaseTimeout, "m_nupTestCaseTimeout");
            this.m_nupTestCaseTimeout.Increment = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.m_nupTestCaseTimeout.Maximum = new decimal(new int[] {
            32767,
            0,
            0,
            0});
            this.m_nupTestCaseTimeout.Name = "m_nupTestCaseTimeout";
            // 
            // m_lblTestCaseTimeout
            // 
            resources.ApplyResources(this.m_lblTestCaseTimeout, "m_lblTestCaseTimeout");
            this.m_lblTestCaseTimeout.Name = "m_lblTestCaseTimeout";
            // 
            // m_tbTestCategories
            // 
            resources.ApplyResources(this.m_tbTestCategories, "m_tbTestCategories");
            this.m_tbTestCategories.Name = "m_tbTestCategories";
            // 
            // m_lblTestCategories
            // 
            resources.ApplyResources(this.m_lblTestCategories, "m_lblTestCategories");
            this.m_lblTestCategories.Name = "m_lblTestCategories";
            // 
            // m_tbTestCaseName
            // 
            resources.ApplyResources(this.m_tbTestCaseName, "m_tbTestCaseName");
            this.m_tbTestCaseName.Name = "m_tbTestCaseName";
            // 
            // m_lblTestCaseName
            // 
            resources.ApplyResources(this.m_lblTestCaseName, "m_lblTestCaseName");
            this.m_lblTestCaseName.Name = "m_lblTestCaseName";
            // 
            // TestPouObjectFactoryWizard
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_grpAttributes);
            this.Controls.Add(this.m_grpImplementation);
            this.Controls.Add(this.m_lblName);
            this.Controls.Add(this.m_tbName);
            this.Name = "TestPouObjectFactoryWizard";
            this.m_grpImplementation.ResumeLayout(false);
            this.m_grpImplementation.PerformLayout();
            this.m_grpAttributes.ResumeLayout(false);
            this.m_grpAttributes.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_nupTestCaseTimeout)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private System.ComponentModel.IContainer components;
        private CheckBox m_cbGenerateComments;
        private System.Windows.Forms.TextBox m_tbName;
        private System.Windows.Forms.Label m_lblName;
        private System.Windows.Forms.Label m_lblImplementationType;
        private System.Windows.Forms.ComboBox m_cbImplementationType;
        private System.Windows.Forms.GroupBox m_grpImplementation;
        private CheckBox m_cbGenerateTemplate;
        private CheckBox m_cbGenerateMethods;
        private System.Windows.Forms.GroupBox m_grpAttributes;
        private TextBox m_tbTestCaseName;
        private Label m_lblTestCaseName;
        private Label m_lblTestCaseTimeout;
        private TextBox m_tbTestCategories;
        private Label m_lblTestCategories;
        private NumericUpDown m_nupTestCaseTimeout;
        private Label m_lblMilliseconds;
        private TextBox m_tbTestCaseGroupTimeout;
        private Label m_lblTestCaseGroupTimeout;
        private TextBox m_tbTestCaseGroup;
        private Label m_lblTestCaseGroup;
    }
}
