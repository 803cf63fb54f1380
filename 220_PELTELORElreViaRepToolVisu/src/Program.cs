// Written for this build: the tool's start (its Main was not shipped): runs the one action of the command line and exits with its code.
using System;

namespace PELTELOR.ElreVia.RepToolVisu
{
	static class Program
	{
		// STA: the interface creation puts its text on the clipboard.
		[STAThread]
		static int Main()
		{
			return RepToolVisu.RunRepTool();
		}
	}
}
