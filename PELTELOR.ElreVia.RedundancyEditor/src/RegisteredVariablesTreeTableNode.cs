// Written for this build: one row of the registered-variables tab: a program or GVL, checked when it is not registered as a
// non-redundant area of the redundancy object.
using System;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.Redundancy
{
    internal class RegisteredVariablesTreeTableNode : ITreeTableNode
    {
        internal const int COLUMN_CHECKED = 0;
        internal const int COLUMN_NAME = 1;

        internal RegisteredVariablesTreeTableNode(int nProjectHandle, Guid objGuid, string stName, bool bChecked)
        {
            ProjectHandle = nProjectHandle;
            ObjGuid = objGuid;
            Name = stName;
            Checked = bChecked;
        }

        public int ProjectHandle { get; }

        public Guid ObjGuid { get; }

        public string Name { get; set; }

        public bool Checked { get; set; }

        public ITreeTableNode Parent => null;

        public bool HasChildren => false;

        public int ChildCount => 0;

        public ITreeTableNode GetChild(int nIndex) => throw new ArgumentOutOfRangeException(nameof(nIndex));

        public int GetIndex(ITreeTableNode node) => -1;

        public void SwapChildren(int nIndex1, int nIndex2) => throw new InvalidOperationException();

        public object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case COLUMN_CHECKED: return Checked;
                case COLUMN_NAME: return Name;
                default: throw new ArgumentOutOfRangeException(nameof(nColumnIndex));
            }
        }

        public void SetValue(int nColumnIndex, object value)
        {
            if (nColumnIndex != COLUMN_CHECKED)
                throw new InvalidOperationException();
            Checked = (bool)value;
        }

        public bool IsEditable(int nColumnIndex) => nColumnIndex == COLUMN_CHECKED;
    }
}
