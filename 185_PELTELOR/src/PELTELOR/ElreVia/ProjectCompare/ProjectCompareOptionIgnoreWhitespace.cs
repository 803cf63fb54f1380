/*
 * Describes ignorewhitespace, an optional command line option that is not marked unique and has no
 * alias and an empty default. ProjectDiffCommandLineHandler reads it by this exact name and
 * forwards its text unchanged as the third compare argument, using "false" when it is missing.
 */
namespace PELTELOR.ElreVia.ProjectCompare
{
	#region Using Directives
	using System;

	using PELTELOR.ElreVia.Core.Commands;
	using PELTELOR.ElreVia.Core.Components;
	#endregion

	/// <summary>
	/// Definition of command line option for ignoring whitespace in a text
	/// </summary>
	[TypeGuid("FB9A182B-82FB-4C4A-BCA1-8159DBC913FE")]
	internal class ProjectCompareOptionIgnoreWhitespace : ICommandLineOptionDescription
	{
		public bool Unique
		{
			get { return false;	}
		}

		public string CmdName
		{
			get { return "ignorewhitespace"; }
		}

		public string CmdDescription
		{
			get { return Properties.Resources.ProjectCompareOptionIgnoreWhitespace_Description; }
		}

		public bool Mandatory
		{
			get { return false;	}
		}

		public string AliasFor
		{
			get { return string.Empty; }
		}

		public string DefaultValue
		{
			get { return String.Empty; }
		}

		/// <summary>
		/// Check does nothing, so any value, including text other than true or false, is accepted.
		/// </summary>
		public void Check(string value)
		{
		}
	}
}
