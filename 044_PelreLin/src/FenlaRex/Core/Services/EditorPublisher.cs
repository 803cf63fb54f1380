/*
 * Keeps one shared registry of editor subscribers and routes editor-view events to them based on
 * which subscriber interface each one implements. Subscribers are added to a list. Once the engine
 * raises UIReady, the code makes sure a view from a fixed factory is open and hooks the frame's
 * view-opened and view-closed events. For each opened view, matching parameter subscribers are
 * recorded against the edited object's guid and the frame's ParameterChanged event is hooked,
 * replace subscribers get ReplaceEvent, and open watchers get OnViewOpened. Parameter changes fan
 * out to the recorded subscribers, and the editor reloads if any of them asks for it.
 */
using PelreLin.FenlaRex.Core.Interface;
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor;

namespace PelreLin.FenlaRex.Core.Services
{
    internal class EditorPublisher : IEditorPublisher
    {
        // object 顶级对象 的 "ObjectGuid" 属性
        // Key: Object ObjectGuid
        // Value: subscribers
        private readonly IDictionary<Guid, IList<IBaseEditorSubscriber>> _observerTable = new Dictionary<Guid, IList<IBaseEditorSubscriber>>();

        /// <summary>
        /// Every registered subscriber of every kind, in registration order. Register refuses
        /// duplicates, and the per-view binding methods walk this list whenever a view opens.
        /// </summary>
        private readonly IList<IBaseEditorSubscriber> _subscribers = new List<IBaseEditorSubscriber>();

        private static EditorPublisher _instance;

        /// <summary>
        /// UIReady is hooked only if the engine instance exists when the singleton is built.
        /// Otherwise OnUIReady never runs, and opened views are never routed to subscribers.
        /// </summary>
        private EditorPublisher()
        {
            IEngine10 engine = ComponentManager.Singleton.GetSystemInstance<IEngine10>();
            if (engine != null)
            {
                engine.UIReady += OnUIReady;
            }
        }

        public static EditorPublisher Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new EditorPublisher();
                }

