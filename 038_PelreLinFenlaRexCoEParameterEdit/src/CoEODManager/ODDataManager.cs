/*
 * Pairs an OD item with an editable string value and a flag telling the save code whether to
 * persist it. The value starts as the item's converted default, and any assignment marks the
 * object to save. The tree variant adds a list of sub-item objects.
 */
namespace PelreLin.FenlaRex.CoEParameterEditor.CoEODManager
{
    using System.Collections.Generic;
    using System.Linq;
    using PELTELOR.ElreVia;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.DeviceObject;
    using PelreLin.FenlaRex.Core.Interface;
    using Itf;
    using static Utility;

    public class ODItemObject : IODItemObject
    {
        private readonly IODItem _item;
        private bool _isToSave;
        private string _value;

        /// <summary>
        /// With a null item the object keeps a null item and a null value, and Item returns null.
        /// </summary>
        public ODItemObject(IODItem item)
        {
            if (item == null)
            {
                return;
            }

            _item = item;
            // The default is assigned to the field rather than through the setter, so a fresh
            // object does not count as edited.
            _value = item.ConvertDefaultValue(item.DefaultValue);
            _isToSave = false;
        }

        public IODItem Item => _item;

        public string Value
        {
            get => _value;
            set
            {
                _value = value;
                _isToSave = true;
            }
        }

        public string CurrentValue { get; set; }
        public ICompiledType CompiledType { get; set; }

        /// <summary>
        /// Category id -2 forces saving even without edits. ExtendedObjectInfo writes -2 back on
        /// save, so this survives a reload.
        /// </summary>
        public bool IsToSave => _item.CategoryIdList.Contains(-2) || _isToSave;
    }

    public class ODTreeItemObject : ODItemObject, IODTreeItemObject
    {
        private readonly List<IODTreeItemObject> _subItemObjects = new List<IODTreeItemObject>();

        public ODTreeItemObject(IODItem item) : base(item)
        {
        }

        public IList<IODTreeItemObject> SubItemObjects => _subItemObjects;
    }
}
