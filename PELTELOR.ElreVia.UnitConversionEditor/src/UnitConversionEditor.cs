// Written for this build: the unit-conversion editor (the part's own editor was not shipped), with only the members its
// undo actions use: the list of conversions, the conversion-type group box and the condition settings.
namespace PELTELOR.ElreVia.UnitConversionEditor
{
    using System;
    using System.Windows.Forms;
    using PELTELOR.ElreVia.UnitConversionObject;

    /// <summary>Edits the conversions of a unit-conversion object: a node per conversion, the settings of the selected one.</summary>
    public class UnitConversionEditor : UserControl
    {
        readonly Guid _objectGuid;
        readonly TreeView _conversionTree = new TreeView();
        readonly GroupBox _conversionTypeGroupBox = new GroupBox();
        readonly Panel _conditionSettings = new Panel();

        public UnitConversionEditor(int nProjectHandle, Guid objectGuid)
        {
            ProjectHandle = nProjectHandle;
            _objectGuid = objectGuid;
            _conversionTree.Dock = DockStyle.Left;
            _conversionTypeGroupBox.Dock = DockStyle.Top;
            _conditionSettings.Dock = DockStyle.Fill;
            Controls.Add(_conditionSettings);
            Controls.Add(_conversionTypeGroupBox);
            Controls.Add(_conversionTree);
            foreach (IUnitConversionBase conversion in GetConversionObject(false).ConversionList)
                _conversionTree.Nodes.Add(conversion.Name, conversion.Name);
        }

        public int ProjectHandle { get; private set; }

        /// <summary>The names of the conversion nodes, in their order.</summary>
        public string[] ConversionNodeNames
        {
            get
            {
                var names = new string[_conversionTree.Nodes.Count];
                for (int i = 0; i < names.Length; i++)
                    names[i] = _conversionTree.Nodes[i].Text;
                return names;
            }
        }

        /// <summary>The edited unit-conversion object (the stand-in object manager hands the same object for reading and modifying).</summary>
        public IUnitConversionObject GetConversionObject(bool bToModify)
        {
            return (IUnitConversionObject)APEnvironment.ObjectMgr.GetObjectToRead(ProjectHandle, _objectGuid).Object;
        }

        public void AddConversionNodeToView(IUnitConversionBase conversion, int nIndex)
        {
            _conversionTree.Nodes.Insert(Math.Min(nIndex, _conversionTree.Nodes.Count), conversion.Name, conversion.Name);
        }

        public void RemoveConversionNodeFromView(string stName)
        {
            _conversionTree.Nodes.RemoveByKey(stName);
        }

        public void ClearConversionTypeControlGroupBox()
        {
            _conversionTypeGroupBox.Controls.Clear();
        }

        public void HideAllConditionSettings()
        {
            foreach (Control control in _conditionSettings.Controls)
                control.Visible = false;
        }
    }
}
