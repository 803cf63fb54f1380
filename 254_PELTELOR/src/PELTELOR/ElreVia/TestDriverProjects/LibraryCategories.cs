/*
 * Wraps an array of ILibraryCategory objects, supplied to the constructor or left null, and
 * exposes it through Categories.
 */
using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.MessageService;
using PELTELOR.ElreVia.ProjectInfoObject;

namespace PELTELOR.ElreVia.TestDriverProjects
{
	[TypeGuid("CC98F95C-C8D8-457A-9D3A-8887CBB48FE2")]
	[StorageVersion("3.3.0.0")]
	public class LibraryCategories : GenericObject2
	{
		[DefaultSerializationAttribute("Categories")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplicationAttribute(DuplicationMethod.Deep)]
		private ILibraryCategory[] _categories = null;

		public LibraryCategories()
		{
		}

		/// <summary>
		/// Rejects null, then keeps the caller's array itself rather than a copy.
		/// </summary>
		public LibraryCategories(ILibraryCategory[] categories)
		{
			if (categories == null)
			{
				throw new ArgumentNullException("categories");
			}
			_categories = categories;
		}

		public ILibraryCategory[] Categories
		{
			// Hands out the stored array, which is null after the parameterless constructor.
			get { return _categories; }
		}
	}
}
