// Written for this build: the command category of the trace editor's commands (the main window's "Trace" menu).
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Trace
{
    [TypeGuid("{9D7F3B1E-5C2A-4E8B-A6D4-3F1B7C9E2A55}")]
    public class TraceCommandCategory : ICommandCategory
    {
        public string Text
        {
            get { return "Trace"; }
        }

        public string Description
        {
            get { return "Commands of the trace editor"; }
        }
    }
}
