/*
 * Process entry point that hands the arguments to SingleInstanceManager to run the application.
 */
using System;

namespace Aldario.PdfViewer.WpfApp
{
	public static class EntryPoint
	{
		[STAThread]
		public static void Main(string[] args)
		{
			SingleInstanceManager sim = new SingleInstanceManager();
			sim.Run(args);
		}
	}
}
