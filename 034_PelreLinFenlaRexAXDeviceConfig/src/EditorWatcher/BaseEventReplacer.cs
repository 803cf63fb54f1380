/*
 * Takes every handler attached to a named event of a child control and puts the subclass's own
 * handler in their place. ReplaceEvent finds the child by SourceControlName. It then reaches the
 * control's non-public EventHandlerList through reflection to read the current handlers of
 * SourceEventName, removes each one and adds _eventHandler. After Initialize, the only subscriber
 * of _eventHandler is NewEventHandler. Errors in the reflection step are logged rather than
 * thrown.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;
using PelreLin.FenlaRex.AXDeviceConfig.Itf.EditorWatcher;
using PelreLin.FenlaRex.CommonUtilities;

namespace PelreLin.FenlaRex.AXDeviceConfig.EditorWatcher
{
    internal abstract class BaseEventReplacer : IEventReplacer, IDisposable
    {
        protected abstract string SourceControlName { get; }
        protected abstract string SourceEventName { get; }

        /// <summary>
        /// This multicast delegate is what gets attached to the target control, so the control ends
        /// up invoking whatever is subscribed here.
        /// </summary>
        protected event EventHandler _eventHandler;
        
        protected const string         EVENTS              = "Events";
        protected const string         EVENT               = "Event";
        protected const BindingFlags   PROPERTY_FLAGS      = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
        protected const BindingFlags   FIELDS_FLAGS        = BindingFlags.Static | BindingFlags.NonPublic;
        private const  BindingFlags    NON_PUBLIC_FIELDS_FLAGS = BindingFlags.NonPublic;

        public virtual void Initialize()
        {
            _eventHandler += NewEventHandler;
            _initialized = true;
        }
        
        protected abstract void NewEventHandler(object sender, EventArgs e);

        public virtual void ReplaceEvent(Control control)
        {
            // Initialization happens lazily on the first call, so later calls reuse the same
            // subscription.
            if (!_initialized)
            {
                Initialize();
            }

            TryGetCtrlReplaceEvent(control, SourceControlName, _eventHandler);
        }
        
        protected void TryGetCtrlReplaceEvent(Control control, string controlName, Delegate dNew)
        {
            // Null means no child with that name was found, and then nothing is replaced.
            Control sourceCtrl = GetSourceControl(control, controlName);
            if (sourceCtrl == null)
            {
                return;
            }

            ReplaceEvent(sourceCtrl, SourceEventName, dNew);
        }

        protected virtual Control GetSourceControl(Control control, string controlName)
        {
            if (!Utilities.TryGetTargetControl(control.Controls, controlName, out Control sourceCtrl))
            {
                return null;
            }

            return sourceCtrl;
        }
        
        protected virtual void ReplaceEvent<T>(T control, string eventName, Delegate dNew) where T: class
        {
            if (control == null)
            {
                return;
            }

            if (string.IsNullOrEmpty(eventName))
            {
                return;
            }

            try
            {
                // T is the static type of the argument, which is Control when called from
                // TryGetCtrlReplaceEvent, so the property and key field are looked up on that type
                // and not on the runtime subclass.
                Type type = typeof(T);
                PropertyInfo propInfo = type.GetProperty(EVENTS, PROPERTY_FLAGS);
                EventHandlerList list = (EventHandlerList)propInfo.GetValue(control, null);
                // The event key is read from a static non-public field named "Event" plus the
                // event name; for "Click" the field looked up is "EventClick".
                FieldInfo eventKeyFI = typeof(T).GetField(EVENT + eventName, FIELDS_FLAGS);
                Delegate d = list[eventKeyFI.GetValue(control)];
                // When the event has no handlers, the method returns without attaching dNew, so a
                // control with nothing subscribed gets no handler.
                if (d == null)
                {
                    return;
                }

                EventInfo eInfo = type.GetEvent(eventName);
                foreach (Delegate dDel in d.GetInvocationList())
                {
                    eInfo.RemoveEventHandler(control, dDel);
                }
                eInfo.AddEventHandler(control, dNew);
            }
            catch (Exception ex)
            {
                // Any failure, such as a missing property or field showing up as a null reference,
                // is only logged with the type's full name; handlers already removed before the
                // failure stay removed.
                APEnvironment.LogWrapper.ErrorFormat(this.ToTypeFullName(), ex.Message);
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }
            if (disposing)
            {
                _eventHandler -= NewEventHandler;
            }
            _disposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private bool _initialized;
        private bool _disposed;
    }
}
