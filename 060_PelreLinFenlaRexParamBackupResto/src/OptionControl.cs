/*
 * Options page that shows the parameter backup default directory in a read-only text box. A browse
 * button lets the user pick another folder, and Save writes the shown value back to OptionsHelper.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;



namespace PelreLin.FenlaRex.ParamBackupRestore
{
	public class OptionControl : UserControl
	{
		#region | Constructor |

		public OptionControl()
		{
			InitializeComponent();
			// Loads the stored setting only after InitializeComponent has created the text box.
			TBParamBackupDefaultDirectory.Text = OptionsHelper.ParameterBackupDefaultDirectory;
		}

		#endregion

		#region | Component designs |

		private System.ComponentModel.IContainer components;

		protected override void Dispose( bool disposing )
		{
			if( disposing && (components != null) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.LabelParamBackupDefaultDirectory = new System.Windows.Forms.Label();
			this.TBParamBackupDefaultDirectory = new System.Windows.Forms.TextBox();
			this.BtnBrowseDirectory = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// LabelParamBackupDefaultDirectory
			// 
			this.LabelParamBackupDefaultDirectory.AutoSize = true;
			this.LabelParamBackupDefaultDirectory.Location = new System.Drawing.Point(1, 3);
			this.LabelParamBackupDefaultDirectory.Name = "LabelParamBackupDefaultDirectory";
			this.LabelParamBackupDefaultDirectory.Size = new System.Drawing.Size(180, 13);
			this.LabelParamBackupDefaultDirectory.TabIndex = 3;
			this.LabelParamBackupDefaultDirectory.Text = "Parameter Backup Default Directory:";
			// 
			// TBParamBackupDefaultDirectory
			// 
			this.TBParamBackupDefaultDirectory.Location = new System.Drawing.Point(16, 21);
			this.TBParamBackupDefaultDirectory.Name = "TBParamBackupDefaultDirectory";
			this.TBParamBackupDefaultDirectory.ReadOnly = true;
			this.TBParamBackupDefaultDirectory.Size = new System.Drawing.Size(400, 20);
			this.TBParamBackupDefaultDirectory.TabIndex = 4;
			// 
			// BtnBrowseDirectory
			// 
			this.BtnBrowseDirectory.Location = new System.Drawing.Point(420, 19);
			this.BtnBrowseDirectory.Name = "BtnBrowseDirectory";
			this.BtnBrowseDirectory.Size = new System.Drawing.Size(31, 23);
			this.BtnBrowseDirectory.TabIndex = 5;
			this.BtnBrowseDirectory.Text = "...";
			this.BtnBrowseDirectory.UseVisualStyleBackColor = true;
			this.BtnBrowseDirectory.Click += new System.EventHandler(this.BtnBrowseDirectory_Click);
			// 
			// OptionControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.BtnBrowseDirectory);
			this.Controls.Add(this.TBParamBackupDefaultDirectory);
			this.Controls.Add(this.LabelParamBackupDefaultDirectory);
			this.Name = "OptionControl";
			this.Size = new System.Drawing.Size(535, 280);
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		#region | Controls |

		private System.Windows.Forms.Label LabelParamBackupDefaultDirectory;
		private System.Windows.Forms.TextBox TBParamBackupDefaultDirectory;
		private System.Windows.Forms.Button BtnBrowseDirectory;
		#endregion

		#region | Service functions |

		/// <summary>
		/// Always returns true and leaves stMessage and failedControl untouched. Because the text
		/// box is read-only, it can only hold the loaded value or a browsed path.
		/// </summary>
		public bool Save( ref string stMessage, ref Control failedControl )
		{
			OptionsHelper.ParameterBackupDefaultDirectory = TBParamBackupDefaultDirectory.Text;

			return true;
		}

		#endregion

		#region | Behavior functions |

		private void BtnBrowseDirectory_Click(object sender, EventArgs e)
		{
			FolderBrowserDialog dlg = new FolderBrowserDialog();
			dlg.Description = Resources.OPTIONS_PARAM_BACKUP_DEFAULT_DIRECTORY_DESC;
			dlg.ShowDialog();
			// The ShowDialog result is not checked. Instead, an empty SelectedPath keeps the
			// previous text when no folder was chosen.
			if (!string.IsNullOrEmpty(dlg.SelectedPath))
			{
				TBParamBackupDefaultDirectory.Text = dlg.SelectedPath;
			}
		}
		#endregion
	}
}
