/*
 * Reloads device editors after a change to parameter 3, for devices that match one of three
 * configured module identifications. The constructor registers the instance with an editor
 * publisher and subscribes to object modifications, and both stay hooked until Dispose. On a
 * parameter change, IsReload reads private focus fields by reflection. If focus is settled, it
 * asks for an immediate reload. Otherwise it stores the object's guid in _modifiedObjectGuid, and
 * OnObjectModified reloads that editor on the object's next modification.
 */
using System.Reflection;
using System.Windows.Forms;
using PelreLin.FenlaRex.AXDeviceConfig.Itf;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.DeviceEditor.ASModules.ConfigData;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceObject;
using System;

namespace PelreLin.FenlaRex.DeviceEditor.ASModules.EditorSubscriber {
    public class DataExchangeWatcher : IEditorSubscriber {
        const string FOCUSED_CONTROL_NAME = "focusedControl";
        const string ACTIVE_CONTROL_NAME = "activeControl";

        /// <summary>
        /// Holds the guid whose reload is deferred. It is Guid.Empty once the pending modification
        /// has been handled.
        /// </summary>
        private Guid _modifiedObjectGuid;
        private bool _disposed;

        private IEditorPublisher EditorPublisher { get; set; }

        public DataExchangeWatcher() {
            this.Initialize();
        }

        #region IBaseEditorSubscriber member
        /// <summary>
        /// Views that are not editors never match. For an editor, the object it reads is checked
        /// against the device identifications.
        /// </summary>
        public bool GetMatch(IView view) {
            var editor = view as IEditor;
            if (editor == null) {
                return false;
            }

            return GetMatch(editor.GetObjectToRead().Object as IDeviceObject5);
        }

        public void OnParameterChanged(object sender, ParameterChangedEventArgs e, out bool reload) {
            reload = false;
            // Only the parameter with Id 3 can trigger a reload. Any other change, or missing
            // event data, leaves reload false.
            if (e == null || e.Parameter == null || e.Parameter.Id != 3) {
                return;
            }

            var editor = sender as IEditor;
            if (editor == null) {
                return;
            }

            var deviceObj = editor.GetObjectToRead().Object as IDeviceObject;
            if (deviceObj == null) {
                return;
            }

            reload = IsReload(editor);
        }
        #endregion

        #region internal member function
        private void Initialize() {
            this.EditorPublisher = APEnvironment.EditorPublisherFactory.Create();
            this.EditorPublisher.Register(this);
            APEnvironment.ObjectMgr.ObjectModified += OnObjectModified;
        }

        private bool IsReload(IEditor editor) {
            try {
                var type = editor.GetType();
                var oldFocusedControl = InvokeMember(type, FOCUSED_CONTROL_NAME, editor);
                var oldActiveControl = InvokeMember(type, ACTIVE_CONTROL_NAME, editor);
                // The != operator on object compares references, so this is true when the two
                // fields hold different instances, or when only one of them is null.
                if (oldFocusedControl != oldActiveControl) {
                    this._modifiedObjectGuid = editor.ObjectGuid;
                } else {
                    // When the editor's own fields agree, the same check is repeated on the
                    // editor's grandparent control. A reload is requested only if both levels
                    // agree.
                    var ctl = (editor as Control).Parent.Parent as Control;
                    var typeMain = ctl.GetType();
                    var newFocusedControl = InvokeMember(typeMain, FOCUSED_CONTROL_NAME, ctl);
                    var newActiveControl = InvokeMember(typeMain, ACTIVE_CONTROL_NAME, ctl);
                    if (newFocusedControl != newActiveControl) {
                        this._modifiedObjectGuid = editor.ObjectGuid;
                    } else {
                        return true;
                    }
                }
            } catch {
                // Any failure, such as a missing field, a null Parent or a non-Control editor,
                // falls back to the deferred reload instead of throwing.
                this._modifiedObjectGuid = editor.ObjectGuid;
                return false;
            }

            return false;
        }

        private void OnObjectModified(object sender, ObjectModifiedEventArgs e) {
            // Modifications of other objects are ignored. The guid is cleared before the remaining
            // checks, so a recorded guid triggers at most one reload attempt.
            if (_modifiedObjectGuid != e.ObjectGuid) {
                return;
            }
            this._modifiedObjectGuid = Guid.Empty;
            var editor = e.Editor as IEditor;
            if (editor == null) {
                return;
            }

            var deviceObj = APEnvironment.ObjectMgr.GetObjectToRead(e.ProjectHandle, e.ObjectGuid).Object as IDeviceObject5;
            if (!GetMatch(deviceObj)) {
                return;
            }

            editor.Reload();
        }

        private object InvokeMember(Type type, string name, object target) {
            // Reads a non-public instance field declared two base types above the given type. The
            // target's class must therefore sit exactly two levels below the class that declares
            // those fields.
            return type.BaseType.BaseType.InvokeMember(name, BindingFlags.NonPublic
                | BindingFlags.Instance | BindingFlags.GetField, null, target, null);
        }

        static bool GetMatch(IDeviceObject5 deviceObj) {
            if (deviceObj == null) {
                return false;
            }

            // True if the identification, simulation excluded, matches any of the three configured
            // entries.
            return EditorConfigData.Instance.ConfigData.CanMatchDevice(
                deviceObj.DeviceIdentificationNoSimulation, "AS_F232")
                || EditorConfigData.Instance.ConfigData.CanMatchDevice(
                deviceObj.DeviceIdentificationNoSimulation, "AS_F422")
                || EditorConfigData.Instance.ConfigData.CanMatchDevice(
                deviceObj.DeviceIdentificationNoSimulation, "AS_F485");
        }
        #endregion

        #region IDisposable Support
        protected virtual void Dispose(bool disposing) {
            if (_disposed) {
                return;
            }

            // The event handler is removed only when disposing is true, but Unregister runs in
            // both cases.
            if (disposing) {
                APEnvironment.ObjectMgr.ObjectModified -= OnObjectModified;
            }
            this.EditorPublisher?.Unregister(this);
            this._disposed = true;
        }

        // This code added to properly implement the deletable design pattern.
        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
