using System.Drawing;
using System;
namespace ELREVIA.OpcUaClientEditor.Datasources
{
    partial class ServerConfiguration
    {
        private global::System.ComponentModel.IContainer components;
        private global::System.Windows.Forms.TextBox TxtServerEndpointUri;
        private global::System.Windows.Forms.Label LblServerUri;
        private global::System.Windows.Forms.GroupBox GroupSecurity;
        private global::System.Windows.Forms.ComboBox ComboBoxMessageSecurityMode;
        private global::System.Windows.Forms.Label label2;
        private global::System.Windows.Forms.Label label1;
        private global::System.Windows.Forms.ComboBox ComboBoxSecurityPolicies;
        private global::System.Windows.Forms.RadioButton RadioModelFromServer;
        private global::System.Windows.Forms.RadioButton RadioFromXML;
        private global::System.Windows.Forms.GroupBox groupBox1;
        private global::System.Windows.Forms.ComboBox ComboBoxInformationModel;
        private global::System.Windows.Forms.Button ButtonSelectConfigVariable;
        private global::System.Windows.Forms.GroupBox groupBox3;
        private global::System.Windows.Forms.RadioButton RadioStaticConfig;
        private global::System.Windows.Forms.RadioButton RadioDynamicConfig;
        private global::System.Windows.Forms.TextBox TxtInformationModelSource;
        private SingleLineIECTextEditorControl TxtDynamicConfigVariable;

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(ServerConfiguration));
            this.TxtServerEndpointUri = new System.Windows.Forms.TextBox();
            this.LblServerUri = new System.Windows.Forms.Label();
            this.GroupSecurity = new System.Windows.Forms.GroupBox();
            this.ComboBoxMessageSecurityMode = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.ComboBoxSecurityPolicies = new System.Windows.Forms.ComboBox();
            this.RadioModelFromServer = new System.Windows.Forms.RadioButton();
            this.RadioFromXML = new System.Windows.Forms.RadioButton();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.TxtInformationModelSource = new System.Windows.Forms.TextBox();
            this.ComboBoxInformationModel = new System.Windows.Forms.ComboBox();
            this.ButtonSelectConfigVariable = new System.Windows.Forms.Button();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.TxtDynamicConfigVariable = new SingleLineIECTextEditorControl();
            this.RadioStaticConfig = new System.Windows.Forms.RadioButton();
            this.RadioDynamicConfig = new System.Windows.Forms.RadioButton();
            this.GroupSecurity.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.SuspendLayout();
            // 
            // TxtServerEndpointUri
            // 
            resources.ApplyResources(this.TxtServerEndpointUri, "TxtServerEndpointUri");
            this.TxtServerEndpointUri.Name = "TxtServerEndpointUri";
            this.TxtServerEndpointUri.TextChanged += new System.EventHandler(this.TxtServerEndpointUri_TextChanged);
            this.TxtServerEndpointUri.Validated += new System.EventHandler(this.TxtServerEndpointUri_Validated);
            // 
            // LblServerUri
            // 
            resources.ApplyResources(this.LblServerUri, "LblServerUri");
            this.LblServerUri.Name = "LblServerUri";
            // 
            // GroupSecurity
            // 
            resources.ApplyResources(this.GroupSecurity, "GroupSecurity");
            this.GroupSecurity.Controls.Add(this.ComboBoxMessageSecurityMode);
            this.GroupSecurity.Controls.Add(this.label2);
            this.GroupSecurity.Controls.Add(this.label1);
            this.GroupSecurity.Controls.Add(this.ComboBoxSecurityPolicies);
            this.GroupSecurity.Name = "GroupSecurity";
            this.GroupSecurity.TabStop = false;
            // 
            // ComboBoxMessageSecurityMode
            // 
            resources.ApplyResources(this.ComboBoxMessageSecurityMode, "ComboBoxMessageSecurityMode");
            this.ComboBoxMessageSecurityMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ComboBoxMessageSecurityMode.FormattingEnabled = true;
            this.ComboBoxMessageSecurityMode.Name = "ComboBoxMessageSecurityMode";
            this.ComboBoxMessageSecurityMode.SelectedIndexChanged += new System.EventHandler(this.ComboBoxMessageSecurityMode_SelectedIndexChanged);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // ComboBoxSecurityPolicies
            // 
            resources.ApplyResources(this.ComboBoxSecurityPolicies, "ComboBoxSecurityPolicies");
            this.ComboBoxSecurityPolicies.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ComboBoxSecurityPolicies.FormattingEnabled = true;
            this.ComboBoxSecurityPolicies.Name = "ComboBoxSecurityPolicies";
            this.ComboBoxSecurityPolicies.SelectedIndexChanged += new System.EventHandler(this.ComboBoxSecurityPolicies_SelectedIndexChanged);
            // 
            // RadioModelFromServer
            // 
            resources.ApplyResources(this.RadioModelFromServer, "RadioModelFromServer");
            this.RadioModelFromServer.Name = "RadioModelFromServer";
            this.RadioModelFromServer.TabStop = true;
            this.RadioModelFromServer.UseVisualStyleBackColor = true;
            this.RadioModelFromServer.CheckedChanged += new System.EventHandler(this.RadioModelFromServer_CheckedChanged);
            // 
            // RadioFromXML
            // 
            resources.ApplyResources(this.RadioFromXML, "RadioFromXML");
            this.RadioFromXML.Name = "RadioFromXML";
            this.RadioFromXML.TabStop = true;
            this.RadioFromXML.UseVisualStyleBackColor = true;
            this.RadioFromXML.CheckedChanged += new System.EventHandler(this.RadioFromXML_CheckedChanged);
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this.TxtInformationModelSource);
            this.groupBox1.Controls.Add(this.ComboBoxInformationModel);
            this.groupBox1.Controls.Add(this.RadioModelFromServer);
            this.groupBox1.Controls.Add(this.RadioFromXML);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // TxtInformationModelSource
            // 
            resources.ApplyResources(this.TxtInformationModelSource, "TxtInformationModelSource");
            this.TxtInformationModelSource.Name = "TxtInformationModelSource";
            this.TxtInformationModelSource.TextChanged += new System.EventHandler(this.TxtInformationModelSource_TextChanged);
            // 
            // ComboBoxInformationModel
            // 
            resources.ApplyResources(this.ComboBoxInformationModel, "ComboBoxInformationModel");
            this.ComboBoxInformationModel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ComboBoxInformationModel.FormattingEnabled = true;
            this.ComboBoxInformationModel.Name = "ComboBoxInformationModel";
            this.ComboBoxInformationModel.SelectedIndexChanged += new System.EventHandler(this.ComboBoxInformationModel_SelectedIndexChanged);
            // 
            // ButtonSelectConfigVariable
            // 
            resources.ApplyResources(this.ButtonSelectConfigVariable, "ButtonSelectConfigVariable");
            this.ButtonSelectConfigVariable.Name = "ButtonSelectConfigVariable";
            this.ButtonSelectConfigVariable.UseVisualStyleBackColor = true;
            this.ButtonSelectConfigVariable.Click += new System.EventHandler(this.ButtonSelectConfigVariable_Click);
            // 
            // groupBox3
            // 
            resources.ApplyResources(this.groupBox3, "groupBox3");
            this.groupBox3.Controls.Add(this.TxtDynamicConfigVariable);
            this.groupBox3.Controls.Add(this.RadioStaticConfig);
            this.groupBox3.Controls.Add(this.ButtonSelectConfigVariable);
            this.groupBox3.Controls.Add(this.GroupSecurity);
            this.groupBox3.Controls.Add(this.RadioDynamicConfig);
            this.groupBox3.Controls.Add(this.TxtServerEndpointUri);
            this.groupBox3.Controls.Add(this.LblServerUri);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.TabStop = false;
            // 
            // TxtDynamicConfigVariable
            // 
            resources.ApplyResources(this.TxtDynamicConfigVariable, "TxtDynamicConfigVariable");
            this.TxtDynamicConfigVariable.Name = "TxtDynamicConfigVariable";
            // 
            // RadioStaticConfig
            // 
            resources.ApplyResources(this.RadioStaticConfig, "RadioStaticConfig");
            this.RadioStaticConfig.Name = "RadioStaticConfig";
            this.RadioStaticConfig.TabStop = true;
            this.RadioStaticConfig.UseVisualStyleBackColor = true;
            this.RadioStaticConfig.CheckedChanged += new System.EventHandler(this.RadioStaticConfig_CheckedChanged);
            // 
            // RadioDynamicConfig
            // 
            resources.ApplyResources(this.RadioDynamicConfig, "RadioDynamicConfig");
            this.RadioDynamicConfig.Name = "RadioDynamicConfig";
            this.RadioDynamicConfig.TabStop = true;
            this.RadioDynamicConfig.UseVisualStyleBackColor = true;
            this.RadioDynamicConfig.CheckedChanged += new System.EventHandler(this.RadioDynamicConfig_CheckedChanged);
            // 
            // ServerConfiguration
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox1);
            this.Name = "ServerConfiguration";
            this.GroupSecurity.ResumeLayout(false);
            this.GroupSecurity.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion
    }
}
