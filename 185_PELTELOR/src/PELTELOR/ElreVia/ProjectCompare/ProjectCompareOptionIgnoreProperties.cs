/*
 * Describes ignoreproperties, an optional command line option that is not marked unique and has no
 * alias and an empty default. ProjectDiffCommandLineHandler reads it by this name and forwards its
 * text as the fifth compare argument, using "false" when it is absent.
 */
#region Using Directives
using System;

using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
#endregion

namespace PELTELOR.ElreVia.ProjectCompare
{
	[TypeGuid("FA2FBBC7-B924-43F7-A48E-C5A4F6AB7A16")]
	internal class ProjectCompareOptionIgnoreProperties : ICommandLineOptionDescription
	{
		public bool Unique
		{
			get { return false;	}
		}

		public string CmdName
		{
			get { return "ignoreproperties"; }
		}

		public string CmdDescription
		{
			get { return Properties.Resources.ProjectCompareOptionIgnoreProperties_Description; }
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
		/// No validation happens here, so any text reaches the compare command.
		/// </summary>
		public void Check(string value)
		{
		}
	}
}
