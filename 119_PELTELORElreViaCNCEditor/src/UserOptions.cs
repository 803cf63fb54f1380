/*
 * Reads and writes two per-machine settings in their own option subkey: a scroll flag for the path
 * view and a rectangle stored as a string. Unlike TextEditorOptions, both properties have setters
 * that write back to storage.
 */
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Utilities.Extensions;
using System.Drawing;
using System.ComponentModel;

namespace PELTELOR.ElreVia.CNCEditor {
	static class UserOptions {
		#region Constants
		private static readonly string SUB_KEY			= "{FD678BE5-2F63-4ade-AF06-6F9535E081BD}";
		private static readonly string SCROLL_PATHVIEW	= "ScrollPathView";
		private static readonly string ANALYZE_DYNAMICS_RECT	= "AnalyzeDynamicsRect";
		private static readonly TypeConverter RectConv  = TypeDescriptor.GetConverter(typeof(Rectangle));
		#endregion

		/// <summary>OptionStorage</summary>
		private static IOptionKey	OptionKey	{
			get {
				IOptionKey key = APEnvironment.OptionStorage.GetRootKey(OptionRoot.MACHINE);
				return key.CreateSubKey(SUB_KEY);
			}
		}

		// Einstellungen der Bildlaufeigenschaften
		public static bool ScrollPathView {
			// A missing value counts as true, so only a stored false turns scrolling off.
			get { return !OptionKey.HasValue(SCROLL_PATHVIEW, typeof(bool)) || (bool) OptionKey[SCROLL_PATHVIEW]; }
			set { OptionKey[SCROLL_PATHVIEW] = value; }
		}
		public static Rectangle AnalyzeDynamicsRect {
			get {
				// The getter reads back the invariant-culture string that the setter writes.
				// Rectangle.Empty is returned when nothing is stored, and an unparsable string
				// raises the converter's exception.
				if(OptionKey.HasValue(ANALYZE_DYNAMICS_RECT, typeof(string))) {
					string s = (string)OptionKey[ANALYZE_DYNAMICS_RECT];
					return (Rectangle)RectConv.ConvertFromInvariantString(s);
				}
				return Rectangle.Empty;
			}
			set {
				string s = RectConv.ConvertToInvariantString(value);
				OptionKey[ANALYZE_DYNAMICS_RECT] = s;
			}
		}
	}
}
