// Written for this build: part of 004's own code that was not shipped (the sequence editor's options, kept in the option storage).
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.ComposerSequenceEditor
{
    /// <summary>
    /// The options of the sequence editor: what a step's cell shows, the sizes and colours of the cells and lines, the
    /// fonts. They are values of the user options key "ComposerSequenceEditor" of the host's option storage (setting one
    /// raises the storage's OptionChanged with that key); an option not set yet has its default.
    /// </summary>
    internal static class MSEConstantOptions
    {
        const string KEY = "ComposerSequenceEditor";

        /// <summary>The key of the options (the editors reload when an option of it changes).</summary>
        public static IOptionKey UserOptions
        {
            get
            {
                IOptionKey root = APEnvironment.OptionStorage.GetRootKey(OptionRoot.User);
                return root.HasSubKey(KEY) ? root.OpenSubKey(KEY) : root.CreateSubKey(KEY);
            }
        }

        static T Get<T>(string stName, T defaultValue)
        {
            IOptionKey key = UserOptions;
            return key.HasValue(stName, typeof(T)) ? (T)key[stName] : defaultValue;
        }

        static void Set<T>(string stName, T value)
        {
            UserOptions[stName] = value;
        }

        static Color GetColor(string stName, Color defaultValue)
        {
            return Color.FromArgb(Get(stName, defaultValue.ToArgb()));
        }

        static void SetColor(string stName, Color value)
        {
            Set(stName, value.ToArgb());
        }

        static readonly TypeConverter s_fontConverter = TypeDescriptor.GetConverter(typeof(Font));

        static Font GetFont(string stName, Font defaultValue)
        {
            string stFont = Get<string>(stName, null);
            if (stFont == null)
                return defaultValue;
            try
            {
                return (Font)s_fontConverter.ConvertFromInvariantString(stFont);
            }
            catch (Exception)
            {
                return defaultValue;
            }
        }

        static void SetFont(string stName, Font value)
        {
            Set(stName, s_fontConverter.ConvertToInvariantString(value));
        }

        public static bool ShowReferences { get { return Get("ShowReferences", true); } set { Set("ShowReferences", value); } }

        public static bool ShowParameters { get { return Get("ShowParameters", true); } set { Set("ShowParameters", value); } }

        public static bool ShowIOMapping { get { return Get("ShowIOMapping", true); } set { Set("ShowIOMapping", value); } }

        public static bool ShowComment { get { return Get("ShowComment", true); } set { Set("ShowComment", value); } }

        public static bool ShowInstanceName { get { return Get("ShowInstanceName", true); } set { Set("ShowInstanceName", value); } }

        public static bool ShowOnlineWatchVars { get { return Get("ShowOnlineWatchVars", true); } set { Set("ShowOnlineWatchVars", value); } }

        /// <summary>The width of a step's cell (25 to 500).</summary>
        public static int TileWidth { get { return Get("TileWidth", 120); } set { Set("TileWidth", value); } }

        /// <summary>The vertical space between steps (10 to 100).</summary>
        public static int TileVSpace { get { return Get("TileVSpace", 20); } set { Set("TileVSpace", value); } }

        public static Color ColorConnectionLine { get { return GetColor("ColorConnectionLine", Color.Black); } set { SetColor("ColorConnectionLine", value); } }

        public static Color ColorAConnectionLine { get { return GetColor("ColorAConnectionLine", Color.Green); } set { SetColor("ColorAConnectionLine", value); } }

        public static Color ColorBConnectionLine { get { return GetColor("ColorBConnectionLine", Color.Red); } set { SetColor("ColorBConnectionLine", value); } }

        public static Color ColorText { get { return GetColor("ColorText", Color.Black); } set { SetColor("ColorText", value); } }

        public static Color ColorParameter { get { return GetColor("ColorParameter", Color.DarkBlue); } set { SetColor("ColorParameter", value); } }

        public static Color ColorReference { get { return GetColor("ColorReference", Color.DarkGreen); } set { SetColor("ColorReference", value); } }

        public static Color ColorIOMapping { get { return GetColor("ColorIOMapping", Color.DarkMagenta); } set { SetColor("ColorIOMapping", value); } }

        public static Font FontText { get { return GetFont("FontText", SystemFonts.DefaultFont); } set { SetFont("FontText", value); } }

        public static Font FontComment { get { return GetFont("FontComment", new Font(SystemFonts.DefaultFont, FontStyle.Italic)); } set { SetFont("FontComment", value); } }
    }
}
