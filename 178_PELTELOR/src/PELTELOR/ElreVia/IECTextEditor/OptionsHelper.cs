/*
 * Exposes the editor's settings as static typed properties that all read and write one option
 * subkey. A getter asks the key whether a value of the expected stored type exists under its name,
 * reads it if so, and otherwise returns a hard-coded default; the matching setter writes the new
 * value under the same name. Integers, booleans, floats and font family names are stored as they
 * are. Enums, colors and font styles go through cached TypeConverters and are kept as
 * invariant-culture strings, so a getter and its setter must agree on that format. No setting
 * value is cached here: the subkey is fetched again through the private OptionKey property on
 * every access, so the next read sees any change made by any caller.
 */
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Options;
using System.ComponentModel;
using System.Drawing;

namespace PELTELOR.ElreVia.IECTextEditor
{
    /// <summary>
    /// Declared abstract and holding only static members, so it is never instantiated; callers use
    /// the properties directly on the type, e.g. OptionsHelper.TabSize.
    /// </summary>
    internal abstract class OptionsHelper
    {
        /// <summary>
        /// The text of each constant below is the value name saved under the subkey. A getter and
        /// its setter share one constant, so both always address the same entry. Changing a
        /// constant's text means later reads look under a new name, and values saved under the old
        /// one are not read back; the getter returns its default instead.
        /// </summary>
        private static readonly string TAB_SIZE = "TabSize";
        private static readonly string INDENT_SIZE = "IndentSize";
        /// <summary>
        /// Holds a bool. Its getter uses the compact conditional form, which behaves the same as
        /// the if/return getters elsewhere in the class.
        /// </summary>
        private static readonly string NO_TABS = "NoTabs";
        private static readonly string UNDO_COUNT = "UndoCount";
        private static readonly string WRAP = "Wrap";
        private static readonly string MAX_LINE_LENGTH = "MaxLineLength";
        private static readonly string FOLDING = "Folding";
        private static readonly string AUTO_INDENT = "AutoIndent";
        private static readonly string FONT = "Font";
        private static readonly string FONT_SIZE = "FontSize";
        /// <summary>
        /// LINE_HIGHLIGHT holds a bool flag, while LINE_HIGHLIGHT_COLOR holds the color as text, so
        /// the two names store values of different kinds.
        /// </summary>
        private static readonly string LINE_HIGHLIGHT = "LineHighlight";
        private static readonly string LINE_HIGHLIGHT_COLOR = "LineHighlightColor";
        private static readonly string BRACKET_HIGHLIGHT = "BracketHighlight";
        private static readonly string BRACKET_HIGHLIGHT_COLOR = "BracketHighlightColor";
        private static readonly string EOL_MARKERS = "EolMarkers";
        private static readonly string EOL_MARKER_COLOR = "EolMarkerColor";
        private static readonly string WRAP_GUIDE = "WrapGuide";
        private static readonly string WRAP_GUIDE_COLOR = "WrapGuideColor";
        private static readonly string CARET_COLOR = "CaretColor";
        private static readonly string SELECTION_COLOR = "SelectionColor";
        private static readonly string MARGIN_BACKGROUND_COLOR = "MarginBackgroundColor";
        private static readonly string MARGIN_FOREGROUND_COLOR = "MarginForegroundColor";
        private static readonly string MARGIN_HIGHLIGHT_COLOR = "MarginHighlightColor";
        /// <summary>
        /// The margin has its own bracket flag and color, separate from BRACKET_HIGHLIGHT and
        /// BRACKET_HIGHLIGHT_COLOR, so the text area and the margin can be set apart.
        /// </summary>
        private static readonly string MARGIN_BRACKET_HIGHLIGHT = "MarginBracketHighlight";
        private static readonly string MARGIN_BRACKET_HIGHLIGHT_COLOR = "MarginBracketHighlightColor";
        private static readonly string MARGIN_FOCUS_BORDER_COLOR = "MarginFocusBorderColor";
        private static readonly string MARGIN_NO_FOCUS_BORDER_COLOR = "MarginNoFocusBorderColor";
        private static readonly string MARGIN_FONT = "MarginFont";
        private static readonly string MARGIN_FONT_SIZE = "MarginFontSize";
        private static readonly string MARGIN_FONT_STYLE = "MarginFontStyle";
        private static readonly string MARGIN_LINE_NUMBERS = "MarginLineNumbers";
        private static readonly string MARGIN_HIGHLIGHT_CURRENT_LINE = "MarginHighlightCurrentLine";
        private static readonly string MARGIN_CLICK_ACTION = "MarginClickAction";
        private static readonly string MARGIN_SHIFT_CLICK_ACTION = "MarginShiftClickAction";
        private static readonly string MARGIN_CONTROL_CLICK_ACTION = "MarginControlClickAction";
        private static readonly string MARGIN_ALT_CLICK_ACTION = "MarginAltClickAction";
        private static readonly string FOLD_LINE_FOREGROUND_COLOR = "FoldLineForegroundColor";
        private static readonly string FOLD_LINE_BACKGROUND_COLOR = "FoldLineBackgroundColor";
        private static readonly string FOLD_LINE_FONT_STYLE = "FoldLineFontStyle";
        /// <summary>
        /// Each syntax category from here down uses up to three names (foreground, background, font
        /// style). Categories never share a name, so changing one category's look leaves the others
        /// untouched.
        /// </summary>
        private static readonly string BOOLEAN_FOREGROUND_COLOR = "BooleanForegroundColor";
        private static readonly string BOOLEAN_FONT_STYLE = "BooleanFontStyle";
        private static readonly string BOOLEAN_BACKGROUND_COLOR = "BooleanBackgroundColor";
        private static readonly string DATE_FOREGROUND_COLOR = "DateForegroundColor";
        private static readonly string DATE_BACKGROUND_COLOR = "DateBackgroundColor";
        private static readonly string DATE_FONT_STYLE = "DateFontStyle";
        private static readonly string DATEANDTIME_FOREGROUND_COLOR = "DateAndTimeForegroundColor";
        private static readonly string DATEANDTIME_BACKGROUND_COLOR = "DateAndTimeBackgroundColor";
        private static readonly string DATEANDTIME_FONT_STYLE = "DateAndTimeFontStyle";
        private static readonly string DURATION_FOREGROUND_COLOR = "DurationForegroundColor";
        private static readonly string DURATION_BACKGROUND_COLOR = "DurationBackgroundColor";
        private static readonly string DURATION_FONT_STYLE = "DurationFontStyle";
        private static readonly string TIMEOFDAY_FOREGROUND_COLOR = "TimeOfDayForegroundColor";
        private static readonly string TIMEOFDAY_BACKGROUND_COLOR = "TimeOfDayBackgroundColor";
        private static readonly string TIMEOFDAY_FONT_STYLE = "TimeOfDayFontStyle";
        private static readonly string DOUBLEBYTESTRING_FOREGROUND_COLOR = "DoubleByteStringForegroundColor";
        private static readonly string DOUBLEBYTESTRING_BACKGROUND_COLOR = "DoubleByteStringBackgroundColor";
        private static readonly string DOUBLEBYTESTRING_FONT_STYLE = "DoubleByteStringFontStyle";
        private static readonly string SINGLEBYTESTRING_FOREGROUND_COLOR = "SingleByteStringForegroundColor";
        private static readonly string SINGLEBYTESTRING_BACKGROUND_COLOR = "SingleByteStringBackgroundColor";
        private static readonly string SINGLEBYTESTRING_FONT_STYLE = "SingleByteStringFontStyle";
        private static readonly string INTEGER_FOREGROUND_COLOR = "IntegerForegroundColor";
        private static readonly string INTEGER_BACKGROUND_COLOR = "IntegerBackgroundColor";
        private static readonly string INTEGER_FONT_STYLE = "IntegerFontStyle";
        private static readonly string REAL_FOREGROUND_COLOR = "RealForegroundColor";
        private static readonly string REAL_BACKGROUND_COLOR = "RealBackgroundColor";
        private static readonly string REAL_FONT_STYLE = "RealFontStyle";
        private static readonly string COMMENT_FOREGROUND_COLOR = "CommentForegroundColor";
        private static readonly string COMMENT_BACKGROUND_COLOR = "CommentBackgroundColor";
        private static readonly string COMMENT_FONT_STYLE = "CommentFontStyle";
        private static readonly string DOC_COMMENT_FOREGROUND_COLOR = "DocCommentForegroundColor";
        private static readonly string DOC_COMMENT_BACKGROUND_COLOR = "DocCommentBackgroundColor";
        private static readonly string DOC_COMMENT_FONT_STYLE = "DocCommentFontStyle";
        private static readonly string PRAGMA_FOREGROUND_COLOR = "PragmaForegroundColor";
        private static readonly string PRAGMA_BACKGROUND_COLOR = "PragmaBackgroundColor";
        private static readonly string PRAGMA_FONT_STYLE = "PragmaFontStyle";
        private static readonly string DIRECTVARIABLE_FOREGROUND_COLOR = "DirectVariableForegroundColor";
        private static readonly string DIRECTVARIABLE_BACKGROUND_COLOR = "DirectVariableBackgroundColor";
        private static readonly string DIRECTVARIABLE_FONT_STYLE = "DirectVariableFontStyle";
        private static readonly string IDENTIFIER_FOREGROUND_COLOR = "IdentifierForegroundColor";
        private static readonly string IDENTIFIER_BACKGROUND_COLOR = "IdentifierBackgroundColor";
        private static readonly string IDENTIFIER_FONT_STYLE = "IdentifierFontStyle";
        private static readonly string OPERATOR_FOREGROUND_COLOR = "OperatorForegroundColor";
        private static readonly string OPERATOR_BACKGROUND_COLOR = "OperatorBackgroundColor";
        private static readonly string OPERATOR_FONT_STYLE = "OperatorFontStyle";
        private static readonly string KEYWORD_FOREGROUND_COLOR = "KeywordForegroundColor";
        private static readonly string KEYWORD_BACKGROUND_COLOR = "KeywordBackgroundColor";
        private static readonly string KEYWORD_FONT_STYLE = "KeywordFontStyle";
        private static readonly string ERROR_FOREGROUND_COLOR = "ErrorForegroundColor";
        private static readonly string ERROR_BACKGROUND_COLOR = "ErrorBackgroundColor";
        private static readonly string ERROR_FONT_STYLE = "ErrorFontStyle";
        /// <summary>
        /// The monitoring settings mix kinds: a bool flag, color strings, and two ints read with
        /// typeof(int).
        /// </summary>
        private static readonly string ENABLE_INLINE_MONITORING = "EnableInlineMonitoring";
        private static readonly string MONITORING_FOREGROUND_COLOR = "MonitoringForegroundColor";
        private static readonly string MONITORING_BACKGROUND_COLOR = "MonitoringBackgroundColor";
        private static readonly string FLOW_CONTROL_FOREGROUND_COLOR = "FlowControlForegroundColor";
        private static readonly string FLOW_CONTROL_BACKGROUND_COLOR = "FlowControlBackgroundColor";
        private static readonly string MONITORING_FLOAT_PRECISION = "MonitoringFloatPrecision";
        private static readonly string MONITORING_STRING_LENGTH = "MonitoringStringLength";
        private static readonly string VIEW_WHITESPACE = "ViewWhitespace";
        private static readonly string VIEW_INDENTATION_GUIDES = "ViewIndentationGuides";
        /// <summary>
        /// Public, unlike the value names, so other code can address the same subkey that OptionKey
        /// opens. Every setting in the class lives beneath this one name, so changing its text
        /// relocates all of them together.
        /// </summary>
        public static readonly string SUB_KEY = "{E364D5B6-081C-495e-B183-7B798ACF5144}";

