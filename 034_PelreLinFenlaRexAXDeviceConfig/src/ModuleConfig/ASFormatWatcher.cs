/*
 * Reacts to edits of the format parameter in editors for devices whose repository property has
 * DynamicFormat set. When that parameter changes, the device is converted with
 * ASUtilities.ConvertByFormat; if conversion fails, the format parameter is written back and an
 * information message is shown. The watcher then reloads the editor at once, or defers the reload.
 * A deferred reload stores the object's Guid in _modifiedObjectGuid, and OnObjectModified performs
 * it when that object reports a modification. Initialize registers the editor callbacks, the
 * private constructor subscribes to ObjectModified, and Dispose removes that subscription.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Windows.Forms;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.AXDeviceConfig.Resources;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Interface;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.AXDeviceConfig.ModuleConfig
{
    class ASFormatWatcher : IEditorSubscriber, IDisposable
    {
        /// <summary>
        /// String codes of the format parameter, compared against and written back as parameter
        /// values.
        /// </summary>
        private const string Integer = "0", Floating = "1";
        /// <summary>
        /// Object whose reload is pending until its next ObjectModified event; Guid.Empty means
        /// nothing is pending.
        /// </summary>
        private Guid _modifiedObjectGuid = Guid.Empty;
        private const string FOCUSED_CONTROL_NAME = "focusedControl";
        private const string ACTIVE_CONTROL_NAME = "activeControl";
        private static ASFormatWatcher _instance;
        /// <summary>
        /// True only while RollbackFormatValue assigns the parameter, so the change notification
        /// raised by that assignment is ignored.
        /// </summary>
        private bool _isInRollback = false;
        private bool _disposed;

        public static ASFormatWatcher Instance
        {
            get
            {
                // The first access creates the instance, and its constructor subscribes to
                // ObjectModified.
                if (_instance == null)
                {
                    _instance = new ASFormatWatcher();
                }
                return _instance;
            }
        }

        #region Publisher methods
        /// <summary>
        /// Registers this instance with a newly created editor publisher, through which it receives
        /// GetMatch and OnParameterChanged calls.
        /// </summary>
        public void Initialize()
        {
            APEnvironment.EditorPublisherFactory.Create().Register(this);
        }

        /// <summary>
        /// Accepts only editors showing an IDeviceObject5 whose repository property exists and has
        /// DynamicFormat set; every other case returns false.
        /// </summary>
        public bool GetMatch(IView view)
        {
            IEditor editor = view as IEditor;
            if (editor == null)
            {
                return false;
            }

            IDeviceObject5 device = editor.GetObjectToRead().Object as IDeviceObject5;
            if (device == null)
            {
                return false;
            }

            IDiaDeviceProperty diaDeviceProperty;
            if (!APEnvironment.DiaDeviceRepo.GetDeviceProperty(device.DeviceIdentificationNoSimulation, out diaDeviceProperty))
            {
                return false;
            }
            if (diaDeviceProperty.DynamicFormat)
            {
                return true;
            }
            return false;
        }

        public void OnParameterChanged(object sender, ParameterChangedEventArgs e, out bool reload)
        {
            reload = false;
            if (_isInRollback)
            {
                return;
            }

            // from directly selection, receive args will be null
            // from device editor close/inactive, receive parameter will be null
            if ((e == null) || (e.Parameter == null) || (e.Parameter.Id != ASUtilities.FORMATID))
            {
                return;
            }

            IEditor editor = sender as IEditor;
            if (editor == null)
            {
                return;
            }

            IDeviceObject device = editor.GetObjectToRead().Object as IDeviceObject;
            if (device == null)
            {
                return;
            }

            // On a failed conversion the parameter is flipped: "1" writes "0", "0" writes "1", and
            // any other value writes "0".
            if (!ASUtilities.ConvertByFormat(e.Parameter.Value, device))
            {
                string formatValue = e.Parameter.Value == Integer ? Floating : Integer;
                RollbackFormatValue(editor, formatValue);
                APEnvironment.Engine.MessageService.Information(Resource.ERROR_INVALID_PARAMETER);
            }

            // Runs even after a rollback, so the reload-or-defer decision is made for every format
            // change that reaches this point.
            reload = IsReload(editor);
        }

        /// <summary>
        /// Reads a non-public instance field declared on the type two levels above the given type
        /// in the hierarchy.
        /// </summary>
        private object InvokeMember(Type type, string name, object target)
        {
            return type.BaseType.BaseType.InvokeMember(name, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.GetField, null, target, null);
        }

        /// <summary>
        /// Returns true only when focusedControl and activeControl match on both the editor and its
        /// grandparent control. Otherwise the reload is deferred by recording the editor's Guid and
        /// false is returned. A reflection failure or a missing parent goes to the catch, which
        /// also defers.
        /// </summary>
        private bool IsReload(IEditor editor)
        {
            try
            {
                Type type = editor.GetType();
                object focusedControl = InvokeMember(type, FOCUSED_CONTROL_NAME, editor);
                object activeControl = InvokeMember(type, ACTIVE_CONTROL_NAME, editor);
                // This is a reference comparison of the two field values.
                if (focusedControl != activeControl)
                {
                    _modifiedObjectGuid = editor.ObjectGuid;
                }
                else
                {
                    Control parent = (editor as Control).Parent.Parent;
                    Type parentType = parent.GetType();
                    object parentFocusedControl = InvokeMember(parentType, FOCUSED_CONTROL_NAME, parent);
                    object parentActiveControl = InvokeMember(parentType, ACTIVE_CONTROL_NAME, parent);
                    if (parentFocusedControl != parentActiveControl)
                    {
                        _modifiedObjectGuid = editor.ObjectGuid;
                    }
                    else
                    {
                        return true;
                    }
                }
            }
            catch
            {
                _modifiedObjectGuid = editor.ObjectGuid;
                return false;
            }

            return false;
        }
        #endregion

        /// <summary>
        /// Ignores every object except the pending one. The Guid is cleared before the remaining
        /// checks, so each deferral causes at most one reload, even when those checks return early.
        /// </summary>
        private void OnObjectModified(object sender, ObjectModifiedEventArgs e)
        {
            if (_modifiedObjectGuid != e.ObjectGuid)
            {
                return;
            }

            _modifiedObjectGuid = Guid.Empty;
            IEditor editor = e.Editor as IEditor;
            if (editor == null)
            {
                return;
            }

            // Re-reads the device from the primary project and repeats the DynamicFormat check
            // from GetMatch before reloading.
            IDeviceObject5 device = APEnvironment.ObjectMgr.GetObjectToRead(APEnvironment.Engine.Projects.PrimaryProject.Handle, e.ObjectGuid).Object as IDeviceObject5;
            if (device == null)
            {
                return;
            }

            IDiaDeviceProperty diaDeviceProperty;
            if (!APEnvironment.DiaDeviceRepo.GetDeviceProperty(device.DeviceIdentificationNoSimulation, out diaDeviceProperty))
            {
                return;
            }
            if (!diaDeviceProperty.DynamicFormat)
            {
                return;
            }

            editor.Reload();
        }

        private ASFormatWatcher()
        {
            APEnvironment.ObjectMgr.ObjectModified += OnObjectModified;
        }

        /// <summary>
        /// Writes the value into the format parameter of the first connector whose id is
        /// CONNECTORID. The loop stops at that connector even if it has no parameter set or no
        /// format parameter.
        /// </summary>
        private void RollbackFormatValue(IEditor editor, string value)
        {
            IDeviceObject device = editor.GetObjectToModify().Object as IDeviceObject;
            if (device == null)
            {
                return;
            }

            try
            {
                foreach (object connector in device.Connectors)
                {
                    IConnector deviceConnector = connector as IConnector;
                    if ((deviceConnector == null) || (deviceConnector.ConnectorId != ASUtilities.CONNECTORID))
                    {
                        continue;
                    }

                    IParameterSet parameterSet = deviceConnector.HostParameterSet;
                    if (parameterSet == null)
                    {
                        break;
                    }

                    IParameter formatParameter = parameterSet.GetParameter(ASUtilities.FORMATID);
                    if (formatParameter == null)
                    {
                        break;
                    }

                    // Set immediately before the assignment, because the assignment can call
                    // OnParameterChanged again on this instance.
                    _isInRollback = true;
                    formatParameter.Value = value;
                    break;
                }
            }
            catch (Exception ex)
            {
                // Exceptions are only traced. The finally block still clears _isInRollback.
                Trace.WriteLine(ex.Message);
            }
            finally
            {
                _isInRollback = false;
            }
        }

        /// <summary>
        /// A second call returns at once, so ObjectModified is unsubscribed only once.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            if (disposing)
            {
                APEnvironment.ObjectMgr.ObjectModified -= OnObjectModified;
            }
            _disposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
            // Tells the garbage collector that finalization is not needed for this object.
            GC.SuppressFinalize(this);
        }
    }

}
