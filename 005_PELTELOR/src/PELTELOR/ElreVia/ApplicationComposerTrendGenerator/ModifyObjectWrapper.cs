/*
 * Lets a using block edit an object and then commit it; the object is exposed through Obj, and
 * disposal passes it to GH.Commit.
 */
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ApplicationComposerTrendGenerator {
	public class ModifyObjectWrapper<T> : IDisposable {
		private int m_nProj;
		private Guid m_gdObj;
		private T m_Obj;

		/// <summary>
		/// userObj must implement IObject; otherwise the cast yields null and reading MetaObject
		/// throws.
		/// </summary>
		public ModifyObjectWrapper(T userObj) {
			IObject obj = userObj as IObject;
			m_nProj = obj.MetaObject.ProjectHandle;
			m_gdObj = obj.MetaObject.ObjectGuid;
			m_Obj = userObj;
		}

		public T Obj {
			get { return m_Obj; }
		}

		#region IDisposable Members

		/// <summary>
		/// Runs on any exit from the using block, including by exception, so changes are committed
		/// either way.
		/// </summary>
		public void Dispose() {
			GH.Commit(m_Obj as IObject);
		}
		#endregion // IDisposable
	} // ModifyObjectWrapper
} // PELTELOR.ElreVia.ApplicationComposerTrendGenerator
