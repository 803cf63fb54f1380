// Stand-in of the host (IDE core) type TaskParameterWindow: a plain replacement so the parts compile and run; not the real host.
using System.Windows.Forms;
using PELTELOR.ElreVia.PouObject;

namespace PELTELOR.ElreVia.TaskConfig
{
    /// <summary>
    /// A page of the task editor that shows one parameter list of the task (name and value) and
    /// writes the values the user edits back into the list. A derived page says which list.
    /// </summary>
    public abstract class TaskParameterWindow : UserControl
    {
        readonly DataGridView _grid = new DataGridView();
        ITaskObject _task;
        IParamInstanceList _instances;

        /// <summary>The page for the task (null: the task is set later).</summary>
        protected TaskParameterWindow(ITaskObject task)
        {
            _grid.Dock = DockStyle.Fill;
            _grid.AllowUserToAddRows = false;
            _grid.AllowUserToDeleteRows = false;
            _grid.RowHeadersVisible = false;
            _grid.Columns.Add("Name", "Name");
            _grid.Columns.Add("Value", "Value");
            _grid.Columns[0].ReadOnly = true;
            _grid.CellValueChanged += OnCellValueChanged;
            Controls.Add(_grid);
            Task = task;
        }

        /// <summary>The task shown; setting it shows its list.</summary>
        public ITaskObject Task
        {
            get { return _task; }
            set
            {
                _task = value;
                _instances = value == null ? null : GetInstances(value);
                _grid.Rows.Clear();
                if (_instances == null)
                    return;
                foreach (IParamInstance instance in _instances)
                    _grid.Rows.Add(instance.Name, instance.Value);
            }
        }

        /// <summary>The list shown (null without a task).</summary>
        public IParamInstanceList Instances
        {
            get { return _instances; }
        }

        /// <summary>The list of the task that the page shows.</summary>
        protected abstract IParamInstanceList GetInstances(ITaskObject task);

        void OnCellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (_instances == null || e.RowIndex < 0 || e.RowIndex >= _instances.Count || e.ColumnIndex != 1)
                return;
            object value = _grid.Rows[e.RowIndex].Cells[1].Value;
            _instances[e.RowIndex].Value = value == null ? string.Empty : value.ToString();
        }
    }
}