        /// <summary>
        /// Each converter is looked up once, when the type is initialised, and then reused by every
        /// getter and setter for its type. TypeDescriptor.GetConverter returns the converter
        /// registered for that type, which handles both directions of the string conversion.
        /// </summary>
        private static readonly TypeConverter WRAP_CONVERTER = TypeDescriptor.GetConverter(typeof(Wrap));
        private static readonly TypeConverter FOLDING_CONVERTER = TypeDescriptor.GetConverter(typeof(Folding));
        private static readonly TypeConverter AUTO_INDENT_CONVERTER = TypeDescriptor.GetConverter(typeof(AutoIndent));
        /// <summary>
        /// FontStyle is a flags enum, so a combined style round-trips through this converter as one
        /// text value; Bold | Italic, for example, is written as "Bold, Italic" and parsed back to
        /// the same combination.
        /// </summary>
        private static readonly TypeConverter FONT_STYLE_CONVERTER = TypeDescriptor.GetConverter(typeof(FontStyle));
        /// <summary>
        /// Named colors are written by name, e.g. Color.LightYellow becomes "LightYellow". Other
        /// colors are written as a component list, e.g. Color.FromArgb(255, 200, 100) becomes "255,
        /// 200, 100". The invariant culture keeps that comma separator the same whatever the user's
        /// locale, so a saved value parses back on any machine.
        /// </summary>
        private static readonly TypeConverter COLOR_CONVERTER = TypeDescriptor.GetConverter(typeof(Color));
        /// <summary>
        /// One converter serves all four margin click settings, which store their ClickAction
        /// values as member-name strings.
        /// </summary>
        private static readonly TypeConverter CLICK_ACTION_CONVERTER = TypeDescriptor.GetConverter(typeof(ClickAction));

        /// <summary>
        /// Stored as a plain int, not a string; the default is 4.
        /// </summary>
        public static int TabSize
        {
            get
            {
                // The read happens only after HasValue accepts this name together with
                // typeof(int), the exact type the unboxing cast on the next line requires.
                if (OptionKey.HasValue(TAB_SIZE, typeof(int)))
                    return (int)OptionKey[TAB_SIZE];
                // Returned when no acceptable entry exists, e.g. when the setting has never been
                // saved.
                return 4;
            }
            // The value is stored as given, with no range check, so 0 or a negative width is saved
            // and returned by later reads.
            set { OptionKey[TAB_SIZE] = value; }
        }

        /// <summary>
        /// Kept under its own name, separate from TabSize; both default to 4 but can be changed
        /// independently.
        /// </summary>
        public static int IndentSize
        {
            get
            {
                if (OptionKey.HasValue(INDENT_SIZE, typeof(int)))
                    return (int)OptionKey[INDENT_SIZE];
                return 4;
            }
            set { OptionKey[INDENT_SIZE] = value; }
        }

        /// <summary>
        /// The default is false whenever no acceptable bool entry exists.
        /// </summary>
        public static bool NoTabs
        {
            // The value is read only when HasValue accepts typeof(bool); otherwise false is
            // returned.
            get { return OptionKey.HasValue(NO_TABS, typeof(bool)) ? (bool)OptionKey[NO_TABS] : false; }
            set { OptionKey[NO_TABS] = value; }
        }

        /// <summary>
        /// Stored as an int with a default of 100. The setter stores any int without bounds.
        /// </summary>
        public static int UndoCount
        {
            get
            {
                if (OptionKey.HasValue(UNDO_COUNT, typeof(int)))
                    return (int)OptionKey[UNDO_COUNT];
                // This default applies until a value is written through the setter below.
                return 100;
            }
            set { OptionKey[UNDO_COUNT] = value; }
        }

        /// <summary>
        /// An enum kept as text, not as a number. The getter parses the stored string back into a
        /// Wrap member.
        /// </summary>
        public static Wrap Wrap
        {
            get
            {
                // Converter calls sit outside any try/catch. If the stored string does not parse
                // as a Wrap member, the converter's exception reaches the caller instead of the
                // default being returned.
                if (OptionKey.HasValue(WRAP, typeof(string)))
                    return (Wrap)WRAP_CONVERTER.ConvertFromInvariantString((string)OptionKey[WRAP]);
                // Returned when no string entry exists under the Wrap name.
                return Wrap.No;
            }
            // ConvertToInvariantString writes the member's name; for example, Wrap.No is saved as
            // the text "No", which the getter above accepts.
            set { OptionKey[WRAP] = WRAP_CONVERTER.ConvertToInvariantString(value); }
        }

        /// <summary>
        /// A plain int whose default is 0. Like the other int settings, the setter stores it
        /// without validation.
        /// </summary>
        public static int MaxLineLength
        {
            get
            {
                if (OptionKey.HasValue(MAX_LINE_LENGTH, typeof(int)))
                    return (int)OptionKey[MAX_LINE_LENGTH];
                return 0;
            }
            set { OptionKey[MAX_LINE_LENGTH] = value; }
        }

        /// <summary>
        /// Stored as a Folding member name through FOLDING_CONVERTER, using the same string round
        /// trip as Wrap.
        /// </summary>
        public static Folding Folding
        {
            get
            {
                if (OptionKey.HasValue(FOLDING, typeof(string)))
                    return (Folding)FOLDING_CONVERTER.ConvertFromInvariantString((string)OptionKey[FOLDING]);
                // Brace is the default folding mode when nothing has been saved.
                return Folding.Brace;
            }
            // Writing through this setter is what keeps the saved form a string; an entry stored
            // as another type under this name is never read by the getter, whose HasValue check
            // asks for typeof(string).
            set { OptionKey[FOLDING] = FOLDING_CONVERTER.ConvertToInvariantString(value); }
        }

