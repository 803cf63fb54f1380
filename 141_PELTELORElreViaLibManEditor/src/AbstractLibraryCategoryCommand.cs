/*
 * Base class that puts every command in the library manager command category; its UI hooks do
 * nothing.
 */
using System;

namespace PELTELOR.ElreVia.LibManEditor
{
	public abstract class AbstractLibraryCategoryCommand
	{
		public void AddedToUI()
		{
		}

		public void RemovedFromUI()
		{
		}

		public Guid Category
		{
			get
			{
				return LibraryManagerCommandCategory.TypeGuid;
			}
		}

		protected AbstractLibraryCategoryCommand()
		{
		}
	}
}
