// Written for this build: part of 116's own code that was not shipped: the base of the controllers of its editors.
using System;
using System.Collections.Generic;
using System.IO;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common.Messages;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Common
{
    /// <summary>
    /// The editor of one alarm object (the model behind its view): opens the object, performs the changes as undoable
    /// actions of the project, reports errors as messages about the object, copies and pastes through the clipboard.
    /// </summary>
    internal abstract class AlarmObjectEditorController : IEditor, IAlarmObjectEditorViewListener
    {
        /// <summary>The clipboard of the editors: one entry, a copy stored through the host's archive.</summary>
        static byte[] s_clipboard;
        static string s_clipboardFormat;

        protected readonly EditorUndoManager _undoMgr = new EditorUndoManager();
        protected readonly IAlarmObjectEditorModelListener _alarmObjectEditorModelListener;

        protected int _nProjectHandle = -1;
        protected Guid _objectGuid;
        /// <summary>The application the object belongs to; Guid.Empty for an object of the POU pool.</summary>
        protected Guid _applObjectGuid;
        protected IMetaObject _metaObject;
        protected bool _bDuringReload;

        protected AlarmObjectEditorController(IAlarmObjectEditorModelListener alarmObjectEditorModelListener)
        {
            _alarmObjectEditorModelListener = alarmObjectEditorModelListener;
        }

        #region IEditor

        public Guid ObjectGuid
        {
            get { return _objectGuid; }
        }

        public int ProjectHandle
        {
            get { return _nProjectHandle; }
        }

        /// <summary>The changes are written as they are made; the object is given back to the object manager.</summary>
        public virtual void Save(bool bCommit)
        {
            if (_nProjectHandle >= 0 && APEnvironment.ObjectMgr.ExistsObject(_nProjectHandle, _objectGuid))
            {
                IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(_nProjectHandle, _objectGuid);
                if (metaObject.IsToModify)
                    APEnvironment.ObjectMgr.SetObject(metaObject, bCommit, null);
            }
        }

        public IMetaObject GetObjectToRead()
        {
            return _nProjectHandle < 0 ? null : APEnvironment.ObjectMgr.GetObjectToRead(_nProjectHandle, _objectGuid);
        }

        /// <summary>The object to change; throws when it can't be changed.</summary>
        public IMetaObject GetObjectToModify()
        {
            return _nProjectHandle < 0 ? null : APEnvironment.ObjectMgr.GetObjectToModify(_nProjectHandle, _objectGuid);
        }

        #endregion

        /// <summary>
        /// Sets the object: the application it belongs to, the project's undo manager. The editors of the part set up
        /// their views after this (input assistance, the text list of a group); the frame then calls Reload, which
        /// reads the object's values.
        /// </summary>
        public virtual void SetObject(int nProjectHandle, Guid objectGuid)
        {
            _nProjectHandle = nProjectHandle;
            _objectGuid = objectGuid;
            IMetaObjectStub application = APEnvironment.ObjectMgrUtilities.FindOwningObject(nProjectHandle, objectGuid, typeof(IApplicationObject));
            _applObjectGuid = application == null ? Guid.Empty : application.ObjectGuid;
            _undoMgr.Attach(APEnvironment.ObjectMgr.GetUndoManager(nProjectHandle));
        }

        /// <summary>Reads the object anew; the changes the view reports meanwhile are not taken as the user's.</summary>
        public void Reload()
        {
            _bDuringReload = true;
            try
            {
                _metaObject = GetObjectToRead();
                LoadObjectForEditing();
            }
            finally
            {
                _bDuringReload = false;
            }
        }

        protected abstract void LoadObjectForEditing();

        /// <summary>Performs the action and records it for undo; nothing for null.</summary>
        public void ExecuteUndoableAction(IUndoableAction undoableAction)
        {
            if (undoableAction == null)
                return;
            _undoMgr.Execute(undoableAction);
        }

        protected void AddErrorMessage(string stMessage, EditorPosition position)
        {
            AlarmManagementMessageCategory.AddErrorMessage(stMessage, _nProjectHandle, _objectGuid, position);
        }

        /// <summary>The objects of the same application as the edited object, or (for either) of the POU pool.</summary>
        protected List<IObject> FilterMyApplicationOrPoolObjects(List<IObject> objects)
        {
            var result = new List<IObject>();
            foreach (IObject obj in objects)
            {
                if (obj == null || obj.MetaObject == null)
                    continue;
                IMetaObjectStub application = APEnvironment.ObjectMgrUtilities.FindOwningObject(obj.MetaObject.ProjectHandle, obj.MetaObject.ObjectGuid, typeof(IApplicationObject));
                if (application == null || application.ObjectGuid == _applObjectGuid)
                    result.Add(obj);
            }
            return result;
        }

        #region clipboard

        /// <summary>Puts a copy of the data on the clipboard (written by the host's binary archive).</summary>
        protected void CopyToClipboard(IClipboardData data)
        {
            using (var stream = new MemoryStream())
            {
                IArchiveWriter writer = ComponentManager.Singleton.CreateInstance<IArchiveWriter>(ARCHIVE_WRITER);
                writer.Initialize(stream, null);
                writer.Save(data);
                s_clipboard = stream.ToArray();
                s_clipboardFormat = data.Format;
            }
        }

        protected bool IsClipboardDataOfFormat(string stFormat)
        {
            return s_clipboard != null && s_clipboardFormat == stFormat;
        }

        /// <summary>A new copy of the data on the clipboard when it is of that format; else null.</summary>
        protected IClipboardData GetFromClipboard(string stFormat)
        {
            if (!IsClipboardDataOfFormat(stFormat))
                return null;
            using (var stream = new MemoryStream(s_clipboard))
            {
                IArchiveReader reader = ComponentManager.Singleton.CreateInstance<IArchiveReader>(ARCHIVE_READER);
                reader.Initialize(stream);
                return reader.Load() as IClipboardData;
            }
        }

        static readonly Guid ARCHIVE_WRITER = new Guid("{09f6e846-4a4c-42b7-a18a-fc6b591081d8}");
        static readonly Guid ARCHIVE_READER = new Guid("{fc219efa-ad09-425e-9f61-dd7d291245d0}");

        #endregion

        #region IAlarmObjectEditorViewListener

        public virtual string Description
        {
            get { return _metaObject == null ? string.Empty : _metaObject.Name; }
        }

        public virtual string Caption
        {
            get { return _metaObject == null ? string.Empty : _metaObject.Name; }
        }

        public virtual bool CanExecuteStandardCommand(Guid commandGuid)
        {
            return false;
        }

        public virtual void ExecuteStandardCommand(Guid commandGuid)
        {
        }

        /// <summary>The view is gone: the editor no longer follows the project's undo manager.</summary>
        public virtual void PresentationLayerDisposed()
        {
            _undoMgr.Detach();
        }

        public abstract void FocusGot(string stControl, int iCaretPosition);

        public abstract void FocusGot(EmbeddedSubelement eWhichTable, int iRow, int iColumn, int iCaretPosition);

        #endregion
    }
}
