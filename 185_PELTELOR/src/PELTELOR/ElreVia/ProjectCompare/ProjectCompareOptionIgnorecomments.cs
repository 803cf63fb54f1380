/*
 * Describes ignorecomments, an optional command line option that is not marked unique and has no
 * alias and an empty default. ProjectDiffCommandLineHandler reads it by this exact name and
 * forwards its text unchanged as the fourth compare argument, using "false" when it is missing.
 */
namespace PELTELOR.ElreVia.ProjectCompare
{
	#region Using Directives
	using System;
	using PELTELOR.ElreVia.Core.Commands;
	using PELTELOR.ElreVia.Core.Components;
	#endregion

	/// <summary>
	/// Definition of command line option for ignoring comments in a text
	/// </summary>
	[TypeGuid("81C7AC16-8845-43BD-A540-8496401B50E0")]
	internal class ProjectCompareOptionIgnorecomments : ICommandLineOptionDescription
	{
		public bool Unique
		{
			get { return false;	}
		}

		public string CmdName
		{
			get { return "ignorecomments"; }
		}

		public string CmdDescription
		{
			get { return Properties.Resources.ProjectCompareOptionIgnorecomments_Description; }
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
