// Stand-in of the host (IDE core): the object behind a structured text snippet editor; not the real host.
using PELTELOR.ElreVia.ActionObject;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>An action (in no project) whose structured text implementation is the snippet's text.</summary>
    internal class STSnippetAction : IActionObject
    {
        readonly STImplementationObject _implementation = new STImplementationObject();

        public IMetaObject MetaObject { get; set; }

        public IObject Implementation
        {
            get { return _implementation; }
        }

        internal string Text
        {
            get { return _implementation.TextDocument.Text; }
            set { _implementation.TextDocument.Text = value ?? string.Empty; }
        }
    }
}
