/*
 * Presents one parameter list entry as a leaf node in the search tree and supplies the strings the
 * search matches against. Its caption and search texts come from the entry's column content, and
 * its address strings come from IDefaultParameterListEntry. Selection goes through the owning
 * editor's selection, whose position value holds both an entry ID and an attribute, packed and
 * unpacked by PositionHelper. The entry is fixed at construction; a moved entry gets a new node
 * from the parent.
 */
namespace ALDARIO.Combivis.Base.ParameterSearch.Adapters
{
    using ALDARIO.Search.Interfaces;
    using PELTELOR.ElreVia.Utilities;
    using ALDARIO.Combivis.Base.ParameterList;
    using ALDARIO.Search.Attributes;
    using System.Collections.ObjectModel;
    using ALDARIO.Combivis.Base.ParameterList.Editor.ViewModel;
    using System.Collections.Generic;
    using ALDARIO.Combivis.Options;

    [NotUsableAsPage]
    public class TreeNodeIKEBListParameter : ITreeNodeSearchable
    {
        private TreeNodeALDARIOParameterListEditor _parent;
        private ALDARIOParameterListModel _model;

        public TreeNodeIKEBListParameter(TreeNodeALDARIOParameterListEditor parent, IParameterListEntry entry)
        {
            _parent = parent;
            // Takes the model from the parent, so the parent's ParameterListModel must already be
            // set when children are created, as it is in the parent's constructor.
            _model = _parent.ParameterListModel;
            Entry = entry;
        }

        public IParameterListEntry Entry { get; private set; }

        #region IConfigurableObjectTreeNode Members

        public string Caption
        {
            get
            {
                return Entry.GetColumnContent(ParameterListColumnIndex.Caption);
            }
        }

        public ITreeNode Parent
        {
            get
            {
                return _parent;
            }
        }

        /// <summary>
        /// One shared empty collection serves every leaf node, since these nodes never have
        /// children.
        /// </summary>
        private static ReadOnlyCollection<ITreeNode> _emptyCollection = new ReadOnlyCollection<ITreeNode>(new List<ITreeNode>());
        public ReadOnlyCollection<ITreeNode> Children
        {
            get
            {
                return _emptyCollection;
            }
        }

        public bool IsCaptionVisible
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Splits the selection start into entry ID and attribute and compares only the entry ID,
        /// so a selection anywhere within this entry counts, whatever attribute or length it has.
        /// </summary>
        public bool IsSelected()
        {
            long selStart;
            int selLen;
            _model.ParameterListEditor.GetSelection(out selStart, out selLen);
            long curEntry;
            short curAttribute;
            PositionHelper.SplitPosition(selStart, out curEntry, out curAttribute);
            return curEntry == Entry.PositionID;
        }

        public void Select()
        {
            // Selects attribute 0 of this entry with a length of 1.
            _model.ParameterListEditor.Select(PositionHelper.CombinePosition(Entry.PositionID, 0), 1);
        }

        public void Unselect()
        {
        }

        public void Show()
        {
        }

        #endregion
        #region ITreeNodeSearchable Member

        /// <summary>
        /// This is an iterator, so the search options are read each time the sequence is
        /// enumerated, not when the property is read. It yields nothing when all three options are
        /// off.
        /// </summary>
        public IEnumerable<string> SearchStrings 
        {
            get
            {
                if (OptionAccess.ParameterSearchOptions.AddressSearchFieldActive)
                {
                    IDefaultParameterListEntry parameterEntry = Entry as IDefaultParameterListEntry;
                    if (parameterEntry != null)
                    {
                        // Yields the address in two hex forms padded to at least four uppercase
                        // digits; an address of 0x1A2 gives "0x01A2" and "01A2h". Entries that are
                        // not IDefaultParameterListEntry yield no address strings.
                        yield return string.Format("0x{0:X4}", parameterEntry.Address);
                        yield return string.Format("{0:X4}h", parameterEntry.Address);
                    }
                }
                if (OptionAccess.ParameterSearchOptions.IDTextSearchFieldActive)
                    yield return Entry.GetColumnContent(ParameterListColumnIndex.IDText);
                if (OptionAccess.ParameterSearchOptions.ParameterNameSearchFieldActive)
                    yield return Entry.GetColumnContent(ParameterListColumnIndex.Caption);
            }
        }

        #endregion ITreeNodeSearchable Member
    }
}