                return _instance;
            }
        }

        public bool Register(IBaseEditorSubscriber subscriber)
        {
            if (_subscribers.Contains(subscriber))
            {
                return false;
            }

            _subscribers.Add(subscriber);

            // Before the main frame exists, the subscriber is only listed. Views opened afterwards
            // reach it through OnViewOpenedHandler.
            if (MainFrame == null)
            {
                return true;
            }

            // 已经打开的视图对象
            foreach (IView view in MainFrame.GetEditorViews())
            {
                if (!subscriber.GetMatch(view))
                {
                    continue;
                }

                if (view is IEditor editor)
                {
                    AddSubscriber2ObserverTable(editor.ObjectGuid, subscriber);
                }
            }

            return true;
        }

        public bool Unregister(IBaseEditorSubscriber subscriber)
        {
            if (!_subscribers.Contains(subscriber))
            {
                return false;
            }

            // Removes at most one occurrence per object list, which is enough because
            // AddSubscriber2ObserverTable never stores duplicates. The break also stops
            // enumerating a list right after it is changed. Emptied lists stay in the table as
            // keys.
            foreach (KeyValuePair<Guid, IList<IBaseEditorSubscriber>> item in _observerTable)
            {
                foreach (IBaseEditorSubscriber observer in item.Value)
                {
                    if (observer == subscriber)
                    {
                        item.Value.Remove(observer);

                        break;
                    }
                }
            }

            _subscribers.Remove(subscriber);
            return true;
        }

        private void OnUIReady()
        {
            if(MainFrame == null)
            {
                return;
            }
            // Opens the fixed-factory view only when none is open, so repeated UIReady calls do
            // not open a second one.
            if(MainFrame.GetViews(MESSAGE_VIEW_FACTORY_GUID).Length == 0)
            {
                MainFrame.OpenView(MESSAGE_VIEW_FACTORY_GUID, null);
            }

            // The view handlers are attached only here, so views opened before UIReady are never
            // bound.
            MainFrame.ViewOpened += OnViewOpenedHandler;
            MainFrame.ViewClosed += OnViewClosedHandler;
        }

        private void OnViewOpenedHandler(object sender, ViewEventArgs e)
        {
            // Runs in this order: the observer table is filled, then replace subscribers run, then
            // open watchers are notified.
            BindParameterChanged(e.View);
            BindEventReplace(e.View);
            BindViewWatcher(e.View);           
        }

        private void OnViewClosedHandler(object sender, ViewEventArgs e)
        {
            // Only the parameter binding is undone on close. Replace and watcher subscribers get
            // no close notification.
            UnbindParameterChanged(e.View);
        }

        private void BindParameterChanged(IView view)
        {
            if (!(view is IEditor editor))
            {
                return;
            }

            if (!IsDeviceObject(editor))
            {
                return;
            }

            // Only matching IEditorSubscriber implementations go into the table for a
            // device-object editor.
            foreach (IBaseEditorSubscriber subscriber in _subscribers)
            {
                if (!typeof(IEditorSubscriber).IsAssignableFrom(subscriber.GetType()))
                {
                    continue;
                }

                if (!subscriber.GetMatch(view))
                {
                    continue;
                }

                AddSubscriber2ObserverTable(editor.ObjectGuid, subscriber);
            }

            // The table entry is kept even when the view is not an IDeviceEditorFrame2, but such a
            // view then raises no ParameterChanged events here.
            if (!(view is IDeviceEditorFrame2 editorFrame))
            {
                return;
            }

            editorFrame.ParameterChanged += OnParameterChanged;
        }

        private void BindEventReplace(IView view)
        {
            if (!(view is IEditor editor))
            {
                return;
            }


            foreach (IBaseEditorSubscriber subscriber in _subscribers)
            {
                if (!typeof(IEditorEventReplaceSubscriber).IsAssignableFrom(subscriber.GetType()))
                {
                    continue;
                }


                if (!subscriber.GetMatch(view))
                {
                    continue;
                }

                (subscriber as IEditorEventReplaceSubscriber).ReplaceEvent(view);
            }
        }

        private void BindViewWatcher(IView view)
        {
            if (!(view is IEditor editor))
            {
                return;
            }


            foreach (IBaseEditorSubscriber subscriber in _subscribers)
            {
                if (!typeof(IEditorOpenWatcher).IsAssignableFrom(subscriber.GetType()))
                {
                    continue;
                }


                if (!subscriber.GetMatch(view))
                {
                    continue;
                }

                (subscriber as IEditorOpenWatcher).OnViewOpened(view);
            }
        }

        private void UnbindParameterChanged(IView view)
        {
            if (!(view is IEditor editor))
            {
                return;
            }

            if (!IsDeviceObject(editor))
            {
                return;
            }

            // Drops the object's whole entry, including subscribers that Register added for an
            // already-open view.
            if (_observerTable.ContainsKey(editor.ObjectGuid))
            {
                _observerTable.Remove(editor.ObjectGuid);
            }

            if (!(view is IDeviceEditorFrame2 editorFrame))
            {
                return;
            }

            editorFrame.ParameterChanged -= OnParameterChanged;
        }

        /// <summary>
        /// Creates the list on the first subscriber for a guid and otherwise appends only if the
        /// subscriber is absent, so each subscriber appears at most once per object.
        /// </summary>
        private void AddSubscriber2ObserverTable(Guid objectId, IBaseEditorSubscriber subscriber)
        {
            if (!_observerTable.ContainsKey(objectId))
            {
                var subscribers = new List<IBaseEditorSubscriber> { subscriber };
                _observerTable.Add(objectId, subscribers);

                return;
            }

            if (_observerTable[objectId].Contains(subscriber))
            {
                return;
            }

            _observerTable[objectId].Add(subscriber);
        }

        private void OnParameterChanged(object sender, ParameterChangedEventArgs e)
        {
            if (!(sender is IEditor editor))
            {
                return;
            }

            if (!IsDeviceObject(editor))
            {
                return;
            }

            if (!_observerTable.ContainsKey(editor.ObjectGuid))
            {
                return;
            }

            // Every subscriber is called even after one has requested a reload, and the reload
            // runs once at the end. Example: results false, true, false lead to a single Reload
            // call.
            bool reload = false;

            foreach (IBaseEditorSubscriber item in _observerTable[editor.ObjectGuid])
            {
                if (!typeof(IEditorSubscriber).IsAssignableFrom(item.GetType()))
                {
                    continue;
                }

                bool isChange = false;
                (item as IEditorSubscriber).OnParameterChanged(sender, e, out isChange);
                if (isChange)
                {
                    reload = true;
                }
            }

            if (reload)
            {
                editor.Reload();
            }
        }

        /// <summary>
        /// Any exception while reading the editor's object counts as "not a device object".
        /// </summary>
        private bool IsDeviceObject(IEditor editor)
        {
            try
            {
                IObject obj = editor.GetObjectToRead().Object;
                if (!(obj is IDeviceObject))
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Null when there is no frame or it does not implement IFrame17. Callers check for null
        /// before use.
        /// </summary>
        private IFrame17 MainFrame => APEnvironment.Engine.Frame as IFrame17;

        internal static readonly Guid MESSAGE_VIEW_FACTORY_GUID = new Guid("{0EABD42C-7E07-400b-A13F-644ED86551BC}");
    }
}
