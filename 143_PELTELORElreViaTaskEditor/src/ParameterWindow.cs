/*
 * Four parameter windows inherit their behaviour from TaskParameterWindow and differ only in which
 * of a task's parameter lists their GetInstances override returns: event, interval, external event
 * or freewheeling parameters. Each has a parameterless constructor that passes null to the base
 * constructor.
 */
using System.Windows.Forms;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.PouObject;

namespace PELTELOR.ElreVia.TaskEditor
{
    public class EventParameterWindow : TaskParameterWindow
    {
        public EventParameterWindow() : base(null) { }

        /// <summary>
        /// Returns the task's event parameter list directly, with no copy or filtering; a null task
        /// throws NullReferenceException.
        /// </summary>
        protected override IParamInstanceList GetInstances(ITaskObject task)
        {
            return task.EventParameters;
        }
    }

    public class IntervalParameterWindow : TaskParameterWindow
    {
        public IntervalParameterWindow() : base(null) { }

        protected override IParamInstanceList GetInstances(ITaskObject task)
        {
            // Same pattern, returning the interval parameters.
            return task.IntervalParameters;
        }
    }

    public class ExternalEventParameterWindow : TaskParameterWindow
    {
        public ExternalEventParameterWindow() : base(null) { }

        protected override IParamInstanceList GetInstances(ITaskObject task)
        {
            // Returns the external event parameters.
            return task.ExternalEventParameters;
        }
    }

	public class FreewheelingParameterWindow : TaskParameterWindow
	{
		public FreewheelingParameterWindow() : base(null) { }

		protected override IParamInstanceList GetInstances(ITaskObject task)
		{
			// Returns the freewheeling parameters.
			return task.FreewheelingParameters;
		}
	}
}
