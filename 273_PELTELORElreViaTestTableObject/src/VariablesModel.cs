/*
 * Builds a two-column tree-table model of a testee's variables: a checkbox-label Variable column
 * and a DataType column. The resolver's inputs and outputs go under two root group nodes. Selected
 * variables are read and set through those group nodes.
 */
using PELTELOR.ElreVia.Controls.Controls;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.TestTableObject {
    internal class VariablesModel : AbstractTreeTableModel {
        VariableGroupNode _inputs;
        VariableGroupNode _outputs;

        public VariablesModel(TesteeResolver resolver) {
            UnderlyingModel.AddColumn(
                Strings.Variable,
                HorizontalAlignment.Left,
                CheckBoxLabelTTVRenderer.Singleton, CheckBoxLabelTTVEditor.Singleton,
                true
            );
            UnderlyingModel.AddColumn(
                Strings.DataType,
                HorizontalAlignment.Left,
                LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox,
                true
            );

            // The group nodes are created only when the resolver reports success; otherwise the
            // model has no rows and _inputs and _outputs stay null.
            if(resolver.GetVariables(out ICollection<IVariableType> inputs, out ICollection<IVariableType> outputs)) {
                _inputs = new VariableGroupNode(this, Strings.Inputs, inputs);
                UnderlyingModel.AddRootNode(_inputs);
                _outputs = new VariableGroupNode(this, Strings.Outputs, outputs);
                UnderlyingModel.AddRootNode(_outputs);
            }
        }

        /// <summary>
        /// Delegates to the inputs group node, so this needs the constructor's GetVariables call to
        /// have returned true.
        /// </summary>
        internal IList<IVariableType> SelectedInputs {
            get { return _inputs.Selected; }
            set { _inputs.Selected = value; }
        }

        internal IList<IVariableType> SelectedOutputs {
            get { return _outputs.Selected; }
            set { _outputs.Selected = value; }
        }
    }
}
