/*
 * Ordered list of repository sources that writes itself back to OptionsHelper.Repositories after
 * each public change. Removing a source or saving options also reinitializes the device cache. The
 * internal Add and the reordering in MoveRepository do not rebuild the cache.
 */
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;

using System;

namespace PELTELOR.ElreVia.DeviceRepository
{
	/// <summary>
	/// Ordered collection of the device repository sources.
	/// </summary>
	public class RepositorySourceList : IRepositorySourceCollection
	{
		private LList<IRepositorySource> _alSources = new LList<IRepositorySource>();

		/// <summary>
		/// New sources are never internal and start with an empty location, which is set later
		/// through LocationUrl.
		/// </summary>
		public IRepositorySource AddRepositorySource(String stName)
        {
			RepositorySource source = new RepositorySource(stName, "", false);
			Add(source);
			OptionsHelper.Repositories = _alSources;
			return source;
        }

		/// <summary>
		/// Appends without persisting or rebuilding the cache; callers that need either must do it
		/// themselves.
		/// </summary>
		internal void Add(RepositorySource source)
		{
			_alSources.Add(source);
		}

		public void RemoveRepositorySource(IRepositorySource src)
        {
			_alSources.Remove(src);
			OptionsHelper.Repositories = _alSources;
			APEnvironment.DeviceRepository.InitializeDeviceCache();
		}

		public IRepositorySource this[int nIndex]
		{
			get { return _alSources[nIndex]; }
		}

		#region ICollection Members

		public bool IsSynchronized
		{
			get { return false; }
		}

		public int Count
		{
			get { return _alSources.Count; }
		}

		public void CopyTo(System.Array array, int index)
		{
			((System.Collections.ICollection)_alSources).CopyTo(array, index);
		}

		public object SyncRoot
		{
			get { return ((System.Collections.ICollection)_alSources).SyncRoot; }
		}

		#endregion

		#region IEnumerable Members

		public System.Collections.IEnumerator GetEnumerator()
		{
			return _alSources.GetEnumerator();
		}

		#endregion

		/// <summary>
		/// The index refers to the list after removal. For example, moving A from index 0 to 2 in
		/// [A,B,C] gives [B,C,A]. A source that is not in the list throws
		/// InvalidOperationException.
		/// </summary>
		public void MoveRepository(IRepositorySource src, int nIndex)
		{
			int nOldIndex = _alSources.IndexOf(src);
			if (nOldIndex < 0)
			{
				throw new InvalidOperationException("The specified repository is not part of the manager.");
			}
			else
			{
				_alSources.RemoveAt(nOldIndex);
				_alSources.Insert(nIndex, src);
				OptionsHelper.Repositories = _alSources;
			}
		}

		public void SaveOptions()
		{
			OptionsHelper.Repositories = _alSources;
			APEnvironment.DeviceRepository.InitializeDeviceCache();
		}

		/// <summary>
		/// Acts only on a listed source; with bDestroy set, it recursively deletes the directory at
		/// LocationUrl after removal and reports any failure through the message service instead of
		/// throwing.
		/// </summary>
		public void RemoveRepositorySource(IRepositorySource src, bool bDestroy)
		{
			if (_alSources.Contains(src))
			{
				RemoveRepositorySource(src);
				if (bDestroy)
				{
					try
					{
						System.IO.Directory.Delete(src.LocationUrl, true);
					}
					catch (Exception ex)
					{
						APEnvironment.MessageService.Error(ex.Message, "Exception");
					}
				}
			}
		}
	}
}