        /// <summary>
        /// Stored as member-name text through AUTO_INDENT_CONVERTER.
        /// </summary>
        public static AutoIndent AutoIndent
        {
            get
            {
                if (OptionKey.HasValue(AUTO_INDENT, typeof(string)))
                    return (AutoIndent)AUTO_INDENT_CONVERTER.ConvertFromInvariantString((string)OptionKey[AUTO_INDENT]);
                // SmartWithCodeCompletion is the default when no string entry is present.
                return AutoIndent.SmartWithCodeCompletion;
            }
            set { OptionKey[AUTO_INDENT] = AUTO_INDENT_CONVERTER.ConvertToInvariantString(value); }
        }

        /// <summary>
        /// The font family name is kept as a raw string with no converter, so the getter returns
        /// whatever text was saved, unchecked against installed fonts.
        /// </summary>
        public static string Font
        {
            get
            {
                if (OptionKey.HasValue(FONT, typeof(string)))
                    return (string)OptionKey[FONT];
                // The default is the name of the system's generic monospace family, looked up on
                // each read, so the exact name depends on the fonts available on the machine.
                return FontFamily.GenericMonospace.Name;
            }
            set { OptionKey[FONT] = value; }
        }

        /// <summary>
        /// Stored as a boxed float; the default is 9.0f.
        /// </summary>
        public static float FontSize
        {
            get
            {
                // The unboxing cast below needs the stored object to be exactly a float, which is
                // why HasValue is asked about typeof(float) rather than a wider numeric type.
                if (OptionKey.HasValue(FONT_SIZE, typeof(float)))
                    return (float)OptionKey[FONT_SIZE];
                return 9.0f;
            }
            set { OptionKey[FONT_SIZE] = value; }
        }

        /// <summary>
        /// Enables the current-line highlight; the default is true when nothing has been saved.
        /// </summary>
        public static bool LineHighlight
        {
            get { return OptionKey.HasValue(LINE_HIGHLIGHT, typeof(bool)) ? (bool)OptionKey[LINE_HIGHLIGHT] : true; }
            set { OptionKey[LINE_HIGHLIGHT] = value; }
        }

        /// <summary>
        /// The color is stored as invariant text through COLOR_CONVERTER; the default is
        /// Color.LightYellow.
        /// </summary>
        public static Color LineHighlightColor
        {
            get
            {
                // A stored string the color converter cannot parse raises an exception here rather
                // than falling back to LightYellow.
                if (OptionKey.HasValue(LINE_HIGHLIGHT_COLOR, typeof(string)))
                    return (Color)COLOR_CONVERTER.ConvertFromInvariantString((string)OptionKey[LINE_HIGHLIGHT_COLOR]);
                return Color.LightYellow;
            }
            // Writes the text form of the color, e.g. "LightYellow" for the default, so a later
            // read returns an equal Color.
            set { OptionKey[LINE_HIGHLIGHT_COLOR] = COLOR_CONVERTER.ConvertToInvariantString(value); }
        }

        /// <summary>
        /// Defaults to true; the matching color is kept separately under BracketHighlightColor.
        /// </summary>
        public static bool BracketHighlight
        {
            get { return OptionKey.HasValue(BRACKET_HIGHLIGHT, typeof(bool)) ? (bool)OptionKey[BRACKET_HIGHLIGHT] : true; }
            set { OptionKey[BRACKET_HIGHLIGHT] = value; }
        }

        /// <summary>
        /// The default is Color.Black, kept as text like the other colors.
        /// </summary>
        public static Color BracketHighlightColor
        {
            get
            {
                if (OptionKey.HasValue(BRACKET_HIGHLIGHT_COLOR, typeof(string)))
                    return (Color)COLOR_CONVERTER.ConvertFromInvariantString((string)OptionKey[BRACKET_HIGHLIGHT_COLOR]);
                return Color.Black;
            }
            set { OptionKey[BRACKET_HIGHLIGHT_COLOR] = COLOR_CONVERTER.ConvertToInvariantString(value); }
        }

        /// <summary>
        /// Defaults to false; the color used for the markers comes from EolMarkerColor.
        /// </summary>
        public static bool EolMarkers
        {
            get { return OptionKey.HasValue(EOL_MARKERS, typeof(bool)) ? (bool)OptionKey[EOL_MARKERS] : false; }
            set { OptionKey[EOL_MARKERS] = value; }
        }

        /// <summary>
        /// Defaults to Color.Teal when no string entry exists.
        /// </summary>
        public static Color EolMarkerColor
        {
            get
            {
                if (OptionKey.HasValue(EOL_MARKER_COLOR, typeof(string)))
                    return (Color)COLOR_CONVERTER.ConvertFromInvariantString((string)OptionKey[EOL_MARKER_COLOR]);
                return Color.Teal;
            }
            set { OptionKey[EOL_MARKER_COLOR] = COLOR_CONVERTER.ConvertToInvariantString(value); }
        }

        /// <summary>
        /// Defaults to false. The guide color is stored under its own name and is returned even
        /// while this flag is off.
        /// </summary>
        public static bool WrapGuide
        {
            get { return OptionKey.HasValue(WRAP_GUIDE, typeof(bool)) ? (bool)OptionKey[WRAP_GUIDE] : false; }
            set { OptionKey[WRAP_GUIDE] = value; }
        }

        /// <summary>
        /// Defaults to Color.SteelBlue.
        /// </summary>
        public static Color WrapGuideColor
        {
            get
            {
                if (OptionKey.HasValue(WRAP_GUIDE_COLOR, typeof(string)))
                    return (Color)COLOR_CONVERTER.ConvertFromInvariantString((string)OptionKey[WRAP_GUIDE_COLOR]);
                return Color.SteelBlue;
            }
            set { OptionKey[WRAP_GUIDE_COLOR] = COLOR_CONVERTER.ConvertToInvariantString(value); }
        }

        /// <summary>
        /// The caret color defaults to Color.Black and is stored as invariant text.
        /// </summary>
        public static Color CaretColor
        {
            get
            {
                if (OptionKey.HasValue(CARET_COLOR, typeof(string)))
                    return (Color)COLOR_CONVERTER.ConvertFromInvariantString((string)OptionKey[CARET_COLOR]);
                return Color.Black;
            }
            set { OptionKey[CARET_COLOR] = COLOR_CONVERTER.ConvertToInvariantString(value); }
        }

        /// <summary>
        /// The selection color defaults to Color.LightSteelBlue.
        /// </summary>
        public static Color SelectionColor
        {
            get
            {
                if (OptionKey.HasValue(SELECTION_COLOR, typeof(string)))
                    return (Color)COLOR_CONVERTER.ConvertFromInvariantString((string)OptionKey[SELECTION_COLOR]);
                return Color.LightSteelBlue;
            }
            set { OptionKey[SELECTION_COLOR] = COLOR_CONVERTER.ConvertToInvariantString(value); }
        }

        /// <summary>
        /// Margin colors follow the same pattern: a string entry parsed by COLOR_CONVERTER, or a
        /// default when absent. The background here defaults to Color.White.
        /// </summary>
        public static Color MarginBackgroundColor
        {
            get
            {
                if (OptionKey.HasValue(MARGIN_BACKGROUND_COLOR, typeof(string)))
                    return (Color)COLOR_CONVERTER.ConvertFromInvariantString((string)OptionKey[MARGIN_BACKGROUND_COLOR]);
                return Color.White;
            }
            set { OptionKey[MARGIN_BACKGROUND_COLOR] = COLOR_CONVERTER.ConvertToInvariantString(value); }
        }

        /// <summary>
        /// Defaults to Color.SteelBlue.
        /// </summary>
        public static Color MarginForegroundColor
        {
            get
            {
                if (OptionKey.HasValue(MARGIN_FOREGROUND_COLOR, typeof(string)))
                    return (Color)COLOR_CONVERTER.ConvertFromInvariantString((string)OptionKey[MARGIN_FOREGROUND_COLOR]);
                return Color.SteelBlue;
            }
            set { OptionKey[MARGIN_FOREGROUND_COLOR] = COLOR_CONVERTER.ConvertToInvariantString(value); }
        }

        /// <summary>
        /// Defaults to Color.Firebrick.
        /// </summary>
        public static Color MarginHighlightColor
        {
            get
            {
                if (OptionKey.HasValue(MARGIN_HIGHLIGHT_COLOR, typeof(string)))
                    return (Color)COLOR_CONVERTER.ConvertFromInvariantString((string)OptionKey[MARGIN_HIGHLIGHT_COLOR]);
                return Color.Firebrick;
            }
            set { OptionKey[MARGIN_HIGHLIGHT_COLOR] = COLOR_CONVERTER.ConvertToInvariantString(value); }
        }

