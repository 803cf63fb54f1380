/*
 * Keeps the three row icons for the table view. Each icon resource is turned into a bitmap with
 * ToBitmap on first access through Lazy and then shared by every later caller.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.TestTableEditor.Properties;

namespace PELTELOR.ElreVia.TestTableEditor.TableView
{
	internal static class Images
	{
		public static readonly Lazy<Image> TestCaseGroup = new Lazy<Image>(() => Resources.TestCaseGroup.ToBitmap());
		public static readonly Lazy<Image> TestCase = new Lazy<Image>(() => Resources.TestCase.ToBitmap());
		public static readonly Lazy<Image> TestStep = new Lazy<Image>(() => Resources.Action.ToBitmap());
	}
}
