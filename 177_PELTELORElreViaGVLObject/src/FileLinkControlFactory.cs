/*
 * Supplies the properties page for file links: the host can ask whether an object type qualifies
 * and then request a view for a stored object. Create returns null when no object can be read for
 * the stub's project handle and object guid. Otherwise it returns a fresh
 * FileLinkPropertiesControl, which still needs Initialize with an editor before its IEditor
 * members work.
 */
using System;
using System.Text;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;

using System.Drawing;

namespace PELTELOR.ElreVia.GVLObject {
		[TypeGuid("{27508151-7EC4-44a2-BA04-5D6014B49D3B}")]
		public class FileLinkControlFactory : IPropertiesEditorViewFactory {
				#region IPropertiesEditorViewFactory Members

				public IPropertiesEditorView Create(PELTELOR.ElreVia.Core.Objects.IMetaObjectStub mos) {
						IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid);
						if (mo == null) {
								return null;
						}
						return new FileLinkPropertiesControl();
				}

				public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes) {
						if (objectType == null) {
								return false;
						}
						// Any type implementing or deriving from IGVLObject qualifies, and the
						// embedded object types are not consulted.
						return typeof(IGVLObject).IsAssignableFrom(objectType);
				}

				#endregion

				#region IEditorViewFactory Members

				public System.Drawing.Icon LargeIcon {
						get {
								return this.SmallIcon;
						}
				}

				public System.Drawing.Icon SmallIcon {
						get {
								return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.GVLObject.Resources.GVLSmall.ico");
						}
				}

				public string Description {
						get {
								return APEnvironment.Engine.ResourceManager.GetString(typeof(PELTELOR.ElreVia.GVLObject.Strings), "FileLinkControlFactory_Description");
						}
				}

				public string Name {
						get {
								return APEnvironment.Engine.ResourceManager.GetString(typeof(PELTELOR.ElreVia.GVLObject.Strings), "FileLinkControlFactory_Name");
						}
				}

				#endregion
		}
}
