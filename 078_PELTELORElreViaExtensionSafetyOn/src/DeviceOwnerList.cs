/*
 * Keeps a set of owner objects through weak references, so being listed here does not keep an
 * owner alive. Add and Remove both walk the list from the end and drop entries whose target has
 * already been collected, so dead entries are pruned only while one of those two methods runs.
 * Until then Count still includes them. Enumeration hands out the stored WeakReference entries,
 * not the owners, so callers must read Target and check it for null.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ExtensionSafetyOnline
{
    /*****************************************************************************/
	/*****************************************************************************/
	public class DeviceOwnerList : System.Collections.IEnumerable
	{
		#region Data

		private LList<WeakReference> _lstOwners = new LList<WeakReference>();

		#endregion

		#region Modifying

		/*************************************************************************/
		/*************************************************************************/
		public void Add(Object owner)
		{
			// Walking backwards lets RemoveAt(i) shift only entries that were already visited, so
			// no index is skipped. Comparison on Object is reference equality.
			for (int i = _lstOwners.Count - 1; i >= 0; i--)
			{
				Object obj = _lstOwners[i].Target;
				if (obj == null)
					_lstOwners.RemoveAt(i);
				else if (obj == owner)
					return;
			}
			_lstOwners.Add(new WeakReference(owner));
		}

		/*************************************************************************/
		/*************************************************************************/
		public void Remove(Object owner)
		{
			for (int i = _lstOwners.Count - 1; i >= 0; i--)
			{
				Object obj = _lstOwners[i].Target;
				if (obj == null)
					_lstOwners.RemoveAt(i);
				else if (obj == owner)
					_lstOwners.RemoveAt(i);
			}
		}
		#endregion

		#region Properties

		/*************************************************************************/
		/*************************************************************************/
		public int Count
		{
			// May count entries whose owner was collected after the last Add or Remove.
			get { return _lstOwners.Count; }
		}

		/*************************************************************************/
		/*************************************************************************/
		public void Clear()
		{
			_lstOwners.Clear();
		}
		#endregion

		#region IEnumerable Members

		/*************************************************************************/
		/*************************************************************************/
		public System.Collections.IEnumerator GetEnumerator()
		{
			return _lstOwners.GetEnumerator();
		}
		#endregion
	}
}
