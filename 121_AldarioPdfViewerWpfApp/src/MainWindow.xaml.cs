/*
 * Code-behind for the main window. Its only added work is a title that carries the entry
 * assembly's version when an entry assembly exists.
 */
using System;
using System.Reflection;
using System.Windows;

using Microsoft.VisualBasic.ApplicationServices;

namespace Aldario.PdfViewer.WpfApp
{
	public partial class MainWindow : Window
	{
		public MainWindow()
		{
			InitializeComponent();

			Title = composeTitle();
		}

		private static string composeTitle()
		{
			var assembly = Assembly.GetEntryAssembly();
			if (assembly != null)
			{
				var version = assembly.GetName().Version;

				return "ALDARIO PDF Viewer v" + version.ToString(3);
			}
			else
			{
				return "ALDARIO PDF Viewer";
			}
		}
	}
}