        /// <summary>
        /// A bool independent of BracketHighlight; the default is true.
        /// </summary>
        public static bool MarginBracketHighlight
        {
            get { return OptionKey.HasValue(MARGIN_BRACKET_HIGHLIGHT, typeof(bool)) ? (bool)OptionKey[MARGIN_BRACKET_HIGHLIGHT] : true; }
            set { OptionKey[MARGIN_BRACKET_HIGHLIGHT] = value; }
        }

        /// <summary>
        /// Defaults to Color.SteelBlue.
        /// </summary>
        public static Color MarginBracketHighlightColor
        {
            get
            {
                if (OptionKey.HasValue(MARGIN_BRACKET_HIGHLIGHT_COLOR, typeof(string)))
                    return (Color)COLOR_CONVERTER.ConvertFromInvariantString((string)OptionKey[MARGIN_BRACKET_HIGHLIGHT_COLOR]);
                return Color.SteelBlue;
            }
            set { OptionKey[MARGIN_BRACKET_HIGHLIGHT_COLOR] = COLOR_CONVERTER.ConvertToInvariantString(value); }
        }

        /// <summary>
        /// The two border colors are stored apart. This one defaults to Color.Teal, and the one
        /// below defaults to Color.LightGray.
        /// </summary>
        public static Color MarginFocusBorderColor
        {
            get
            {
                if (OptionKey.HasValue(MARGIN_FOCUS_BORDER_COLOR, typeof(string)))
                    return (Color)COLOR_CONVERTER.ConvertFromInvariantString((string)OptionKey[MARGIN_FOCUS_BORDER_COLOR]);
                return Color.Teal;
            }
            set { OptionKey[MARGIN_FOCUS_BORDER_COLOR] = COLOR_CONVERTER.ConvertToInvariantString(value); }
        }

        public static Color MarginNoFocusBorderColor
        {
            get
            {
                if (OptionKey.HasValue(MARGIN_NO_FOCUS_BORDER_COLOR, typeof(string)))
                    return (Color)COLOR_CONVERTER.ConvertFromInvariantString((string)OptionKey[MARGIN_NO_FOCUS_BORDER_COLOR]);
                return Color.LightGray;
            }
            set { OptionKey[MARGIN_NO_FOCUS_BORDER_COLOR] = COLOR_CONVERTER.ConvertToInvariantString(value); }
        }

        /// <summary>
        /// The margin font name is stored separately from Font, so the margin and the text area can
        /// use different families.
        /// </summary>
        public static string MarginFont
        {
            get
            {
                if (OptionKey.HasValue(MARGIN_FONT, typeof(string)))
                    return (string)OptionKey[MARGIN_FONT];
                // Shares its default with Font: the generic monospace family name as resolved at
                // read time.
                return FontFamily.GenericMonospace.Name;
            }
            set { OptionKey[MARGIN_FONT] = value; }
        }

        /// <summary>
        /// A float like FontSize, but with its own default.
        /// </summary>
        public static float MarginFontSize
        {
            get
            {
                if (OptionKey.HasValue(MARGIN_FONT_SIZE, typeof(float)))
                    return (float)OptionKey[MARGIN_FONT_SIZE];
                // 8.25f is returned when no float entry exists, smaller than the 9.0f default of
                // FontSize.
                return 8.25f;
            }
            set { OptionKey[MARGIN_FONT_SIZE] = value; }
        }

        /// <summary>
        /// The style is stored as text through FONT_STYLE_CONVERTER, so flag combinations survive
        /// the round trip.
        /// </summary>
        public static FontStyle MarginFontStyle
        {
            get
            {
                // A saved text such as "Bold, Italic" parses back to the combined FontStyle value.
                if (OptionKey.HasValue(MARGIN_FONT_STYLE, typeof(string)))
                    return (FontStyle)FONT_STYLE_CONVERTER.ConvertFromInvariantString((string)OptionKey[MARGIN_FONT_STYLE]);
                // Regular is the default margin style.
                return FontStyle.Regular;
            }
            // Converts the style, including any combined flags, to its invariant text before
            // storing it.
            set { OptionKey[MARGIN_FONT_STYLE] = FONT_STYLE_CONVERTER.ConvertToInvariantString(value); }
        }

        /// <summary>
        /// Defaults to true when no bool entry exists.
        /// </summary>
        public static bool MarginLineNumbers
        {
            get { return OptionKey.HasValue(MARGIN_LINE_NUMBERS, typeof(bool)) ? (bool)OptionKey[MARGIN_LINE_NUMBERS] : true; }
            set { OptionKey[MARGIN_LINE_NUMBERS] = value; }
        }

        /// <summary>
        /// Defaults to true; it is independent of LineHighlight, which covers the text area.
        /// </summary>
        public static bool MarginHighlightCurrentLine
        {
            get { return OptionKey.HasValue(MARGIN_HIGHLIGHT_CURRENT_LINE, typeof(bool)) ? (bool)OptionKey[MARGIN_HIGHLIGHT_CURRENT_LINE] : true; }
            set { OptionKey[MARGIN_HIGHLIGHT_CURRENT_LINE] = value; }
        }

        /// <summary>
        /// The plain-click action, stored as a ClickAction member name.
        /// </summary>
        public static ClickAction MarginClickAction
        {
            get
            {
                if (OptionKey.HasValue(MARGIN_CLICK_ACTION, typeof(string)))
                    return (ClickAction)CLICK_ACTION_CONVERTER.ConvertFromInvariantString((string)OptionKey[MARGIN_CLICK_ACTION]);
                // Without a saved value, a plain click maps to SelectLine.
                return ClickAction.SelectLine;
            }
            set { OptionKey[MARGIN_CLICK_ACTION] = CLICK_ACTION_CONVERTER.ConvertToInvariantString(value); }
        }

        /// <summary>
        /// The Shift-click action, under its own name; it defaults to SelectBlock.
        /// </summary>
        public static ClickAction MarginShiftClickAction
        {
            get
            {
                if (OptionKey.HasValue(MARGIN_SHIFT_CLICK_ACTION, typeof(string)))
                    return (ClickAction)CLICK_ACTION_CONVERTER.ConvertFromInvariantString((string)OptionKey[MARGIN_SHIFT_CLICK_ACTION]);
                return ClickAction.SelectBlock;
            }
            set { OptionKey[MARGIN_SHIFT_CLICK_ACTION] = CLICK_ACTION_CONVERTER.ConvertToInvariantString(value); }
        }

        /// <summary>
        /// The Control-click action defaults to AddLineToSelection.
        /// </summary>
        public static ClickAction MarginControlClickAction
        {
            get
            {
                if (OptionKey.HasValue(MARGIN_CONTROL_CLICK_ACTION, typeof(string)))
                    return (ClickAction)CLICK_ACTION_CONVERTER.ConvertFromInvariantString((string)OptionKey[MARGIN_CONTROL_CLICK_ACTION]);
                return ClickAction.AddLineToSelection;
            }
            set { OptionKey[MARGIN_CONTROL_CLICK_ACTION] = CLICK_ACTION_CONVERTER.ConvertToInvariantString(value); }
        }

        /// <summary>
        /// The Alt-click action is read the same way as the three above.
        /// </summary>
        public static ClickAction MarginAltClickAction
        {
            get
            {
                if (OptionKey.HasValue(MARGIN_ALT_CLICK_ACTION, typeof(string)))
                    return (ClickAction)CLICK_ACTION_CONVERTER.ConvertFromInvariantString((string)OptionKey[MARGIN_ALT_CLICK_ACTION]);
                // None is the default here, unlike the other three click settings, which each
                // default to a real action.
                return ClickAction.None;
            }
            set { OptionKey[MARGIN_ALT_CLICK_ACTION] = CLICK_ACTION_CONVERTER.ConvertToInvariantString(value); }
        }

        /// <summary>
        /// Fold-line colors: Teal foreground here, LightGray background below.
        /// </summary>
        public static Color FoldLineForegroundColor
        {
            get
            {
                if (OptionKey.HasValue(FOLD_LINE_FOREGROUND_COLOR, typeof(string)))
                    return (Color)COLOR_CONVERTER.ConvertFromInvariantString((string)OptionKey[FOLD_LINE_FOREGROUND_COLOR]);
                return Color.Teal;
            }
            set { OptionKey[FOLD_LINE_FOREGROUND_COLOR] = COLOR_CONVERTER.ConvertToInvariantString(value); }
        }

