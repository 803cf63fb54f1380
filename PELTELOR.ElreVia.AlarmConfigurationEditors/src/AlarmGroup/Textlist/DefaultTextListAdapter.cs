// Written for this build: part of 116's own code that was not shipped: the text list of an alarm group, by the ids of its rows.
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TextList;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Textlist
{
    /// <summary>
    /// The rows of a text list, found by their ids. A change is written into the object to change (given back to
    /// the object manager at once); a read-only adapter (e.g. of a list from the clipboard) throws
    /// <see cref="NonEditableTextListException"/> instead.
    /// </summary>
    internal sealed class DefaultTextListAdapter : ITextListAdapter
    {
        readonly ITextListObject _textList;
        readonly bool _bReadOnly;

        internal DefaultTextListAdapter(ITextListObject textList)
            : this(textList, false)
        {
        }

        internal DefaultTextListAdapter(ITextListObject textList, bool bReadOnly)
        {
            _textList = textList;
            _bReadOnly = bReadOnly;
        }

        public string Name
        {
            get { return _textList.MetaObject == null ? string.Empty : _textList.MetaObject.Name; }
        }

        public string TechnicalName
        {
            get { return Name; }
        }

        public bool Available
        {
            get { return true; }
        }

        public ITextListObject TextListObject
        {
            get { return _textList; }
        }

        static int IndexOf(ITextListObject textList, string stID)
        {
            if (stID == null)
                return -1;
            for (int i = 0; i < textList.Count; i++)
                if (textList.GetTextListRowAt(i).ID == stID)
                    return i;
            return -1;
        }

        public bool ContainsId(string stID)
        {
            return IndexOf(_textList, stID) >= 0;
        }

        public ITextListRowAdapter GetText(string stID)
        {
            int nIndex = IndexOf(_textList, stID);
            return nIndex < 0 ? new TextListRowAdapter(stID, null, TextListRowState.NotExisting)
                : new TextListRowAdapter(stID, _textList.GetTextListRowAt(nIndex).Default, TextListRowState.Existing);
        }

        /// <summary>Changes the list through the object to change, then gives it back; false when nothing changed.</summary>
        bool Modify(System.Func<ITextListObject, bool> change)
        {
            if (_bReadOnly || _textList.MetaObject == null)
                throw new NonEditableTextListException(Name);
            IMetaObject metaObject;
            try
            {
                metaObject = APEnvironment.ObjectMgr.GetObjectToModify(_textList.MetaObject.ProjectHandle, _textList.MetaObject.ObjectGuid);
            }
            catch (System.Exception)
            {
                throw new NonEditableTextListException(Name);
            }
            try
            {
                return change((ITextListObject)metaObject.Object);
            }
            finally
            {
                APEnvironment.ObjectMgr.SetObject(metaObject, true, null);
            }
        }

        public bool AddId(string stID)
        {
            return Modify(textList =>
            {
                if (stID == null || IndexOf(textList, stID) >= 0)
                    return false;
                textList.AddEmptyRow();
                ITextListRow row = textList.GetTextListRowAt(textList.Count - 1);
                row.ID = stID;
                row.Default = string.Empty;
                return true;
            });
        }

        public bool RemoveId(string stID)
        {
            return Modify(textList =>
            {
                int nIndex = IndexOf(textList, stID);
                if (nIndex < 0)
                    return false;
                textList.RemoveRow(nIndex);
                return true;
            });
        }

        public bool RenameId(string stOldID, string stNewID)
        {
            return Modify(textList =>
            {
                int nIndex = IndexOf(textList, stOldID);
                if (nIndex < 0 || IndexOf(textList, stNewID) >= 0)
                    return false;
                textList.GetTextListRowAt(nIndex).ID = stNewID;
                return true;
            });
        }

        /// <summary>Sets the default text of the row of the id; adds the row when the list has none.</summary>
        public void SetText(string stID, string stText)
        {
            Modify(textList =>
            {
                int nIndex = IndexOf(textList, stID);
                if (nIndex < 0)
                {
                    textList.AddEmptyRow();
                    nIndex = textList.Count - 1;
                    textList.GetTextListRowAt(nIndex).ID = stID;
                }
                textList.GetTextListRowAt(nIndex).Default = stText ?? string.Empty;
                return true;
            });
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
