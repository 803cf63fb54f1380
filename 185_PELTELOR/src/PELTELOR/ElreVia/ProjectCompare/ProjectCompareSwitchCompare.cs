/*
 * Describes compare, an optional switch that is not marked unique. ProjectDiffCommandLineHandler
 * tests for it with HasSwitch("compare") and then needs at least two command line subjects.
 */
#region Using Directives
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
#endregion

namespace PELTELOR.ElreVia.ProjectCompare
{	
	[TypeGuid("E76A0CDD-F3D0-4826-8B60-94DDA7EFBC06")]
	internal class ProjectCompareSwitchCompare : ICommandLineSwitchDescription
	{
		public bool Unique
		{
			get { return false;	}
		}

		public string CmdName
		{
			get { return "compare";	}
		}

		public string CmdDescription
		{
			get { return Properties.Resources.ProjectCompareSwitchCompare_Description; }
		}

		public bool Mandatory
		{
			get { return false;	}
		}

		public string AliasFor
		{
			get { return string.Empty; }
		}
	}
}
