// Written for this build: the test table's variable/type list (not shipped with part 273), from its callers
// (TestTableObject, the XML parser and printer, the factory, the language model).
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TestTableObject
{
    /// <summary>
    /// The inputs and outputs of a test table with their IEC types, in column order. Its type guid is the one by which
    /// the table editor (272) creates a list for the variables it copies.
    /// </summary>
    [TypeGuid("{0973296C-AD7D-4559-B0CA-D04552F62623}")]
    [StorageVersion("0.0.9.1")]
    public class VariableTypeMapping : AbstractCheckedList<IVariableType, VariableType>, IVariableTypeMapping
    {
        /// <summary>The index of the entry of the variable (compared without case, as IEC names are), or -1.</summary>
        public int IndexOf(string stVariable)
        {
            for (int i = 0; i < Count; i++)
                if (string.Equals(this[i].Variable, stVariable, StringComparison.OrdinalIgnoreCase))
                    return i;
            return -1;
        }

        /// <summary>The type of the variable and the position of its entry; a null type and position 0 if it has none.</summary>
        public void GetTypeAndPosition(string stVariable, out string stType, out long lPosition)
        {
            int i = IndexOf(stVariable);
            stType = i >= 0 ? this[i].Type : null;
            lPosition = i >= 0 ? this[i].Position : 0;
        }

        /// <summary>The type of the variable, or null if it has no entry.</summary>
        public string GetType(string stVariable)
        {
            int i = IndexOf(stVariable);
            return i >= 0 ? this[i].Type : null;
        }

        /// <summary>Gives the variable the type: sets the type of its entry, or adds an entry at the end.</summary>
        public void AddVariable(string stVariable, string stType)
        {
            int i = IndexOf(stVariable);
            if (i >= 0)
                this[i].Type = stType;
            else
                Add(new VariableType { Variable = stVariable, Type = stType });
        }

        public bool Contains(string stVariable)
        {
            return IndexOf(stVariable) >= 0;
        }

        public override void Accept(ITestTableElementVisitor visitor)
        {
            visitor.Visit(this);
        }
    }
}
