// Missing vendor code (ALDARIO.Combivis.Utilities.Update), written for parts 086 and 136: a progress message of an update component.
using System;
using PELTELOR.ElreVia.Core.Messages;

namespace ALDARIO.Combivis.Utilities.Update
{
    /// <summary>A text for the update log, sent by an update component while it runs.</summary>
    public class UpdateProgressMessageEventArgs : EventArgs
    {
        public UpdateProgressMessageEventArgs(IUpdateComponent component, string message, Severity severity)
        {
            Component = component;
            Message = message;
            Severity = severity;
        }

        public IUpdateComponent Component { get; }

        public string Message { get; }

        public Severity Severity { get; }
    }
}
