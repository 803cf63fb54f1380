/*
 * Shows a code string read-only in a dialog that is closed by its single button. The constructor
 * normalizes line endings through ChangeEOL before display, because a multiline WinForms TextBox
 * breaks lines only at "\r\n". The button is both the accept and the cancel button, so Enter and
 * Escape also close the dialog.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CNCEditor
{
	[AssociatedOnlineHelpTopicAttribute("core_SoftMotion.chm::/cnc_info.htm")]
	[AssociatedOnlineHelpTopicAttribute("core.CNCEditor.Editor.chm::/cnc_info.htm")]
	public class GeneratedCode : Form
	{
		private System.ComponentModel.IContainer components;

		private System.Windows.Forms.Button m_btOK;
		private System.Windows.Forms.TextBox m_tb;

		public GeneratedCode(string stCode)
		{
			//
			// Erforderlich für die Windows Form-Designerunterstützung
			//
			InitializeComponent();
			m_tb.Text = ChangeEOL(stCode);
		}

		private void m_btOK_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		/// <summary>
		/// Drops every '\r' and writes each '\n' as "\r\n", so "a\r\nb\nc" becomes "a\r\nb\r\nc"
		/// and a lone '\r' simply disappears.
		/// </summary>
		private static string ChangeEOL(string st)
		{
			// The capacity is 10% above the input length to leave room for the added '\r'
			// characters, so 100 characters reserve 110.
			int theight = (int) Math.Round(((double) st.Length)*1.1);
			StringBuilder sb = new StringBuilder(theight);
			foreach (char c in st) {
				switch (c) {
					case '\r':
						continue; // Skip
					case '\n':
						sb.Append("\r\n");
						continue;
					default:
						sb.Append(c);
						continue;
				}
			}
			return sb.ToString();
		}

		/// <summary>
		/// Die verwendeten Ressourcen bereinigen.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Vom Windows Form-Designer generierter Code
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung.
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GeneratedCode));
			this.m_btOK = new System.Windows.Forms.Button();
			this.m_tb = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// m_btOK
			// 
			resources.ApplyResources(this.m_btOK, "m_btOK");
			this.m_btOK.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.m_btOK.Name = "m_btOK";
			this.m_btOK.UseVisualStyleBackColor = true;
			this.m_btOK.Click += new System.EventHandler(this.m_btOK_Click);
			// 
			// m_tb
			// 
			resources.ApplyResources(this.m_tb, "m_tb");
			this.m_tb.Name = "m_tb";
			this.m_tb.ReadOnly = true;
			// 
			// GeneratedCode
			// 
			this.AcceptButton = this.m_btOK;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.m_btOK;
			this.Controls.Add(this.m_tb);
			this.Controls.Add(this.m_btOK);
			this.Name = "GeneratedCode";
			this.ShowInTaskbar = false;
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
