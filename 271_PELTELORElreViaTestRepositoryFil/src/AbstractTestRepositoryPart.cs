using System;
using System.IO;
using PELTELOR.ElreVia.TestManager.Storage;
using System.Globalization;
using System.Text;

namespace PELTELOR.ElreVia.TestRepositoryFileSystem
{
	/// <summary>
	/// Base for the parts of a file system test repository: holds the parent repository and a local
	/// root folder under its root location, and maps names, categories and versions to entry paths.
	/// </summary>
	public abstract class AbstractTestRepositoryPart
	{
		/// <summary>
		/// the constructor
		/// </summary>
		/// <param name="repository">the test repository that is the parent of this repository part</param>
		/// <param name="stSubFolder">the sub folder (e.g. test or category) in the root folder of the repository</param>
		protected AbstractTestRepositoryPart(FileSystemTestRepository repository, string stSubFolder)
		{
            if (repository == null)
            {
				throw new ArgumentNullException("stRootFolder");
			}
            _repository = repository;
			// The local root is fixed here, so a later change of the repository's root location
			// does not move this part.
			_stLocalRoot = System.IO.Path.Combine(_repository.RootLocation, stSubFolder);
		}
        
        #region public fields and properties

        /// <summary>
        /// the name of the "entry" file 
        /// </summary>
        protected static readonly string ENTRY = "entry";

		/// <summary>
		/// gets the test repository that is the parent of this repository part
		/// </summary>
        protected FileSystemTestRepository Repository
        {
			get
			{
				return _repository;
			}
		}

        /// <summary>
        /// the attribute _stLocalRoot.
        /// </summary>
        protected string LocalRootFolder
        {
            get
            {
                return _stLocalRoot;
            }
        }

		/// <summary>
		/// used to calculate the file or directory path for a given name, version and category.
		/// considers escaping of illegal path characters and is used by TestRepository and TestCategory
		/// not intended for use by clients, thus internal
		/// </summary>
		internal string CalculateEntryPath(string stName, ITestCategory category, string stVersion)
		{
			// Category names are joined as they are, without escaping; only the entry name and
			// version are escaped.
			string stPath = "";
			// Walks up from the leaf, prepending each parent, so the result runs root category
			// first, e.g. "a\b" for b inside a.
			while( category != null )
			{
				stPath =  Path.Combine(category.Name, stPath);
				category = category.ParentCategory;
			}
			stPath = Path.Combine(stPath, EscapeFileName(stName));
			stVersion = EscapeFileName(stVersion);
			// Result shape: LocalRoot\cat1\cat2\escapedName\escapedVersion\entry.
			return Path.Combine(LocalRootFolder, Path.Combine(stPath, Path.Combine(stVersion, ENTRY)));	
		}

        #endregion

        #region internal helper methods
		
		
		/// <summary>
		/// creates the category given by the parameter if it doesn't exist already
		/// </summary>
		protected TestCategory CreateCategoryIfNotExist(ITestCategory category)
		{
			// Recursion creates ancestors first, so the parent's child list exists before this
			// level is searched or added to.
			TestCategory parent = null;
			if (category == null)
			{
				return null;
			}
			if (category.ParentCategory != null)
			{
				parent = CreateCategoryIfNotExist(category.ParentCategory);
			}
			ITestCategories categories;
			if (parent == null)
			{
				categories = _repository.RootCategories;
			}
			else
			{
				categories = parent.ChildCategories;
			}
			foreach(TestCategory tCat in categories)
			{
				// Matching is by exact, case-sensitive name here.
				if (tCat.Name == category.Name)
				{
					return tCat;
				}
			}
			return (TestCategory)categories.Add(category.Name);
		}


