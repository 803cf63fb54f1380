/*
 * Command category that groups the test table editor commands; its GUID, read from the class's
 * TypeGuid attribute, is what those commands report as their Category.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Commands;

namespace PELTELOR.ElreVia.TestTableEditor
{
	/// <summary>
	/// Represents the test table command category.
	/// </summary>
	[TypeGuid("{B2BE2D8C-DE90-43BA-A13C-993DE5DAA1EB}")]
	public class TestTableEditorCategory : ICommandCategory
	{
		internal static Guid CategoryGuid 
		{ 
			// Reading the GUID by reflection ties the category identity to the attribute; without
			// it the [0] index would throw.
			get { return ((TypeGuidAttribute)typeof(TestTableEditorCategory).GetCustomAttributes(typeof(TypeGuidAttribute),false)[0]).Guid; }
		}

		#region ICommandCategory Members
		public string Description 
		{
			get
			{
				return Strings.CommandsForTheTestTableUI;
            }
		}

		public string Text 
		{
			get 
			{ 
				return Strings.TestTable; 
			}
		}
		#endregion
    }
}
