/*
 * Marks generated objects with an AutoGenProperty and blocks edits to them. GenHelper finds that
 * property by its type GUID on an object or its stub, and FBObjectProtector cancels any
 * modification of an object that carries it. The cancellation reports an exception whose message
 * comes from the resource strings.
 */
using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.IEC61850Editor.CodeGenerator
{
	public static class GenHelper
	{
		public static AutoGenProperty GetAutoGenProperty(int nProj, Guid gdObj, out IMetaObjectStub mos)
		{
			mos = SystemInstances.ObjectMgr.GetMetaObjectStub(nProj, gdObj);
			Guid propId = MiscHelpers.TypeGuid<AutoGenProperty>();
			return mos.GetProperty(propId) as AutoGenProperty;
		}

		public static bool IsAutoGen(IObject o)
		{
			Guid propId = MiscHelpers.TypeGuid<AutoGenProperty>();
			// The cast to object makes the null test a plain reference comparison, bypassing any
			// overloaded operator.
			return (object)o.MetaObject.GetProperty(propId) != null;
		}
		public static bool IsAutoGen(IMetaObjectStub mos)
		{
			Guid propId = MiscHelpers.TypeGuid<AutoGenProperty>();
			return (object)mos.GetProperty(propId) != null;
        }
	}

	[TypeGuid("{C2EA72E3-365C-4CFD-B148-513264C28446}")]
	[StorageVersion("3.5.4.0")]
	public class AutoGenProperty : GenericObject2, IObjectProperty, ICloneable, System.IComparable
	{
		/// <summary>
		/// Editable defaults to false.
		/// </summary>
		public AutoGenProperty() { m_bEditable = false; }
		public bool Editable
		{
			get { return m_bEditable; }
			set { m_bEditable = value; }
		}
		private bool m_bEditable;
	}

	[TypeGuid("{CC947DBB-BC01-4282-835D-44AAF9A6880B}")]
	public class FBObjectProtector : IGeneratedObjectProtector
	{
        #region IGeneratedObjectProtector Members

        public void CheckPermissionToModify(object editor, MetaObjectCancelEventArgs args)
        {
            if (args == null)
                throw new ArgumentNullException("args");

            IMetaObjectStub mos;
            // Only whether the property is present matters here; the stub returned through mos is
            // not used further.
            if (GenHelper.GetAutoGenProperty(args.ProjectHandle, args.ObjectGuid, out mos) != null)
                args.Cancel(new CannotModifyPropertyAccessorFunctionException());
        }

        #endregion
    }

	class CannotModifyPropertyAccessorFunctionException : System.ApplicationException
	{
		public override string Message
		{
			get
			{
				// The text is fetched from the resources each time Message is read.
				return SystemInstances.Engine.ResourceManager.GetString(typeof(Strings), "CannotModifyPropertyAccessorFunctionException");
			}
		}
	}
}