        /// <summary>
        /// escapes the file name by a %hex escape sequence for the following chars
        /// invalid path chars and % for category and script names
        /// </summary>
        /// <param name="stName">The name.</param>
        protected static string EscapeFileName(string stName)
        {
            // Lazy init of a static array; two threads may both build it, which yields equal
            // contents either way.
            if (_charsToEscape == null)
            {
                _charsToEscape = new char[System.IO.Path.GetInvalidFileNameChars().Length + 1];
                // '%' sits first so it is replaced before other characters add their own '%'
                // sequences; otherwise those would be escaped a second time.
                _charsToEscape[0] = '%';
                System.IO.Path.GetInvalidFileNameChars().CopyTo(_charsToEscape, 1);
            }
            if (stName.IndexOfAny(_charsToEscape) >= 0)
            {
                StringBuilder builder = new StringBuilder(stName);
                foreach (char c in _charsToEscape)
                {
                    int intValue = Convert.ToInt32(c);
                    // The "x00" format gives lowercase hex padded to two digits, e.g. '%' becomes
                    // "%25" and ':' becomes "%3a"; UnescapeFileName reads exactly two digits back.
                    string stReplacementString = String.Format(CultureInfo.InvariantCulture, "%{0:x00}", intValue);
                    builder.Replace(c.ToString(CultureInfo.InvariantCulture), stReplacementString);
                }
                return builder.ToString();
            }
            else
            {
                return stName;
            }

        }


        /// <summary>
        /// unescapes (by a %hex) the name that was escaped by the method EscapeFileName().
        /// </summary>
        protected static string UnescapeFileName(string stName)
        {
            // Each '%' segment is read as two hex digits plus literal rest; a segment that is
            // shorter or not hex is appended unchanged without its '%'.
            if( stName.IndexOf('%') >= 0 )
            {
                StringBuilder builder = new StringBuilder();
                string [] stParts = stName.Split(new char[1]{'%'});
                // Text before the first '%' has no escape and is copied as is.
                builder.Append(stParts[0]);
                for (int i = 1; i < stParts.Length; i ++)
                {
                    try
                    {
                        char ch = Convert.ToChar(int.Parse(stParts[i].Substring(0, 2), System.Globalization.NumberStyles.AllowHexSpecifier));
                        builder.Append(ch);
                        builder.Append(stParts[i].Substring(2));
                    }
                    catch
                    {
                         builder.Append(stParts[i]);
                    }       		
                }
                return builder.ToString();
            }
            return stName;
        }
        #endregion

        #region protected static helper methods

		/// <summary>
		/// Deletes the version folder of an entry, then the test folder above it if that is left
		/// empty.
		/// </summary>
		protected static void DeleteAndCleanUp(string stEntryFileName, bool bKeepSvnDirs)
		{
			string stVersionDir = Path.GetDirectoryName(stEntryFileName);
			DeleteAndCleanUpDir(stVersionDir, bKeepSvnDirs);
            string stTestDir = Path.GetDirectoryName(stVersionDir);
            if (Directory.Exists(stTestDir) && Directory.GetFileSystemEntries(stTestDir).Length == 0)
            {
                Directory.Delete(stTestDir);
            }
         }


        protected static void DeleteAndCleanUpDir(string stDirName, bool bKeepSvnDirs)
		{
			// With bKeepSvnDirs, ".svn" folders and all they hold are left in place, so their
			// parents stay non-empty and are not deleted.
			if (bKeepSvnDirs && System.IO.Path.GetFileName(stDirName).Equals(".svn"))
			{
				return;
			}
			if (!System.IO.Directory.Exists(stDirName))
			{
				return;
			}
			foreach(string stFileName in System.IO.Directory.GetFiles(stDirName))
			{
				// The read-only flag is cleared first because File.Delete fails on read-only
				// files.
				System.IO.File.SetAttributes(stFileName, System.IO.File.GetAttributes(stFileName) &  ~System.IO.FileAttributes.ReadOnly);
                System.IO.File.Delete(stFileName);
			}
			foreach(string stSubDirName in System.IO.Directory.GetDirectories(stDirName))
			{
				DeleteAndCleanUpDir(stSubDirName, bKeepSvnDirs);
			}
			// Only removed when empty, as kept ".svn" subfolders may remain.
			if (Directory.GetFileSystemEntries(stDirName).Length == 0)
			{
				Directory.Delete(stDirName);
			}
		}
 
        #endregion






        #region private fields
        private FileSystemTestRepository _repository;


        /// <summary>
        /// the local root directory, i.e. either the "test" directory or the "category" directory
        /// </summary>
        /// <remarks>created in constructor</remarks>
        private string _stLocalRoot;

		/// <summary>
		/// an array for escaping file name methods
		/// </summary>
		private static char[] _charsToEscape;

        #endregion
	}
}
