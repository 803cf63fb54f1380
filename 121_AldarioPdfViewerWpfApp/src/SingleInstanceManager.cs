// Written for this build from its caller (EntryPoint): the single-instance start of the viewer (the class was not
// shipped with the part).
using System.Linq;

using Microsoft.VisualBasic.ApplicationServices;

namespace Aldario.PdfViewer.WpfApp
{
	/// <summary>
	/// The first launch runs the viewer; a later launch hands its arguments to the running viewer,
	/// which opens the document and comes to the front, and then ends.
	/// </summary>
	internal class SingleInstanceManager : WindowsFormsApplicationBase
	{
		private SingleInstanceApplication _application;

		public SingleInstanceManager()
		{
			IsSingleInstance = true;
		}

		protected override bool OnStartup(StartupEventArgs eventArgs)
		{
			_application = new SingleInstanceApplication();
			_application.Run();

			return false;
		}

		protected override void OnStartupNextInstance(StartupNextInstanceEventArgs eventArgs)
		{
			base.OnStartupNextInstance(eventArgs);

			_application.ProcessCommandLineArgs(eventArgs.CommandLine.ToArray());
			_application.Activate();
		}
	}
}
