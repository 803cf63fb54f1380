/*
 * Adapts one repository source to a leaf row of the tree table. Column 0 shows the normalized
 * location, column 1 the name, and any other column is empty. The row has no children and no
 * parent, and it refuses every edit.
 */
using System;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceObject;


namespace PELTELOR.ElreVia.DeviceRepository
{
	internal class RepositoryNode : ITreeTableNode
	{
		private IRepositorySource _repository;

		public RepositoryNode(IRepositorySource repository)
		{
			// A null source is rejected here, so Repository is never null.
			if (repository == null)
			{
				throw new ArgumentNullException("repository");
			}
			_repository = repository;
		}

		public IRepositorySource Repository
		{
			get { return _repository; }
		}

		#region ITreeTableNode implementation

		public bool HasChildren
		{
			get { return false; }
		}

		public int ChildCount
		{
			get { return 0; }
		}

		public object GetValue(int nColumnIndex)
		{
			switch (nColumnIndex)
			{
				/////////////////////////////
				// Column 0: Location
				case 0:
					// A null location shows as empty text instead of being normalized.
					return _repository.LocationUrl != null ? Common.NormalizePath(_repository.LocationUrl) : string.Empty;
				/////////////////////////////
				// Column 1: Name
				case 1:
					return _repository.RepositoryName;
				/////////////////////////////
				default:
					return string.Empty;
			}
		}

		public void SetValue(int nColumnIndex, object value)
		{
			throw new InvalidOperationException("This node is read-only.");
		}

		public int GetIndex(ITreeTableNode node)
		{
			return -1;
		}

		public void SwapChildren(int nIndex1, int nIndex2)
		{
		}

		public ITreeTableNode GetChild(int nIndex)
		{
			// Always throws, because the node has no children and ChildCount is 0.
			throw new ArgumentOutOfRangeException("nIndex");
		}

		public bool IsEditable(int nColumnIndex)
		{
			return false;
		}

		public ITreeTableNode Parent
		{
			get { return null; }
		}

		#endregion		
	}
}
