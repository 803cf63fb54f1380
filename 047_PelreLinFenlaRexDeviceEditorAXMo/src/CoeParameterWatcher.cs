/*
 * Forwards object-modification events from the object manager to MvvmLight Messenger listeners
 * through one shared instance. Initialize attaches OnObjectModified to ObjectMgr.ObjectModified.
 * Each change made through an editor is resolved to its device object, which is then sent on a
 * token made of the pin-selection-modified constant plus the object's meta-object GUID, so only
 * listeners registered for that GUID receive it. Dispose detaches the handler.
 */
using PELTELOR.ElreVia.Compiler;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.OnlineDialog;
using PelreLin.FenlaRex.CoEParameterEditor.Itf;
using ZALVIRIA.AXHub.Core;
using GalaSoft.MvvmLight.Messaging;
using System;

namespace PelreLin.FenlaRex.DeviceEditor.AXModules
{
    internal class CoeParameterWatcher : IDisposable
    {
        private static CoeParameterWatcher _instance;
        private bool _disposed;

        public static CoeParameterWatcher Instance
        {
            get
            {
                // Created on first access and reused afterwards; the constructor is private, so
                // this property is the only way to get an instance.
                if (_instance == null)
                {
                    _instance = new CoeParameterWatcher();
                }
                return _instance;
            }
        }

        public void Initialize()
        {            
            // Each call adds another handler, so calling it twice would send every modification
            // twice.
            APEnvironment.ObjectMgr.ObjectModified += OnObjectModified;
        }

        private void OnObjectModified(object sender, ObjectModifiedEventArgs e)
        {
            // Modifications that have no editor attached are ignored.
            if(e.Editor == null)
            {
                return;
            }
            IDeviceObject deviceObject = APEnvironment.DeviceObjectHelper.GetDeviceObject(e.ObjectGuid, e.ProjectHandle);
            IObject obj = deviceObject as IObject;
            // Stops when the lookup yields nothing that is an IObject, because the token needs its
            // MetaObject.
            if (obj == null)
                return;

            Messenger.Default.Send<IDeviceObject>(deviceObject, Constants.MESSENGER_PIN_SELECTION_MODIFIED + obj.MetaObject.ObjectGuid.ToString());
        }
        #region Dispose
        private CoeParameterWatcher()
        {}

        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            if (disposing)
            {
                // Only the explicit Dispose path detaches the handler, and _disposed makes any
                // later call do nothing.
                APEnvironment.ObjectMgr.ObjectModified -= OnObjectModified;
            }
            _disposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
