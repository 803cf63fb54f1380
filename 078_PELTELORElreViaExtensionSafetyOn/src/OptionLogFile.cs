/*
 * Describes the optional "SNCLog" command-line option, whose value GetLogPath reads as the log
 * file path. The option is neither unique nor mandatory, has an empty default and no alias, and
 * Check accepts any value.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Commands;

namespace PELTELOR.ElreVia.ExtensionSafetyOnline
{
	/// <summary>
	/// Summary description for OptionLog.
	/// </summary>
	[TypeGuid("{84CE674E-258C-4125-9565-90A79B148C8D}")]
	internal class OptionLogFile : ICommandLineOptionDescription
	{
		internal static string CMD_NAME = "SNCLog";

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
			get { return "Writes log file containing service hand shake information. Used for debugging"; }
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
			get { return string.Empty; }
		}

		/// <summary>
		/// Performs no validation; an invalid path surfaces only when the Logger is built.
		/// </summary>
		public void Check(string value)
		{
		}

		#endregion
	}
}
