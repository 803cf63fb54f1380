using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.StaticAnalysisManager
{
	/// <summary>
	/// Category for the static analysis commands
	/// </summary>
	[TypeGuid("{B8586CD8-C056-4b29-98BD-7CCC6AD80521}")]
	public class StaticAnalysisCommandCategory : ICommandCategory
	{
		/// <summary>
		/// Static analysis command category guid
		/// </summary>
		public static Guid Guid
		{
			get
			{
				// Reads the guid from this class's own TypeGuid attribute, so the category guid is
				// kept in one place; removing the attribute makes the [0] index throw.
				return ((TypeGuidAttribute) typeof(StaticAnalysisCommandCategory).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid;
			}
		}
		
		#region ICommandCategory Members
		/// <summary>
		/// The description of the static analysis command category, shown in the Customize 
		/// dialog box.
		/// </summary>
		public string Description
		{
			// Text is looked up in the resources on every read, so it follows the current UI
			// language.
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "StaticAnalysisCategory_Description"); }
		}

		/// <summary>
		/// The text of the static analysis command category, shown in the Customize dialog box.
		/// </summary>
		public string Text
		{
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "StaticAnalysisCategory_Text"); }
		}

		#endregion
	}
}
