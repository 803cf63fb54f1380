// Stand-in half of the host's CFC editor plug-in (type CFCEditor): compiled into part 008 beside its
// fragment files, a plain replacement so the part compiles and runs; not the real host.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CFCEditor
{
    /// <summary>
    /// The CFC editor: the view of a POU with a CFC implementation. The stand-in shows no graphics;
    /// it keeps the selection of items and applies the set/reset marking to the selected pins.
    /// </summary>
    [TypeGuid("{6B2E9C47-1A3D-4F58-9E0B-7C4D2A8F5E13}")]
    public class CFCEditor : UserControl, IEditorView, IView
    {
        Host _host;
        readonly LList<long> _selection = new LList<long>();

        /// <summary>Opens the POU for editing; the selection is emptied.</summary>
        public void SetObject(int nProjectHandle, Guid objectGuid)
        {
            _host = new Host(nProjectHandle, objectGuid);
            _selection.Clear();
        }

        public int ProjectHandle
        {
            get { return _host == null ? -1 : _host.ProjectHandle; }
        }

        public Guid ObjectGuid
        {
            get { return _host == null ? Guid.Empty : _host.ObjectGuid; }
        }

        internal IHost Host
        {
            get { return _host; }
        }

        /// <summary>The stand-in CFC view keeps no separate editor object: none.</summary>
        public PELTELOR.ElreVia.Core.Objects.IEditor Editor
        {
            get { return null; }
        }

        /// <summary>Selects the items with the ids (those not in the implementation are left out).</summary>
        public void Select(params long[] itemIds)
        {
            _selection.Clear();
            if (_host == null)
                return;
            _selection.AddRange(itemIds.Where(id => _host.ImplementationObject.Find(id) != null));
        }

        /// <summary>Undoes the last change (a set/reset of several pins is one change).</summary>
        public void Undo()
        {
            _host?.Undo();
        }

        IEnumerable<ICFCPin> SelectedSetResetPins
        {
            get
            {
                if (_host == null)
                    return Enumerable.Empty<ICFCPin>();
                return _selection.Select(id => _host.ImplementationObject.Find(id) as ICFCPin).Where(pin => pin != null && pin.HasSetReset).ToList();
            }
        }

        /// <summary>Whether there are selected pins that take a set/reset marking (other than that one).</summary>
        internal bool CanSetReset(SetReset setReset)
        {
            return SelectedSetResetPins.Any(pin => pin.SetReset != setReset);
        }

        /// <summary>Whether selected pins take a set/reset marking and all have that one.</summary>
        internal bool IsSetReset(SetReset setReset)
        {
            var pins = SelectedSetResetPins.ToList();
            return pins.Count > 0 && pins.All(pin => pin.SetReset == setReset);
        }

        /// <summary>Marks the selected pins, as one change that can be undone.</summary>
        internal void SetReset(SetReset setReset)
        {
            var pins = SelectedSetResetPins.Where(pin => pin.SetReset != setReset).ToList();
            if (pins.Count == 0)
                return;
            _host.BeginCompoundAction();
            try
            {
                foreach (ICFCPin pin in pins)
                    _host.Do(new SetResetAction(_host, pin.Id, setReset));
            }
            finally
            {
                _host.EndCompoundAction();
            }
        }
    }
}
