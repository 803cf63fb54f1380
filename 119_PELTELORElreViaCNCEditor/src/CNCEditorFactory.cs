/*
 * Supplies the CNC editor to the host's editor framework: Create hands out a new CNCEditor,
 * AcceptsObjectType admits any object interface assignable to ICNCObjectI, and the icon members
 * return either fixed icons loaded from resources or, for a given stored object, the icons of that
 * object's source type.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.CNCFBInstance;

namespace PELTELOR.ElreVia.CNCEditor
{
	[TypeGuid("{8A821CE7-F42B-4ff8-9982-C13F623DAB7A}")]
	public class CNCEditorFactory : IModelessEditorViewFactory, IHasDynamicIcons
	{
		public IEditorView Create ()
		{
			return new CNCEditor();
		}

		public Icon LargeIcon
		{
			get { return MiscHelpers.LoadIcon("CNCObjectLarge.ico"); }
		}

		public Icon SmallIcon
		{
			get { return MiscHelpers.LoadIcon("CNCObjectSmall.ico"); }
		}

		/// <summary>
		/// Used for implement the <code>ElreVia.Core.Views.IHasDynamicIcons</code> interface
		/// </summary>
		/// <param name="mos">Metaobject Stub</param>
		/// <returns></returns>
		public Icon GetLargeIcon(IMetaObjectStub mos)
		{
			IMetaObject obj = APEnvironment.ObjectMgr.GetObjectToRead
				(mos.ProjectHandle, mos.ObjectGuid);

			// A null Object skips the source-type lookup and falls back to the fixed LargeIcon
			// below.
			ICNCObjectI mObj = (ICNCObjectI)obj.Object;

			if (null != mObj)
			{
				return mObj.SourceObject.SourceType.LargeIcon;
			}

			return LargeIcon;
		}


		/// <summary>
		/// Used for implement the <code>ElreVia.Core.Views.IHasDynamicIcons</code> interface
		/// </summary>
		/// <param name="mos">Metaobject Stub</param>
		/// <returns></returns>
		public Icon GetSmallIcon(IMetaObjectStub mos)
		{
			IMetaObject obj = APEnvironment.ObjectMgr.GetObjectToRead
				(mos.ProjectHandle, mos.ObjectGuid);

			// Same lookup as GetLargeIcon, returning the small variants and falling back to
			// SmallIcon.
			ICNCObjectI mObj = (ICNCObjectI)obj.Object;

			if (null != mObj)
			{
				return mObj.SourceObject.SourceType.SmallIcon;
			}

			return SmallIcon;
		}

		public string Description
		{
			get { return Strings.CNCEditorFactory_Description; }
		}

		public string Name
		{
			get { return Strings.CNCEditorFactory_Name; }
		}

		public bool AcceptsObjectType (Type objectItfType, Type[] embeddedObjectItfTypes)
		{
			// embeddedObjectItfTypes is not consulted; the decision rests only on the main object
			// interface.
			return typeof (ICNCObjectI).IsAssignableFrom (objectItfType);
		}

	}
}