        public static Color FoldLineBackgroundColor
        {
            get
            {
                if (OptionKey.HasValue(FOLD_LINE_BACKGROUND_COLOR, typeof(string)))
                    return (Color)COLOR_CONVERTER.ConvertFromInvariantString((string)OptionKey[FOLD_LINE_BACKGROUND_COLOR]);
                return Color.LightGray;
            }
            set { OptionKey[FOLD_LINE_BACKGROUND_COLOR] = COLOR_CONVERTER.ConvertToInvariantString(value); }
        }

        /// <summary>
        /// Defaults to FontStyle.Italic rather than Regular.
        /// </summary>
        public static FontStyle FoldLineFontStyle
        {
            get
            {
                if (OptionKey.HasValue(FOLD_LINE_FONT_STYLE, typeof(string)))
                    return (FontStyle)FONT_STYLE_CONVERTER.ConvertFromInvariantString((string)OptionKey[FOLD_LINE_FONT_STYLE]);
                return FontStyle.Italic;
            }
            set { OptionKey[FOLD_LINE_FONT_STYLE] = FONT_STYLE_CONVERTER.ConvertToInvariantString(value); }
        }

        /// <summary>
        /// The Boolean, Date, DateAndTime, Duration, TimeOfDay, DoubleByteString, SingleByteString,
        /// Integer and Real categories all default to Olive on White with a Regular style. Each is
        /// still stored under its own names, so one can be changed without affecting the rest.
        /// </summary>
        public static Color BooleanForegroundColor
        {
            get
            {
                // Like every color getter, this parses the stored invariant string and casts the
                // converter's object result to Color.
                if (OptionKey.HasValue(BOOLEAN_FOREGROUND_COLOR, typeof(string)))
                    return (Color)COLOR_CONVERTER.ConvertFromInvariantString((string)OptionKey[BOOLEAN_FOREGROUND_COLOR]);
                return Color.Olive;
            }
            set { OptionKey[BOOLEAN_FOREGROUND_COLOR] = COLOR_CONVERTER.ConvertToInvariantString(value); }
        }

        public static Color BooleanBackgroundColor
        {
            get
            {
                if (OptionKey.HasValue(BOOLEAN_BACKGROUND_COLOR, typeof(string)))
                    return (Color)COLOR_CONVERTER.ConvertFromInvariantString((string)OptionKey[BOOLEAN_BACKGROUND_COLOR]);
                return Color.White;
            }
            set { OptionKey[BOOLEAN_BACKGROUND_COLOR] = COLOR_CONVERTER.ConvertToInvariantString(value); }
        }

        /// <summary>
        /// The style defaults to Regular and is saved as member-name text.
        /// </summary>
        public static FontStyle BooleanFontStyle
        {
            get
            {
                if (OptionKey.HasValue(BOOLEAN_FONT_STYLE, typeof(string)))
                    return (FontStyle)FONT_STYLE_CONVERTER.ConvertFromInvariantString((string)OptionKey[BOOLEAN_FONT_STYLE]);
                return FontStyle.Regular;
            }
            set { OptionKey[BOOLEAN_FONT_STYLE] = FONT_STYLE_CONVERTER.ConvertToInvariantString(value); }
        }

        /// <summary>
        /// Same defaults as the Boolean category: Olive foreground.
        /// </summary>
        public static Color DateForegroundColor
        {
            get
            {
                if (OptionKey.HasValue(DATE_FOREGROUND_COLOR, typeof(string)))
                    return (Color)COLOR_CONVERTER.ConvertFromInvariantString((string)OptionKey[DATE_FOREGROUND_COLOR]);
                return Color.Olive;
            }
            set { OptionKey[DATE_FOREGROUND_COLOR] = COLOR_CONVERTER.ConvertToInvariantString(value); }
        }

        public static Color DateBackgroundColor
        {
            get
            {
                if (OptionKey.HasValue(DATE_BACKGROUND_COLOR, typeof(string)))
                    return (Color)COLOR_CONVERTER.ConvertFromInvariantString((string)OptionKey[DATE_BACKGROUND_COLOR]);
                return Color.White;
            }
            set { OptionKey[DATE_BACKGROUND_COLOR] = COLOR_CONVERTER.ConvertToInvariantString(value); }
        }

        public static FontStyle DateFontStyle
        {
            get
            {
                if (OptionKey.HasValue(DATE_FONT_STYLE, typeof(string)))
                    return (FontStyle)FONT_STYLE_CONVERTER.ConvertFromInvariantString((string)OptionKey[DATE_FONT_STYLE]);
                return FontStyle.Regular;
            }
            set { OptionKey[DATE_FONT_STYLE] = FONT_STYLE_CONVERTER.ConvertToInvariantString(value); }
        }

        /// <summary>
        /// DateAndTime keeps names separate from Date even though the defaults match.
        /// </summary>
        public static Color DateAndTimeForegroundColor
        {
            get
            {
                if (OptionKey.HasValue(DATEANDTIME_FOREGROUND_COLOR, typeof(string)))
                    return (Color)COLOR_CONVERTER.ConvertFromInvariantString((string)OptionKey[DATEANDTIME_FOREGROUND_COLOR]);
                return Color.Olive;
            }
            set { OptionKey[DATEANDTIME_FOREGROUND_COLOR] = COLOR_CONVERTER.ConvertToInvariantString(value); }
        }

        public static Color DateAndTimeBackgroundColor
        {
            get
            {
                if (OptionKey.HasValue(DATEANDTIME_BACKGROUND_COLOR, typeof(string)))
                    return (Color)COLOR_CONVERTER.ConvertFromInvariantString((string)OptionKey[DATEANDTIME_BACKGROUND_COLOR]);
                return Color.White;
            }
            set { OptionKey[DATEANDTIME_BACKGROUND_COLOR] = COLOR_CONVERTER.ConvertToInvariantString(value); }
        }

        public static FontStyle DateAndTimeFontStyle
        {
            get
            {
                if (OptionKey.HasValue(DATEANDTIME_FONT_STYLE, typeof(string)))
                    return (FontStyle)FONT_STYLE_CONVERTER.ConvertFromInvariantString((string)OptionKey[DATEANDTIME_FONT_STYLE]);
                return FontStyle.Regular;
            }
            set { OptionKey[DATEANDTIME_FONT_STYLE] = FONT_STYLE_CONVERTER.ConvertToInvariantString(value); }
        }

        /// <summary>
        /// Duration colors and style, defaulting to Olive, White and Regular.
        /// </summary>
        public static Color DurationForegroundColor
        {
            get
            {
                if (OptionKey.HasValue(DURATION_FOREGROUND_COLOR, typeof(string)))
                    return (Color)COLOR_CONVERTER.ConvertFromInvariantString((string)OptionKey[DURATION_FOREGROUND_COLOR]);
                return Color.Olive;
            }
            set { OptionKey[DURATION_FOREGROUND_COLOR] = COLOR_CONVERTER.ConvertToInvariantString(value); }
        }

        public static Color DurationBackgroundColor
        {
            get
            {
                if (OptionKey.HasValue(DURATION_BACKGROUND_COLOR, typeof(string)))
                    return (Color)COLOR_CONVERTER.ConvertFromInvariantString((string)OptionKey[DURATION_BACKGROUND_COLOR]);
                return Color.White;
            }
            set { OptionKey[DURATION_BACKGROUND_COLOR] = COLOR_CONVERTER.ConvertToInvariantString(value); }
        }

        public static FontStyle DurationFontStyle
        {
            get
            {
                if (OptionKey.HasValue(DURATION_FONT_STYLE, typeof(string)))
                    return (FontStyle)FONT_STYLE_CONVERTER.ConvertFromInvariantString((string)OptionKey[DURATION_FONT_STYLE]);
                return FontStyle.Regular;
            }
            set { OptionKey[DURATION_FONT_STYLE] = FONT_STYLE_CONVERTER.ConvertToInvariantString(value); }
        }

        /// <summary>
        /// TimeOfDay colors and style share the Olive, White and Regular defaults.
        /// </summary>
        public static Color TimeOfDayForegroundColor
        {
            get
            {
                if (OptionKey.HasValue(TIMEOFDAY_FOREGROUND_COLOR, typeof(string)))
                    return (Color)COLOR_CONVERTER.ConvertFromInvariantString((string)OptionKey[TIMEOFDAY_FOREGROUND_COLOR]);
                return Color.Olive;
            }
            set { OptionKey[TIMEOFDAY_FOREGROUND_COLOR] = COLOR_CONVERTER.ConvertToInvariantString(value); }
        }

