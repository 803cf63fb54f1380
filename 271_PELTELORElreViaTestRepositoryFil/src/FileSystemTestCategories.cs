/*
 * Holds the child categories of one parent category, or the root categories when the parent is
 * null, as stored in the repository's SQLite index database. Both private collections load lazily
 * through Reload, which fills a case-insensitive sorted name list and an id dictionary together.
 * Add and Remove update both collections, so they stay in step. Add checks the name, takes the
 * repository lock, inserts the category through IndexDbHelper and reads the new row back to build
 * the TestCategory. Enumeration yields categories in name order, and the filter overloads ignore
 * their filter.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.TestManager.Storage;
using System.Data.SQLite;
using System.Collections;

namespace PELTELOR.ElreVia.TestRepositoryFileSystem
{
	public class FileSystemTestCategories : ITestCategories
	{
        #region constructor

        /// <summary>
        /// Nothing is read here; the database is first queried when Count, an indexer, Contains,
        /// Add, Remove or enumeration touches the lazy collections.
        /// </summary>
        internal FileSystemTestCategories(TestCategory parent, FileSystemTestRepository repository)
		{
			_repository = repository;
			_parent = parent;
		}

        #endregion

        #region ITestCategories Members

		public int Count
        {
			get 
			{
				return InternalList.Count;
			}
		}

		/// <summary>
		/// gets a category by its name. performs a case-insensitive (ordinal) comparison of the names
		/// </summary>
		public ITestCategory this[string stName]
        {
			get 
			{
				TestCategory category;
				// The lookup ignores case because the list uses OrdinalIgnoreCase, so "smoke"
				// finds a category stored as "Smoke". An unknown name returns null and does not
				// throw.
				if (InternalList.TryGetValue(stName, out category))
				{
					return category;
				}
				else
				{
					return null;
				}
			}
		}


		/// <summary>
		/// adds the category with the given name
		/// </summary>
		public ITestCategory Add(string stName)
        {
            // A name such as "a.b" or "x/y" is rejected before the emptiness and
            // invalid-path-character checks run.
            if( stName.Contains(".") || stName.Contains("/"))
            {
                throw new CannotAddCategoryException(Strings.Error_InvalidNameCategoryNamesMayNotContainSlashesOrDots);
            }
            if (string.IsNullOrWhiteSpace(stName))
            {
                throw new CannotAddCategoryException(Strings.Error_TestCategoryNameCannotBeEmpty);
            }
            System.Collections.Generic.IEnumerable<char> invalidChars;
            // The helper reports the offending characters, and they are joined with ", " into the
            // message.
            if (APEnvironment.TestRepositoryHelper.ContainsInvalidPathChars(stName, out invalidChars))
            {
                throw new CannotAddCategoryException(
                    string.Format(Strings.Error_InvalidPathCharsInName, string.Join(", ", invalidChars)));
            }
            // The lock covers the parent check, the insert and the read-back, and the using block
            // releases it even when an exception escapes.
            using(_repository.CreateLock(false))
            {
                try
                {
                    // Root-level additions skip this check. A nested collection confirms that its
                    // parent row still exists before inserting under its id.
                    if (_parent != null && !IndexDbHelper.CategoryExists(ParentId, _repository.IndexDb))
                    {
                        throw new CannotAddCategoryException(Strings.Error_ParentCategoryDoesnTExist);
                    }
                    // The returned id is the only link used to query the inserted row back.
                    int lCategoryId = IndexDbHelper.AddCategory(ParentId, stName, _repository.IndexDb);

                    TestCategory category = null;
                    // If the collections were not loaded yet, touching InternalList here calls
                    // Reload, which already reads the new row. The indexer assignment then
                    // replaces that entry, whereas SortedList.Add would throw on the duplicate
                    // key.
                    SqliteHelper.ExecuteQueryFirstRow(
                        _repository.IndexDb, IndexDbHelper.GetQueryForCategory(lCategoryId),
                        (reader)=>
                        {
                            category = CreateCategoryFromReader(reader);
                            InternalList[category.Name] = category;
                            DictIdToCat[category.Id] = category;
                        });
                    // category stays null only when the read-back query returned no row for the
                    // new id.
                    if (category == null)
                    {
                        //this could indicate an error in the code
                        throw new CannotAddCategoryException(Strings.Error_InternalError 
                            + Strings.Error_CategoryNotInDatabaseAfterAddCategory);
                    }
                    return category;
                }
                catch (SQLiteException e)
                {
                    // Only SQLite errors are wrapped, keeping the name, the message and the
                    // original as inner exception. CannotAddCategoryException and other exceptions
                    // pass through unchanged.
                    throw new CannotAddCategoryException(
                        string.Format(Strings.Error_CouldNotAddCategory01, stName, e.Message), e);
                }
            }
		}


		/// <summary>
		/// removes the category with the given name
		/// </summary>
		/// <param name="stName"></param>
		public void Remove(string stName)
        {
			TestCategory category;
			// An unknown name leaves category null, so Remove then does nothing and raises no
			// error.
			InternalList.TryGetValue(stName, out category);
			if (category != null)
			{
                IndexDbHelper.RemoveCategory(ParentId, stName, _repository.IndexDb);
				InternalList.Remove(stName);
                // The id entry is dropped as well, so this[long] stops resolving the removed
                // category.
                DictIdToCat.Remove(category.Id);
			}
		}

		/// <summary>
		/// checks if the category with the given name is in the list
		/// </summary>
		public bool Contains(string stName)
        {
			return InternalList.ContainsKey(stName);
		}


        /// <summary>
        /// The filter is ignored, so this gives the same answer as Contains(stName).
        /// </summary>
        public bool Contains(string stName, TestCategoryFilter filter)
        {
            return Contains(stName);
        }

        /// <summary>
        /// The filter is ignored, so all loaded categories are enumerated.
        /// </summary>
        public IEnumerator<ITestCategory> GetEnumerator(TestCategoryFilter filter)
        {
            return this.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        #endregion

        #region IEnumerable<ITestCategory> Members

        public IEnumerator<ITestCategory> GetEnumerator()
        {
            // The wrapper yields the sorted list's values in case-insensitive ordinal name order.
            return new TestCategoryEnumerator(InternalList.Values.GetEnumerator());
        }

        #endregion

        #region internal API

        /// <summary>
        /// Unlike the name indexer, an unknown id throws KeyNotFoundException from the dictionary.
        /// </summary>
        internal TestCategory this[long lId]
        {
            get
            {
                return DictIdToCat[lId];
            }
        }



        #endregion

        #region private helper methods

        private int ParentId
        {
            get
            {
                // -1 is the parent id this class passes to the index-database helpers for the root
                // level.
                return _parent == null ? -1 : _parent.Id;
            }
        }

        /// <summary>
        /// The query must return the id in column 0 and the name in column 1. Each new category
        /// gets this collection's parent.
        /// </summary>
        private TestCategory CreateCategoryFromReader(SQLiteDataReader reader)
        {
            int lCategoryId = reader.GetInt32(0);
            string name = reader.GetString(1);
            return new TestCategory(lCategoryId, name, _parent, _repository);
        }
        #endregion

        #region private properties
        private SortedList<string, TestCategory> InternalList
        {
            get
            {
                // Reload fills both collections at once, so reading either property first
                // initializes the other as well.
                if (_internalList == null)
                {
                    Reload();
                }
                return _internalList;
            }
        }

        private Dictionary<long, TestCategory> DictIdToCat
        {
            get
            {
                if (_dictIdToCat == null)
                {
                    Reload();
                }
                return _dictIdToCat;
            }
        }
        #endregion

        #region private methods
        /// <summary>
        /// fills the list with the categories read from the index database for the parent category or the root categories if _parent is null
        /// </summary>
        private void Reload()
        {
            if (_internalList == null)
            {
                // Names are keyed case-insensitively here, so this comparer governs the indexer,
                // Contains, Remove and the enumeration order.
                _internalList = new SortedList<string, TestCategory>(StringComparer.OrdinalIgnoreCase);
                _dictIdToCat = new Dictionary<long, TestCategory>();
            }
            else
            {
                _internalList.Clear();
                _dictIdToCat.Clear();
            }
            int parentId = -1;
            if(_parent != null)
            {
                parentId = _parent.Id;
            }
            // TestCategoryFilter.Any requests every child of parentId without filtering.
            string stQuery = IndexDbHelper.GetQueryForChildCategories(parentId, TestCategoryFilter.Any);
            SqliteHelper.ExecuteQueryAllRows(_repository.IndexDb, stQuery,
                (reader) =>
                {
                    TestCategory category = CreateCategoryFromReader(reader);
                    // Two rows whose names differ only by case make SortedList.Add throw
                    // ArgumentException, because the comparer treats them as one key.
                    _internalList.Add(category.Name, category);
                    _dictIdToCat.Add(category.Id, category);
                });
        }

        #endregion

        #region private fields

        /// <summary>
        /// the sorted list, initially null, access through the private property InternalList 
        /// </summary>
        private SortedList<string, TestCategory> _internalList;
        private Dictionary<long, TestCategory> _dictIdToCat;
        private FileSystemTestRepository _repository;
        private TestCategory _parent;
        #endregion

        #region Inner classes

        /// <summary>
        /// Exposes the values of the sorted list as ITestCategory and forwards every call,
        /// including Reset and Dispose, to the wrapped enumerator.
        /// </summary>
        private class TestCategoryEnumerator : IEnumerator<ITestCategory>
        {
            #region  construction and initialisation
            public TestCategoryEnumerator (IEnumerator<TestCategory> enumerator)
            {
                _enumerator = enumerator;
            }
            #endregion

            #region IEnumerator<ITestCategory> Members

            public ITestCategory Current
            {
                get
                {
                    return _enumerator.Current;
                }
            }
            #endregion

            #region IDisposable Members

            public void Dispose()
            {
                _enumerator.Dispose();
            }

            #endregion

            #region IEnumerator Members

            object IEnumerator.Current
            {
                get
                {
                    return _enumerator.Current;
                }
            }

            public bool MoveNext()
            {
                return _enumerator.MoveNext();
            }

            public void Reset()
            {
                _enumerator.Reset();
            }
            #endregion

            #region private fields
            private IEnumerator<TestCategory> _enumerator;
            #endregion
        }
        #endregion
    }
}
