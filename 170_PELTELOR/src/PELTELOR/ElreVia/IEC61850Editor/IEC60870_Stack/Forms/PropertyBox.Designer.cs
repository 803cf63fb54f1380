namespace PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Forms
{
    partial class PropertyBox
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

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PropertyBox));
            this.lblKonfigProperties = new System.Windows.Forms.Label();
            this.plTop = new System.Windows.Forms.Panel();
            this.rbtnDupd = new System.Windows.Forms.RadioButton();
            this.rbtnQchg = new System.Windows.Forms.RadioButton();
            this.rbtnDchg = new System.Windows.Forms.RadioButton();
            this.rbtnNone = new System.Windows.Forms.RadioButton();
            this.lblPB_Property_H9_V1 = new System.Windows.Forms.Label();
            this.lblPB_Property_H8_V1 = new System.Windows.Forms.Label();
            this.lblPB_Property_H7_V1 = new System.Windows.Forms.Label();
            this.lblPB_Property_H6_V1 = new System.Windows.Forms.Label();
            this.lblPB_Property_H5_V1 = new System.Windows.Forms.Label();
            this.lblPB_Property_H4_V1 = new System.Windows.Forms.Label();
            this.lblPB_Property_H3_V1 = new System.Windows.Forms.Label();
            this.lblPB_Property_H1_V1 = new System.Windows.Forms.Label();
            this.lblPB_Property_H2_V1 = new System.Windows.Forms.Label();
            this.lblPB_Property_H9_V2 = new System.Windows.Forms.Label();
            this.lblPB_Property_H9_V3 = new System.Windows.Forms.Label();
            this.lblPB_Property_H9_V4 = new System.Windows.Forms.Label();
            this.lblPB_Property_H8_V2 = new System.Windows.Forms.Label();
            this.lblPB_Property_H8_V3 = new System.Windows.Forms.Label();
            this.lblPB_Property_H8_V4 = new System.Windows.Forms.Label();
            this.lblPB_Property_H7_V2 = new System.Windows.Forms.Label();
            this.lblPB_Property_H7_V3 = new System.Windows.Forms.Label();
            this.lblPB_Property_H7_V4 = new System.Windows.Forms.Label();
            this.lblPB_Property_H6_V2 = new System.Windows.Forms.Label();
            this.lblPB_Property_H6_V3 = new System.Windows.Forms.Label();
            this.lblPB_Property_H6_V4 = new System.Windows.Forms.Label();
            this.lblPB_Property_H5_V2 = new System.Windows.Forms.Label();
            this.lblPB_Property_H5_V3 = new System.Windows.Forms.Label();
            this.lblPB_Property_H5_V4 = new System.Windows.Forms.Label();
            this.lblPB_Property_H4_V2 = new System.Windows.Forms.Label();
            this.lblPB_Property_H4_V3 = new System.Windows.Forms.Label();
            this.lblPB_Property_H4_V4 = new System.Windows.Forms.Label();
            this.lblPB_Property_H3_V2 = new System.Windows.Forms.Label();
            this.lblPB_Property_H3_V3 = new System.Windows.Forms.Label();
            this.lblPB_Property_H3_V4 = new System.Windows.Forms.Label();
            this.lblPB_Property_H1_V3 = new System.Windows.Forms.Label();
            this.lblPB_Property_H1_V4 = new System.Windows.Forms.Label();
            this.lblPB_Property_H2_V2 = new System.Windows.Forms.Label();
            this.lblPB_Property_H2_V3 = new System.Windows.Forms.Label();
            this.lblPB_Property_H2_V4 = new System.Windows.Forms.Label();
            this.chbxPB_Property_H9_V4 = new System.Windows.Forms.CheckBox();
            this.chbxPB_Property_H9_V3 = new System.Windows.Forms.CheckBox();
            this.chbxPB_Property_H9_V2 = new System.Windows.Forms.CheckBox();
            this.chbxPB_Property_H8_V4 = new System.Windows.Forms.CheckBox();
            this.chbxPB_Property_H8_V3 = new System.Windows.Forms.CheckBox();
            this.chbxPB_Property_H8_V2 = new System.Windows.Forms.CheckBox();
            this.chbxPB_Property_H7_V3 = new System.Windows.Forms.CheckBox();
            this.chbxPB_Property_H7_V2 = new System.Windows.Forms.CheckBox();
            this.chbxPB_Property_H6_V4 = new System.Windows.Forms.CheckBox();
            this.chbxPB_Property_H6_V3 = new System.Windows.Forms.CheckBox();
            this.chbxPB_Property_H6_V2 = new System.Windows.Forms.CheckBox();
            this.chbxPB_Property_H5_V4 = new System.Windows.Forms.CheckBox();
            this.chbxPB_Property_H5_V3 = new System.Windows.Forms.CheckBox();
            this.chbxPB_Property_H5_V2 = new System.Windows.Forms.CheckBox();
            this.chbxPB_Property_H4_V4 = new System.Windows.Forms.CheckBox();
            this.chbxPB_Property_H4_V3 = new System.Windows.Forms.CheckBox();
            this.chbxPB_Property_H4_V2 = new System.Windows.Forms.CheckBox();
            this.chbxPB_Property_H3_V4 = new System.Windows.Forms.CheckBox();
            this.chbxPB_Property_H3_V3 = new System.Windows.Forms.CheckBox();
            this.chbxPB_Property_H3_V2 = new System.Windows.Forms.CheckBox();
            this.chbxPB_Property_H2_V4 = new System.Windows.Forms.CheckBox();
            this.chbxPB_Property_H2_V3 = new System.Windows.Forms.CheckBox();
            this.chbxPB_Property_H2_V2 = new System.Windows.Forms.CheckBox();
            this.chbxPB_Property_H1_V4 = new System.Windows.Forms.CheckBox();
            this.chbxPB_Property_H1_V3 = new System.Windows.Forms.CheckBox();
            this.cobxPB_Property_H7_V4 = new System.Windows.Forms.ComboBox();
            this.chbxPB_Property_H7_V4 = new System.Windows.Forms.CheckBox();
            this.cobxPB_Property_H9_V4 = new System.Windows.Forms.ComboBox();
            this.cobxPB_Property_H9_V3 = new System.Windows.Forms.ComboBox();
            this.cobxPB_Property_H8_V4 = new System.Windows.Forms.ComboBox();
            this.cobxPB_Property_H8_V3 = new System.Windows.Forms.ComboBox();
            this.cobxPB_Property_H7_V3 = new System.Windows.Forms.ComboBox();
            this.cobxPB_Property_H7_V2 = new System.Windows.Forms.ComboBox();
            this.cobxPB_Property_H6_V4 = new System.Windows.Forms.ComboBox();
            this.cobxPB_Property_H6_V3 = new System.Windows.Forms.ComboBox();
            this.cobxPB_Property_H6_V2 = new System.Windows.Forms.ComboBox();
            this.cobxPB_Property_H5_V4 = new System.Windows.Forms.ComboBox();
            this.cobxPB_Property_H5_V3 = new System.Windows.Forms.ComboBox();
            this.cobxPB_Property_H5_V2 = new System.Windows.Forms.ComboBox();
            this.cobxPB_Property_H4_V4 = new System.Windows.Forms.ComboBox();
            this.cobxPB_Property_H4_V3 = new System.Windows.Forms.ComboBox();
            this.cobxPB_Property_H4_V2 = new System.Windows.Forms.ComboBox();
            this.cobxPB_Property_H3_V4 = new System.Windows.Forms.ComboBox();
            this.cobxPB_Property_H3_V3 = new System.Windows.Forms.ComboBox();
            this.cobxPB_Property_H3_V2 = new System.Windows.Forms.ComboBox();
            this.cobxPB_Property_H2_V4 = new System.Windows.Forms.ComboBox();
            this.cobxPB_Property_H2_V3 = new System.Windows.Forms.ComboBox();
            this.cobxPB_Property_H2_V2 = new System.Windows.Forms.ComboBox();
            this.cobxPB_Property_H1_V4 = new System.Windows.Forms.ComboBox();
            this.cobxPB_Property_H1_V3 = new System.Windows.Forms.ComboBox();
            this.tbxPB_Property_H9_V2 = new System.Windows.Forms.TextBox();
            this.tbxPB_Property_H9_V3 = new System.Windows.Forms.TextBox();
            this.tbxPB_Property_H9_V4 = new System.Windows.Forms.TextBox();
            this.tbxPB_Property_H8_V2 = new System.Windows.Forms.TextBox();
            this.tbxPB_Property_H8_V3 = new System.Windows.Forms.TextBox();
            this.tbxPB_Property_H8_V4 = new System.Windows.Forms.TextBox();
            this.tbxPB_Property_H7_V2 = new System.Windows.Forms.TextBox();
            this.tbxPB_Property_H7_V3 = new System.Windows.Forms.TextBox();
            this.tbxPB_Property_H7_V4 = new System.Windows.Forms.TextBox();
            this.tbxPB_Property_H6_V2 = new System.Windows.Forms.TextBox();
            this.tbxPB_Property_H6_V3 = new System.Windows.Forms.TextBox();
            this.tbxPB_Property_H6_V4 = new System.Windows.Forms.TextBox();
            this.tbxPB_Property_H5_V2 = new System.Windows.Forms.TextBox();
            this.tbxPB_Property_H5_V3 = new System.Windows.Forms.TextBox();
            this.tbxPB_Property_H5_V4 = new System.Windows.Forms.TextBox();
            this.tbxPB_Property_H4_V2 = new System.Windows.Forms.TextBox();
            this.tbxPB_Property_H4_V3 = new System.Windows.Forms.TextBox();
            this.tbxPB_Property_H4_V4 = new System.Windows.Forms.TextBox();
            this.tbxPB_Property_H3_V2 = new System.Windows.Forms.TextBox();
            this.tbxPB_Property_H3_V3 = new System.Windows.Forms.TextBox();
            this.tbxPB_Property_H3_V4 = new System.Windows.Forms.TextBox();
            this.tbxPB_Property_H2_V2 = new System.Windows.Forms.TextBox();
            this.tbxPB_Property_H2_V3 = new System.Windows.Forms.TextBox();
            this.tbxPB_Property_H2_V4 = new System.Windows.Forms.TextBox();
            this.tbxPB_Property_H1_V3 = new System.Windows.Forms.TextBox();
            this.tbxPB_Property_H1_V4 = new System.Windows.Forms.TextBox();
            this.cobxPB_Property_H8_V2 = new System.Windows.Forms.ComboBox();
            this.cobxPB_Property_H9_V2 = new System.Windows.Forms.ComboBox();
            this.lblPB_Property_H1_V2 = new System.Windows.Forms.Label();
            this.chbxPB_Property_H1_V2 = new System.Windows.Forms.CheckBox();
            this.cobxPB_Property_H1_V2 = new System.Windows.Forms.ComboBox();
            this.tbxPB_Property_H1_V2 = new System.Windows.Forms.TextBox();
            this.spDown = new System.Windows.Forms.Splitter();
            this.plBottom = new System.Windows.Forms.Panel();
            this.lblDescriptionHeader = new System.Windows.Forms.Label();
            this.lblDescription = new System.Windows.Forms.Label();
            this.epErrorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.ttTooltip = new System.Windows.Forms.ToolTip(this.components);
            this.plTop.SuspendLayout();
            this.plBottom.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.epErrorProvider)).BeginInit();
            this.SuspendLayout();

            resources.ApplyResources(this.lblKonfigProperties, "lblKonfigProperties");
            this.lblKonfigProperties.Name = "lblKonfigProperties";

            resources.ApplyResources(this.plTop, "plTop");
            this.plTop.Controls.Add(this.rbtnDupd);
            this.plTop.Controls.Add(this.rbtnQchg);
            this.plTop.Controls.Add(this.rbtnDchg);
            this.plTop.Controls.Add(this.rbtnNone);
            this.plTop.Controls.Add(this.lblKonfigProperties);
            this.plTop.Controls.Add(this.lblPB_Property_H9_V1);
            this.plTop.Controls.Add(this.lblPB_Property_H8_V1);
            this.plTop.Controls.Add(this.lblPB_Property_H7_V1);
            this.plTop.Controls.Add(this.lblPB_Property_H6_V1);
            this.plTop.Controls.Add(this.lblPB_Property_H5_V1);
            this.plTop.Controls.Add(this.lblPB_Property_H4_V1);
            this.plTop.Controls.Add(this.lblPB_Property_H3_V1);
            this.plTop.Controls.Add(this.lblPB_Property_H1_V1);
            this.plTop.Controls.Add(this.lblPB_Property_H2_V1);
            this.plTop.Controls.Add(this.lblPB_Property_H9_V2);
            this.plTop.Controls.Add(this.lblPB_Property_H9_V3);
            this.plTop.Controls.Add(this.lblPB_Property_H9_V4);
            this.plTop.Controls.Add(this.lblPB_Property_H8_V2);
            this.plTop.Controls.Add(this.lblPB_Property_H8_V3);
            this.plTop.Controls.Add(this.lblPB_Property_H8_V4);
            this.plTop.Controls.Add(this.lblPB_Property_H7_V2);
            this.plTop.Controls.Add(this.lblPB_Property_H7_V3);
            this.plTop.Controls.Add(this.lblPB_Property_H7_V4);
            this.plTop.Controls.Add(this.lblPB_Property_H6_V2);
            this.plTop.Controls.Add(this.lblPB_Property_H6_V3);
            this.plTop.Controls.Add(this.lblPB_Property_H6_V4);
            this.plTop.Controls.Add(this.lblPB_Property_H5_V2);
            this.plTop.Controls.Add(this.lblPB_Property_H5_V3);
            this.plTop.Controls.Add(this.lblPB_Property_H5_V4);
            this.plTop.Controls.Add(this.lblPB_Property_H4_V2);
            this.plTop.Controls.Add(this.lblPB_Property_H4_V3);
            this.plTop.Controls.Add(this.lblPB_Property_H4_V4);
            this.plTop.Controls.Add(this.lblPB_Property_H3_V2);
            this.plTop.Controls.Add(this.lblPB_Property_H3_V3);
            this.plTop.Controls.Add(this.lblPB_Property_H3_V4);
            this.plTop.Controls.Add(this.lblPB_Property_H1_V3);
            this.plTop.Controls.Add(this.lblPB_Property_H1_V4);
            this.plTop.Controls.Add(this.lblPB_Property_H2_V2);
            this.plTop.Controls.Add(this.lblPB_Property_H2_V3);
            this.plTop.Controls.Add(this.lblPB_Property_H2_V4);
            this.plTop.Controls.Add(this.chbxPB_Property_H9_V4);
            this.plTop.Controls.Add(this.chbxPB_Property_H9_V3);
            this.plTop.Controls.Add(this.chbxPB_Property_H9_V2);
            this.plTop.Controls.Add(this.chbxPB_Property_H8_V4);
            this.plTop.Controls.Add(this.chbxPB_Property_H8_V3);
            this.plTop.Controls.Add(this.chbxPB_Property_H8_V2);
            this.plTop.Controls.Add(this.chbxPB_Property_H7_V3);
            this.plTop.Controls.Add(this.chbxPB_Property_H7_V2);
            this.plTop.Controls.Add(this.chbxPB_Property_H6_V4);
            this.plTop.Controls.Add(this.chbxPB_Property_H6_V3);
            this.plTop.Controls.Add(this.chbxPB_Property_H6_V2);
            this.plTop.Controls.Add(this.chbxPB_Property_H5_V4);
            this.plTop.Controls.Add(this.chbxPB_Property_H5_V3);
            this.plTop.Controls.Add(this.chbxPB_Property_H5_V2);
            this.plTop.Controls.Add(this.chbxPB_Property_H4_V4);
            this.plTop.Controls.Add(this.chbxPB_Property_H4_V3);
            this.plTop.Controls.Add(this.chbxPB_Property_H4_V2);
            this.plTop.Controls.Add(this.chbxPB_Property_H3_V4);
            this.plTop.Controls.Add(this.chbxPB_Property_H3_V3);
            this.plTop.Controls.Add(this.chbxPB_Property_H3_V2);
            this.plTop.Controls.Add(this.chbxPB_Property_H2_V4);
            this.plTop.Controls.Add(this.chbxPB_Property_H2_V3);
            this.plTop.Controls.Add(this.chbxPB_Property_H2_V2);
            this.plTop.Controls.Add(this.chbxPB_Property_H1_V4);
            this.plTop.Controls.Add(this.chbxPB_Property_H1_V3);
            this.plTop.Controls.Add(this.cobxPB_Property_H7_V4);
            this.plTop.Controls.Add(this.chbxPB_Property_H7_V4);
            this.plTop.Controls.Add(this.cobxPB_Property_H9_V4);
            this.plTop.Controls.Add(this.cobxPB_Property_H9_V3);
            this.plTop.Controls.Add(this.cobxPB_Property_H8_V4);
            this.plTop.Controls.Add(this.cobxPB_Property_H8_V3);
            this.plTop.Controls.Add(this.cobxPB_Property_H7_V3);
            this.plTop.Controls.Add(this.cobxPB_Property_H7_V2);
            this.plTop.Controls.Add(this.cobxPB_Property_H6_V4);
            this.plTop.Controls.Add(this.cobxPB_Property_H6_V3);
            this.plTop.Controls.Add(this.cobxPB_Property_H6_V2);
            this.plTop.Controls.Add(this.cobxPB_Property_H5_V4);
            this.plTop.Controls.Add(this.cobxPB_Property_H5_V3);
            this.plTop.Controls.Add(this.cobxPB_Property_H5_V2);
            this.plTop.Controls.Add(this.cobxPB_Property_H4_V4);
            this.plTop.Controls.Add(this.cobxPB_Property_H4_V3);
            this.plTop.Controls.Add(this.cobxPB_Property_H4_V2);
            this.plTop.Controls.Add(this.cobxPB_Property_H3_V4);
            this.plTop.Controls.Add(this.cobxPB_Property_H3_V3);
            this.plTop.Controls.Add(this.cobxPB_Property_H3_V2);
            this.plTop.Controls.Add(this.cobxPB_Property_H2_V4);
            this.plTop.Controls.Add(this.cobxPB_Property_H2_V3);
            this.plTop.Controls.Add(this.cobxPB_Property_H2_V2);
            this.plTop.Controls.Add(this.cobxPB_Property_H1_V4);
            this.plTop.Controls.Add(this.cobxPB_Property_H1_V3);
            this.plTop.Controls.Add(this.tbxPB_Property_H9_V2);
            this.plTop.Controls.Add(this.tbxPB_Property_H9_V3);
            this.plTop.Controls.Add(this.tbxPB_Property_H9_V4);
            this.plTop.Controls.Add(this.tbxPB_Property_H8_V2);
            this.plTop.Controls.Add(this.tbxPB_Property_H8_V3);
            this.plTop.Controls.Add(this.tbxPB_Property_H8_V4);
            this.plTop.Controls.Add(this.tbxPB_Property_H7_V2);
            this.plTop.Controls.Add(this.tbxPB_Property_H7_V3);
            this.plTop.Controls.Add(this.tbxPB_Property_H7_V4);
            this.plTop.Controls.Add(this.tbxPB_Property_H6_V2);
            this.plTop.Controls.Add(this.tbxPB_Property_H6_V3);
            this.plTop.Controls.Add(this.tbxPB_Property_H6_V4);
            this.plTop.Controls.Add(this.tbxPB_Property_H5_V2);
            this.plTop.Controls.Add(this.tbxPB_Property_H5_V3);
            this.plTop.Controls.Add(this.tbxPB_Property_H5_V4);
            this.plTop.Controls.Add(this.tbxPB_Property_H4_V2);
            this.plTop.Controls.Add(this.tbxPB_Property_H4_V3);
            this.plTop.Controls.Add(this.tbxPB_Property_H4_V4);
            this.plTop.Controls.Add(this.tbxPB_Property_H3_V2);
            this.plTop.Controls.Add(this.tbxPB_Property_H3_V3);
            this.plTop.Controls.Add(this.tbxPB_Property_H3_V4);
            this.plTop.Controls.Add(this.tbxPB_Property_H2_V2);
            this.plTop.Controls.Add(this.tbxPB_Property_H2_V3);
            this.plTop.Controls.Add(this.tbxPB_Property_H2_V4);
            this.plTop.Controls.Add(this.tbxPB_Property_H1_V3);
            this.plTop.Controls.Add(this.tbxPB_Property_H1_V4);
            this.plTop.Controls.Add(this.cobxPB_Property_H8_V2);
            this.plTop.Controls.Add(this.cobxPB_Property_H9_V2);
            this.plTop.Controls.Add(this.lblPB_Property_H1_V2);
            this.plTop.Controls.Add(this.chbxPB_Property_H1_V2);
            this.plTop.Controls.Add(this.cobxPB_Property_H1_V2);
            this.plTop.Controls.Add(this.tbxPB_Property_H1_V2);
            this.plTop.Name = "plTop";

            resources.ApplyResources(this.rbtnDupd, "rbtnDupd");
            this.rbtnDupd.Name = "rbtnDupd";
            this.rbtnDupd.UseVisualStyleBackColor = true;
            this.rbtnDupd.Click += new System.EventHandler(this.rbtn_Click);
            this.rbtnDupd.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Event_WFormMouseMove);

            resources.ApplyResources(this.rbtnQchg, "rbtnQchg");
            this.rbtnQchg.Name = "rbtnQchg";
            this.rbtnQchg.UseVisualStyleBackColor = true;
            this.rbtnQchg.Click += new System.EventHandler(this.rbtn_Click);
            this.rbtnQchg.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Event_WFormMouseMove);

            resources.ApplyResources(this.rbtnDchg, "rbtnDchg");
            this.rbtnDchg.Name = "rbtnDchg";
            this.rbtnDchg.UseVisualStyleBackColor = true;
            this.rbtnDchg.Click += new System.EventHandler(this.rbtn_Click);
            this.rbtnDchg.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Event_WFormMouseMove);

            this.rbtnNone.Checked = true;
            resources.ApplyResources(this.rbtnNone, "rbtnNone");
            this.rbtnNone.Name = "rbtnNone";
            this.rbtnNone.TabStop = true;
            this.rbtnNone.UseVisualStyleBackColor = true;
            this.rbtnNone.Click += new System.EventHandler(this.rbtn_Click);
            this.rbtnNone.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Event_WFormMouseMove);

            resources.ApplyResources(this.lblPB_Property_H9_V1, "lblPB_Property_H9_V1");
            this.lblPB_Property_H9_V1.Name = "lblPB_Property_H9_V1";
            this.lblPB_Property_H9_V1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Event_WFormMouseMove);

            resources.ApplyResources(this.lblPB_Property_H8_V1, "lblPB_Property_H8_V1");
            this.lblPB_Property_H8_V1.Name = "lblPB_Property_H8_V1";
            this.lblPB_Property_H8_V1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Event_WFormMouseMove);

            resources.ApplyResources(this.lblPB_Property_H7_V1, "lblPB_Property_H7_V1");
            this.lblPB_Property_H7_V1.Name = "lblPB_Property_H7_V1";
            this.lblPB_Property_H7_V1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Event_WFormMouseMove);

            resources.ApplyResources(this.lblPB_Property_H6_V1, "lblPB_Property_H6_V1");
            this.lblPB_Property_H6_V1.Name = "lblPB_Property_H6_V1";
            this.lblPB_Property_H6_V1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Event_WFormMouseMove);

            resources.ApplyResources(this.lblPB_Property_H5_V1, "lblPB_Property_H5_V1");
            this.lblPB_Property_H5_V1.Name = "lblPB_Property_H5_V1";
            this.lblPB_Property_H5_V1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Event_WFormMouseMove);

            resources.ApplyResources(this.lblPB_Property_H4_V1, "lblPB_Property_H4_V1");
            this.lblPB_Property_H4_V1.Name = "lblPB_Property_H4_V1";
            this.lblPB_Property_H4_V1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Event_WFormMouseMove);

            resources.ApplyResources(this.lblPB_Property_H3_V1, "lblPB_Property_H3_V1");
            this.lblPB_Property_H3_V1.Name = "lblPB_Property_H3_V1";
            this.lblPB_Property_H3_V1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Event_WFormMouseMove);

            resources.ApplyResources(this.lblPB_Property_H1_V1, "lblPB_Property_H1_V1");
            this.lblPB_Property_H1_V1.Name = "lblPB_Property_H1_V1";
            this.lblPB_Property_H1_V1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Event_WFormMouseMove);

            resources.ApplyResources(this.lblPB_Property_H2_V1, "lblPB_Property_H2_V1");
            this.lblPB_Property_H2_V1.Name = "lblPB_Property_H2_V1";
            this.lblPB_Property_H2_V1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Event_WFormMouseMove);

            resources.ApplyResources(this.lblPB_Property_H9_V2, "lblPB_Property_H9_V2");
            this.lblPB_Property_H9_V2.Name = "lblPB_Property_H9_V2";
            this.lblPB_Property_H9_V2.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Event_WFormMouseMove);

            resources.ApplyResources(this.lblPB_Property_H9_V3, "lblPB_Property_H9_V3");
            this.lblPB_Property_H9_V3.Name = "lblPB_Property_H9_V3";
            this.lblPB_Property_H9_V3.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Event_WFormMouseMove);

            resources.ApplyResources(this.lblPB_Property_H9_V4, "lblPB_Property_H9_V4");
            this.lblPB_Property_H9_V4.Name = "lblPB_Property_H9_V4";
            this.lblPB_Property_H9_V4.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Event_WFormMouseMove);

            resources.ApplyResources(this.lblPB_Property_H8_V2, "lblPB_Property_H8_V2");
            this.lblPB_Property_H8_V2.Name = "lblPB_Property_H8_V2";
            this.lblPB_Property_H8_V2.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Event_WFormMouseMove);

            resources.ApplyResources(this.lblPB_Property_H8_V3, "lblPB_Property_H8_V3");
            this.lblPB_Property_H8_V3.Name = "lblPB_Property_H8_V3";
            this.lblPB_Property_H8_V3.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Event_WFormMouseMove);

            resources.ApplyResources(this.lblPB_Property_H8_V4, "lblPB_Property_H8_V4");
            this.lblPB_Property_H8_V4.Name = "lblPB_Property_H8_V4";
            this.lblPB_Property_H8_V4.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Event_WFormMouseMove);

            resources.ApplyResources(this.lblPB_Property_H7_V2, "lblPB_Property_H7_V2");
            this.lblPB_Property_H7_V2.Name = "lblPB_Property_H7_V2";
            this.lblPB_Property_H7_V2.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Event_WFormMouseMove);

            resources.ApplyResources(this.lblPB_Property_H7_V3, "lblPB_Property_H7_V3");
            this.lblPB_Property_H7_V3.Name = "lblPB_Property_H7_V3";
            this.lblPB_Property_H7_V3.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Event_WFormMouseMove);

            resources.ApplyResources(this.lblPB_Property_H7_V4, "lblPB_Property_H7_V4");
            this.lblPB_Property_H7_V4.Name = "lblPB_Property_H7_V4";
            this.lblPB_Property_H7_V4.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Event_WFormMouseMove);

            resources.ApplyResources(this.lblPB_Property_H6_V2, "lblPB_Property_H6_V2");
            this.lblPB_Property_H6_V2.Name = "lblPB_Property_H6_V2";
            this.lblPB_Property_H6_V2.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Event_WFormMouseMove);

            resources.ApplyResources(this.lblPB_Property_H6_V3, "lblPB_Property_H6_V3");
            this.lblPB_Property_H6_V3.Name = "lblPB_Property_H6_V3";
            this.lblPB_Property_H6_V3.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Event_WFormMouseMove);

            resources.ApplyResources(this.lblPB_Property_H6_V4, "lblPB_Property_H6_V4");
            this.lblPB_Property_H6_V4.Name = "lblPB_Property_H6_V4";
            this.lblPB_Property_H6_V4.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Event_WFormMouseMove);

            resources.ApplyResources(this.lblPB_Property_H5_V2, "lblPB_Property_H5_V2");
            this.lblPB_Property_H5_V2.Name = "lblPB_Property_H5_V2";
            this.lblPB_Property_H5_V2.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Event_WFormMouseMove);

            resources.ApplyResources(this.lblPB_Property_H5_V3, "lblPB_Property_H5_V3");
            this.lblPB_Property_H5_V3.Name = "lblPB_Property_H5_V3";
            this.lblPB_Property_H5_V3.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Event_WFormMouseMove);

            resources.ApplyResources(this.lblPB_Property_H5_V4, "lblPB_Property_H5_V4");
            this.lblPB_Property_H5_V4.Name = "lblPB_Property_H5_V4";
            this.lblPB_Property_H5_V4.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Event_WFormMouseMove);

            resources.ApplyResources(this.lblPB_Property_H4_V2, "lblPB_Property_H4_V2");
            this.lblPB_Property_H4_V2.Name = "lblPB_Property_H4_V2";
            this.lblPB_Property_H4_V2.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Event_WFormMouseMove);

            resources.ApplyResources(this.lblPB_Property_H4_V3, "lblPB_Property_H4_V3");
            this.lblPB_Property_H4_V3.Name = "lblPB_Property_H4_V3";
            this.lblPB_Property_H4_V3.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Event_WFormMouseMove);

            resources.ApplyResources(this.lblPB_Property_H4_V4, "lblPB_Property_H4_V4");
            this.lblPB_Property_H4_V4.Name = "lblPB_Property_H4_V4";
            this.lblPB_Property_H4_V4.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Event_WFormMouseMove);

            resources.ApplyResources(this.lblPB_Property_H3_V2, "lblPB_Property_H3_V2");
            this.lblPB_Property_H3_V2.Name = "lblPB_Property_H3_V2";
            this.lblPB_Property_H3_V2.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Event_WFormMouseMove);

            resources.ApplyResources(this.lblPB_Property_H3_V3, "lblPB_Property_H3_V3");
            this.lblPB_Property_H3_V3.Name = "lblPB_Property_H3_V3";
            this.lblPB_Property_H3_V3.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Event_WFormMouseMove);

            resources.ApplyResources(this.lblPB_Property_H3_V4, "lblPB_Property_H3_V4");
            this.lblPB_Property_H3_V4.Name = "lblPB_Property_H3_V4";
            this.lblPB_Property_H3_V4.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Event_WFormMouseMove);

            resources.ApplyResources(this.lblPB_Property_H1_V3, "lblPB_Property_H1_V3");
            this.lblPB_Property_H1_V3.Name = "lblPB_Property_H1_V3";
            this.lblPB_Property_H1_V3.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Event_WFormMouseMove);

            resources.ApplyResources(this.lblPB_Property_H1_V4, "lblPB_Property_H1_V4");
            this.lblPB_Property_H1_V4.Name = "lblPB_Property_H1_V4";
            this.lblPB_Property_H1_V4.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Event_WFormMouseMove);

            resources.ApplyResources(this.lblPB_Property_H2_V2, "lblPB_Property_H2_V2");
            this.lblPB_Property_H2_V2.Name = "lblPB_Property_H2_V2";
            this.lblPB_Property_H2_V2.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Event_WFormMouseMove);

            resources.ApplyResources(this.lblPB_Property_H2_V3, "lblPB_Property_H2_V3");
            this.lblPB_Property_H2_V3.Name = "lblPB_Property_H2_V3";
            this.lblPB_Property_H2_V3.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Event_WFormMouseMove);

            resources.ApplyResources(this.lblPB_Property_H2_V4, "lblPB_Property_H2_V4");
            this.lblPB_Property_H2_V4.Name = "lblPB_Property_H2_V4";
            this.lblPB_Property_H2_V4.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Event_WFormMouseMove);

            resources.ApplyResources(this.chbxPB_Property_H9_V4, "chbxPB_Property_H9_V4");
            this.chbxPB_Property_H9_V4.Name = "chbxPB_Property_H9_V4";
            this.chbxPB_Property_H9_V4.UseVisualStyleBackColor = true;
            this.chbxPB_Property_H9_V4.CheckedChanged += new System.EventHandler(this.Event_CheckboxChecked);
            this.chbxPB_Property_H9_V4.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Event_WFormMouseMove);

            resources.ApplyResources(this.chbxPB_Property_H9_V3, "chbxPB_Property_H9_V3");
            this.chbxPB_Property_H9_V3.Name = "chbxPB_Property_H9_V3";
            this.chbxPB_Property_H9_V3.UseVisualStyleBackColor = true;
            this.chbxPB_Property_H9_V3.CheckedChanged += new System.EventHandler(this.Event_CheckboxChecked);
            this.chbxPB_Property_H9_V3.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Event_WFormMouseMove);

            resources.ApplyResources(this.chbxPB_Property_H9_V2, "chbxPB_Property_H9_V2");
            this.chbxPB_Property_H9_V2.Name = "chbxPB_Property_H9_V2";
            this.chbxPB_Property_H9_V2.UseVisualStyleBackColor = true;
            this.chbxPB_Property_H9_V2.CheckedChanged += new System.EventHandler(this.Event_CheckboxChecked);
            this.chbxPB_Property_H9_V2.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Event_WFormMouseMove);

            resources.ApplyResources(this.chbxPB_Property_H8_V4, "chbxPB_Property_H8_V4");
            this.chbxPB_Property_H8_V4.Name = "chbxPB_Property_H8_V4";
            this.chbxPB_Property_H8_V4.UseVisualStyleBackColor = true;
            this.chbxPB_Property_H8_V4.CheckedChanged += new System.EventHandler(this.Event_CheckboxChecked);
            this.chbxPB_Property_H8_V4.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Event_WFormMouseMove);

            resources.ApplyResources(this.chbxPB_Property_H8_V3, "chbxPB_Property_H8_V3");
            this.chbxPB_Property_H8_V3.Name = "chbxPB_Property_H8_V3";
            this.chbxPB_Property_H8_V3.UseVisualStyleBackColor = true;
            this.chbxPB_Property_H8_V3.CheckedChanged += new System.EventHandler(this.Event_CheckboxChecked);
            this.chbxPB_Property_H8_V3.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Event_WFormMouseMove);

            resources.ApplyResources(this.chbxPB_Property_H8_V2, "chbxPB_Property_H8_V2");
            this.chbxPB_Property_H8_V2.Name = "chbxPB_Property_H8_V2";
            this.chbxPB_Property_H8_V2.UseVisualStyleBackColor = true;
            this.chbxPB_Property_H8_V2.CheckedChanged += new System.EventHandler(this.Event_CheckboxChecked);
            this.chbxPB_Property_H8_V2.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Event_WFormMouseMove);

            resources.ApplyResources(this.chbxPB_Property_H7_V3, "chbxPB_Property_H7_V3");
            this.chbxPB_Property_H7_V3.Name = "chbxPB_Property_H7_V3";
            this.chbxPB_Property_H7_V3.UseVisualStyleBackColor = true;
            this.chbxPB_Property_H7_V3.CheckedChanged += new System.EventHandler(this.Event_CheckboxChecked);
            this.chbxPB_Property_H7_V3.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Event_WFormMouseMove);

            resources.ApplyResources(this.chbxPB_Property_H7_V2, "chbxPB_Property_H7_V2");
            this.chbxPB_Property_H7_V2.Name = "chbxPB_Property_H7_V2";
            this.chbxPB_Property_H7_V2.UseVisualStyleBackColor = true;
            this.chbxPB_Property_H7_V2.CheckedChanged += new System.EventHandler(this.Event_CheckboxChecked);
            this.chbxPB_Property_H7_V2.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Event_WFormMouseMove);

            resources.ApplyResources(this.chbxPB_Property_H6_V4, "chbxPB_Property_H6_V4");
            this.chbxPB_Property_H6_V4.Name = "chbxPB_Property_H6_V4";
            this.chbxPB_Property_H6_V4.UseVisualStyleBackColor = true;
            this.chbxPB_Property_H6_V4.CheckedChanged += new System.EventHandler(this.Event_CheckboxChecked);
            this.chbxPB_Property_H6_V4.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Event_WFormMouseMove);

            resources.ApplyResources(this.chbxPB_Property_H6_V3, "chbxPB_Property_H6_V3");
            this.chbxPB_Property_H6_V3.Name = "chbxPB_Property_H6_V3";
            this.chbxPB_Property_H6_V3.UseVisualStyleBackColor = true;
            this.chbxPB_Property_H6_V3.CheckedChanged += new System.EventHandler(this.Event_CheckboxChecked);
            this.chbxPB_Property_H6_V3.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Event_WFormMouseMove);

            resources.ApplyResources(this.chbxPB_Property_H6_V2, "chbxPB_Property_H6_V2");
            this.chbxPB_Property_H6_V2.Name = "chbxPB_Property_H6_V2";
            this.chbxPB_Property_H6_V2.UseVisualStyleBackColor = true;
            this.chbxPB_Property_H6_V2.CheckedChanged += new System.EventHandler(this.Event_CheckboxChecked);
            this.chbxPB_Property_H6_V2.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Event_WFormMouseMove);

            resources.ApplyResources(this.chbxPB_Property_H5_V4, "chbxPB_Property_H5_V4");
            this.chbxPB_Property_H5_V4.Name = "chbxPB_Property_H5_V4";
            this.chbxPB_Property_H5_V4.UseVisualStyleBackColor = true;
            this.chbxPB_Property_H5_V4.CheckedChanged += new System.EventHandler(this.Event_CheckboxChecked);
            this.chbxPB_Property_H5_V4.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Event_WFormMouseMove);

            resources.ApplyResources(this.chbxPB_Property_H5_V3, "chbxPB_Property_H5_V3");
            this.chbxPB_Property_H5_V3.Name = "chbxPB_Property_H5_V3";
            this.chbxPB_Property_H5_V3.UseVisualStyleBackColor = true;
            this.chbxPB_Property_H5_V3.CheckedChanged += new System.EventHandler(this.Event_CheckboxChecked);
            this.chbxPB_Property_H5_V3.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Event_WFormMouseMove);

            resources.ApplyResources(this.chbxPB_Property_H5_V2, "chbxPB_Property_H5_V2");
            this.chbxPB_Property_H5_V2.Name = "chbxPB_Property_H5_V2";
            this.chbxPB_Property_H5_V2.UseVisualStyleBackColor = true;
            this.chbxPB_Property_H5_V2.CheckedChanged += new System.EventHandler(this.Event_CheckboxChecked);
            this.chbxPB_Property_H5_V2.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Event_WFormMouseMove);

            resources.ApplyResources(this.chbxPB_Property_H4_V4, "chbxPB_Property_H4_V4");
            this.chbxPB_Property_H4_V4.Name = "chbxPB_Property_H4_V4";
            this.chbxPB_Property_H4_V4.UseVisualStyleBackColor = true;
            this.chbxPB_Property_H4_V4.CheckedChanged += new System.EventHandler(this.Event_CheckboxChecked);
            this.chbxPB_Property_H4_V4.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Event_WFormMouseMove);

            resources.ApplyResources(this.chbxPB_Property_H4_V3, "chbxPB_Property_H4_V3");
            this.chbxPB_Property_H4_V3.Name = "chbxPB_Property_H4_V3";
            this.chbxPB_Property_H4_V3.UseVisualStyleBackColor = true;
            this.chbxPB_Property_H4_V3.CheckedChanged += new System.EventHandler(this.Event_CheckboxChecked);
            this.chbxPB_Property_H4_V3.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Event_WFormMouseMove);

            resources.ApplyResources(this.chbxPB_Property_H4_V2, "chbxPB_Property_H4_V2");
            this.chbxPB_Property_H4_V2.Name = "chbxPB_Property_H4_V2";
            this.chbxPB_Property_H4_V2.UseVisualStyleBackColor = true;
            this.chbxPB_Property_H4_V2.CheckedChanged += new System.EventHandler(this.Event_CheckboxChecked);
            this.chbxPB_Property_H4_V2.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Event_WFormMouseMove);

            resources.ApplyResources(this.chbxPB_Property_H3_V4, "chbxPB_Property_H3_V4");
            this.chbxPB_Property_H3_V4.Name = "chbxPB_Property_H3_V4";
            this.chbxPB_Property_H3_V4.UseVisualStyleBackColor = true;
            this.chbxPB_Property_H3_V4.CheckedChanged += new System.EventHandler(this.Event_CheckboxChecked);
            this.chbxPB_Property_H3_V4.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Event_WFormMouseMove);

            resources.ApplyResources(this.chbxPB_Property_H3_V3, "chbxPB_Property_H3_V3");
            this.chbxPB_Property_H3_V3.Name = "chbxPB_Property_H3_V3";
            this.chbxPB_Property_H3_V3.UseVisualStyleBackColor = true;
            this.chbxPB_Property_H3_V3.CheckedChanged += new System.EventHandler(this.Event_CheckboxChecked);
            this.chbxPB_Property_H3_V3.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Event_WFormMouseMove);

            resources.ApplyResources(this.chbxPB_Property_H3_V2, "chbxPB_Property_H3_V2");
            this.chbxPB_Property_H3_V2.Name = "chbxPB_Property_H3_V2";
            this.chbxPB_Property_H3_V2.UseVisualStyleBackColor = true;
            this.chbxPB_Property_H3_V2.CheckedChanged += new System.EventHandler(this.Event_CheckboxChecked);
            this.chbxPB_Property_H3_V2.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Event_WFormMouseMove);

            resources.ApplyResources(this.chbxPB_Property_H2_V4, "chbxPB_Property_H2_V4");
            this.chbxPB_Property_H2_V4.Name = "chbxPB_Property_H2_V4";
            this.chbxPB_Property_H2_V4.UseVisualStyleBackColor = true;
            this.chbxPB_Property_H2_V4.CheckedChanged += new System.EventHandler(this.Event_CheckboxChecked);
            this.chbxPB_Property_H2_V4.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Event_WFormMouseMove);

            resources.ApplyResources(this.chbxPB_Property_H2_V3, "chbxPB_Property_H2_V3");
            this.chbxPB_Property_H2_V3.Name = "chbxPB_Property_H2_V3";
            this.chbxPB_Property_H2_V3.UseVisualStyleBackColor = true;
            this.chbxPB_Property_H2_V3.CheckedChanged += new System.EventHandler(this.Event_CheckboxChecked);
            this.chbxPB_Property_H2_V3.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Event_WFormMouseMove);

            resources.ApplyResources(this.chbxPB_Property_H2_V2, "chbxPB_Property_H2_V2");
            this.chbxPB_Property_H2_V2.Name = "chbxPB_Property_H2_V2";
            this.chbxPB_Property_H2_V2.UseVisualStyleBackColor = true;
            this.chbxPB_Property_H2_V2.CheckedChanged += new System.EventHandler(this.Event_CheckboxChecked);
            this.chbxPB_Property_H2_V2.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Event_WFormMouseMove);

            resources.ApplyResources(this.chbxPB_Property_H1_V4, "chbxPB_Property_H1_V4");
            this.chbxPB_Property_H1_V4.Name = "chbxPB_Property_H1_V4";
            this.chbxPB_Property_H1_V4.UseVisualStyleBackColor = true;
            this.chbxPB_Property_H1_V4.CheckedChanged += new System.EventHandler(this.Event_CheckboxChecked);
            this.chbxPB_Property_H1_V4.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Event_WFormMouseMove);

            resources.ApplyResources(this.chbxPB_Property_H1_V3, "chbxPB_Property_H1_V3");
            this.chbxPB_Property_H1_V3.Name = "chbxPB_Property_H1_V3";
            this.chbxPB_Property_H1_V3.UseVisualStyleBackColor = true;
            this.chbxPB_Property_H1_V3.CheckedChanged += new System.EventHandler(this.Event_CheckboxChecked);
            this.chbxPB_Property_H1_V3.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Event_WFormMouseMove);

            this.cobxPB_Property_H7_V4.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cobxPB_Property_H7_V4.FormattingEnabled = true;
            resources.ApplyResources(this.cobxPB_Property_H7_V4, "cobxPB_Property_H7_V4");
            this.cobxPB_Property_H7_V4.Name = "cobxPB_Property_H7_V4";
            this.cobxPB_Property_H7_V4.SelectedIndexChanged += new System.EventHandler(this.Event_ComboboxIndexChanged);
            this.cobxPB_Property_H7_V4.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Event_WFormMouseMove);

            resources.ApplyResources(this.chbxPB_Property_H7_V4, "chbxPB_Property_H7_V4");
            this.chbxPB_Property_H7_V4.Name = "chbxPB_Property_H7_V4";
            this.chbxPB_Property_H7_V4.UseVisualStyleBackColor = true;
            this.chbxPB_Property_H7_V4.CheckedChanged += new System.EventHandler(this.Event_CheckboxChecked);
            this.chbxPB_Property_H7_V4.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Event_WFormMouseMove);

            this.cobxPB_Property_H9_V4.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cobxPB_Property_H9_V4.FormattingEnabled = true;
            resources.ApplyResources(this.cobxPB_Property_H9_V4, "cobxPB_Property_H9_V4");
            this.cobxPB_Property_H9_V4.Name = "cobxPB_Property_H9_V4";
            this.cobxPB_Property_H9_V4.SelectedIndexChanged += new System.EventHandler(this.Event_ComboboxIndexChanged);
            this.cobxPB_Property_H9_V4.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Event_WFormMouseMove);

            this.cobxPB_Property_H9_V3.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cobxPB_Property_H9_V3.FormattingEnabled = true;
            resources.ApplyResources(this.cobxPB_Property_H9_V3, "cobxPB_Property_H9_V3");
            this.cobxPB_Property_H9_V3.Name = "cobxPB_Property_H9_V3";
            this.cobxPB_Property_H9_V3.SelectedIndexChanged += new System.EventHandler(this.Event_ComboboxIndexChanged);
            this.cobxPB_Property_H9_V3.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Event_WFormMouseMove);

            this.cobxPB_Property_H8_V4.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cobxPB_Property_H8_V4.FormattingEnabled = true;
            resources.ApplyResources(this.cobxPB_Property_H8_V4, "cobxPB_Property_H8_V4");
            this.cobxPB_Property_H8_V4.Name = "cobxPB_Property_H8_V4";
            this.cobxPB_Property_H8_V4.SelectedIndexChanged += new System.EventHandler(this.Event_ComboboxIndexChanged);
            this.cobxPB_Property_H8_V4.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Event_WFormMouseMove);

            this.cobxPB_Property_H8_V3.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cobxPB_Property_H8_V3.FormattingEnabled = true;
            resources.ApplyResources(this.cobxPB_Property_H8_V3, "cobxPB_Property_H8_V3");
            this.cobxPB_Property_H8_V3.Name = "cobxPB_Property_H8_V3";
            this.cobxPB_Property_H8_V3.SelectedIndexChanged += new System.EventHandler(this.Event_ComboboxIndexChanged);
            this.cobxPB_Property_H8_V3.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Event_WFormMouseMove);

            this.cobxPB_Property_H7_V3.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cobxPB_Property_H7_V3.FormattingEnabled = true;
            resources.ApplyResources(this.cobxPB_Property_H7_V3, "cobxPB_Property_H7_V3");
            this.cobxPB_Property_H7_V3.Name = "cobxPB_Property_H7_V3";
            this.cobxPB_Property_H7_V3.SelectedIndexChanged += new System.EventHandler(this.Event_ComboboxIndexChanged);
            this.cobxPB_Property_H7_V3.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Event_WFormMouseMove);

            this.cobxPB_Property_H7_V2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cobxPB_Property_H7_V2.FormattingEnabled = true;
            resources.ApplyResources(this.cobxPB_Property_H7_V2, "cobxPB_Property_H7_V2");
            this.cobxPB_Property_H7_V2.Name = "cobxPB_Property_H7_V2";
            this.cobxPB_Property_H7_V2.SelectedIndexChanged += new System.EventHandler(this.Event_ComboboxIndexChanged);
            this.cobxPB_Property_H7_V2.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Event_WFormMouseMove);

            this.cobxPB_Property_H6_V4.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cobxPB_Property_H6_V4.FormattingEnabled = true;
            resources.ApplyResources(this.cobxPB_Property_H6_V4, "cobxPB_Property_H6_V4");
            this.cobxPB_Property_H6_V4.Name = "cobxPB_Property_H6_V4";
            this.cobxPB_Property_H6_V4.SelectedIndexChanged += new System.EventHandler(this.Event_ComboboxIndexChanged);
            this.cobxPB_Property_H6_V4.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Event_WFormMouseMove);

            this.cobxPB_Property_H6_V3.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cobxPB_Property_H6_V3.FormattingEnabled = true;
            resources.ApplyResources(this.cobxPB_Property_H6_V3, "cobxPB_Property_H6_V3");
            this.cobxPB_Property_H6_V3.Name = "cobxPB_Property_H6_V3";
            this.cobxPB_Property_H6_V3.SelectedIndexChanged += new System.EventHandler(this.Event_ComboboxIndexChanged);
            this.cobxPB_Property_H6_V3.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Event_WFormMouseMove);

            this.cobxPB_Property_H6_V2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cobxPB_Property_H6_V2.FormattingEnabled = true;
            resources.ApplyResources(this.cobxPB_Property_H6_V2, "cobxPB_Property_H6_V2");
            this.cobxPB_Property_H6_V2.Name = "cobxPB_Property_H6_V2";
            this.cobxPB_Property_H6_V2.SelectedIndexChanged += new System.EventHandler(this.Event_ComboboxIndexChanged);
            this.cobxPB_Property_H6_V2.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Event_WFormMouseMove);

            this.cobxPB_Property_H5_V4.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cobxPB_Property_H5_V4.FormattingEnabled = true;
            resources.ApplyResources(this.cobxPB_Property_H5_V4, "cobxPB_Property_H5_V4");
            this.cobxPB_Property_H5_V4.Name = "cobxPB_Property_H5_V4";
            this.cobxPB_Property_H5_V4.SelectedIndexChanged += new System.EventHandler(this.Event_ComboboxIndexChanged);
            this.cobxPB_Property_H5_V4.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Event_WFormMouseMove);

            this.cobxPB_Property_H5_V3.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cobxPB_Property_H5_V3.FormattingEnabled = true;
            resources.ApplyResources(this.cobxPB_Property_H5_V3, "cobxPB_Property_H5_V3");
            this.cobxPB_Property_H5_V3.Name = "cobxPB_Property_H5_V3";
            this.cobxPB_Property_H5_V3.SelectedIndexChanged += new System.EventHandler(this.Event_ComboboxIndexChanged);
            this.cobxPB_Property_H5_V3.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Event_WFormMouseMove);

            this.cobxPB_Property_H5_V2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cobxPB_Property_H5_V2.FormattingEnabled = true;
            resources.ApplyResources(this.cobxPB_Property_H5_V2, "cobxPB_Property_H5_V2");
            this.cobxPB_Property_H5_V2.Name = "cobxPB_Property_H5_V2";
            this.cobxPB_Property_H5_V2.SelectedIndexChanged += new System.EventHandler(this.Event_ComboboxIndexChanged);
            this.cobxPB_Property_H5_V2.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Event_WFormMouseMove);

            this.cobxPB_Property_H4_V4.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cobxPB_Property_H4_V4.FormattingEnabled = true;
            resources.ApplyResources(this.cobxPB_Property_H4_V4, "cobxPB_Property_H4_V4");
            this.cobxPB_Property_H4_V4.Name = "cobxPB_Property_H4_V4";
            this.cobxPB_Property_H4_V4.SelectedIndexChanged += new System.EventHandler(this.Event_ComboboxIndexChanged);
            this.cobxPB_Property_H4_V4.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Event_WFormMouseMove);

            this.cobxPB_Property_H4_V3.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cobxPB_Property_H4_V3.FormattingEnabled = true;
            resources.ApplyResources(this.cobxPB_Property_H4_V3, "cobxPB_Property_H4_V3");
            this.cobxPB_Property_H4_V3.Name = "cobxPB_Property_H4_V3";
            this.cobxPB_Property_H4_V3.SelectedIndexChanged += new System.EventHandler(this.Event_ComboboxIndexChanged);
            this.cobxPB_Property_H4_V3.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Event_WFormMouseMove);

            this.cobxPB_Property_H4_V2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cobxPB_Property_H4_V2.FormattingEnabled = true;
            resources.ApplyResources(this.cobxPB_Property_H4_V2, "cobxPB_Property_H4_V2");
            this.cobxPB_Property_H4_V2.Name = "cobxPB_Property_H4_V2";
            this.cobxPB_Property_H4_V2.SelectedIndexChanged += new System.EventHandler(this.Event_ComboboxIndexChanged);
            this.cobxPB_Property_H4_V2.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Event_WFormMouseMove);

            this.cobxPB_Property_H3_V4.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cobxPB_Property_H3_V4.FormattingEnabled = true;
            resources.ApplyResources(this.cobxPB_Property_H3_V4, "cobxPB_Property_H3_V4");
            this.cobxPB_Property_H3_V4.Name = "cobxPB_Property_H3_V4";
            this.cobxPB_Property_H3_V4.SelectedIndexChanged += new System.EventHandler(this.Event_ComboboxIndexChanged);
            this.cobxPB_Property_H3_V4.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Event_WFormMouseMove);

            this.cobxPB_Property_H3_V3.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cobxPB_Property_H3_V3.FormattingEnabled = true;
            resources.ApplyResources(this.cobxPB_Property_H3_V3, "cobxPB_Property_H3_V3");
            this.cobxPB_Property_H3_V3.Name = "cobxPB_Property_H3_V3";
            this.cobxPB_Property_H3_V3.SelectedIndexChanged += new System.EventHandler(this.Event_ComboboxIndexChanged);
            this.cobxPB_Property_H3_V3.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Event_WFormMouseMove);

            this.cobxPB_Property_H3_V2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cobxPB_Property_H3_V2.FormattingEnabled = true;
            resources.ApplyResources(this.cobxPB_Property_H3_V2, "cobxPB_Property_H3_V2");
            this.cobxPB_Property_H3_V2.Name = "cobxPB_Property_H3_V2";
            this.cobxPB_Property_H3_V2.SelectedIndexChanged += new System.EventHandler(this.Event_ComboboxIndexChanged);
            this.cobxPB_Property_H3_V2.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Event_WFormMouseMove);

            this.cobxPB_Property_H2_V4.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cobxPB_Property_H2_V4.FormattingEnabled = true;
            resources.ApplyResources(this.cobxPB_Property_H2_V4, "cobxPB_Property_H2_V4");
            this.cobxPB_Property_H2_V4.Name = "cobxPB_Property_H2_V4";
            this.cobxPB_Property_H2_V4.SelectedIndexChanged += new System.EventHandler(this.Event_ComboboxIndexChanged);
            this.cobxPB_Property_H2_V4.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Event_WFormMouseMove);

            this.cobxPB_Property_H2_V3.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cobxPB_Property_H2_V3.FormattingEnabled = true;
            resources.ApplyResources(this.cobxPB_Property_H2_V3, "cobxPB_Property_H2_V3");
            this.cobxPB_Property_H2_V3.Name = "cobxPB_Property_H2_V3";
            this.cobxPB_Property_H2_V3.SelectedIndexChanged += new System.EventHandler(this.Event_ComboboxIndexChanged);
            this.cobxPB_Property_H2_V3.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Event_WFormMouseMove);

            this.cobxPB_Property_H2_V2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cobxPB_Property_H2_V2.FormattingEnabled = true;
            resources.ApplyResources(this.cobxPB_Property_H2_V2, "cobxPB_Property_H2_V2");
            this.cobxPB_Property_H2_V2.Name = "cobxPB_Property_H2_V2";
            this.cobxPB_Property_H2_V2.SelectedIndexChanged += new System.EventHandler(this.Event_ComboboxIndexChanged);
            this.cobxPB_Property_H2_V2.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Event_WFormMouseMove);

            this.cobxPB_Property_H1_V4.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cobxPB_Property_H1_V4.FormattingEnabled = true;
            resources.ApplyResources(this.cobxPB_Property_H1_V4, "cobxPB_Property_H1_V4");
            this.cobxPB_Property_H1_V4.Name = "cobxPB_Property_H1_V4";
            this.cobxPB_Property_H1_V4.SelectedIndexChanged += new System.EventHandler(this.Event_ComboboxIndexChanged);
            this.cobxPB_Property_H1_V4.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Event_WFormMouseMove);

            this.cobxPB_Property_H1_V3.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cobxPB_Property_H1_V3.FormattingEnabled = true;
            resources.ApplyResources(this.cobxPB_Property_H1_V3, "cobxPB_Property_H1_V3");
            this.cobxPB_Property_H1_V3.Name = "cobxPB_Property_H1_V3";
            this.cobxPB_Property_H1_V3.SelectedIndexChanged += new System.EventHandler(this.Event_ComboboxIndexChanged);
            this.cobxPB_Property_H1_V3.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Event_WFormMouseMove);

            resources.ApplyResources(this.tbxPB_Property_H9_V2, "tbxPB_Property_H9_V2");
            this.tbxPB_Property_H9_V2.Name = "tbxPB_Property_H9_V2";
            this.tbxPB_Property_H9_V2.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Event_TextboxKeyPress);
            this.tbxPB_Property_H9_V2.KeyUp += new System.Windows.Forms.KeyEventHandler(this.Event_TextboxKeyUp);
            this.tbxPB_Property_H9_V2.Leave += new System.EventHandler(this.Event_TextboxLeave);
            this.tbxPB_Property_H9_V2.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Event_WFormMouseMove);

            resources.ApplyResources(this.tbxPB_Property_H9_V3, "tbxPB_Property_H9_V3");
            this.tbxPB_Property_H9_V3.Name = "tbxPB_Property_H9_V3";
            this.tbxPB_Property_H9_V3.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Event_TextboxKeyPress);
            this.tbxPB_Property_H9_V3.KeyUp += new System.Windows.Forms.KeyEventHandler(this.Event_TextboxKeyUp);
            this.tbxPB_Property_H9_V3.Leave += new System.EventHandler(this.Event_TextboxLeave);
            this.tbxPB_Property_H9_V3.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Event_WFormMouseMove);

            resources.ApplyResources(this.tbxPB_Property_H9_V4, "tbxPB_Property_H9_V4");
            this.tbxPB_Property_H9_V4.Name = "tbxPB_Property_H9_V4";
            this.tbxPB_Property_H9_V4.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Event_TextboxKeyPress);
            this.tbxPB_Property_H9_V4.KeyUp += new System.Windows.Forms.KeyEventHandler(this.Event_TextboxKeyUp);
            this.tbxPB_Property_H9_V4.Leave += new System.EventHandler(this.Event_TextboxLeave);
            this.tbxPB_Property_H9_V4.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Event_WFormMouseMove);

            resources.ApplyResources(this.tbxPB_Property_H8_V2, "tbxPB_Property_H8_V2");
            this.tbxPB_Property_H8_V2.Name = "tbxPB_Property_H8_V2";
            this.tbxPB_Property_H8_V2.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Event_TextboxKeyPress);
            this.tbxPB_Property_H8_V2.KeyUp += new System.Windows.Forms.KeyEventHandler(this.Event_TextboxKeyUp);
            this.tbxPB_Property_H8_V2.Leave += new System.EventHandler(this.Event_TextboxLeave);
            this.tbxPB_Property_H8_V2.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Event_WFormMouseMove);

            resources.ApplyResources(this.tbxPB_Property_H8_V3, "tbxPB_Property_H8_V3");
            this.tbxPB_Property_H8_V3.Name = "tbxPB_Property_H8_V3";
            this.tbxPB_Property_H8_V3.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Event_TextboxKeyPress);
            this.tbxPB_Property_H8_V3.KeyUp += new System.Windows.Forms.KeyEventHandler(this.Event_TextboxKeyUp);
            this.tbxPB_Property_H8_V3.Leave += new System.EventHandler(this.Event_TextboxLeave);
            this.tbxPB_Property_H8_V3.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Event_WFormMouseMove);

            resources.ApplyResources(this.tbxPB_Property_H8_V4, "tbxPB_Property_H8_V4");
            this.tbxPB_Property_H8_V4.Name = "tbxPB_Property_H8_V4";
            this.tbxPB_Property_H8_V4.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Event_TextboxKeyPress);
            this.tbxPB_Property_H8_V4.KeyUp += new System.Windows.Forms.KeyEventHandler(this.Event_TextboxKeyUp);
            this.tbxPB_Property_H8_V4.Leave += new System.EventHandler(this.Event_TextboxLeave);
            this.tbxPB_Property_H8_V4.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Event_WFormMouseMove);

            resources.ApplyResources(this.tbxPB_Property_H7_V2, "tbxPB_Property_H7_V2");
            this.tbxPB_Property_H7_V2.Name = "tbxPB_Property_H7_V2";
            this.tbxPB_Property_H7_V2.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Event_TextboxKeyPress);
            this.tbxPB_Property_H7_V2.KeyUp += new System.Windows.Forms.KeyEventHandler(this.Event_TextboxKeyUp);
            this.tbxPB_Property_H7_V2.Leave += new System.EventHandler(this.Event_TextboxLeave);
            this.tbxPB_Property_H7_V2.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Event_WFormMouseMove);

            resources.ApplyResources(this.tbxPB_Property_H7_V3, "tbxPB_Property_H7_V3");
            this.tbxPB_Property_H7_V3.Name = "tbxPB_Property_H7_V3";
            this.tbxPB_Property_H7_V3.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Event_TextboxKeyPress);
            this.tbxPB_Property_H7_V3.KeyUp += new System.Windows.Forms.KeyEventHandler(this.Event_TextboxKeyUp);
            this.tbxPB_Property_H7_V3.Leave += new System.EventHandler(this.Event_TextboxLeave);
            this.tbxPB_Property_H7_V3.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Event_WFormMouseMove);

            resources.ApplyResources(this.tbxPB_Property_H7_V4, "tbxPB_Property_H7_V4");
            this.tbxPB_Property_H7_V4.Name = "tbxPB_Property_H7_V4";
            this.tbxPB_Property_H7_V4.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Event_TextboxKeyPress);
            this.tbxPB_Property_H7_V4.KeyUp += new System.Windows.Forms.KeyEventHandler(this.Event_TextboxKeyUp);
            this.tbxPB_Property_H7_V4.Leave += new System.EventHandler(this.Event_TextboxLeave);
            this.tbxPB_Property_H7_V4.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Event_WFormMouseMove);

            resources.ApplyResources(this.tbxPB_Property_H6_V2, "tbxPB_Property_H6_V2");
            this.tbxPB_Property_H6_V2.Name = "tbxPB_Property_H6_V2";
            this.tbxPB_Property_H6_V2.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Event_TextboxKeyPress);
            this.tbxPB_Property_H6_V2.KeyUp += new System.Windows.Forms.KeyEventHandler(this.Event_TextboxKeyUp);
            this.tbxPB_Property_H6_V2.Leave += new System.EventHandler(this.Event_TextboxLeave);
            this.tbxPB_Property_H6_V2.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Event_WFormMouseMove);

            resources.ApplyResources(this.tbxPB_Property_H6_V3, "tbxPB_Property_H6_V3");
            this.tbxPB_Property_H6_V3.Name = "tbxPB_Property_H6_V3";
            this.tbxPB_Property_H6_V3.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Event_TextboxKeyPress);
            this.tbxPB_Property_H6_V3.KeyUp += new System.Windows.Forms.KeyEventHandler(this.Event_TextboxKeyUp);
            this.tbxPB_Property_H6_V3.Leave += new System.EventHandler(this.Event_TextboxLeave);
            this.tbxPB_Property_H6_V3.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Event_WFormMouseMove);

            resources.ApplyResources(this.tbxPB_Property_H6_V4, "tbxPB_Property_H6_V4");
            this.tbxPB_Property_H6_V4.Name = "tbxPB_Property_H6_V4";
            this.tbxPB_Property_H6_V4.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Event_TextboxKeyPress);
            this.tbxPB_Property_H6_V4.KeyUp += new System.Windows.Forms.KeyEventHandler(this.Event_TextboxKeyUp);
            this.tbxPB_Property_H6_V4.Leave += new System.EventHandler(this.Event_TextboxLeave);
            this.tbxPB_Property_H6_V4.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Event_WFormMouseMove);

            resources.ApplyResources(this.tbxPB_Property_H5_V2, "tbxPB_Property_H5_V2");
            this.tbxPB_Property_H5_V2.Name = "tbxPB_Property_H5_V2";
            this.tbxPB_Property_H5_V2.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Event_TextboxKeyPress);
            this.tbxPB_Property_H5_V2.KeyUp += new System.Windows.Forms.KeyEventHandler(this.Event_TextboxKeyUp);
            this.tbxPB_Property_H5_V2.Leave += new System.EventHandler(this.Event_TextboxLeave);
            this.tbxPB_Property_H5_V2.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Event_WFormMouseMove);

            resources.ApplyResources(this.tbxPB_Property_H5_V3, "tbxPB_Property_H5_V3");
            this.tbxPB_Property_H5_V3.Name = "tbxPB_Property_H5_V3";
            this.tbxPB_Property_H5_V3.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Event_TextboxKeyPress);
            this.tbxPB_Property_H5_V3.KeyUp += new System.Windows.Forms.KeyEventHandler(this.Event_TextboxKeyUp);
            this.tbxPB_Property_H5_V3.Leave += new System.EventHandler(this.Event_TextboxLeave);
            this.tbxPB_Property_H5_V3.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Event_WFormMouseMove);

            resources.ApplyResources(this.tbxPB_Property_H5_V4, "tbxPB_Property_H5_V4");
            this.tbxPB_Property_H5_V4.Name = "tbxPB_Property_H5_V4";
            this.tbxPB_Property_H5_V4.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Event_TextboxKeyPress);
            this.tbxPB_Property_H5_V4.KeyUp += new System.Windows.Forms.KeyEventHandler(this.Event_TextboxKeyUp);
            this.tbxPB_Property_H5_V4.Leave += new System.EventHandler(this.Event_TextboxLeave);
            this.tbxPB_Property_H5_V4.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Event_WFormMouseMove);

            resources.ApplyResources(this.tbxPB_Property_H4_V2, "tbxPB_Property_H4_V2");
            this.tbxPB_Property_H4_V2.Name = "tbxPB_Property_H4_V2";
            this.tbxPB_Property_H4_V2.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Event_TextboxKeyPress);
            this.tbxPB_Property_H4_V2.KeyUp += new System.Windows.Forms.KeyEventHandler(this.Event_TextboxKeyUp);
            this.tbxPB_Property_H4_V2.Leave += new System.EventHandler(this.Event_TextboxLeave);
            this.tbxPB_Property_H4_V2.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Event_WFormMouseMove);

            resources.ApplyResources(this.tbxPB_Property_H4_V3, "tbxPB_Property_H4_V3");
            this.tbxPB_Property_H4_V3.Name = "tbxPB_Property_H4_V3";
            this.tbxPB_Property_H4_V3.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Event_TextboxKeyPress);
            this.tbxPB_Property_H4_V3.KeyUp += new System.Windows.Forms.KeyEventHandler(this.Event_TextboxKeyUp);
            this.tbxPB_Property_H4_V3.Leave += new System.EventHandler(this.Event_TextboxLeave);
            this.tbxPB_Property_H4_V3.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Event_WFormMouseMove);

            resources.ApplyResources(this.tbxPB_Property_H4_V4, "tbxPB_Property_H4_V4");
            this.tbxPB_Property_H4_V4.Name = "tbxPB_Property_H4_V4";
            this.tbxPB_Property_H4_V4.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Event_TextboxKeyPress);
            this.tbxPB_Property_H4_V4.KeyUp += new System.Windows.Forms.KeyEventHandler(this.Event_TextboxKeyUp);
            this.tbxPB_Property_H4_V4.Leave += new System.EventHandler(this.Event_TextboxLeave);
            this.tbxPB_Property_H4_V4.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Event_WFormMouseMove);

            resources.ApplyResources(this.tbxPB_Property_H3_V2, "tbxPB_Property_H3_V2");
            this.tbxPB_Property_H3_V2.Name = "tbxPB_Property_H3_V2";
            this.tbxPB_Property_H3_V2.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Event_TextboxKeyPress);
            this.tbxPB_Property_H3_V2.KeyUp += new System.Windows.Forms.KeyEventHandler(this.Event_TextboxKeyUp);
            this.tbxPB_Property_H3_V2.Leave += new System.EventHandler(this.Event_TextboxLeave);
            this.tbxPB_Property_H3_V2.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Event_WFormMouseMove);

            resources.ApplyResources(this.tbxPB_Property_H3_V3, "tbxPB_Property_H3_V3");
            this.tbxPB_Property_H3_V3.Name = "tbxPB_Property_H3_V3";
            this.tbxPB_Property_H3_V3.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Event_TextboxKeyPress);
            this.tbxPB_Property_H3_V3.KeyUp += new System.Windows.Forms.KeyEventHandler(this.Event_TextboxKeyUp);
            this.tbxPB_Property_H3_V3.Leave += new System.EventHandler(this.Event_TextboxLeave);
            this.tbxPB_Property_H3_V3.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Event_WFormMouseMove);

            resources.ApplyResources(this.tbxPB_Property_H3_V4, "tbxPB_Property_H3_V4");
            this.tbxPB_Property_H3_V4.Name = "tbxPB_Property_H3_V4";
            this.tbxPB_Property_H3_V4.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Event_TextboxKeyPress);
            this.tbxPB_Property_H3_V4.KeyUp += new System.Windows.Forms.KeyEventHandler(this.Event_TextboxKeyUp);
            this.tbxPB_Property_H3_V4.Leave += new System.EventHandler(this.Event_TextboxLeave);
            this.tbxPB_Property_H3_V4.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Event_WFormMouseMove);

            resources.ApplyResources(this.tbxPB_Property_H2_V2, "tbxPB_Property_H2_V2");
            this.tbxPB_Property_H2_V2.Name = "tbxPB_Property_H2_V2";
            this.tbxPB_Property_H2_V2.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Event_TextboxKeyPress);
            this.tbxPB_Property_H2_V2.KeyUp += new System.Windows.Forms.KeyEventHandler(this.Event_TextboxKeyUp);
            this.tbxPB_Property_H2_V2.Leave += new System.EventHandler(this.Event_TextboxLeave);
            this.tbxPB_Property_H2_V2.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Event_WFormMouseMove);

            resources.ApplyResources(this.tbxPB_Property_H2_V3, "tbxPB_Property_H2_V3");
            this.tbxPB_Property_H2_V3.Name = "tbxPB_Property_H2_V3";
            this.tbxPB_Property_H2_V3.ReadOnlyChanged += new System.EventHandler(this.tbxPB_Property_H2_V3_ReadOnlyChanged);
            this.tbxPB_Property_H2_V3.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Event_TextboxKeyPress);
            this.tbxPB_Property_H2_V3.KeyUp += new System.Windows.Forms.KeyEventHandler(this.Event_TextboxKeyUp);
            this.tbxPB_Property_H2_V3.Leave += new System.EventHandler(this.Event_TextboxLeave);
            this.tbxPB_Property_H2_V3.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Event_WFormMouseMove);

            resources.ApplyResources(this.tbxPB_Property_H2_V4, "tbxPB_Property_H2_V4");
            this.tbxPB_Property_H2_V4.Name = "tbxPB_Property_H2_V4";
            this.tbxPB_Property_H2_V4.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Event_TextboxKeyPress);
            this.tbxPB_Property_H2_V4.KeyUp += new System.Windows.Forms.KeyEventHandler(this.Event_TextboxKeyUp);
            this.tbxPB_Property_H2_V4.Leave += new System.EventHandler(this.Event_TextboxLeave);
            this.tbxPB_Property_H2_V4.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Event_WFormMouseMove);

            resources.ApplyResources(this.tbxPB_Property_H1_V3, "tbxPB_Property_H1_V3");
            this.tbxPB_Property_H1_V3.Name = "tbxPB_Property_H1_V3";
            this.tbxPB_Property_H1_V3.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Event_TextboxKeyPress);
            this.tbxPB_Property_H1_V3.KeyUp += new System.Windows.Forms.KeyEventHandler(this.Event_TextboxKeyUp);
            this.tbxPB_Property_H1_V3.Leave += new System.EventHandler(this.Event_TextboxLeave);
            this.tbxPB_Property_H1_V3.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Event_WFormMouseMove);

            resources.ApplyResources(this.tbxPB_Property_H1_V4, "tbxPB_Property_H1_V4");
            this.tbxPB_Property_H1_V4.Name = "tbxPB_Property_H1_V4";
            this.tbxPB_Property_H1_V4.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Event_TextboxKeyPress);
            this.tbxPB_Property_H1_V4.KeyUp += new System.Windows.Forms.KeyEventHandler(this.Event_TextboxKeyUp);
            this.tbxPB_Property_H1_V4.Leave += new System.EventHandler(this.Event_TextboxLeave);
            this.tbxPB_Property_H1_V4.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Event_WFormMouseMove);

            this.cobxPB_Property_H8_V2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cobxPB_Property_H8_V2.FormattingEnabled = true;
            resources.ApplyResources(this.cobxPB_Property_H8_V2, "cobxPB_Property_H8_V2");
            this.cobxPB_Property_H8_V2.Name = "cobxPB_Property_H8_V2";
            this.cobxPB_Property_H8_V2.SelectedIndexChanged += new System.EventHandler(this.Event_ComboboxIndexChanged);
            this.cobxPB_Property_H8_V2.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Event_WFormMouseMove);

            this.cobxPB_Property_H9_V2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cobxPB_Property_H9_V2.FormattingEnabled = true;
            resources.ApplyResources(this.cobxPB_Property_H9_V2, "cobxPB_Property_H9_V2");
            this.cobxPB_Property_H9_V2.Name = "cobxPB_Property_H9_V2";
            this.cobxPB_Property_H9_V2.SelectedIndexChanged += new System.EventHandler(this.Event_ComboboxIndexChanged);
            this.cobxPB_Property_H9_V2.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Event_WFormMouseMove);

            resources.ApplyResources(this.lblPB_Property_H1_V2, "lblPB_Property_H1_V2");
            this.lblPB_Property_H1_V2.Name = "lblPB_Property_H1_V2";
            this.lblPB_Property_H1_V2.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Event_WFormMouseMove);

            resources.ApplyResources(this.chbxPB_Property_H1_V2, "chbxPB_Property_H1_V2");
            this.chbxPB_Property_H1_V2.Name = "chbxPB_Property_H1_V2";
            this.chbxPB_Property_H1_V2.UseVisualStyleBackColor = true;
            this.chbxPB_Property_H1_V2.CheckedChanged += new System.EventHandler(this.Event_CheckboxChecked);
            this.chbxPB_Property_H1_V2.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Event_WFormMouseMove);

            this.cobxPB_Property_H1_V2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cobxPB_Property_H1_V2.FormattingEnabled = true;
            resources.ApplyResources(this.cobxPB_Property_H1_V2, "cobxPB_Property_H1_V2");
            this.cobxPB_Property_H1_V2.Name = "cobxPB_Property_H1_V2";
            this.cobxPB_Property_H1_V2.SelectedIndexChanged += new System.EventHandler(this.Event_ComboboxIndexChanged);
            this.cobxPB_Property_H1_V2.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Event_WFormMouseMove);

            resources.ApplyResources(this.tbxPB_Property_H1_V2, "tbxPB_Property_H1_V2");
            this.tbxPB_Property_H1_V2.Name = "tbxPB_Property_H1_V2";
            this.tbxPB_Property_H1_V2.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Event_TextboxKeyPress);
            this.tbxPB_Property_H1_V2.KeyUp += new System.Windows.Forms.KeyEventHandler(this.Event_TextboxKeyUp);
            this.tbxPB_Property_H1_V2.Leave += new System.EventHandler(this.Event_TextboxLeave);
            this.tbxPB_Property_H1_V2.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Event_WFormMouseMove);

            this.spDown.BackColor = System.Drawing.Color.DarkGray;
            resources.ApplyResources(this.spDown, "spDown");
            this.spDown.Name = "spDown";
            this.spDown.TabStop = false;

            this.plBottom.Controls.Add(this.lblDescriptionHeader);
            this.plBottom.Controls.Add(this.lblDescription);
            resources.ApplyResources(this.plBottom, "plBottom");
            this.plBottom.Name = "plBottom";

            resources.ApplyResources(this.lblDescriptionHeader, "lblDescriptionHeader");
            this.lblDescriptionHeader.Name = "lblDescriptionHeader";

            resources.ApplyResources(this.lblDescription, "lblDescription");
            this.lblDescription.Name = "lblDescription";

            this.epErrorProvider.ContainerControl = this;

            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.plBottom);
            this.Controls.Add(this.spDown);
            this.Controls.Add(this.plTop);
            this.Name = "PropertyBox";
            this.Leave += new System.EventHandler(this.PropertyBox_Leave);
            this.plTop.ResumeLayout(false);
            this.plTop.PerformLayout();
            this.plBottom.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.epErrorProvider)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Label lblKonfigProperties;
        private System.Windows.Forms.Panel plTop;
        private System.Windows.Forms.Splitter spDown;
        private System.Windows.Forms.Panel plBottom;
        private System.Windows.Forms.Label lblDescriptionHeader;
        private System.Windows.Forms.Label lblDescription;
        private System.Windows.Forms.RadioButton rbtnDupd;
        private System.Windows.Forms.RadioButton rbtnQchg;
        private System.Windows.Forms.RadioButton rbtnDchg;
        private System.Windows.Forms.RadioButton rbtnNone;
        private System.Windows.Forms.Label lblPB_Property_H9_V1;
        private System.Windows.Forms.Label lblPB_Property_H8_V1;
        private System.Windows.Forms.Label lblPB_Property_H7_V1;
        private System.Windows.Forms.Label lblPB_Property_H6_V1;
        private System.Windows.Forms.Label lblPB_Property_H5_V1;
        private System.Windows.Forms.Label lblPB_Property_H4_V1;
        private System.Windows.Forms.Label lblPB_Property_H3_V1;
        private System.Windows.Forms.Label lblPB_Property_H1_V1;
        private System.Windows.Forms.Label lblPB_Property_H2_V1;
        private System.Windows.Forms.Label lblPB_Property_H9_V2;
        private System.Windows.Forms.Label lblPB_Property_H9_V3;
        private System.Windows.Forms.Label lblPB_Property_H9_V4;
        private System.Windows.Forms.Label lblPB_Property_H8_V2;
        private System.Windows.Forms.Label lblPB_Property_H8_V3;
        private System.Windows.Forms.Label lblPB_Property_H8_V4;
        private System.Windows.Forms.Label lblPB_Property_H7_V2;
        private System.Windows.Forms.Label lblPB_Property_H7_V3;
        private System.Windows.Forms.Label lblPB_Property_H7_V4;
        private System.Windows.Forms.Label lblPB_Property_H6_V2;
        private System.Windows.Forms.Label lblPB_Property_H6_V3;
        private System.Windows.Forms.Label lblPB_Property_H6_V4;
        private System.Windows.Forms.Label lblPB_Property_H5_V2;
        private System.Windows.Forms.Label lblPB_Property_H5_V3;
        private System.Windows.Forms.Label lblPB_Property_H5_V4;
        private System.Windows.Forms.Label lblPB_Property_H4_V2;
        private System.Windows.Forms.Label lblPB_Property_H4_V3;
        private System.Windows.Forms.Label lblPB_Property_H4_V4;
        private System.Windows.Forms.Label lblPB_Property_H3_V2;
        private System.Windows.Forms.Label lblPB_Property_H3_V3;
        private System.Windows.Forms.Label lblPB_Property_H3_V4;
        private System.Windows.Forms.Label lblPB_Property_H1_V2;
        private System.Windows.Forms.Label lblPB_Property_H1_V3;
        private System.Windows.Forms.Label lblPB_Property_H1_V4;
        private System.Windows.Forms.Label lblPB_Property_H2_V2;
        private System.Windows.Forms.Label lblPB_Property_H2_V3;
        private System.Windows.Forms.Label lblPB_Property_H2_V4;
        private System.Windows.Forms.CheckBox chbxPB_Property_H9_V4;
        private System.Windows.Forms.CheckBox chbxPB_Property_H9_V3;
        private System.Windows.Forms.CheckBox chbxPB_Property_H9_V2;
        private System.Windows.Forms.CheckBox chbxPB_Property_H8_V4;
        private System.Windows.Forms.CheckBox chbxPB_Property_H8_V3;
        private System.Windows.Forms.CheckBox chbxPB_Property_H8_V2;
        private System.Windows.Forms.CheckBox chbxPB_Property_H7_V3;
        private System.Windows.Forms.CheckBox chbxPB_Property_H7_V2;
        private System.Windows.Forms.CheckBox chbxPB_Property_H6_V4;
        private System.Windows.Forms.CheckBox chbxPB_Property_H6_V3;
        private System.Windows.Forms.CheckBox chbxPB_Property_H6_V2;
        private System.Windows.Forms.CheckBox chbxPB_Property_H5_V4;
        private System.Windows.Forms.CheckBox chbxPB_Property_H5_V3;
        private System.Windows.Forms.CheckBox chbxPB_Property_H5_V2;
        private System.Windows.Forms.CheckBox chbxPB_Property_H4_V4;
        private System.Windows.Forms.CheckBox chbxPB_Property_H4_V3;
        private System.Windows.Forms.CheckBox chbxPB_Property_H4_V2;
        private System.Windows.Forms.CheckBox chbxPB_Property_H3_V4;
        private System.Windows.Forms.CheckBox chbxPB_Property_H3_V3;
        private System.Windows.Forms.CheckBox chbxPB_Property_H3_V2;
        private System.Windows.Forms.CheckBox chbxPB_Property_H2_V4;
        private System.Windows.Forms.CheckBox chbxPB_Property_H2_V3;
        private System.Windows.Forms.CheckBox chbxPB_Property_H2_V2;
        private System.Windows.Forms.CheckBox chbxPB_Property_H1_V4;
        private System.Windows.Forms.CheckBox chbxPB_Property_H1_V3;
        private System.Windows.Forms.CheckBox chbxPB_Property_H1_V2;
        private System.Windows.Forms.ComboBox cobxPB_Property_H7_V4;
        private System.Windows.Forms.CheckBox chbxPB_Property_H7_V4;
        private System.Windows.Forms.ComboBox cobxPB_Property_H9_V4;
        private System.Windows.Forms.ComboBox cobxPB_Property_H9_V3;
        private System.Windows.Forms.ComboBox cobxPB_Property_H9_V2;
        private System.Windows.Forms.ComboBox cobxPB_Property_H8_V4;
        private System.Windows.Forms.ComboBox cobxPB_Property_H8_V3;
        private System.Windows.Forms.ComboBox cobxPB_Property_H8_V2;
        private System.Windows.Forms.ComboBox cobxPB_Property_H7_V3;
        private System.Windows.Forms.ComboBox cobxPB_Property_H7_V2;
        private System.Windows.Forms.ComboBox cobxPB_Property_H6_V4;
        private System.Windows.Forms.ComboBox cobxPB_Property_H6_V3;
        private System.Windows.Forms.ComboBox cobxPB_Property_H6_V2;
        private System.Windows.Forms.ComboBox cobxPB_Property_H5_V4;
        private System.Windows.Forms.ComboBox cobxPB_Property_H5_V3;
        private System.Windows.Forms.ComboBox cobxPB_Property_H5_V2;
        private System.Windows.Forms.ComboBox cobxPB_Property_H4_V4;
        private System.Windows.Forms.ComboBox cobxPB_Property_H4_V3;
        private System.Windows.Forms.ComboBox cobxPB_Property_H4_V2;
        private System.Windows.Forms.ComboBox cobxPB_Property_H3_V4;
        private System.Windows.Forms.ComboBox cobxPB_Property_H3_V3;
        private System.Windows.Forms.ComboBox cobxPB_Property_H3_V2;
        private System.Windows.Forms.ComboBox cobxPB_Property_H2_V4;
        private System.Windows.Forms.ComboBox cobxPB_Property_H2_V3;
        private System.Windows.Forms.ComboBox cobxPB_Property_H2_V2;
        private System.Windows.Forms.ComboBox cobxPB_Property_H1_V4;
        private System.Windows.Forms.ComboBox cobxPB_Property_H1_V3;
        private System.Windows.Forms.ComboBox cobxPB_Property_H1_V2;
        private System.Windows.Forms.TextBox tbxPB_Property_H9_V2;
        private System.Windows.Forms.TextBox tbxPB_Property_H9_V3;
        private System.Windows.Forms.TextBox tbxPB_Property_H9_V4;
        private System.Windows.Forms.TextBox tbxPB_Property_H8_V2;
        private System.Windows.Forms.TextBox tbxPB_Property_H8_V3;
        private System.Windows.Forms.TextBox tbxPB_Property_H8_V4;
        private System.Windows.Forms.TextBox tbxPB_Property_H7_V2;
        private System.Windows.Forms.TextBox tbxPB_Property_H7_V3;
        private System.Windows.Forms.TextBox tbxPB_Property_H7_V4;
        private System.Windows.Forms.TextBox tbxPB_Property_H6_V2;
        private System.Windows.Forms.TextBox tbxPB_Property_H6_V3;
        private System.Windows.Forms.TextBox tbxPB_Property_H6_V4;
        private System.Windows.Forms.TextBox tbxPB_Property_H5_V2;
        private System.Windows.Forms.TextBox tbxPB_Property_H5_V3;
        private System.Windows.Forms.TextBox tbxPB_Property_H5_V4;
        private System.Windows.Forms.TextBox tbxPB_Property_H4_V2;
        private System.Windows.Forms.TextBox tbxPB_Property_H4_V3;
        private System.Windows.Forms.TextBox tbxPB_Property_H4_V4;
        private System.Windows.Forms.TextBox tbxPB_Property_H3_V2;
        private System.Windows.Forms.TextBox tbxPB_Property_H3_V3;
        private System.Windows.Forms.TextBox tbxPB_Property_H3_V4;
        private System.Windows.Forms.TextBox tbxPB_Property_H2_V2;
        private System.Windows.Forms.TextBox tbxPB_Property_H2_V3;
        private System.Windows.Forms.TextBox tbxPB_Property_H2_V4;
        private System.Windows.Forms.TextBox tbxPB_Property_H1_V2;
        private System.Windows.Forms.TextBox tbxPB_Property_H1_V3;
        private System.Windows.Forms.TextBox tbxPB_Property_H1_V4;
        private System.Windows.Forms.ErrorProvider epErrorProvider;
        private System.Windows.Forms.ToolTip ttTooltip;
    }
}