        public static Color TimeOfDayBackgroundColor
        {
            get
            {
                if (OptionKey.HasValue(TIMEOFDAY_BACKGROUND_COLOR, typeof(string)))
                    return (Color)COLOR_CONVERTER.ConvertFromInvariantString((string)OptionKey[TIMEOFDAY_BACKGROUND_COLOR]);
                return Color.White;
            }
            set { OptionKey[TIMEOFDAY_BACKGROUND_COLOR] = COLOR_CONVERTER.ConvertToInvariantString(value); }
        }

        public static FontStyle TimeOfDayFontStyle
        {
            get
            {
                if (OptionKey.HasValue(TIMEOFDAY_FONT_STYLE, typeof(string)))
                    return (FontStyle)FONT_STYLE_CONVERTER.ConvertFromInvariantString((string)OptionKey[TIMEOFDAY_FONT_STYLE]);
                return FontStyle.Regular;
            }
            set { OptionKey[TIMEOFDAY_FONT_STYLE] = FONT_STYLE_CONVERTER.ConvertToInvariantString(value); }
        }

        /// <summary>
        /// Double-byte and single-byte strings each have their own three entries with identical
        /// defaults.
        /// </summary>
        public static Color DoubleByteStringForegroundColor
        {
            get
            {
                if (OptionKey.HasValue(DOUBLEBYTESTRING_FOREGROUND_COLOR, typeof(string)))
                    return (Color)COLOR_CONVERTER.ConvertFromInvariantString((string)OptionKey[DOUBLEBYTESTRING_FOREGROUND_COLOR]);
                return Color.Olive;
            }
            set { OptionKey[DOUBLEBYTESTRING_FOREGROUND_COLOR] = COLOR_CONVERTER.ConvertToInvariantString(value); }
        }

        public static Color DoubleByteStringBackgroundColor
        {
            get
            {
                if (OptionKey.HasValue(DOUBLEBYTESTRING_BACKGROUND_COLOR, typeof(string)))
                    return (Color)COLOR_CONVERTER.ConvertFromInvariantString((string)OptionKey[DOUBLEBYTESTRING_BACKGROUND_COLOR]);
                return Color.White;
            }
            set { OptionKey[DOUBLEBYTESTRING_BACKGROUND_COLOR] = COLOR_CONVERTER.ConvertToInvariantString(value); }
        }

        public static FontStyle DoubleByteStringFontStyle
        {
            get
            {
                if (OptionKey.HasValue(DOUBLEBYTESTRING_FONT_STYLE, typeof(string)))
                    return (FontStyle)FONT_STYLE_CONVERTER.ConvertFromInvariantString((string)OptionKey[DOUBLEBYTESTRING_FONT_STYLE]);
                return FontStyle.Regular;
            }
            set { OptionKey[DOUBLEBYTESTRING_FONT_STYLE] = FONT_STYLE_CONVERTER.ConvertToInvariantString(value); }
        }

        /// <summary>
        /// The single-byte string foreground defaults to Olive, like its double-byte counterpart.
        /// </summary>
        public static Color SingleByteStringForegroundColor
        {
            get
            {
                if (OptionKey.HasValue(SINGLEBYTESTRING_FOREGROUND_COLOR, typeof(string)))
                    return (Color)COLOR_CONVERTER.ConvertFromInvariantString((string)OptionKey[SINGLEBYTESTRING_FOREGROUND_COLOR]);
                return Color.Olive;
            }
            set { OptionKey[SINGLEBYTESTRING_FOREGROUND_COLOR] = COLOR_CONVERTER.ConvertToInvariantString(value); }
        }

        public static Color SingleByteStringBackgroundColor
        {
            get
            {
                if (OptionKey.HasValue(SINGLEBYTESTRING_BACKGROUND_COLOR, typeof(string)))
                    return (Color)COLOR_CONVERTER.ConvertFromInvariantString((string)OptionKey[SINGLEBYTESTRING_BACKGROUND_COLOR]);
                return Color.White;
            }
            set { OptionKey[SINGLEBYTESTRING_BACKGROUND_COLOR] = COLOR_CONVERTER.ConvertToInvariantString(value); }
        }

        public static FontStyle SingleByteStringFontStyle
        {
            get
            {
                if (OptionKey.HasValue(SINGLEBYTESTRING_FONT_STYLE, typeof(string)))
                    return (FontStyle)FONT_STYLE_CONVERTER.ConvertFromInvariantString((string)OptionKey[SINGLEBYTESTRING_FONT_STYLE]);
                return FontStyle.Regular;
            }
            set { OptionKey[SINGLEBYTESTRING_FONT_STYLE] = FONT_STYLE_CONVERTER.ConvertToInvariantString(value); }
        }

        /// <summary>
        /// Integer colors and style, defaulting to Olive, White and Regular.
        /// </summary>
        public static Color IntegerForegroundColor
        {
            get
            {
                if (OptionKey.HasValue(INTEGER_FOREGROUND_COLOR, typeof(string)))
                    return (Color)COLOR_CONVERTER.ConvertFromInvariantString((string)OptionKey[INTEGER_FOREGROUND_COLOR]);
                return Color.Olive;
            }
            set { OptionKey[INTEGER_FOREGROUND_COLOR] = COLOR_CONVERTER.ConvertToInvariantString(value); }
        }

        public static Color IntegerBackgroundColor
        {
            get
            {
                if (OptionKey.HasValue(INTEGER_BACKGROUND_COLOR, typeof(string)))
                    return (Color)COLOR_CONVERTER.ConvertFromInvariantString((string)OptionKey[INTEGER_BACKGROUND_COLOR]);
                return Color.White;
            }
            set { OptionKey[INTEGER_BACKGROUND_COLOR] = COLOR_CONVERTER.ConvertToInvariantString(value); }
        }

        public static FontStyle IntegerFontStyle
        {
            get
            {
                if (OptionKey.HasValue(INTEGER_FONT_STYLE, typeof(string)))
                    return (FontStyle)FONT_STYLE_CONVERTER.ConvertFromInvariantString((string)OptionKey[INTEGER_FONT_STYLE]);
                return FontStyle.Regular;
            }
            set { OptionKey[INTEGER_FONT_STYLE] = FONT_STYLE_CONVERTER.ConvertToInvariantString(value); }
        }

        /// <summary>
        /// Real colors and style use the same defaults as Integer but are stored separately.
        /// </summary>
        public static Color RealForegroundColor
        {
            get
            {
                if (OptionKey.HasValue(REAL_FOREGROUND_COLOR, typeof(string)))
                    return (Color)COLOR_CONVERTER.ConvertFromInvariantString((string)OptionKey[REAL_FOREGROUND_COLOR]);
                return Color.Olive;
            }
            set { OptionKey[REAL_FOREGROUND_COLOR] = COLOR_CONVERTER.ConvertToInvariantString(value); }
        }

        public static Color RealBackgroundColor
        {
            get
            {
                if (OptionKey.HasValue(REAL_BACKGROUND_COLOR, typeof(string)))
                    return (Color)COLOR_CONVERTER.ConvertFromInvariantString((string)OptionKey[REAL_BACKGROUND_COLOR]);
                return Color.White;
            }
            set { OptionKey[REAL_BACKGROUND_COLOR] = COLOR_CONVERTER.ConvertToInvariantString(value); }
        }

        public static FontStyle RealFontStyle
        {
            get
            {
                if (OptionKey.HasValue(REAL_FONT_STYLE, typeof(string)))
                    return (FontStyle)FONT_STYLE_CONVERTER.ConvertFromInvariantString((string)OptionKey[REAL_FONT_STYLE]);
                return FontStyle.Regular;
            }
            set { OptionKey[REAL_FONT_STYLE] = FONT_STYLE_CONVERTER.ConvertToInvariantString(value); }
        }

        /// <summary>
        /// The comment category defaults to Teal on White in Italic.
        /// </summary>
        public static Color CommentForegroundColor
        {
            get
            {
                if (OptionKey.HasValue(COMMENT_FOREGROUND_COLOR, typeof(string)))
                    return (Color)COLOR_CONVERTER.ConvertFromInvariantString((string)OptionKey[COMMENT_FOREGROUND_COLOR]);
                return Color.Teal;
            }
            set { OptionKey[COMMENT_FOREGROUND_COLOR] = COLOR_CONVERTER.ConvertToInvariantString(value); }
        }

        public static Color CommentBackgroundColor
        {
            get
            {
                if (OptionKey.HasValue(COMMENT_BACKGROUND_COLOR, typeof(string)))
                    return (Color)COLOR_CONVERTER.ConvertFromInvariantString((string)OptionKey[COMMENT_BACKGROUND_COLOR]);
                return Color.White;
            }
            set { OptionKey[COMMENT_BACKGROUND_COLOR] = COLOR_CONVERTER.ConvertToInvariantString(value); }
        }

