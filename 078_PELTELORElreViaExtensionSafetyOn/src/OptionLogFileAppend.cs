/*
 * Describes the optional "SNCLogAppend" command-line option, which DoLogAppend reads to decide
 * whether the log file is appended to or recreated. The option is neither unique nor mandatory,
 * has no alias, and Check accepts any value.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Commands;

namespace PELTELOR.ElreVia.ExtensionSafetyOnline
{
	/// <summary>
	/// Summary description for OptionLog.
	/// </summary>
	[TypeGuid("{E10B4FDC-0E63-40C7-B2D2-E15B31267FDD}")]
	internal class OptionLogFileAppend : ICommandLineOptionDescription
	{
		internal static string CMD_NAME = "SNCLogAppend";

		#region ICommandLineOptionDescription Members

		public bool Unique
		{
			get { return false; }
		}

		public string CmdName
		{
			get { return CMD_NAME; }
		}

		public string CmdDescription
		{
			get { return "When a log file is written append (true) create a new one (false)."; }
		}

		public bool Mandatory
		{
			get { return false; }
		}

		public string AliasFor
		{
			get { return string.Empty; }
		}

		public string DefaultValue
		{
			// Matches the fallback of true in DoLogAppend.
			get { return "true"; }
		}

		/// <summary>
		/// Performs no validation; unparseable text is treated as true by DoLogAppend.
		/// </summary>
		public void Check(string value)
		{
		}

		#endregion
	}
}
