/*
 * Reads text editor settings from a machine-level option subkey: undo depth, fonts, highlight and
 * margin colors, and per-token syntax highlighting styles. A built-in default applies when a value
 * is absent. Every property goes back to storage through OptionKey on each access, so nothing is
 * cached and a changed setting shows up on the next read. Colors and font styles are stored as
 * strings and parsed with invariant-culture type converters, while flags, sizes, the undo count
 * and font names are read as typed values. Token styles combine three separately stored parts into
 * an SHStyle.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Utilities.Extensions;
using PELTELOR.ElreVia.Controls;

namespace PELTELOR.ElreVia.CNCEditor {
	/// <summary>
	/// Foreground color, background color and font style for one class of highlighted tokens; the
	/// values are fixed at construction and exposed read-only.
	/// </summary>
	class SHStyle {
		private Color m_foreground;
		private Color m_background;
		private FontStyle m_style;

		public SHStyle(Color fore, Color back, FontStyle style) {
			m_foreground = fore;
			m_background = back;
			m_style = style;
		}
		public Color Fore {
			get { return m_foreground; }
		}
		public Color Back {
			get { return m_background; }
		}
		public FontStyle Style {
			get { return m_style; }
		}
	}

	static class TextEditorOptions {
		#region Constants
		/// <summary>
		/// These strings are value names inside the SUB_KEY subkey; renaming one hides settings
		/// stored under the old name, and the default applies instead.
		/// </summary>
		private static readonly string UNDO_COUNT = "UndoCount";

		private static readonly string	FONT							= "Font";
		private static readonly string	FONT_SIZE						= "FontSize";
		private static readonly string	LINE_HIGHLIGHT					= "LineHighlight";
		private static readonly string	LINE_HIGHLIGHT_COLOR			= "LineHighlightColor";
		private static readonly string	BRACKET_HIGHLIGHT				= "BracketHighlight";
		private static readonly string	BRACKET_HIGHLIGHT_COLOR			= "BracketHighlightColor";
		private static readonly string	CARET_COLOR						= "CaretColor";
		private static readonly string	SELECTION_COLOR					= "SelectionColor";

		// Einstellungen der Marginleiste 
		private static readonly string	MARGIN_BACKGROUND_COLOR			= "MarginBackgroundColor";
		/// <summary>
		/// Margin keys follow the same pattern as the text area keys above: colors as strings, the
		/// flags as bool, the size as float and the style as a flag string.
		/// </summary>
		private static readonly string	MARGIN_FOREGROUND_COLOR			= "MarginForegroundColor";
		private static readonly string	MARGIN_HIGHLIGHT_COLOR			= "MarginHighlightColor";
		private static readonly string	MARGIN_BRACKET_HIGHLIGHT		= "MarginBracketHighlight";
		private static readonly string	MARGIN_BRACKET_HIGHLIGHT_COLOR	= "MarginBracketHighlightColor";
		private static readonly string	MARGIN_FOCUS_BORDER_COLOR		= "MarginFocusBorderColor";
		private static readonly string	MARGIN_NO_FOCUS_BORDER_COLOR	= "MarginNoFocusBorderColor";
		private static readonly string	MARGIN_FONT						= "MarginFont";
		private static readonly string	MARGIN_FONT_SIZE				= "MarginFontSize";
		private static readonly string	MARGIN_FONT_STYLE				= "MarginFontStyle";
		private static readonly string	MARGIN_LINE_NUMBERS				= "MarginLineNumbers";
		private static readonly string	MARGIN_HIGHLIGHT_CURRENT_LINE	= "MarginHighlightCurrentLine";

		// Literale
		private static readonly string	BOOLEAN_FOREGROUND_COLOR		= "BooleanForegroundColor";
		/// <summary>
		/// Each token class uses three keys (foreground, background and font style), which
		/// ReadStyle reads together.
		/// </summary>
		private static readonly string	BOOLEAN_BACKGROUND_COLOR		= "BooleanBackgroundColor";
		private static readonly string	BOOLEAN_FONT_STYLE				= "BooleanFontStyle";
		private static readonly string	SINGLEBYTESTRING_FOREGROUND_COLOR	= "SingleByteStringForegroundColor";
		private static readonly string	SINGLEBYTESTRING_BACKGROUND_COLOR	= "SingleByteStringBackgroundColor";
		private static readonly string	SINGLEBYTESTRING_FONT_STYLE			= "SingleByteStringFontStyle";
		private static readonly string	INTEGER_FOREGROUND_COLOR		= "IntegerForegroundColor";
		private static readonly string	INTEGER_BACKGROUND_COLOR		= "IntegerBackgroundColor";
		private static readonly string	INTEGER_FONT_STYLE				= "IntegerFontStyle";
		private static readonly string	REAL_FOREGROUND_COLOR			= "RealForegroundColor";
		private static readonly string	REAL_BACKGROUND_COLOR			= "RealBackgroundColor";
		private static readonly string	REAL_FONT_STYLE					= "RealFontStyle";
		// Comment
		private static readonly string	COMMENT_FOREGROUND_COLOR		= "CommentForegroundColor";
		private static readonly string	COMMENT_BACKGROUND_COLOR		= "CommentBackgroundColor";
		private static readonly string	COMMENT_FONT_STYLE				= "CommentFontStyle";
		// Identifier
		private static readonly string	IDENTIFIER_FOREGROUND_COLOR		= "IdentifierForegroundColor";
		private static readonly string	IDENTIFIER_BACKGROUND_COLOR		= "IdentifierBackgroundColor";
		private static readonly string	IDENTIFIER_FONT_STYLE			= "IdentifierFontStyle";
		// Operatoren
		private static readonly string	OPERATOR_FOREGROUND_COLOR		= "OperatorForegroundColor";
		private static readonly string	OPERATOR_BACKGROUND_COLOR		= "OperatorBackgroundColor";
		private static readonly string	OPERATOR_FONT_STYLE				= "OperatorFontStyle";
		// Keywords
		private static readonly string	KEYWORD_FOREGROUND_COLOR		= "KeywordForegroundColor";
		private static readonly string	KEYWORD_BACKGROUND_COLOR		= "KeywordBackgroundColor";
		private static readonly string	KEYWORD_FONT_STYLE				= "KeywordFontStyle";
		// Fehler
		private static readonly string	ERROR_FOREGROUND_COLOR			= "ErrorForegroundColor";
		private static readonly string	ERROR_BACKGROUND_COLOR			= "ErrorBackgroundColor";
		private static readonly string	ERROR_FONT_STYLE				= "ErrorFontStyle";

		/// <summary>
		/// Name of the subkey under the machine root that holds all values of this class;
		/// UserOptions keeps its values under a different subkey.
		/// </summary>
		public static readonly string	SUB_KEY							= "{E364D5B6-081C-495e-B183-7B798ACF5144}";

		/// <summary>
		/// Shared converters that ReadFontStyle and ReadCol use to turn stored strings into values.
		/// </summary>
		private static readonly TypeConverter FONT_STYLE_CONVERTER		= TypeDescriptor.GetConverter(typeof(FontStyle));
		private static readonly TypeConverter COLOR_CONVERTER			= TypeDescriptor.GetConverter(typeof(Color));
		#endregion

		/// <summary>OptionStorage</summary>
		private static IOptionKey	OptionKey	{ get { return APEnvironment.OptionStorage.GetRootKey(OptionRoot.MACHINE).CreateSubKey(SUB_KEY); } }

		public static int UndoCount {
			// 100 undo steps unless an int value is stored.
			get { return ReadInt(UNDO_COUNT, 100); }
		}

		public static String Font {
			// The stored family name is returned unchecked; when it is missing, the generic
			// monospace family's name is used. MarginFont follows the same rule.
			get { return OptionKey.HasValue(FONT, typeof(string)) ? (string) OptionKey[FONT] : FontFamily.GenericMonospace.Name; }
		}
		public static float FontSize {
			// A value is used only if HasValue reports one of type float; otherwise the 9-point
			// default applies. MarginFontSize falls back to 8.25 the same way.
			get { return ReadFloat(FONT_SIZE, 9.0f); }
		}
		public static bool LineHighlight {
			get { return ReadBool(LINE_HIGHLIGHT, true); }
		}
		public static Color LineHighlightColor {
			get { return ReadCol(LINE_HIGHLIGHT_COLOR, Color.LightYellow); }
		}
		public static bool BracketHighlight {
			get { return ReadBool(BRACKET_HIGHLIGHT, true); }
		}
		public static Color BracketHighlightColor {
			get { return ReadCol(BRACKET_HIGHLIGHT_COLOR, Color.Black); }
		}
		public static Color CaretColor {
			get { return ReadCol(CARET_COLOR, Color.Black); }
		}
		public static Color SelectionColor {
			get { return ReadCol(SELECTION_COLOR, Color.LightSteelBlue); }
		}

		public static Color MarginBackgroundColor {
			// Margin defaults: white background, steel blue text, firebrick highlight, teal border
			// when focused and light gray border when not.
			get { return ReadCol(MARGIN_BACKGROUND_COLOR, Color.White); }
		}
		public static Color MarginForegroundColor {
			get { return ReadCol(MARGIN_FOREGROUND_COLOR, Color.SteelBlue); }
		}
		public static Color MarginHighlightColor {
			get { return ReadCol(MARGIN_HIGHLIGHT_COLOR, Color.Firebrick); }
		}
		public static bool MarginBracketHighlight {
			get { return ReadBool(MARGIN_BRACKET_HIGHLIGHT, true); }
		}
		public static Color MarginBracketHighlightColor {
			get { return ReadCol(MARGIN_BRACKET_HIGHLIGHT_COLOR, Color.SteelBlue); }
		}
		public static Color MarginFocusBorderColor {
			get { return ReadCol(MARGIN_FOCUS_BORDER_COLOR, Color.Teal); }
		}
		public static Color MarginNoFocusBorderColor {
			get { return ReadCol(MARGIN_NO_FOCUS_BORDER_COLOR, Color.LightGray); }
		}
		public static String MarginFont {
			get { return OptionKey.HasValue(MARGIN_FONT, typeof(string)) ? (string) OptionKey[MARGIN_FONT] : FontFamily.GenericMonospace.Name; }
		}
		public static float MarginFontSize {
			get { return ReadFloat(MARGIN_FONT_SIZE, 8.25f); }
		}
		public static FontStyle MarginFontStyle {
			// Stored as text such as "Bold, Italic", which the enum converter turns into the
			// combined flags.
			get { return ReadFontStyle(MARGIN_FONT_STYLE, FontStyle.Regular); }
		}
		public static bool MarginLineNumbers {
			get { return ReadBool(MARGIN_LINE_NUMBERS, true); }
		}
		public static bool MarginHighlightCurrentLine {
			get { return ReadBool(MARGIN_HIGHLIGHT_CURRENT_LINE, true); }
		}

		public static SHStyle BooleanStyle {
			// Boolean, string, integer and real literals share the same olive-on-white regular
			// default, so they look alike until configured separately.
			get { return ReadStyle(BOOLEAN_FOREGROUND_COLOR, BOOLEAN_BACKGROUND_COLOR, BOOLEAN_FONT_STYLE, Style(Color.Olive, Color.White)); }
		}
		public static SHStyle SingleByteStringStyle {
			get { return ReadStyle(SINGLEBYTESTRING_FOREGROUND_COLOR, SINGLEBYTESTRING_BACKGROUND_COLOR, SINGLEBYTESTRING_FONT_STYLE, Style(Color.Olive, Color.White)); }
		}
		public static SHStyle IntegerStyle {
			get { return ReadStyle(INTEGER_FOREGROUND_COLOR, INTEGER_BACKGROUND_COLOR, INTEGER_FONT_STYLE, Style(Color.Olive, Color.White)); }
		}
		public static SHStyle RealStyle {
			get { return ReadStyle(REAL_FOREGROUND_COLOR, REAL_BACKGROUND_COLOR, REAL_FONT_STYLE, Style(Color.Olive, Color.White)); }
		}
		public static SHStyle CommentStyle {
			// Only comments, keywords and errors have a non-regular default style: italic, bold
			// and underline respectively.
			get { return ReadStyle(COMMENT_FOREGROUND_COLOR, COMMENT_BACKGROUND_COLOR, COMMENT_FONT_STYLE, Style(Color.Teal, Color.White, FontStyle.Italic)); }
		}
		public static SHStyle IdentifierStyle {
			get { return ReadStyle(IDENTIFIER_FOREGROUND_COLOR, IDENTIFIER_BACKGROUND_COLOR, IDENTIFIER_FONT_STYLE, Style(Color.Black, Color.White)); }
		}
		public static SHStyle OperatorStyle {
			get { return ReadStyle(OPERATOR_FOREGROUND_COLOR, OPERATOR_BACKGROUND_COLOR, OPERATOR_FONT_STYLE, Style(Color.MediumBlue, Color.White)); }
		}
		public static SHStyle KeywordStyle {
			get { return ReadStyle(KEYWORD_FOREGROUND_COLOR, KEYWORD_BACKGROUND_COLOR, KEYWORD_FONT_STYLE, Style(Color.MediumBlue, Color.White, FontStyle.Bold)); }
		}
		public static SHStyle ErrorStyle {
			get { return ReadStyle(ERROR_FOREGROUND_COLOR, ERROR_BACKGROUND_COLOR, ERROR_FONT_STYLE, Style(Color.Red, Color.White, FontStyle.Underline)); }
		}

		private static SHStyle Style(Color fore, Color back, FontStyle style) {
			return new SHStyle(fore, back, style);
		}

		/// <summary>
		/// Overload for the common case, with the font style set to Regular.
		/// </summary>
		private static SHStyle Style(Color fore, Color back) {
			return Style(fore, back, FontStyle.Regular);
		}

		private static bool ReadBool(String st, bool def) {
			// The stored value is returned only when HasValue reports a bool for the key;
			// otherwise the default. OptionKey is evaluated twice here, and each evaluation opens
			// the subkey again. ReadFloat and ReadInt work the same way for their types.
			if(OptionKey.HasValue(st, typeof(bool))) return (bool) OptionKey[st];
			return def;
		}

		private static float ReadFloat(String st, float def) {
			if(OptionKey.HasValue(st, typeof(float))) return (float) OptionKey[st];
			return def;
		}

		private static int ReadInt(String st, int def) {
			if(OptionKey.HasValue(st, typeof(int))) return (int) OptionKey[st];
			return def;
		}

		private static Color ReadCol(String st, Color def) {
			// Colors are kept as strings and parsed with the invariant culture, so "Red" gives
			// Color.Red. The default covers only a missing value; a string the converter rejects
			// raises its exception here.
			if(OptionKey.HasValue(st, typeof(string))) {
				string s = (string)OptionKey[st];
				return (Color)COLOR_CONVERTER.ConvertFromInvariantString(s);
			}
			return def;
		}

		private static FontStyle ReadFontStyle(String st, FontStyle def) {
			// Same scheme as ReadCol: the default applies only when no string is stored, and an
			// unparsable string raises the converter's exception.
			if(OptionKey.HasValue(st, typeof(string))) {
				string s = (string)OptionKey[st];
				return (FontStyle)FONT_STYLE_CONVERTER.ConvertFromInvariantString(s);
			}
			return def;
		}

		private static SHStyle ReadStyle(String stFore, String stBack, String stStyle, SHStyle def) {
			// Each part falls back on its own: with only KeywordForegroundColor stored as "Red",
			// KeywordStyle is red on white and bold.
			return Style(ReadCol(stFore, def.Fore), ReadCol(stBack, def.Back), ReadFontStyle(stStyle, def.Style));
		}
	}
}