        /// <summary>
        /// Italic is the default for ordinary comments.
        /// </summary>
        public static FontStyle CommentFontStyle
        {
            get
            {
                if (OptionKey.HasValue(COMMENT_FONT_STYLE, typeof(string)))
                    return (FontStyle)FONT_STYLE_CONVERTER.ConvertFromInvariantString((string)OptionKey[COMMENT_FONT_STYLE]);
                return FontStyle.Italic;
            }
            set { OptionKey[COMMENT_FONT_STYLE] = FONT_STYLE_CONVERTER.ConvertToInvariantString(value); }
        }

        /// <summary>
        /// Doc comments repeat the comment defaults (Teal, White, Italic) under separate names.
        /// </summary>
        public static Color DocCommentForegroundColor
        {
            get
            {
                if (OptionKey.HasValue(DOC_COMMENT_FOREGROUND_COLOR, typeof(string)))
                    return (Color)COLOR_CONVERTER.ConvertFromInvariantString((string)OptionKey[DOC_COMMENT_FOREGROUND_COLOR]);
                return Color.Teal;
            }
            set { OptionKey[DOC_COMMENT_FOREGROUND_COLOR] = COLOR_CONVERTER.ConvertToInvariantString(value); }
        }

        public static Color DocCommentBackgroundColor
        {
            get
            {
                if (OptionKey.HasValue(DOC_COMMENT_BACKGROUND_COLOR, typeof(string)))
                    return (Color)COLOR_CONVERTER.ConvertFromInvariantString((string)OptionKey[DOC_COMMENT_BACKGROUND_COLOR]);
                return Color.White;
            }
            set { OptionKey[DOC_COMMENT_BACKGROUND_COLOR] = COLOR_CONVERTER.ConvertToInvariantString(value); }
        }

        public static FontStyle DocCommentFontStyle
        {
            get
            {
                if (OptionKey.HasValue(DOC_COMMENT_FONT_STYLE, typeof(string)))
                    return (FontStyle)FONT_STYLE_CONVERTER.ConvertFromInvariantString((string)OptionKey[DOC_COMMENT_FONT_STYLE]);
                return FontStyle.Italic;
            }
            set { OptionKey[DOC_COMMENT_FONT_STYLE] = FONT_STYLE_CONVERTER.ConvertToInvariantString(value); }
        }

        public static Color PragmaForegroundColor
        {
            get
            {
                if (OptionKey.HasValue(PRAGMA_FOREGROUND_COLOR, typeof(string)))
                    return (Color)COLOR_CONVERTER.ConvertFromInvariantString((string)OptionKey[PRAGMA_FOREGROUND_COLOR]);
                return Color.DarkGray;
            }
            set { OptionKey[PRAGMA_FOREGROUND_COLOR] = COLOR_CONVERTER.ConvertToInvariantString(value); }
        }

        public static Color PragmaBackgroundColor
        {
            get
            {
                if (OptionKey.HasValue(PRAGMA_BACKGROUND_COLOR, typeof(string)))
                    return (Color)COLOR_CONVERTER.ConvertFromInvariantString((string)OptionKey[PRAGMA_BACKGROUND_COLOR]);
                return Color.White;
            }
            set { OptionKey[PRAGMA_BACKGROUND_COLOR] = COLOR_CONVERTER.ConvertToInvariantString(value); }
        }

        public static FontStyle PragmaFontStyle
        {
            get
            {
                if (OptionKey.HasValue(PRAGMA_FONT_STYLE, typeof(string)))
                    return (FontStyle)FONT_STYLE_CONVERTER.ConvertFromInvariantString((string)OptionKey[PRAGMA_FONT_STYLE]);
                return FontStyle.Regular;
            }
            set { OptionKey[PRAGMA_FONT_STYLE] = FONT_STYLE_CONVERTER.ConvertToInvariantString(value); }
        }

        /// <summary>
        /// The direct-variable foreground defaults to Color.DarkMagenta.
        /// </summary>
        public static Color DirectVariableForegroundColor
        {
            get
            {
                if (OptionKey.HasValue(DIRECTVARIABLE_FOREGROUND_COLOR, typeof(string)))
                    return (Color)COLOR_CONVERTER.ConvertFromInvariantString((string)OptionKey[DIRECTVARIABLE_FOREGROUND_COLOR]);
                return Color.DarkMagenta;
            }
            set { OptionKey[DIRECTVARIABLE_FOREGROUND_COLOR] = COLOR_CONVERTER.ConvertToInvariantString(value); }
        }

        public static Color DirectVariableBackgroundColor
        {
            get
            {
                if (OptionKey.HasValue(DIRECTVARIABLE_BACKGROUND_COLOR, typeof(string)))
                    return (Color)COLOR_CONVERTER.ConvertFromInvariantString((string)OptionKey[DIRECTVARIABLE_BACKGROUND_COLOR]);
                return Color.White;
            }
            set { OptionKey[DIRECTVARIABLE_BACKGROUND_COLOR] = COLOR_CONVERTER.ConvertToInvariantString(value); }
        }

        public static FontStyle DirectVariableFontStyle
        {
            get
            {
                if (OptionKey.HasValue(DIRECTVARIABLE_FONT_STYLE, typeof(string)))
                    return (FontStyle)FONT_STYLE_CONVERTER.ConvertFromInvariantString((string)OptionKey[DIRECTVARIABLE_FONT_STYLE]);
                return FontStyle.Regular;
            }
            set { OptionKey[DIRECTVARIABLE_FONT_STYLE] = FONT_STYLE_CONVERTER.ConvertToInvariantString(value); }
        }

        /// <summary>
        /// The identifier foreground defaults to Color.Black, on a White background with a Regular
        /// style.
        /// </summary>
        public static Color IdentifierForegroundColor
        {
            get
            {
                if (OptionKey.HasValue(IDENTIFIER_FOREGROUND_COLOR, typeof(string)))
                    return (Color)COLOR_CONVERTER.ConvertFromInvariantString((string)OptionKey[IDENTIFIER_FOREGROUND_COLOR]);
                return Color.Black;
            }
            set { OptionKey[IDENTIFIER_FOREGROUND_COLOR] = COLOR_CONVERTER.ConvertToInvariantString(value); }
        }

        public static Color IdentifierBackgroundColor
        {
            get
            {
                if (OptionKey.HasValue(IDENTIFIER_BACKGROUND_COLOR, typeof(string)))
                    return (Color)COLOR_CONVERTER.ConvertFromInvariantString((string)OptionKey[IDENTIFIER_BACKGROUND_COLOR]);
                return Color.White;
            }
            set { OptionKey[IDENTIFIER_BACKGROUND_COLOR] = COLOR_CONVERTER.ConvertToInvariantString(value); }
        }

        public static FontStyle IdentifierFontStyle
        {
            get
            {
                if (OptionKey.HasValue(IDENTIFIER_FONT_STYLE, typeof(string)))
                    return (FontStyle)FONT_STYLE_CONVERTER.ConvertFromInvariantString((string)OptionKey[IDENTIFIER_FONT_STYLE]);
                return FontStyle.Regular;
            }
            set { OptionKey[IDENTIFIER_FONT_STYLE] = FONT_STYLE_CONVERTER.ConvertToInvariantString(value); }
        }

        /// <summary>
        /// Operators and keywords both default to MediumBlue. Only the keyword style differs by
        /// default: Bold rather than Regular.
        /// </summary>
        public static Color OperatorForegroundColor
        {
            get
            {
                if (OptionKey.HasValue(OPERATOR_FOREGROUND_COLOR, typeof(string)))
                    return (Color)COLOR_CONVERTER.ConvertFromInvariantString((string)OptionKey[OPERATOR_FOREGROUND_COLOR]);
                return Color.MediumBlue;
            }
            set { OptionKey[OPERATOR_FOREGROUND_COLOR] = COLOR_CONVERTER.ConvertToInvariantString(value); }
        }

        public static Color OperatorBackgroundColor
        {
            get
            {
                if (OptionKey.HasValue(OPERATOR_BACKGROUND_COLOR, typeof(string)))
                    return (Color)COLOR_CONVERTER.ConvertFromInvariantString((string)OptionKey[OPERATOR_BACKGROUND_COLOR]);
                return Color.White;
            }
            set { OptionKey[OPERATOR_BACKGROUND_COLOR] = COLOR_CONVERTER.ConvertToInvariantString(value); }
        }

