/*
 * Command category for the library manager. Its name and description are resource strings looked
 * up by key. TypeGuid reads the category's own TypeGuid attribute, which
 * AbstractLibraryCategoryCommand returns as every command's category.
 */
using System;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.LibManEditor
{
	[TypeGuid("{AD0B4C59-2BDC-4c59-AF24-0347972CC4E8}")]
	public class LibraryManagerCommandCategory : ICommandCategory
	{
		public string Description
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "LibraryManagerCommandCategory_Description");
			}
		}

		public string Text
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "LibraryManagerCommandCategory_Name");
			}
		}

		public static Guid TypeGuid
		{
			get
			{
				// Reads the first TypeGuid attribute declared on this class itself, so the guid is
				// defined in one place.
				return ((TypeGuidAttribute)typeof(LibraryManagerCommandCategory).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid;
			}
		}

		public LibraryManagerCommandCategory()
		{
		}
	}
}
