/*
 * Base and one subclass for undoable additions to the table's variable type mapping. The action
 * holds either the variable type object itself or its position, never both, because setting one
 * property clears the other. Redo adds the held type to the mapping and switches to holding its
 * position. Undo looks the type up by that position, removes it from the mapping and switches back
 * to holding the object, so Redo can add the same instance again.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TestTableObject;

namespace PELTELOR.ElreVia.TestTableEditor
{
    /// <summary>
    /// Base class for actions that change the variable type mapping
    /// </summary>
    internal abstract class VariableTypeAction : ElementAction
    {
        private IVariableType _varType;

        public VariableTypeAction(TestTableEditor editor)
            : base(editor, 0)
        {
        }

        protected long ElementPosition
        {
            get { return _elementPos; }
            set { _elementPos = value; _varType = null; }
        }

        protected IVariableType VariableType
        {
            get { return _varType; }
            // Zero marks the position as unset while the object is held.
            set { _varType = value; _elementPos = 0; }
        }
    }

    internal class AddVariableTypeAction : VariableTypeAction
    {
        public AddVariableTypeAction(TestTableEditor editor, IVariableType varType)
            :base(editor)
        {
            VariableType = varType;
        }

        public override object Redo()
        {
            ITestTableObject model = _editor.GetInstanceToModify();
            if (model != null)
            {
                IVariableType varType = VariableType;
                model.VariableTypeMapping.Add(varType);
                ElementPosition = varType.Position;
            }
            return null;
        }

        public override object Undo()
        {
            ITestTableObject model = _editor.GetInstanceToModify();
            if (model != null)
            {
                IVariableType varType = model.GetElement(ElementPosition) as IVariableType;
                model.VariableTypeMapping.Remove(varType);
                VariableType = varType;
            }
            return null;
        }
    }
}