        public static FontStyle OperatorFontStyle
        {
            get
            {
                if (OptionKey.HasValue(OPERATOR_FONT_STYLE, typeof(string)))
                    return (FontStyle)FONT_STYLE_CONVERTER.ConvertFromInvariantString((string)OptionKey[OPERATOR_FONT_STYLE]);
                return FontStyle.Regular;
            }
            set { OptionKey[OPERATOR_FONT_STYLE] = FONT_STYLE_CONVERTER.ConvertToInvariantString(value); }
        }

        /// <summary>
        /// The keyword foreground defaults to Color.MediumBlue.
        /// </summary>
        public static Color KeywordForegroundColor
        {
            get
            {
                if (OptionKey.HasValue(KEYWORD_FOREGROUND_COLOR, typeof(string)))
                    return (Color)COLOR_CONVERTER.ConvertFromInvariantString((string)OptionKey[KEYWORD_FOREGROUND_COLOR]);
                return Color.MediumBlue;
            }
            set { OptionKey[KEYWORD_FOREGROUND_COLOR] = COLOR_CONVERTER.ConvertToInvariantString(value); }
        }

        public static Color KeywordBackgroundColor
        {
            get
            {
                if (OptionKey.HasValue(KEYWORD_BACKGROUND_COLOR, typeof(string)))
                    return (Color)COLOR_CONVERTER.ConvertFromInvariantString((string)OptionKey[KEYWORD_BACKGROUND_COLOR]);
                return Color.White;
            }
            set { OptionKey[KEYWORD_BACKGROUND_COLOR] = COLOR_CONVERTER.ConvertToInvariantString(value); }
        }

        public static FontStyle KeywordFontStyle
        {
            get
            {
                if (OptionKey.HasValue(KEYWORD_FONT_STYLE, typeof(string)))
                    return (FontStyle)FONT_STYLE_CONVERTER.ConvertFromInvariantString((string)OptionKey[KEYWORD_FONT_STYLE]);
                // Bold is the keyword default, which sets keywords apart from operators sharing
                // the same color.
                return FontStyle.Bold;
            }
            set { OptionKey[KEYWORD_FONT_STYLE] = FONT_STYLE_CONVERTER.ConvertToInvariantString(value); }
        }

        /// <summary>
        /// The error category defaults to Red on White.
        /// </summary>
        public static Color ErrorForegroundColor
        {
            get
            {
                if (OptionKey.HasValue(ERROR_FOREGROUND_COLOR, typeof(string)))
                    return (Color)COLOR_CONVERTER.ConvertFromInvariantString((string)OptionKey[ERROR_FOREGROUND_COLOR]);
                return Color.Red;
            }
            set { OptionKey[ERROR_FOREGROUND_COLOR] = COLOR_CONVERTER.ConvertToInvariantString(value); }
        }

        public static Color ErrorBackgroundColor
        {
            get
            {
                if (OptionKey.HasValue(ERROR_BACKGROUND_COLOR, typeof(string)))
                    return (Color)COLOR_CONVERTER.ConvertFromInvariantString((string)OptionKey[ERROR_BACKGROUND_COLOR]);
                return Color.White;
            }
            set { OptionKey[ERROR_BACKGROUND_COLOR] = COLOR_CONVERTER.ConvertToInvariantString(value); }
        }

        public static FontStyle ErrorFontStyle
        {
            get
            {
                if (OptionKey.HasValue(ERROR_FONT_STYLE, typeof(string)))
                    return (FontStyle)FONT_STYLE_CONVERTER.ConvertFromInvariantString((string)OptionKey[ERROR_FONT_STYLE]);
                // Underline is the default error style; combinations such as "Bold, Underline" can
                // also be saved through the setter.
                return FontStyle.Underline;
            }
            set { OptionKey[ERROR_FONT_STYLE] = FONT_STYLE_CONVERTER.ConvertToInvariantString(value); }
        }

        /// <summary>
        /// Defaults to true; the monitoring colors and limits below are read independently of this
        /// flag.
        /// </summary>
        public static bool EnableInlineMonitoring
        {
            get { return OptionKey.HasValue(ENABLE_INLINE_MONITORING, typeof(bool)) ? (bool)OptionKey[ENABLE_INLINE_MONITORING] : true; }
            set { OptionKey[ENABLE_INLINE_MONITORING] = value; }
        }

        /// <summary>
        /// Monitoring values default to Black on PeachPuff.
        /// </summary>
        public static Color MonitoringForegroundColor
        {
            get
            {
                if (OptionKey.HasValue(MONITORING_FOREGROUND_COLOR, typeof(string)))
                    return (Color)COLOR_CONVERTER.ConvertFromInvariantString((string)OptionKey[MONITORING_FOREGROUND_COLOR]);
                return Color.Black;
            }
            set { OptionKey[MONITORING_FOREGROUND_COLOR] = COLOR_CONVERTER.ConvertToInvariantString(value); }
        }

        public static Color MonitoringBackgroundColor
        {
            get
            {
                if (OptionKey.HasValue(MONITORING_BACKGROUND_COLOR, typeof(string)))
                    return (Color)COLOR_CONVERTER.ConvertFromInvariantString((string)OptionKey[MONITORING_BACKGROUND_COLOR]);
                // Color.PeachPuff is the default monitoring background.
                return Color.PeachPuff;
            }
            set { OptionKey[MONITORING_BACKGROUND_COLOR] = COLOR_CONVERTER.ConvertToInvariantString(value); }
        }

        /// <summary>
        /// Flow-control colors default to Black on PaleGreen, kept apart from the monitoring
        /// colors.
        /// </summary>
        public static Color FlowControlForegroundColor
        {
            get
            {
                if (OptionKey.HasValue(FLOW_CONTROL_FOREGROUND_COLOR, typeof(string)))
                    return (Color)COLOR_CONVERTER.ConvertFromInvariantString((string)OptionKey[FLOW_CONTROL_FOREGROUND_COLOR]);
                return Color.Black;
            }
            set { OptionKey[FLOW_CONTROL_FOREGROUND_COLOR] = COLOR_CONVERTER.ConvertToInvariantString(value); }
        }

        public static Color FlowControlBackgroundColor
        {
            get
            {
                if (OptionKey.HasValue(FLOW_CONTROL_BACKGROUND_COLOR, typeof(string)))
                    return (Color)COLOR_CONVERTER.ConvertFromInvariantString((string)OptionKey[FLOW_CONTROL_BACKGROUND_COLOR]);
                return Color.PaleGreen;
            }
            set { OptionKey[FLOW_CONTROL_BACKGROUND_COLOR] = COLOR_CONVERTER.ConvertToInvariantString(value); }
        }

        /// <summary>
        /// An int with a default of 3, stored without range checking.
        /// </summary>
        public static int MonitoringFloatPrecision
        {
            get
            {
                // Read only when HasValue accepts typeof(int), matching the unboxing cast that
                // follows.
                if (OptionKey.HasValue(MONITORING_FLOAT_PRECISION, typeof(int)))
                    return (int)OptionKey[MONITORING_FLOAT_PRECISION];
                return 3;
            }
            set { OptionKey[MONITORING_FLOAT_PRECISION] = value; }
        }

        /// <summary>
        /// An int with a default of 10; the setter stores any value, including 0 or negatives.
        /// </summary>
        public static int MonitoringStringLength
        {
            get
            {
                if (OptionKey.HasValue(MONITORING_STRING_LENGTH, typeof(int)))
                    return (int)OptionKey[MONITORING_STRING_LENGTH];
                return 10;
            }
            set { OptionKey[MONITORING_STRING_LENGTH] = value; }
        }

        /// <summary>
        /// Defaults to false when no bool entry exists.
        /// </summary>
        public static bool ViewWhitespace
        {
            get { return OptionKey.HasValue(VIEW_WHITESPACE, typeof(bool)) ? (bool)OptionKey[VIEW_WHITESPACE] : false; }
            set { OptionKey[VIEW_WHITESPACE] = value; }
        }

        /// <summary>
        /// Defaults to false, like ViewWhitespace.
        /// </summary>
        public static bool ViewIndentationGuides
        {
            get { return OptionKey.HasValue(VIEW_INDENTATION_GUIDES, typeof(bool)) ? (bool)OptionKey[VIEW_INDENTATION_GUIDES] : false; }
            set { OptionKey[VIEW_INDENTATION_GUIDES] = value; }
        }

        /// <summary>
        /// Every property reads and writes through this accessor. Nothing is cached, so a getter
        /// that checks HasValue and then indexes calls it twice, and a setter calls it once.
        /// </summary>
        private static IOptionKey OptionKey
        {
            // Opens SUB_KEY beneath the root returned for OptionRoot.HKCU on each call, so all
            // settings share that one subkey.
            get { return APEnvironment.OptionStorage.GetRootKey(OptionRoot.HKCU).CreateSubKey(SUB_KEY); }
        }
    }
}
