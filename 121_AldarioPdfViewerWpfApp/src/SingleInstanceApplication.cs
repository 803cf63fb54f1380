/*
 * WPF application object. On startup it creates the main window and its view model, restores saved
 * view widths, then opens a file given on the command line. On exit it writes the current widths
 * back to the settings file. On load, widths flow from the XML node to MainViewLayoutSettings,
 * then MainViewLayoutModel, then the main view model; on exit they flow the reverse way.
 * ProcessCommandLineArgs and Activate use the window and view model created in OnStartup, so they
 * must not be called before it.
 */
using System;
using System.Windows;

using Aldario.PdfViewer.UI.Desktop.Models.Layouts;
using Aldario.PdfViewer.Logic.API;
using Aldario.PdfViewer.Logic.Services.Layouts;
using Aldario.PdfViewer.WpfApp.Settings;
using Aldario.PdfViewer.WpfApp.Settings.XmlModel;
using Aldario.PdfViewer.WpfApp.UI.ViewModels;

namespace Aldario.PdfViewer.WpfApp
{
	internal class SingleInstanceApplication : Application
	{
		private MainWindow _mainWindow;
		private MainWindowViewModel _mainWindowViewModel;
		
		protected override void OnStartup(StartupEventArgs e)
		{
			base.OnStartup(e);

			_mainWindowViewModel = new MainWindowViewModel();

			_mainWindow = new MainWindow { DataContext = _mainWindowViewModel };
			_mainWindow.Show();

			// With no settings file, or a file lacking the layout nodes, the view keeps its
			// default widths.
			PdfViewerSettingsLayoutSettingsMainViewLayoutSettings mainViewLayoutXmlSettings = getMainViewLayoutXmlSettings(new PdfViewerXmlSettingsFileManager().Load());
			if (mainViewLayoutXmlSettings != null)
			{
				MainViewLayoutSettings mainViewLayoutSettings = new MainViewLayoutSettings();
				MainViewLayoutModel mainViewLayout = new MainViewLayoutModel();

				new PdfViewerXmlSettingsManager().ApplyXmlSettings(mainViewLayoutXmlSettings, mainViewLayoutSettings);
				new PdfViewerSettingsManager().ApplySettings(mainViewLayoutSettings, mainViewLayout);
				new MainViewLayoutService().ApplyLayout(mainViewLayout, _mainWindowViewModel.MainViewModel);
			}

			// Runs after the window is shown and the widths are restored, so a document named on
			// the command line opens in the restored layout.
			ProcessCommandLineArgs(e.Args);
		}

		protected override void OnExit(ExitEventArgs e)
		{
			MainViewLayoutModel mainViewLayout = new MainViewLayoutModel();
			MainViewLayoutSettings mainViewLayoutSettings = new MainViewLayoutSettings();

			new MainViewLayoutService().ApplyViewModel(_mainWindowViewModel.MainViewModel, mainViewLayout);
			new PdfViewerSettingsManager().ApplyLayout(mainViewLayout, mainViewLayoutSettings);

			// The saved document is built fresh on each exit rather than from the loaded one, and
			// Save overwrites Settings.xml with it.
			PdfViewerSettings newSettingsFile = new PdfViewerXmlSettingsFileManager().Create();
			PdfViewerSettingsLayoutSettingsMainViewLayoutSettings mainViewLayoutXmlSettings = getMainViewLayoutXmlSettings(newSettingsFile);
			new PdfViewerXmlSettingsManager().ApplySettings(mainViewLayoutSettings, mainViewLayoutXmlSettings);
			new PdfViewerXmlSettingsFileManager().Save(newSettingsFile);

			base.OnExit(e);
		}

		public void ProcessCommandLineArgs(string[] args)
		{
			ArgParser argParser = new ArgParser();
			argParser.ParseArgs(args);

			if (argParser.ArgsValid)
			{
				string filePath = argParser.ArgFilePath;
				// A valid parse with no path, as with no arguments at all, opens nothing.
				if (!string.IsNullOrEmpty(filePath))
				{
					string searchTerm = argParser.ArgSearchTerm;

					var mainViewModel = _mainWindowViewModel.MainViewModel;

					if (!string.IsNullOrEmpty(searchTerm))
					{
						var searchViewModel = mainViewModel.SearchViewModel;

						// Splits on single spaces, so "foo  bar" yields "foo", "" and "bar".
						string[] splitSearchTerms = searchTerm.Split(new[] { ' ' });

						PdfViewerApi pdfViewerApi = new PdfViewerApi();
						pdfViewerApi.OpenAndSearchDocument(
							mainViewModel, searchViewModel,
							filePath, splitSearchTerms);
					}
					else
					{
						PdfViewerApi pdfViewerApi = new PdfViewerApi();
						pdfViewerApi.OpenDocument(mainViewModel, filePath);
					}
				}
			}
		}

		public void Activate()
		{
			_mainWindow.Activate();
		}

		private static PdfViewerSettingsLayoutSettingsMainViewLayoutSettings getMainViewLayoutXmlSettings(PdfViewerSettings pdfViewerXmlSettings)
		{
			// Returns null if the document or its layout node is missing.
			return pdfViewerXmlSettings?.LayoutSettings?.MainViewLayoutSettings;
		}
	}
}
