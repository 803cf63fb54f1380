/*
 * Provides an options page where the user picks one of 17 syntax item kinds from a list box and
 * edits that kind's foreground color, background color and bold, italic, underline and strikeout
 * flags, with a bordered label previewing the result. Stored values live in OptionsHelper
 * properties, read and written directly with no local copy. Selecting a list entry runs
 * UpdateDisplayItemControls, which copies the stored values for that index into the pickers and
 * checkboxes. Any picker or checkbox change runs ChangeDisplayItem, which reads all six controls
 * and writes them back for the currently selected index. Both paths restyle the preview from the
 * shared editor font name and size.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.IECTextEditor
{
	#region Help topics

	[AssociatedOnlineHelpTopic("elrevia.chm::/Options_Syntax_Highlighting.htm")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_cds_dlg_option_syntax_high.htm")]
	[AssociatedOnlineHelpTopic("core.Frame.Preferences.Options.chm::/Options,_Syntax_Highlighting.htm")]

	#endregion

	public class SyntaxHighlightingOptionControl : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// The list box's selected index is passed straight into both switches, so each constant
		/// must equal the position of its entry among the 17 resource strings added in
		/// InitializeComponent (0 to 16). Reordering either side would make the editor read and
		/// write the wrong item's style.
		/// </summary>
		private const int DISPLAYITEM_BOOLEAN					= 0;
		private const int DISPLAYITEM_DATE						= 1;
		private const int DISPLAYITEM_DATEANDTIME				= 2;
		private const int DISPLAYITEM_DURATION					= 3;
		private const int DISPLAYITEM_TIMEOFDAY					= 4;
		private const int DISPLAYITEM_DOUBLEBYTESTRING			= 5;
		private const int DISPLAYITEM_SINGLEBYTESTRING			= 6;
		private const int DISPLAYITEM_INTEGER					= 7;
		private const int DISPLAYITEM_REAL						= 8;
		private const int DISPLAYITEM_COMMENT					= 9;
		private const int DISPLAYITEM_DOCCOMMENT				= 10;
		private const int DISPLAYITEM_PRAGMA					= 11;
		private const int DISPLAYITEM_DIRECTVARIABLE			= 12;
		private const int DISPLAYITEM_IDENTIFIER				= 13;
		private const int DISPLAYITEM_OPERATOR					= 14;
		private const int DISPLAYITEM_KEYWORD					= 15;
		private const int DISPLAYITEM_ERROR						= 16;

		/// <summary>
		/// Preview label restyled by both UpdateDisplayItemControls and ChangeDisplayItem; the
		/// designer starts it as black text on white.
		/// </summary>
		private System.Windows.Forms.Label _sampleLabel2;

		private System.Windows.Forms.Label _sampleLabel;

		/// <summary>
		/// Changing either picker's color raises SelectedColorChanged, which stores the whole style
		/// for the selected item.
		/// </summary>
		private PELTELOR.ElreVia.Controls.Controls.ColorPicker _itemBackgroundColorPicker;
		private System.Windows.Forms.Label _itemBackgroundLabel;
		private System.Windows.Forms.ListBox _displayItemsListBox;
		private System.Windows.Forms.Label _displayItemsLabel;
		private System.Windows.Forms.CheckBox _strikeoutCheckBox;
		private System.Windows.Forms.CheckBox _underlineCheckBox;
		private System.Windows.Forms.CheckBox _italicCheckBox;
		private System.Windows.Forms.CheckBox _boldCheckBox;
		private PELTELOR.ElreVia.Controls.Controls.ColorPicker _itemForegroundColorPicker;
		private System.Windows.Forms.Label _itemForegroundLabel;
		private System.Windows.Forms.Label _itemFontStyleLabel;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public SyntaxHighlightingOptionControl()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Disposes the designer container only when called from Dispose(), not from a finalizer,
		/// before the base class releases the control itself.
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

		protected override void OnLoad(System.EventArgs e)
		{
			base.OnLoad (e);
			UpdateDisplayItemControls(0);	// Boolean
			// UpdateDisplayItemControls runs before this line, while SelectedIndex is still -1.
			// Any CheckedChanged events it raises therefore reach ChangeDisplayItem with -1, match
			// no case there and only restyle the preview. Setting the index then raises
			// SelectedIndexChanged, which loads index 0 again.
			_displayItemsListBox.SelectedIndex=0;
		}


		/// <summary>
		/// Loads one item's stored style into the editing controls and the preview without writing
		/// anything back itself.
		/// </summary>
		private void UpdateDisplayItemControls(int nDisplayItem)
		{
			Color foregroundColor,
				  backgroundColor;
			FontStyle fontStyle;

			// The default label shares the Identifier branch, so -1 (no selection) or any index
			// above 16 shows the Identifier style. The default also gives all three locals a value
			// on every path, which the compiler requires before their use below.
			switch (nDisplayItem)
			{
				case DISPLAYITEM_BOOLEAN:
					foregroundColor = OptionsHelper.BooleanForegroundColor;
					backgroundColor = OptionsHelper.BooleanBackgroundColor;
					fontStyle = OptionsHelper.BooleanFontStyle;
					break;
				case DISPLAYITEM_DATE:
					foregroundColor = OptionsHelper.DateForegroundColor;
					backgroundColor = OptionsHelper.DateBackgroundColor;
					fontStyle = OptionsHelper.DateFontStyle;
					break;
				case DISPLAYITEM_DATEANDTIME:
					foregroundColor = OptionsHelper.DateAndTimeForegroundColor;
					backgroundColor = OptionsHelper.DateAndTimeBackgroundColor;
					fontStyle = OptionsHelper.DateAndTimeFontStyle;
					break;
				case DISPLAYITEM_DURATION:
					foregroundColor = OptionsHelper.DurationForegroundColor;
					backgroundColor = OptionsHelper.DurationBackgroundColor;
					fontStyle = OptionsHelper.DurationFontStyle;
					break;
				case DISPLAYITEM_TIMEOFDAY:
					foregroundColor = OptionsHelper.TimeOfDayForegroundColor;
					backgroundColor = OptionsHelper.TimeOfDayBackgroundColor;
					fontStyle = OptionsHelper.TimeOfDayFontStyle;
					break;
				case DISPLAYITEM_DOUBLEBYTESTRING:
					foregroundColor = OptionsHelper.DoubleByteStringForegroundColor;
					backgroundColor = OptionsHelper.DoubleByteStringBackgroundColor;
					fontStyle = OptionsHelper.DoubleByteStringFontStyle;
					break;
				case DISPLAYITEM_SINGLEBYTESTRING:
					foregroundColor = OptionsHelper.SingleByteStringForegroundColor;
					backgroundColor = OptionsHelper.SingleByteStringBackgroundColor;
					fontStyle = OptionsHelper.SingleByteStringFontStyle;
					break;
				case DISPLAYITEM_INTEGER:
					foregroundColor = OptionsHelper.IntegerForegroundColor;
					backgroundColor = OptionsHelper.IntegerBackgroundColor;
					fontStyle = OptionsHelper.IntegerFontStyle;
					break;
				case DISPLAYITEM_REAL:
					foregroundColor = OptionsHelper.RealForegroundColor;
					backgroundColor = OptionsHelper.RealBackgroundColor;
					fontStyle = OptionsHelper.RealFontStyle;
					break;
				case DISPLAYITEM_COMMENT:
					foregroundColor = OptionsHelper.CommentForegroundColor;
					backgroundColor = OptionsHelper.CommentBackgroundColor;
					fontStyle = OptionsHelper.CommentFontStyle;
					break;
				case DISPLAYITEM_DOCCOMMENT:
					foregroundColor = OptionsHelper.DocCommentForegroundColor;
					backgroundColor = OptionsHelper.DocCommentBackgroundColor;
					fontStyle = OptionsHelper.DocCommentFontStyle;
					break;
				case DISPLAYITEM_PRAGMA:
					foregroundColor = OptionsHelper.PragmaForegroundColor;
					backgroundColor = OptionsHelper.PragmaBackgroundColor;
					fontStyle = OptionsHelper.PragmaFontStyle;
					break;
				case DISPLAYITEM_DIRECTVARIABLE:
					foregroundColor = OptionsHelper.DirectVariableForegroundColor;
					backgroundColor = OptionsHelper.DirectVariableBackgroundColor;
					fontStyle = OptionsHelper.DirectVariableFontStyle;
					break;
				case DISPLAYITEM_IDENTIFIER:
				default:
					foregroundColor = OptionsHelper.IdentifierForegroundColor;
					backgroundColor = OptionsHelper.IdentifierBackgroundColor;
					fontStyle = OptionsHelper.IdentifierFontStyle;
					break;
				case DISPLAYITEM_OPERATOR:
					foregroundColor = OptionsHelper.OperatorForegroundColor;
					backgroundColor = OptionsHelper.OperatorBackgroundColor;
					fontStyle = OptionsHelper.OperatorFontStyle;
					break;
				case DISPLAYITEM_KEYWORD:
					foregroundColor = OptionsHelper.KeywordForegroundColor;
					backgroundColor = OptionsHelper.KeywordBackgroundColor;
					fontStyle = OptionsHelper.KeywordFontStyle;
					break;
				case DISPLAYITEM_ERROR:
					foregroundColor = OptionsHelper.ErrorForegroundColor;
					backgroundColor = OptionsHelper.ErrorBackgroundColor;
					fontStyle = OptionsHelper.ErrorFontStyle;
					break;
			}

			// Assigning these controls can raise their change events, and the handlers call
			// ChangeDisplayItem for the selected index. The colors are set first and the
			// checkboxes in the same order that ChangeDisplayItem reads them. So, as each changed
			// checkbox fires, the boxes above it already hold the loaded values, and the last
			// write carries the full loaded style.
			_itemForegroundColorPicker.Color = foregroundColor;
			_itemBackgroundColorPicker.Color = backgroundColor;
			// Each flag is tested by masking. For Bold|Italic (1|2 = 3): 3 & Bold = 1, so bold is
			// checked, and 3 & Underline = 0, so underline is cleared.
			_boldCheckBox.Checked		= ((fontStyle & FontStyle.Bold) != 0);
			_italicCheckBox.Checked		= ((fontStyle & FontStyle.Italic) != 0);
			_underlineCheckBox.Checked	= ((fontStyle & FontStyle.Underline) != 0);
			_strikeoutCheckBox.Checked	= ((fontStyle & FontStyle.Strikeout) != 0);

			_sampleLabel2.ForeColor = foregroundColor;
			_sampleLabel2.BackColor = backgroundColor;
			// Combines the item's style with the shared editor font name and size, so the preview
			// matches how the editor would draw that item.
			_sampleLabel2.Font = CombineFont(OptionsHelper.Font, OptionsHelper.FontSize, fontStyle);
		}

		/// <summary>
		/// Collects the current state of all editing controls into one color pair and one style and
		/// stores them for the given item index, whichever control raised the change.
		/// </summary>
		private void ChangeDisplayItem(int nDisplayItem)
		{
			Color foregroundColor = _itemForegroundColorPicker.Color;
			Color backgroundColor = _itemBackgroundColorPicker.Color;
			// Starts from Regular (0) and ORs in each checked flag. Bold and underline checked
			// give 1 | 4 = 5, that is Bold|Underline.
			FontStyle fontStyle = FontStyle.Regular;

			if (_boldCheckBox.Checked)			fontStyle |= FontStyle.Bold;
			if (_italicCheckBox.Checked)		fontStyle |= FontStyle.Italic;
			if (_underlineCheckBox.Checked)		fontStyle |= FontStyle.Underline;
			if (_strikeoutCheckBox.Checked) 	fontStyle |= FontStyle.Strikeout;

			
			// Unlike the read switch this one has no default, so -1 or an index above 16 stores
			// nothing. The preview below is still restyled.
			switch (nDisplayItem)
			{
				case DISPLAYITEM_BOOLEAN:
					OptionsHelper.BooleanForegroundColor		= foregroundColor;
					OptionsHelper.BooleanBackgroundColor		= backgroundColor;
					OptionsHelper.BooleanFontStyle				= fontStyle;
					break;
				case DISPLAYITEM_DATE:
					OptionsHelper.DateForegroundColor			= foregroundColor;
					OptionsHelper.DateBackgroundColor			= backgroundColor;
					OptionsHelper.DateFontStyle					= fontStyle;
					break;
				case DISPLAYITEM_DATEANDTIME:
					OptionsHelper.DateAndTimeForegroundColor	= foregroundColor;
					OptionsHelper.DateAndTimeBackgroundColor	= backgroundColor;
					OptionsHelper.DateAndTimeFontStyle			= fontStyle;
					break;
				case DISPLAYITEM_DURATION:
					OptionsHelper.DurationForegroundColor		= foregroundColor;
					OptionsHelper.DurationBackgroundColor		= backgroundColor;
					OptionsHelper.DurationFontStyle				= fontStyle;
					break;
				case DISPLAYITEM_TIMEOFDAY:
					OptionsHelper.TimeOfDayForegroundColor		= foregroundColor;
					OptionsHelper.TimeOfDayBackgroundColor		= backgroundColor;
					OptionsHelper.TimeOfDayFontStyle			= fontStyle;
					break;
				case DISPLAYITEM_DOUBLEBYTESTRING:
					OptionsHelper.DoubleByteStringForegroundColor	= foregroundColor;
					OptionsHelper.DoubleByteStringBackgroundColor	= backgroundColor;
					OptionsHelper.DoubleByteStringFontStyle			= fontStyle;
					break;
				case DISPLAYITEM_SINGLEBYTESTRING:
					OptionsHelper.SingleByteStringForegroundColor	= foregroundColor;
					OptionsHelper.SingleByteStringBackgroundColor	= backgroundColor;
					OptionsHelper.SingleByteStringFontStyle			= fontStyle;
					break;
				case DISPLAYITEM_INTEGER:
					OptionsHelper.IntegerForegroundColor		= foregroundColor;
					OptionsHelper.IntegerBackgroundColor		= backgroundColor;
					OptionsHelper.IntegerFontStyle				= fontStyle;
					break;
				case DISPLAYITEM_REAL:
					OptionsHelper.RealForegroundColor			= foregroundColor;
					OptionsHelper.RealBackgroundColor			= backgroundColor;
					OptionsHelper.RealFontStyle					= fontStyle;
					break;
				case DISPLAYITEM_COMMENT:
					OptionsHelper.CommentForegroundColor		= foregroundColor;
					OptionsHelper.CommentBackgroundColor		= backgroundColor;
					OptionsHelper.CommentFontStyle				= fontStyle;
					break;
				case DISPLAYITEM_DOCCOMMENT:
					OptionsHelper.DocCommentForegroundColor		= foregroundColor;
					OptionsHelper.DocCommentBackgroundColor		= backgroundColor;
					OptionsHelper.DocCommentFontStyle			= fontStyle;
					break;
				case DISPLAYITEM_PRAGMA:
					OptionsHelper.PragmaForegroundColor			= foregroundColor;
					OptionsHelper.PragmaBackgroundColor			= backgroundColor;
					OptionsHelper.PragmaFontStyle				= fontStyle;
					break;
				case DISPLAYITEM_DIRECTVARIABLE:
					OptionsHelper.DirectVariableForegroundColor	= foregroundColor;
					OptionsHelper.DirectVariableBackgroundColor	= backgroundColor;
					OptionsHelper.DirectVariableFontStyle		= fontStyle;
					break;
				case DISPLAYITEM_IDENTIFIER:
					OptionsHelper.IdentifierForegroundColor		= foregroundColor;
					OptionsHelper.IdentifierBackgroundColor		= backgroundColor;
					OptionsHelper.IdentifierFontStyle			= fontStyle;
					break;
				case DISPLAYITEM_OPERATOR:
					OptionsHelper.OperatorForegroundColor		= foregroundColor;
					OptionsHelper.OperatorBackgroundColor		= backgroundColor;
					OptionsHelper.OperatorFontStyle				= fontStyle;
					break;
				case DISPLAYITEM_KEYWORD:
					OptionsHelper.KeywordForegroundColor		= foregroundColor;
					OptionsHelper.KeywordBackgroundColor		= backgroundColor;
					OptionsHelper.KeywordFontStyle				= fontStyle;
					break;
				case DISPLAYITEM_ERROR:
					OptionsHelper.ErrorForegroundColor			= foregroundColor;
					OptionsHelper.ErrorBackgroundColor			= backgroundColor;
					OptionsHelper.ErrorFontStyle				= fontStyle;
					break;

			}
			// Runs whether or not a case matched, so the preview always reflects the controls even
			// when nothing was stored.
			_sampleLabel2.ForeColor = foregroundColor;
			_sampleLabel2.BackColor = backgroundColor;
			_sampleLabel2.Font = CombineFont(OptionsHelper.Font, OptionsHelper.FontSize, fontStyle);
		}

		/// <summary>
		/// Builds a new Font from a family name, an em size in points and a style. The family name
		/// comes from OptionsHelper.Font, a string, rather than from an existing Font.
		/// </summary>
		private Font CombineFont(string stFontName,  float fFontSize,  FontStyle fontStyle)
		{
			return new System.Drawing.Font(stFontName, fFontSize, fontStyle);
		}

		#region Component Designer generated code 
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SyntaxHighlightingOptionControl));
			this._sampleLabel2 = new System.Windows.Forms.Label();
			this._sampleLabel = new System.Windows.Forms.Label();
			this._itemBackgroundColorPicker = new ColorPicker();
			this._itemBackgroundLabel = new System.Windows.Forms.Label();
			this._displayItemsListBox = new System.Windows.Forms.ListBox();
			this._displayItemsLabel = new System.Windows.Forms.Label();
			this._strikeoutCheckBox = new System.Windows.Forms.CheckBox();
			this._underlineCheckBox = new System.Windows.Forms.CheckBox();
			this._italicCheckBox = new System.Windows.Forms.CheckBox();
			this._boldCheckBox = new System.Windows.Forms.CheckBox();
			this._itemForegroundColorPicker = new ColorPicker();
			this._itemForegroundLabel = new System.Windows.Forms.Label();
			this._itemFontStyleLabel = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// _sampleLabel2
			// 
			this._sampleLabel2.AccessibleDescription = null;
			this._sampleLabel2.AccessibleName = null;
			resources.ApplyResources(this._sampleLabel2, "_sampleLabel2");
			this._sampleLabel2.BackColor = System.Drawing.Color.White;
			this._sampleLabel2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this._sampleLabel2.Font = null;
			this._sampleLabel2.ForeColor = System.Drawing.Color.Black;
			this._sampleLabel2.Name = "_sampleLabel2";
			// 
			// _sampleLabel
			// 
			this._sampleLabel.AccessibleDescription = null;
			this._sampleLabel.AccessibleName = null;
			resources.ApplyResources(this._sampleLabel, "_sampleLabel");
			this._sampleLabel.Font = null;
			this._sampleLabel.Name = "_sampleLabel";
			// 
			// _itemBackgroundColorPicker
			// 
			this._itemBackgroundColorPicker.AccessibleDescription = null;
			this._itemBackgroundColorPicker.AccessibleName = null;
			resources.ApplyResources(this._itemBackgroundColorPicker, "_itemBackgroundColorPicker");
			this._itemBackgroundColorPicker.BackgroundImage = null;
			this._itemBackgroundColorPicker.Color = System.Drawing.Color.Black;
			this._itemBackgroundColorPicker.Font = null;
			this._itemBackgroundColorPicker.Name = "_itemBackgroundColorPicker";
			this._itemBackgroundColorPicker.SelectedColorChanged += new System.EventHandler(this._itemBackgroundColorPicker_SelectedColorChanged);
			// 
			// _itemBackgroundLabel
			// 
			this._itemBackgroundLabel.AccessibleDescription = null;
			this._itemBackgroundLabel.AccessibleName = null;
			resources.ApplyResources(this._itemBackgroundLabel, "_itemBackgroundLabel");
			this._itemBackgroundLabel.Font = null;
			this._itemBackgroundLabel.Name = "_itemBackgroundLabel";
			// 
			// _displayItemsListBox
			// 
			this._displayItemsListBox.AccessibleDescription = null;
			this._displayItemsListBox.AccessibleName = null;
			resources.ApplyResources(this._displayItemsListBox, "_displayItemsListBox");
			this._displayItemsListBox.BackgroundImage = null;
			this._displayItemsListBox.Font = null;
			this._displayItemsListBox.Items.AddRange(new object[] {
																	  resources.GetString("_displayItemsListBox.Items"),
																	  resources.GetString("_displayItemsListBox.Items1"),
																	  resources.GetString("_displayItemsListBox.Items2"),
																	  resources.GetString("_displayItemsListBox.Items3"),
																	  resources.GetString("_displayItemsListBox.Items4"),
																	  resources.GetString("_displayItemsListBox.Items5"),
																	  resources.GetString("_displayItemsListBox.Items6"),
																	  resources.GetString("_displayItemsListBox.Items7"),
																	  resources.GetString("_displayItemsListBox.Items8"),
																	  resources.GetString("_displayItemsListBox.Items9"),
																	  resources.GetString("_displayItemsListBox.Items10"),
																	  resources.GetString("_displayItemsListBox.Items11"),
																	  resources.GetString("_displayItemsListBox.Items12"),
																	  resources.GetString("_displayItemsListBox.Items13"),
																	  resources.GetString("_displayItemsListBox.Items14"),
																	  resources.GetString("_displayItemsListBox.Items15"),
																	  resources.GetString("_displayItemsListBox.Items16")});
			this._displayItemsListBox.Name = "_displayItemsListBox";
			this._displayItemsListBox.SelectedIndexChanged += new System.EventHandler(this._displayItemsListBox_SelectedIndexChanged);
			// 
			// _displayItemsLabel
			// 
			this._displayItemsLabel.AccessibleDescription = null;
			this._displayItemsLabel.AccessibleName = null;
			resources.ApplyResources(this._displayItemsLabel, "_displayItemsLabel");
			this._displayItemsLabel.Font = null;
			this._displayItemsLabel.Name = "_displayItemsLabel";
			// 
			// _strikeoutCheckBox
			// 
			this._strikeoutCheckBox.AccessibleDescription = null;
			this._strikeoutCheckBox.AccessibleName = null;
			resources.ApplyResources(this._strikeoutCheckBox, "_strikeoutCheckBox");
			this._strikeoutCheckBox.BackgroundImage = null;
			this._strikeoutCheckBox.Name = "_strikeoutCheckBox";
			this._strikeoutCheckBox.CheckedChanged += new System.EventHandler(this._strikeoutCheckBox_CheckedChanged);
			// 
			// _underlineCheckBox
			// 
			this._underlineCheckBox.AccessibleDescription = null;
			this._underlineCheckBox.AccessibleName = null;
			resources.ApplyResources(this._underlineCheckBox, "_underlineCheckBox");
			this._underlineCheckBox.BackgroundImage = null;
			this._underlineCheckBox.Name = "_underlineCheckBox";
			this._underlineCheckBox.CheckedChanged += new System.EventHandler(this._underlineCheckBox_CheckedChanged);
			// 
			// _italicCheckBox
			// 
			this._italicCheckBox.AccessibleDescription = null;
			this._italicCheckBox.AccessibleName = null;
			resources.ApplyResources(this._italicCheckBox, "_italicCheckBox");
			this._italicCheckBox.BackgroundImage = null;
			this._italicCheckBox.Name = "_italicCheckBox";
			this._italicCheckBox.CheckedChanged += new System.EventHandler(this._italicCheckBox_CheckedChanged);
			// 
			// _boldCheckBox
			// 
			this._boldCheckBox.AccessibleDescription = null;
			this._boldCheckBox.AccessibleName = null;
			resources.ApplyResources(this._boldCheckBox, "_boldCheckBox");
			this._boldCheckBox.BackgroundImage = null;
			this._boldCheckBox.Name = "_boldCheckBox";
			this._boldCheckBox.CheckedChanged += new System.EventHandler(this._boldCheckBox_CheckedChanged);
			// 
			// _itemForegroundColorPicker
			// 
			this._itemForegroundColorPicker.AccessibleDescription = null;
			this._itemForegroundColorPicker.AccessibleName = null;
			resources.ApplyResources(this._itemForegroundColorPicker, "_itemForegroundColorPicker");
			this._itemForegroundColorPicker.BackgroundImage = null;
			this._itemForegroundColorPicker.Color = System.Drawing.Color.Black;
			this._itemForegroundColorPicker.Font = null;
			this._itemForegroundColorPicker.Name = "_itemForegroundColorPicker";
			this._itemForegroundColorPicker.SelectedColorChanged += new System.EventHandler(this._itemForegroundColorPicker_SelectedColorChanged);
			// 
			// _itemForegroundLabel
			// 
			this._itemForegroundLabel.AccessibleDescription = null;
			this._itemForegroundLabel.AccessibleName = null;
			resources.ApplyResources(this._itemForegroundLabel, "_itemForegroundLabel");
			this._itemForegroundLabel.Font = null;
			this._itemForegroundLabel.Name = "_itemForegroundLabel";
			// 
			// _itemFontStyleLabel
			// 
			this._itemFontStyleLabel.AccessibleDescription = null;
			this._itemFontStyleLabel.AccessibleName = null;
			resources.ApplyResources(this._itemFontStyleLabel, "_itemFontStyleLabel");
			this._itemFontStyleLabel.Font = null;
			this._itemFontStyleLabel.Name = "_itemFontStyleLabel";
			// 
			// SyntaxHighlightingOptionControl
			// 
			this.AccessibleDescription = null;
			this.AccessibleName = null;
			resources.ApplyResources(this, "$this");
			this.BackgroundImage = null;
			this.Controls.Add(this._sampleLabel2);
			this.Controls.Add(this._sampleLabel);
			this.Controls.Add(this._itemBackgroundColorPicker);
			this.Controls.Add(this._itemBackgroundLabel);
			this.Controls.Add(this._displayItemsListBox);
			this.Controls.Add(this._displayItemsLabel);
			this.Controls.Add(this._strikeoutCheckBox);
			this.Controls.Add(this._underlineCheckBox);
			this.Controls.Add(this._italicCheckBox);
			this.Controls.Add(this._boldCheckBox);
			this.Controls.Add(this._itemForegroundColorPicker);
			this.Controls.Add(this._itemForegroundLabel);
			this.Controls.Add(this._itemFontStyleLabel);
			this.Name = "SyntaxHighlightingOptionControl";
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		#region Event Handlers

		// item selected
		private void _displayItemsListBox_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// SelectedIndex is -1 if the selection is cleared. UpdateDisplayItemControls then
			// shows the Identifier style through its default branch.
			UpdateDisplayItemControls(_displayItemsListBox.SelectedIndex);
		}

		// colors changed
		private void _itemForegroundColorPicker_SelectedColorChanged(object sender, System.EventArgs e)
		{
			// Both color handlers pass the selected index rather than anything from the picker
			// itself, since ChangeDisplayItem reads every control on its own.
			ChangeDisplayItem(_displayItemsListBox.SelectedIndex);
		}

		private void _itemBackgroundColorPicker_SelectedColorChanged(object sender, System.EventArgs e)
		{
			ChangeDisplayItem(_displayItemsListBox.SelectedIndex);
		}

		// checkboxes checked
		private void _boldCheckBox_CheckedChanged(object sender, System.EventArgs e)
		{
			// All four checkbox handlers store the full style, so toggling one flag also rewrites
			// the current colors for the selected item with their unchanged values.
			ChangeDisplayItem(_displayItemsListBox.SelectedIndex);		
		}

		private void _italicCheckBox_CheckedChanged(object sender, System.EventArgs e)
		{
			ChangeDisplayItem(_displayItemsListBox.SelectedIndex);		
		}

		private void _underlineCheckBox_CheckedChanged(object sender, System.EventArgs e)
		{
			ChangeDisplayItem(_displayItemsListBox.SelectedIndex);		
		}

		private void _strikeoutCheckBox_CheckedChanged(object sender, System.EventArgs e)
		{
			ChangeDisplayItem(_displayItemsListBox.SelectedIndex);		
		}
		#endregion
	}
}
