/*
 * Represents one node in a hierarchy of test categories held by a FileSystemTestRepository,
 * identified by a numeric id and linked to its parent. Each node creates its own child-category
 * collection on construction, and equality compares the repository reference plus the id, so two
 * instances built separately for the same id and repository are equal.
 */
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TestRepositoryFileSystem
{
	public class TestCategory : ITestCategory
	{
		public	const char	CATEGORY_SEPARATOR_CHAR	= '.';					

		#region Constructor
		
		internal TestCategory(int nId, string stName, TestCategory parent, FileSystemTestRepository repository)
		{
			_nId = nId;
			_stName = stName;
			_parent = parent;
			
			_repository = repository;
			_childCategories = new FileSystemTestCategories(this, _repository);
		}
		#endregion

		public string Name
		{
			get
			{
				return _stName;
			}
		}

		public string FullName
		{
			get
			{
				if(this._parent == null)
				{
					return _stName;
				}
				else
				{
					// Walks up the parent chain recursively; a category B under root A yields
					// "A.B".
					return _parent.FullName + CATEGORY_SEPARATOR_CHAR + _stName;
				}
			}
		}
		
		public ITestCategory ParentCategory
		{
			get
			{
				return _parent;
			}
		}

		public ITestCategories ChildCategories
		{
			get
			{
				return _childCategories;
			}
		}

		public override bool Equals(object obj)
		{
			TestCategory cat = obj as TestCategory;
			return cat != null && cat._repository == _repository && cat._nId == _nId;
		}
		
		public override int GetHashCode ()
		{
			// Hashing uses only the id, which stays consistent with Equals because equal objects
			// share an id.
			return _nId.GetHashCode();
		}
		
		
		internal int Id
		{
			get { return _nId; }
		}
		#region member-variables
		private int						_nId;
		private	string					_stName;
		private TestCategory			_parent;
		private FileSystemTestRepository _repository;
		private FileSystemTestCategories _childCategories;
		#endregion
	}
}
