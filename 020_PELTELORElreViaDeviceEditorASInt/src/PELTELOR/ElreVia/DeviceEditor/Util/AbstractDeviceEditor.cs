/*
 * Abstract base for connector editors. It stores the connector id and the parameter delegate, and
 * it manages the ParameterChanged subscription on the editor frame. Subclasses supply the pages,
 * Reload, Save and the change handler.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.IO;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor;

namespace PELTELOR.ElreVia.DeviceEditor.Util {
	public abstract class AbstractDeviceEditor : IConnectorEditor, IBaseDeviceEditor {
	
		protected abstract void OnParameterChanged(object sender, ParameterChangedEventArgs e);

		private HideParameterDelegate	_ParameterDelegate;
		public HideParameterDelegate ParameterDelegate {
			get {
				return _ParameterDelegate;
			}
			set {
				_ParameterDelegate = value;
			}
		}

		public abstract bool HideGenericEditor {
			get;
		}

		public abstract IEditorPage[] Pages {
			get;
		}

		public abstract void Reload();

		public abstract void Save(bool bCommit);

		/// <summary>
		/// Returns null; the ParameterDelegate property is not consulted.
		/// </summary>
		public HideParameterDelegate GetParameterFilter() {
			return null;
		}

		private int _ConnectorId;
		public int ConnectorId {
			get {
				return _ConnectorId;
			}
			set {
				_ConnectorId = value;
			}
		}

		private IConnectorEditorFrame _ParentFrame;
		public IConnectorEditorFrame ConnectorEditorFrame {
			get {
				return _ParentFrame;
			}
			// Moving from one frame to another unhooks the old frame before hooking the new one,
			// so a handler never stays on two frames. Setting null only unhooks and leaves the
			// getter returning the previous frame.
			set {			
				if (_ParentFrame != null) {
					this._ParentFrame.ParameterChanged -= new ParameterChangedEventHandler (OnParameterChanged);
				}
			
				if (value == null) {
					return;
				}
				
				_ParentFrame = value;
				
				this._ParentFrame.ParameterChanged += new ParameterChangedEventHandler (OnParameterChanged);
			}
		}
	}	
}
