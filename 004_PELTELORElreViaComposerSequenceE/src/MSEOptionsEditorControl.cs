/*
 * Mirrors the sequence editor's display settings, which are held as static members of
 * MSEConstantOptions. The constructor copies every current setting into the check boxes, text
 * boxes, color pickers and font buttons. Each event handler then writes its control's new value
 * straight back to MSEConstantOptions, so a change takes effect at once and there is no apply or
 * cancel step. The two size text boxes are range-checked when focus leaves them, and font choices
 * are checked against a size limit before they are stored.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.ComposerSequenceEditor
{
	/// <summary>
	/// A UserControl as Option Editor control
	/// </summary>
	[AssociatedOnlineHelpTopic("core_Application_Composer.chm::/ac_sequenceeditor_options.htm")]
	[AssociatedOnlineHelpTopic("core_Application_Composer.chm::/ac_options.htm")]
	public partial class MSEOptionsEditorControl : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// InitializeComponent has already wired the CheckedChanged handlers, so setting Checked to
		/// a value other than the designer default raises the handler, which writes back the value
		/// just read.
		/// </summary>
		public MSEOptionsEditorControl()
		{			
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			this.m_checkShowRef.Checked = MSEConstantOptions.ShowReferences;
			this.m_checkShowPar.Checked = MSEConstantOptions.ShowParameters;
			this.m_checkShowIO.Checked = MSEConstantOptions.ShowIOMapping;
			this.m_checkShowCom.Checked = MSEConstantOptions.ShowComment;
			this.m_checkShowInstName.Checked = MSEConstantOptions.ShowInstanceName;
			this.m_checkShowOnlineVars.Checked = MSEConstantOptions.ShowOnlineWatchVars;
			this.m_textStepWidth.Text = MSEConstantOptions.TileWidth.ToString();
			this.m_textStepSpaceV.Text = MSEConstantOptions.TileVSpace.ToString();

			this.m_colorStdCon.Color = MSEConstantOptions.ColorConnectionLine;
			this.m_colorACon.Color = MSEConstantOptions.ColorAConnectionLine;
			this.m_colorBCon.Color = MSEConstantOptions.ColorBConnectionLine;
			this.m_colorText.Color = MSEConstantOptions.ColorText;
			this.m_colorParams.Color = MSEConstantOptions.ColorParameter;
			this.m_colorRefs.Color = MSEConstantOptions.ColorReference;
			this.m_colorIOs.Color = MSEConstantOptions.ColorIOMapping;

			this.m_ButtonFontText.Font = MSEConstantOptions.FontText;
			this.m_ButtonFontComments.Font = MSEConstantOptions.FontComment;

			// The three connection-line pickers are given the same width as the step-width text
			// box so that they line up with it.
			this.m_colorStdCon.Width = this.m_textStepWidth.Width;
			this.m_colorACon.Width = this.m_textStepWidth.Width;
			this.m_colorBCon.Width = this.m_textStepWidth.Width;
			// The text, parameter, reference and I/O pickers stretch to the group box's right
			// edge, less a 7-pixel margin. For example, a 300-wide group with the text picker at
			// Left 120 gives 300 - 120 - 7 = 173.
			const int c_iARightBorder = 7;
			this.m_colorText.Width = m_gpAppearance.Width - this.m_colorText.Left - c_iARightBorder;
			this.m_colorParams.Width = this.m_colorText.Width;
			this.m_colorRefs.Width = this.m_colorText.Width;
			this.m_colorIOs.Width = this.m_colorText.Width;
		}

		/// <summary>
		/// Despite its name, this handler is wired to m_checkShowRef.
		/// </summary>
		private void checkBox2_CheckedChanged(object sender, System.EventArgs e)
		{
			MSEConstantOptions.ShowReferences = this.m_checkShowRef.Checked;
		}

		private void m_checkShowPar_CheckedChanged(object sender, System.EventArgs e)
		{
			MSEConstantOptions.ShowParameters = this.m_checkShowPar.Checked;
		}


		private void m_checkShowIO_CheckedChanged(object sender, System.EventArgs e)
		{
			MSEConstantOptions.ShowIOMapping = this.m_checkShowIO.Checked;
		}

		private void m_checkShowCom_CheckedChanged(object sender, System.EventArgs e)
		{
			MSEConstantOptions.ShowComment = this.m_checkShowCom.Checked;
		}

		private void m_checkInstName_CheckedChanged(object sender, System.EventArgs e)
		{
			MSEConstantOptions.ShowInstanceName = this.m_checkShowInstName.Checked;
		}

		private void m_colorStdCon_ColorChanged(object sender, System.EventArgs e)
		{
			MSEConstantOptions.ColorConnectionLine = this.m_colorStdCon.Color;
		}

		private void m_colorACon_ColorChanged(object sender, System.EventArgs e)
		{
			MSEConstantOptions.ColorAConnectionLine = this.m_colorACon.Color;
		}

		private void m_colorBCon_ColorChanged(object sender, System.EventArgs e)
		{
			MSEConstantOptions.ColorBConnectionLine = this.m_colorBCon.Color;
		}

		private void m_colorText_ColorChanged(object sender, System.EventArgs e)
		{
			MSEConstantOptions.ColorText = this.m_colorText.Color;
		}

		private void m_colorParams_ColorChanged(object sender, System.EventArgs e)
		{
			MSEConstantOptions.ColorParameter = this.m_colorParams.Color;
		}

		private void m_colorRefs_ColorChanged(object sender, System.EventArgs e)
		{
			MSEConstantOptions.ColorReference = this.m_colorRefs.Color;
		}

		private void m_colorIOs_ColorChanged(object sender, System.EventArgs e)
		{
			MSEConstantOptions.ColorIOMapping = this.m_colorIOs.Color;
		}

		/// <summary>
		/// The dialog is preset with the current text font so that it opens on it. On OK, a font of
		/// 36 points or less is stored and shown on the button. A larger font, such as 48, only
		/// raises a warning and leaves both unchanged. Cancel changes nothing.
		/// </summary>
		private void m_FontText_Click(object sender, System.EventArgs e)
		{
			this.m_FontDialog.ShowApply = false;
			this.m_FontDialog.ShowColor = false;
			this.m_FontDialog.ShowEffects = false;
		
			this.m_FontDialog.Font = MSEConstantOptions.FontText;
			if (this.m_FontDialog.ShowDialog() == DialogResult.OK)
			{
				if( this.m_FontDialog.Font.Size <= 36 )
				{
					MSEConstantOptions.FontText = this.m_FontDialog.Font;
					m_ButtonFontText.Font = this.m_FontDialog.Font;
				}
				else
				{
					APEnvironment.Engine.MessageService.Warning(MSEStrings.Msg_FontToBig);
				}
			}
		
		}

		/// <summary>
		/// Both font buttons share one m_FontDialog, so each handler sets the dialog options and
		/// starting font again before showing it.
		/// </summary>
		private void m_ButtonFontComments_Click(object sender, System.EventArgs e)
		{
			this.m_FontDialog.ShowApply = false;
			this.m_FontDialog.ShowColor = false;
			this.m_FontDialog.ShowEffects = false;
		
			this.m_FontDialog.Font = MSEConstantOptions.FontComment;
			if (this.m_FontDialog.ShowDialog() == DialogResult.OK)
			{
				if( this.m_FontDialog.Font.Size <= 36 )
				{
					MSEConstantOptions.FontComment = this.m_FontDialog.Font;
					m_ButtonFontComments.Font = this.m_FontDialog.Font;
				}
				else
				{
					APEnvironment.Engine.MessageService.Warning(MSEStrings.Msg_FontToBig);
				}
			}
		}

		/// <summary>
		/// Runs when focus leaves the box. Text that does not convert to Int32 is left as typed and
		/// stores nothing. A value from 25 to 500 inclusive is stored, and the early return keeps
		/// the text as typed.
		/// </summary>
		private void m_textStepWidth_Leave(object sender, System.EventArgs e)
		{
			if( TypeDescriptor.GetConverter(typeof(System.Int32)).IsValid(this.m_textStepWidth.Text) == true )
			{
				int iVal = (int) TypeDescriptor.GetConverter( typeof(System.Int32)).ConvertFromString(this.m_textStepWidth.Text);
				if( iVal >= 25 && iVal <=500 )
				{
					MSEConstantOptions.TileWidth = iVal;
					return;
				}
				else
				{
					APEnvironment.Engine.MessageService.Warning(MSEStrings.Msg_WidthToBig);
				}
				// Reached only after the range warning. The box is reset to the stored width; for
				// example, 600 is replaced by the previous TileWidth.
				this.m_textStepWidth.Text = MSEConstantOptions.TileWidth.ToString();
			}
		}

		/// <summary>
		/// Same pattern as the width box, with an inclusive range of 10 to 100. A value such as 5
		/// warns the user and restores the stored TileVSpace, while non-numeric text is left
		/// untouched.
		/// </summary>
		private void m_textStepSpaceV_Leave(object sender, System.EventArgs e)
		{
			if( TypeDescriptor.GetConverter(typeof(System.Int32)).IsValid(this.m_textStepSpaceV.Text) == true )
			{
				int iVal = (int) TypeDescriptor.GetConverter( typeof(System.Int32)).ConvertFromString(this.m_textStepSpaceV.Text);
				if( iVal >= 10 && iVal <= 100)
				{
					MSEConstantOptions.TileVSpace = iVal;
					return;
				}
				else
				{
					APEnvironment.Engine.MessageService.Warning(MSEStrings.Msg_VSpaceToBig);
				}
				this.m_textStepSpaceV.Text = MSEConstantOptions.TileVSpace.ToString();
			}
		}

		private void m_checkShowOnlineVars_CheckedChanged(object sender, System.EventArgs e)
		{
			MSEConstantOptions.ShowOnlineWatchVars = this.m_checkShowOnlineVars.Checked;
		}
	}
}
